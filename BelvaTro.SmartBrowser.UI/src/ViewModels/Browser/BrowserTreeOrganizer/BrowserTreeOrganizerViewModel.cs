/*
 * Backs a dialog where the user chooses which tree filter factories apply to a families tree and
 * in what order. Predefined factories are loaded once and cached. They are combined with factories
 * built from element parameters for the current library repository, which appear only while
 * ShowElementParameters is on. ChangeRepository or LoadTreeFilters must run before the lists are
 * used: they mark the factories found in the persisted configuration as used, sort them into saved
 * order and rebuild the visible TreeFilterFactories collection. Rebuilds, searches and any item
 * property change reorder the visible list so used entries come first. Up and Down move the
 * selected entry, and Ok saves each used entry's GUID and source before closing.
 */
using BraveNo.Common.Excecutors.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.Progress;
using BraveNo.CollectionExtensions;
using BraveNo.ElementExtentions;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Revit.WPFStyles.ObservableCollections;
using BelvaTro.SmartBrowser.DAL.FamiliesTreeRepositories;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Dto;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Factories;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.BrowserTreeOrganizer.TreeFiltetersByParametersRepositories;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.HelperViewModels;
using Prism.Events;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using BraveNo.Utilities;

namespace BelvaTro.SmartBrowser.UI.ViewModels.Browser.BrowserTreeOrganizer
{
    public class BrowserTreeOrganizerViewModel : ViewModelBase
    {
        #region Fields

        IEventAggregator _eventAggregator;
        IExecutor<System.Action> _taskExecutor;

        DocumentContainer _docH;

        IMessageDialogService _messageDialogService;
        IProgressDialogService _progressDialogService;

        /// <summary>
        /// Always the first entry of FilterFactories; LoadTreeFilters resets it to an
        /// EmptyFilterFactory.
        /// </summary>
        IFilterFactory<oFamily> _rootFilterFactory;

        bool _showElementParameters;

        IRepository<TreeFiltersConfiguration> _treeFiltersRepository;

        /// <summary>
        /// Predefined factories, fetched from _predefinedTreeFiltersFactory only when this list is
        /// null or empty, so these objects and their Use flags are kept across reloads and
        /// repository changes.
        /// </summary>
        List<FilterFactoryDisplayModel> _treeFilterFactoriesCached;
        /// <summary>
        /// Factories built from element parameters, replaced on each ChangeRepository call.
        /// LoadTreeFilters iterates it without a null check, so it has to be set before that runs.
        /// </summary>
        List<FilterFactoryDisplayModel> _treeFiltersByParametersFactories;

        IValueProvider<LibraryRepositoryViewModel, List<FilterFactoryDisplayModel>> _treeFiltersByParametersFactoriesProvider;

        IRepositoryWithMaybe<FilterFactoryDisplayModel> _predefinedTreeFiltersFactory;

        #endregion Fields

        #region Properties

        public bool ShowElementParameters
        {
            get => _showElementParameters;
            // Every assignment rebuilds the visible list through FillTreeFilters, which lists all
            // entries again regardless of SearchCriteria.
            set 
            { 
                SetProperty(ref _showElementParameters, value);
                FillTreeFilters();
            }
        }

        /// <summary>
        /// Builds a new list on each read: the predefined factories, then the parameter factories
        /// when shown. Search and Ok both read from it, so hidden parameter factories can be
        /// neither found nor saved.
        /// </summary>
        List<FilterFactoryDisplayModel> _treeFiltersCombined
        {
            get
            {
                List<FilterFactoryDisplayModel> result = new List<FilterFactoryDisplayModel>();

                result.AddRange(_treeFilterFactoriesCached);
                if(_showElementParameters)
                {
                    result.AddRange(_treeFiltersByParametersFactories);
                }

                return result;
            }
        }

        ObservableCollectionWithItemChangeEvent<FilterFactoryDisplayModel> _treeFilterFactories;
        public ObservableCollectionWithItemChangeEvent<FilterFactoryDisplayModel> TreeFilterFactories
        {
            get => _treeFilterFactories;
            // Moves the item-change handler from the old collection to the new one, so only the
            // current collection triggers reordering and assigning null leaves no subscription
            // behind.
            set 
            { 
                if(_treeFilterFactories != null)
                {
                    _treeFilterFactories.ItemPropertyChanged -= TreeFilterFactoriesOnItemPropertyChanged;
                }
                SetProperty(ref _treeFilterFactories, value);
                if(_treeFilterFactories != null)
                {
                    _treeFilterFactories.ItemPropertyChanged += TreeFilterFactoriesOnItemPropertyChanged;    
                }
            }
        }

