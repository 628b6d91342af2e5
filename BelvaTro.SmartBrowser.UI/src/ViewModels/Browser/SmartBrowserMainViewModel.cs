/*
 * Main view model of the family browser: it builds one LibraryRepositoryViewModel per configured
 * library location, tracks the selected one and reacts to event-aggregator messages. Assigning
 * SelectedFamilyRepository saves it as the active library and publishes
 * FamiliesRepositoryChangedEvent, which is how other view models learn about the selection.
 * Several methods assign the same value again to re-run that publication after a reload. Edit jobs
 * and the options dialog run through the task executor, loading events toggle Loaded, and mouse
 * enter checks every repository's file for changes made from outside.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using BraveNo.Common.Excecutors.Interfaces;
using BraveNo.Common.UI;
using BraveNo.ElementExtentions;
using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository;
using BelvaTro.SmartBrowser.DAL.FamilyManagers;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.BrowserTreeOrganizer;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.HelperViewModels;
using BelvaTro.SmartBrowser.UI.ViewModels.Events;
using BelvaTro.SmartBrowser.UI.ViewModels.OptionsViewModel;
using BelvaTro.SmartBrowser.UI.Views.FamiliesBrowses;
using BelvaTro.SmartBrowser.UI.Views.OptionsView;
using BraveNo.Utilities;
using Prism.Events;
using Autodesk.Revit.UI;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.Progress;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.DAL.XmlLibraryStatusProviders;

namespace BelvaTro.SmartBrowser.UI.ViewModels.Browser
{
    public class SmartBrowserMainViewModel : ViewModelBase
    {

        /// <summary>
        /// Starts as Local but is always replaced by the constructor argument.
        /// </summary>
        private SmartBrowserType _browserType = SmartBrowserType.Local;
        private IExecutor<Action> _taskExecutor;
        private DocumentContainer _docH;
        private IMessageDialogService _messageDialogService;
        private IProgressDialogService _progressDialogService;
        private IEventAggregator _eventAggregator;
        private OptionsMainVM _localVm;
        private CompanyLibraryRepositoryVM _companyVm;
        private ISmartBrowserLibraresConfigurationProvider _browserLibraryConfigProvider;
        private IFamiliesXmlLibraryRepositoryFactory _familiesXmlLibraryRepositoryFactory;
        private IXmlLibrarySynchronizationStatusProvider _xmlLibrarySynchronizationStatusProvider;
        private IModifyFamiliesInvoker _modifyFamiliesInvoker;
        private LibraryRepositoryViewModel _selectedFamilyRepository;
        private ObservableCollection<LibraryRepositoryViewModel> _familyRepositories;
        private ILibraryElementsNumbererAsync _libraryElementsNumberer;

        public SmartBrowserType BrowserType
        {
            get => _browserType;
            set => SetProperty(ref _browserType, value);
        }

        #region Commands

        public RelayCommand ShowOptionsCommand { get; private set; }
        public RelayCommand SearchCommand { get; private set; }
        public ICommand SortMarkLibraryCommand { get; private set; }

        #endregion

        #region ChildViewModels
        public FamilyListViewModel FamiliesListVM { get; private set; }
        public FamiliesTreeViewModel FamiliesTreeViewVM { get; private set; }
        public SelectedFamilyViewModel SelectedFamilyVM { get; private set; }
        public FamilySearchViewModel FamilySearchVM { get; private set; }

        #endregion
        public LibraryRepositoryViewModel SelectedFamilyRepository
        {
            get => _selectedFamilyRepository;
            set
            {
                // The SetActive and Publish calls below run on every assignment, even when the
                // value is unchanged; reload paths depend on this, and assigning null publishes
                // null and passes null to SetActive.
                SetProperty(ref _selectedFamilyRepository, value);
                _browserLibraryConfigProvider?.SetActive(_selectedFamilyRepository?.LibLocation);
                _eventAggregator.GetEvent<FamiliesRepositoryChangedEvent>().Publish(_selectedFamilyRepository);
            }
        }

        public ObservableCollection<LibraryRepositoryViewModel> FamilyRepositories
        {
            get => _familyRepositories;
            set => SetProperty(ref _familyRepositories, value);
        }

        /// <summary>
        /// True by default; false from FamiliesLibraryLoadingStartedEvent until
        /// FamilyLoadingFinishedEvent.
        /// </summary>
        private bool _loaded = true;
        public bool Loaded
        {
            get => _loaded;
            set
            {
                _loaded = value;
                OnPropertyChanged(nameof(Loaded));
            }
        }

        public SmartBrowserMainViewModel(SmartBrowserType browserType,
                                         IEventAggregator eventAggregator,
                                         IExecutor<Action> taskExecutor,
                                         DocumentContainer docH,
                                         IMessageDialogService messageDialogService,
                                         IProgressDialogService progressDialogService,
                                         OptionsMainVM localVm, CompanyLibraryRepositoryVM companyVm,
                                         ISmartBrowserLibraresConfigurationProvider browserLibraryConfigProvider,
                                         IFamiliesXmlLibraryRepositoryFactory familiesXmlLibraryRepositoryFactory,
                                         IXmlLibrarySynchronizationStatusProvider xmlLibrarySynchronizationStatusProvider,
                                         FamiliesTreeViewModel familiesOrganizationVM,
                                         FamilyListViewModel familiesListVM,
                                         SelectedFamilyViewModel selectedFamilyVM,
                                         FamilySearchViewModel familySearchVM,
                                         IModifyFamiliesInvoker modifyFamiliesInvoker,
                                         ILibraryElementsNumbererAsync libraryElementsNumberer)
        {
            _browserType = browserType;
            _eventAggregator = eventAggregator;
            _taskExecutor = taskExecutor;
            _docH = docH;
            _messageDialogService = messageDialogService;
            _progressDialogService = progressDialogService;
            _localVm = localVm;
            _companyVm = companyVm;
            _browserLibraryConfigProvider = browserLibraryConfigProvider;
            _familiesXmlLibraryRepositoryFactory = familiesXmlLibraryRepositoryFactory;
            _xmlLibrarySynchronizationStatusProvider = xmlLibrarySynchronizationStatusProvider;

            FamiliesTreeViewVM = familiesOrganizationVM;
            FamiliesListVM = familiesListVM;
            SelectedFamilyVM = selectedFamilyVM;
            FamilySearchVM = familySearchVM;
            _modifyFamiliesInvoker = modifyFamiliesInvoker;
            _libraryElementsNumberer = libraryElementsNumberer;

            // Has to run after _eventAggregator is assigned above, because subscribing reads it.
            SubscribeEvents();
            InitializeCommands();
        }

        public override void ViewLoaded()
        {
            if (_browserLibraryConfigProvider != null)
            {
                // Clearing first publishes a null selection before the list is rebuilt; with no
                // libraries configured, both stay null.
                FamilyRepositories = null;
                SelectedFamilyRepository = null;
                List<LibraryRepositoryViewModel> repos = new List<LibraryRepositoryViewModel>();
                var librariesConfig = _browserLibraryConfigProvider.Provide();

                if (!CollectionUtils.IsNullOrEmptyIList(librariesConfig?.AvailableLibraries))
                {
                    foreach (var location in librariesConfig.AvailableLibraries)
                    {
                        // Repositories are created without loading, so each Lib stays null until
                        // Load(true) is called on it.
                        var libraryRepo = new LibraryRepositoryViewModel(location,
                                                                       _familiesXmlLibraryRepositoryFactory.Construct(location));
                        repos.Add(libraryRepo);
                    }

                    FamilyRepositories = new ObservableCollection<LibraryRepositoryViewModel>(repos);

                    // Prefers the library whose ID matches the configured active one, otherwise
                    // takes the first. Example: libraries A (ID 1) and B (ID 2) with active ID 2
                    // selects B; an active ID of 3 selects A.
                    if (FamilyRepositories.Any(x => x.LibLocation.ID == librariesConfig.ActiveLibrary()?.ID))
                        SelectedFamilyRepository = FamilyRepositories.FirstOrDefault(x => x.LibLocation.ID == librariesConfig.ActiveLibrary().ID);
                    else
                        SelectedFamilyRepository = FamilyRepositories.FirstOrDefault();
                }
            }

        }
        private void SubscribeEvents()
        {
            _eventAggregator.GetEvent<ModifyFamiliesChangedEvent>()
                            .Subscribe(InvokeModifyFamilies);
            _eventAggregator.GetEvent<AddFamiliesToExistingJobChangedEvent>()
                            .Subscribe(InvokeAddFamiliesToModify);
            _eventAggregator.GetEvent<ReloadCurrentLibraryChangedEvent>()
                            .Subscribe(ReloadCurrentLibRepository);
            _eventAggregator.GetEvent<FamiliesLibraryLoadingStartedEvent>()
                            .Subscribe(FamiliesLibraryLoadingStarted);
            _eventAggregator.GetEvent<FamilyLoadingFinishedEvent>()
                            .Subscribe(FamilyLoadingFinished);
        }

        private void FamiliesLibraryLoadingStarted() => Loaded = false;

        private void FamilyLoadingFinished() => Loaded = true;

        private void InvokeAddFamiliesToModify(IEnumerable<oFamily> families)
        {
            try
            {
                // An empty sequence schedules nothing; a null sequence throws here and is
                // swallowed.
                if (families.Any())
                {
                    _taskExecutor.Execute(() =>
                    {
                        // SelectedFamilyRepository is read when the action runs, not when it is
                        // scheduled, so a selection change in between redirects the job.
                        _modifyFamiliesInvoker.InvokeElementAdditionToExistingJob(SelectedFamilyRepository.LibLocation, SelectedFamilyRepository.Lib, families);
                    });
                }
            }
            catch
            {
                // ignore
            }
        }
        private void InvokeModifyFamilies(IEnumerable<oFamily> families)
        {
            try
            {
                if (families.Any())
                {
                    _taskExecutor.Execute(() =>
                    {
                        // Same flow as adding to an existing job, but it starts a new modification
                        // job instead.
                        _modifyFamiliesInvoker.InvokeNewJob(SelectedFamilyRepository.LibLocation, SelectedFamilyRepository.Lib, families);
                    });
                }
            }
            catch
            {
            }
        }

        private void InitializeCommands()
        {
            ShowOptionsCommand = new RelayCommand(ExecuteShowOptionsCommand);
            SearchCommand = new RelayCommand(ExecuteSearchCommand);
            SortMarkLibraryCommand = new AsyncCommand(ExecuteSortMarkLibraryCommand);
        }

        private void ExecuteShowOptionsCommand(object obj)
        {
            try
            {
                // The current repository is stored as active before the options window opens.
                if (_selectedFamilyRepository != null)
                {
                    _browserLibraryConfigProvider?.SetActive(_selectedFamilyRepository?.LibLocation);
                }
                _taskExecutor.Execute(() =>
                {
                    Window optMain = null;
                    // Simple uses the company-only view, the basic types share the local options
                    // view, and the power and online types get the combined view built from both
                    // option view models.
                    switch (_browserType)
                    {
                        case SmartBrowserType.Simple:
                            optMain = new SimpleBrowserOptionsMainView(_companyVm);
                            break;
                        case SmartBrowserType.Free:
                        case SmartBrowserType.Pro:
                        case SmartBrowserType.Company:
                        case SmartBrowserType.Local:
                            optMain = new BrowserOptionsMainView(_localVm);
                            break;
                        case SmartBrowserType.Power:
                        case SmartBrowserType.PowerManage:
                        case SmartBrowserType.OnlineFree:
                        case SmartBrowserType.OnelinePremium:
                            optMain = new FullOptionsMainView(new FullOptionsMainVM(_localVm, _companyVm));
                            break;
                    }

                    RevitOwnerWindowHandler.SetParent(optMain);
                    // Only an accepted dialog (true) reruns ViewLoaded to rebuild the repositories
                    // from the possibly changed configuration; false or null leaves them as they
                    // are.
                    if (optMain.ShowDialog().GetValueOrDefault())
                    {
                        ViewLoaded();
                    }
                });
            }
            catch
            {
                // ignored
            }
        }
        public void ExecuteSearchCommand(object parameter)
        {
            // Opened modally on the calling thread, not through the task executor.
            FamilySearchMainView search = new FamilySearchMainView(FamilySearchVM);
            search.ShowDialog();

        }

        public async Task ExecuteSortMarkLibraryCommand(object parameter)
        {
            try
            {
                if (_libraryElementsNumberer != null)
                {
                    // Renumbers the currently loaded Lib through its own repository; with no
                    // selected repository the call throws and the error is swallowed.
                    await _libraryElementsNumberer.RenumberLibraryElements(SelectedFamilyRepository.Repository, SelectedFamilyRepository.Lib);
                }
            }
            catch
            {
                //ignored
            }
        }

        private void ReloadCurrentLibRepository()
        {
            try
            {
                // Reloads from the file, then assigns the same value so the setter publishes again
                // and subscribers pick up the new content.
                SelectedFamilyRepository.Load(true);
                SelectedFamilyRepository = _selectedFamilyRepository;
            }
            catch
            {
                // ignore
            }
        }
        /// <summary>
        /// Checks every repository, not just the selected one; a change in any of them reloads it
        /// and republishes the current selection. If no libraries were configured the list is null
        /// and the exception is swallowed.
        /// </summary>
        public void SmartBrowserMainView_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                bool reloadCurrentRepo = false;

                foreach (var famRepo in _familyRepositories)
                {
                    if (famRepo.WasFileModified())
                    {
                        reloadCurrentRepo = true;
                        // Loading again also stores the new timestamp, so the same change is not
                        // reported a second time.
                        famRepo.Load(true);
                    }
                }
                if (reloadCurrentRepo)
                    SelectedFamilyRepository = _selectedFamilyRepository;
            }
            catch
            {
                //ignore
            }
        }
    }
}