        FilterFactoryDisplayModel _selectedTreeFilterFactory;
        public FilterFactoryDisplayModel SelectedTreeFilterFactory
        {
            get => _selectedTreeFilterFactory;
            set => SetProperty(ref _selectedTreeFilterFactory, value);
        }

        string _searchCriteria;
        public string SearchCriteria
        {
            get => _searchCriteria;
            set 
            { 
                SetProperty(ref _searchCriteria, value);
                SearchFilters();
            }
        }

        public RelayCommand OkCommand { get; private set; }
        public RelayCommand CancelCommand { get; private set; }
        public RelayCommandWithRS UpCommand { get; private set; }
        public RelayCommandWithRS DownCommand { get; private set; }

        #endregion Properties

        #region Properties

        /// <summary>
        /// Used entries follow the root in displayed order: with a visible list of [A used, B, C
        /// used] this returns [root, A, C]. Any exception while reading the visible list is
        /// swallowed, leaving only the root factory.
        /// </summary>
        public List<IFilterFactory<oFamily>> FilterFactories
        {
            get
            {
                List<IFilterFactory<oFamily>> result = new List<IFilterFactory<oFamily>>();

                result.Add(_rootFilterFactory);
                try
                {
                    if (TreeFilterFactories != null && TreeFilterFactories.Count != 0)
                    {
                        if (TreeFilterFactories.Any(x => x.Use))
                        {
                            result.AddRange(TreeFilterFactories.ToList().FindAll(x => x.Use).Select(x => x.Factory).ToList());
                        }
                    }
                }
                catch { }

                return result;
            }
        }

        #endregion Properties

        #region Ctor

        SmartBrowserType _browserType;
        public BrowserTreeOrganizerViewModel(SmartBrowserType browserType, DocumentContainer docH, 
            IEventAggregator eventAggregator, IExecutor<System.Action> taskExecutor,
            IMessageDialogService messageDialogService, IProgressDialogService progressDialogService,
            IRepositoryWithMaybe<FilterFactoryDisplayModel> treeFiltersRepository)
        {
            // Persisted configuration comes from this internally built repository, while the
            // injected repository named treeFiltersRepository only supplies the predefined
            // factories and is kept as _predefinedTreeFiltersFactory.
            _treeFiltersRepository = new TreeFilteringRepositoryFactory().Construct();
            _treeFiltersByParametersFactoriesProvider = new TreeFiltersByParametersRepository(docH);

            _browserType = browserType;

            _docH = docH;
            _eventAggregator = eventAggregator;

            _taskExecutor = taskExecutor;

            _messageDialogService = messageDialogService;
            _progressDialogService = progressDialogService;

            _predefinedTreeFiltersFactory = treeFiltersRepository;

            InitializeCommands();
            SubscribeEvents();
        }

        #endregion Ctor

        #region Subscribe Events

        void SubscribeEvents()
        {
        }

        #endregion Subscribe Events

        #region Public Methods

        /// <summary>
        /// Fetches the parameter factories for the given repository first, then reloads so the
        /// saved selection and order apply to the new set.
        /// </summary>
        public void ChangeRepository(LibraryRepositoryViewModel libraryRepository)
        {
            _treeFiltersByParametersFactories = _treeFiltersByParametersFactoriesProvider.Provide(libraryRepository);
            LoadTreeFilters();
        }

        public void LoadTreeFilters()
        {
            // Use flags are only ever set to true here, never cleared, so a flag already set on a
            // cached object stays set even if the saved configuration no longer lists it.
            _rootFilterFactory = new EmptyFilterFactory();

            TreeFiltersConfiguration persisted = _treeFiltersRepository.Load();

            if(_treeFilterFactoriesCached.IsNullOrEmptyIList())
            {
                _treeFilterFactoriesCached = _predefinedTreeFiltersFactory.Get();
            }

            foreach(FilterFactoryDisplayModel f in _treeFilterFactoriesCached)
            {
                if (persisted.TreeFilters.Any(p => p.GUID == f.GUID))
                {
                    f.Use = true;
                }
            }

            foreach (FilterFactoryDisplayModel f in _treeFiltersByParametersFactories)
            {
                if (persisted.TreeFilters.Any(p => p.GUID == f.GUID))
                {
                    f.Use = true;
                }
            }

            // Sorting is skipped when nothing was persisted, leaving both lists in their current
            // order.
            if(!persisted.TreeFilters.IsNullOrEmptyIList())
            {
                _treeFilterFactoriesCached = SortListByPersisted(_treeFilterFactoriesCached, persisted.TreeFilters);
                _treeFiltersByParametersFactories = SortListByPersisted(_treeFiltersByParametersFactories, persisted.TreeFilters);
            }

            // Setting the field instead of the property skips the setter, so there is no change
            // notification and no extra rebuild; FillTreeFilters below does the single rebuild.
            // The flag is never switched off here.
            if (_treeFiltersByParametersFactories.Any(x => persisted.TreeFilters.Any(p => p.GUID == x.GUID)))
            {
                _showElementParameters = true;
            }

            FillTreeFilters();
        }

        /// <summary>
        /// Matched factories come first in persisted order, then the rest. For example, factories
        /// [A, B, C] with persisted [C, X, A] give [C, A, B]. Persisted entries with no match, like
        /// X, are dropped, and unmatched factories keep their original order at the end.
        /// </summary>
        private List<FilterFactoryDisplayModel> SortListByPersisted(List<FilterFactoryDisplayModel> treeFilterFactories, List<TreeFilter> persistedTreeFilters)
        {
            try
            {
                // When the lists share no GUID, or on any exception, the input list itself is
                // returned unchanged.
                if (!persistedTreeFilters.IsNullOrEmptyIList() && !treeFilterFactories.IsNullOrEmptyIList() && 
                    treeFilterFactories.Any(x=>persistedTreeFilters.Any(y=>y.GUID==x.GUID)))
                {
                    List<FilterFactoryDisplayModel> list = new List<FilterFactoryDisplayModel>();

                    foreach(TreeFilter persited in persistedTreeFilters)
                    {
                        FilterFactoryDisplayModel p = treeFilterFactories.Find(x => x.GUID == persited.GUID);
                        if(p != null)
                        {
                            list.Add(p);
                        }
                    }

                    list.AddRange(treeFilterFactories.FindAll(x => !list.Any(y => y.GUID == x.GUID)));

                    return list;
                }
            }
            catch { }

            return treeFilterFactories;
        }

        #endregion Public Methods

        #region Event Handlers

        /// <summary>
        /// A change to any property of any item, not only Use, reorders the list.
        /// </summary>
        private void TreeFilterFactoriesOnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OrderTreeBySelected();
        }

        #endregion Event Handlers

        #region Helpers

        /// <summary>
        /// Stable partition: used entries first, then unused ones, each group keeping its current
        /// order, so [A, B used, C, D used] becomes [B, D, A, C]. Nothing changes when no entry is
        /// used, and exceptions are swallowed.
        /// </summary>
        private void OrderTreeBySelected()
        {
            try
            {
                if(TreeFilterFactories.Any(f=>f.Use))
                {
                    List<FilterFactoryDisplayModel> list = new List<FilterFactoryDisplayModel>();
                    List<FilterFactoryDisplayModel> notUsed = new List<FilterFactoryDisplayModel>();

                    foreach (FilterFactoryDisplayModel p in TreeFilterFactories)
                    {
                        if (p.Use) list.Add(p);
                        else notUsed.Add(p);
                    }

                    list.AddRange(notUsed);

                    // Setting the property to null before assigning the reordered list means the
                    // view always sees a new collection, even when it would hold the same items.
                    // The setter detaches the handler from the old collection and subscribes to
                    // the new one only.
                    TreeFilterFactories = null;
                    TreeFilterFactories = new ObservableCollectionWithItemChangeEvent<FilterFactoryDisplayModel>(list);
                }
            }
            catch { }
        }

        #endregion Helpers

        #region Search

        private void SearchFilters()
        {
            TreeFilterFactories = null;

            if(!string.IsNullOrWhiteSpace(SearchCriteria))
            {
                // Case-insensitive substring match on Name, so "wall" matches "Walls by level"; an
                // empty or whitespace-only text shows all combined entries.
                TreeFilterFactories = new ObservableCollectionWithItemChangeEvent<FilterFactoryDisplayModel>(_treeFiltersCombined.FindAll(field => field.Name.IndexOf(SearchCriteria, System.StringComparison.OrdinalIgnoreCase) >= 0));
            }
            else
            {
                TreeFilterFactories = new ObservableCollectionWithItemChangeEvent<FilterFactoryDisplayModel>(_treeFiltersCombined);
            }

            // Used entries are moved to the top of the filtered results as well.
            OrderTreeBySelected();
        }

        #endregion Search

        #region Commands

        private void InitializeCommands()
        {
            OkCommand = new RelayCommand(ExecuteOkCommand);
            CancelCommand = new RelayCommand(ExecuteCancelCommand);

            UpCommand = new RelayCommandWithRS(ExecuteUpCommand, IsUpEnabled);
            DownCommand = new RelayCommandWithRS(ExecuteDownCommand, IsDownEnabled);
        }

        /// <summary>
        /// Up is disabled for the first entry. A missing selection, a null collection or any other
        /// exception also disables it.
        /// </summary>
        private bool IsUpEnabled(object obj)
        {
            try
            {
                return IsTreeFilterFactorySelected() && TreeFilterFactories.IndexOf(SelectedTreeFilterFactory) > 0;
            }
            catch { }
            return false;
        }

        private bool IsDownEnabled(object obj)
        {
            try
            {
                // Down is disabled for the last entry; as with Up, a missing selection or an
                // exception disables it.
                return IsTreeFilterFactorySelected() && TreeFilterFactories.IndexOf(SelectedTreeFilterFactory) < (TreeFilterFactories.Count - 1);
            }
            catch { }
            return false;
        }

        private bool IsTreeFilterFactorySelected()
        {
            return SelectedTreeFilterFactory != null;
        }

        public override void ViewLoaded()
        {
        }

        private void ExecuteUpCommand(object obj)
        {
            // The selection is kept in a local and assigned again after the move, so the same item
            // stays selected.
            FilterFactoryDisplayModel tree = SelectedTreeFilterFactory;
            TreeFilterFactories.MoveUp(SelectedTreeFilterFactory);
            SelectedTreeFilterFactory = tree;
        }

        private void ExecuteDownCommand(object obj)
        {
            FilterFactoryDisplayModel tree = SelectedTreeFilterFactory;
            // Same selection handling as the up move, with the entry moved one place toward the
            // end.
            TreeFilterFactories.MoveDown(SelectedTreeFilterFactory);
            SelectedTreeFilterFactory = tree;
        }

        private void ExecuteOkCommand(object obj)
        {
            TreeFiltersConfiguration dto = new TreeFiltersConfiguration();

            // Entries in the visible list are saved first, in their displayed order. An entry in
            // use that is hidden by the search text is saved after them.
            List<FilterFactoryDisplayModel> filters = TreeFilterFactories.ToList().FindAll(x => x.Use);
            // The Contains check skips entries already taken from the visible list, so none is
            // saved twice. Parameter factories are absent from the combined list while
            // ShowElementParameters is off, so their Use flags are not saved then.
            filters.AddRange(_treeFiltersCombined.FindAll(x => x.Use && !filters.Contains(x)));
            foreach(FilterFactoryDisplayModel f in filters)
            {
                // Only GUID and source are stored; LoadTreeFilters later matches on GUID alone to
                // restore each Use flag and the order.
                dto.TreeFilters.Add(new TreeFilter(f.GUID, f.Source));
            }

            _treeFiltersRepository.Save(dto);
            CloseView(true);
        }

        private void ExecuteCancelCommand(object obj)
        {
            // Closes without saving, but Use flags and order changed in the dialog stay on the
            // in-memory model objects.
            CloseView(false);
        }

        /// <summary>
        /// Regenerates Tree filters list
        /// </summary>
        private void FillTreeFilters()
        {
            // When neither predefined nor parameter factories exist, the visible list is not
            // rebuilt at all.
            if (!_treeFilterFactoriesCached.IsNullOrEmptyIList() || !_treeFiltersByParametersFactories.IsNullOrEmptyIList())
            {
                // Unlike SearchFilters this ignores SearchCriteria and lists every predefined
                // entry, plus the parameter entries when they are shown.
                List<FilterFactoryDisplayModel> list = new List<FilterFactoryDisplayModel>();

                list.AddRange(_treeFilterFactoriesCached);
                if(_showElementParameters)
                {
                    list.AddRange(_treeFiltersByParametersFactories);
                }

                TreeFilterFactories = null;
                TreeFilterFactories = new ObservableCollectionWithItemChangeEvent<FilterFactoryDisplayModel>(list);

                // Puts used entries at the top of the rebuilt list.
                OrderTreeBySelected();
            }
        }
        #endregion Commands
    }
}
