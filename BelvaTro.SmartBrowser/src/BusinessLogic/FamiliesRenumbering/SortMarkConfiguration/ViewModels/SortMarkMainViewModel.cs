/*
 * A view model for a sort mark configuration dialog. It edits a mark parameter, a sort direction,
 * four parameter selections (grouping, numbering, sorting and sort mark parts) and three type
 * filters. Repository events drive it: a changed configuration is bound into freshly built
 * selection and filtering view models, and each save, save-as or rename request is answered by
 * publishing that same configuration after the UI state has been copied back into it. The
 * configuration instance is shared between binding and saving, so the object that is published is
 * the object last received from the repository.
 */
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.Filtering.Model;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.CommonControls.Filtering.Implementations.Persistance;
using BraveNo.CommonControls.UI;
using BraveNo.CommonControls.UI.ItemsSelection;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.Events;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.ViewModels;
using BraveNo.Common.Model;
using BraveNo.ElementExtentions;
using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.Services;
using BelvaTro.SmartBrowser.DAL.LibraryReaders.LibraryControllers;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.ViewModels
{
    public class SortMarkMainViewModel : ViewModelBaseWithUIValidation
    {
        private UiState _uiStatus;
        private DocumentContainer _docH;
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// The configuration last received through RepositoryChangedEvent.
        /// GetCurrentSBSortMarkConfiguration overwrites its fields in place rather than building a
        /// new object.
        /// </summary>
        private SBSortMarkConfiguration _currentConfig;

        private List<DisplayModel<ParameterData>> _sortMarkTextParameters;

        /// <summary>
        /// Parameters offered to the grouping, numbering and sorting lists. They are also the
        /// lookup source for reattaching ValueGetterSetter to bound parameters, including sort mark
        /// parts.
        /// </summary>
        private List<DisplayModel<ParameterData>> _availableParameters;
        /// <summary>
        /// Items offered to the sort mark parts list; each binding copies this list before handing
        /// it over.
        /// </summary>
        private List<DisplayModel<NumberingPart<ParameterData>>> _sortMarkAvailableParameters;
        private RepositoryManager<SBSortMarkConfiguration> _repository;

        private DisplayModel<ParameterData> _markParameter;
        private ListSortDirection _sortDirection;

        private DisplayModel<CategoryNameAndId> _category;
        private ListViewItemSelectionViewModel<ParameterData> _groupingSelectionVm;
        private ListViewItemSelectionViewModel<ParameterData> _numberingSelectionVm;
        private ListViewItemSelectionViewModel<ParameterData> _sortingSelectionVm;
        private ListViewItemSelectionViewModel<NumberingPart<ParameterData>> _sortMarkSelectionVM;

        /// <summary>
        /// Asked by the change-mark command for a replacement mark parameter; it may be null, in
        /// which case the command does nothing.
        /// </summary>
        private ISimpleListParameterSelectionProvider<ParameterData> _sortMarkParameterProvider;
        
        private FilteringBy3ViewModel<oType, ParameterData, object> _filteringVm;
        /// <summary>
        /// Filters used to build a new filtering view model on every bind.
        /// </summary>
        private List<IFilterBy<oType, ParameterData, object>> _availableTypeFilters;

        public UiState UiStatus
        {
            get { return _uiStatus; }
            set { SetProperty(ref _uiStatus, value); }
        }

        public DocumentContainer DocH
        {
            get { return _docH; }
            set { SetProperty(ref _docH, value); }
        }

        /// <summary>
        /// Unlike the other properties, the setter raises no change notification.
        /// </summary>
        public SBSortMarkConfiguration CurrentConfig
        {
            get { return _currentConfig; }
            set
            {
                _currentConfig = value;
            }
        }
        #region Commands
        public ICommand ChangeMarkParameterCommand { get; private set; }
        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        #endregion
                
        public RepositoryManager<SBSortMarkConfiguration> Repository
        {
            get { return _repository; }
            set { SetProperty(ref _repository, value); }
        }

        public DisplayModel<ParameterData> MarkParameter
        {
            get { return _markParameter; }
            set { SetProperty(ref _markParameter, value); }
        }

        public ListSortDirection SortDirection
        {
            get { return _sortDirection; }
            set { SetProperty(ref _sortDirection, value); }
        }

        public DisplayModel<CategoryNameAndId> Category
        {
            get { return _category; }
            set { SetProperty(ref _category, value); }
        }
        public ListViewItemSelectionViewModel<ParameterData> GroupingSelectionVM
        {
            get { return _groupingSelectionVm; }
            set { SetProperty(ref _groupingSelectionVm, value); }
        }
        public ListViewItemSelectionViewModel<ParameterData> NumberingSelectionVM
        {
            get { return _numberingSelectionVm; }
            set { SetProperty(ref _numberingSelectionVm, value); }
        }
        public ListViewItemSelectionViewModel<ParameterData> SortingSelectionVM
        {
            get { return _sortingSelectionVm; }
            set { SetProperty(ref _sortingSelectionVm, value); }
        }
        public ListViewItemSelectionViewModel<NumberingPart<ParameterData>> SortMarkSelectionVM
        {
            get { return _sortMarkSelectionVM; }
            set { SetProperty(ref _sortMarkSelectionVM, value); }
        }

        /// <summary>
        /// Raises a change notification on every assignment, even when the same instance is
        /// assigned again.
        /// </summary>
        public FilteringBy3ViewModel<oType, ParameterData, object> FilteringVM
        {
            get { return _filteringVm; }
            set
            {
                _filteringVm = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// categoryNameAndId and sortMarkParameter are dereferenced here, so they must not be null.
        /// The selection view models and FilteringVM stay null until the first
        /// RepositoryChangedEvent arrives.
        /// </summary>
        public SortMarkMainViewModel(DocumentContainer docH,
            RepositoryManager<SBSortMarkConfiguration> repository,
            IEventAggregator eventAggregator,
            CategoryNameAndId categoryNameAndId,
            ParameterData sortMarkParameter,
            List<DisplayModel<ParameterData>> parameters,
            List<DisplayModel<NumberingPart<ParameterData>>> sortMarkAvailableParameters,
            ISimpleListParameterSelectionProvider<ParameterData> sortMarkParameterProvider,
            List<IFilterBy<oType, ParameterData, object>> availableTypeFilters)
        {
            DocH = docH;
            Repository = repository;
            _eventAggregator = eventAggregator;
            // The category is keyed by its Id as a string and shown by its Name.
            Category = new DisplayModel<CategoryNameAndId>(categoryNameAndId.Id.ToString(), categoryNameAndId.Name, categoryNameAndId);
            MarkParameter = new DisplayModel<ParameterData>(sortMarkParameter.ParameterGUID, sortMarkParameter.NameSource, sortMarkParameter);
            _availableParameters = parameters;
            _sortMarkAvailableParameters = sortMarkAvailableParameters;
            _sortMarkParameterProvider = sortMarkParameterProvider;
            _availableTypeFilters = availableTypeFilters;

            // Commands are created before subscribing, so an event handled straight after
            // subscription finds them in place.
            Initialize();
            SubscribeEvents();
        }

        private void Initialize()
        {
            ChangeMarkParameterCommand = new RelayCommand(ExecuteChangeMarkParameterCommand);
            // Only OK has a can-execute check; Cancel is always enabled.
            OkCommand = new RelayCommandWithRS(ExecuteOkCommand, CanExecuteOkCommand);
            CancelCommand = new RelayCommandWithRS(ExecuteCloseCommand);
        }
        
        private void SubscribeEvents()
        {
            _eventAggregator.GetEvent<RepositoryChangedEvent<SBSortMarkConfiguration>>().Subscribe(BindActiveConfig);
            _eventAggregator.GetEvent<RepositorySaveInvokedEvent>().Subscribe(SaveConfig);
            _eventAggregator.GetEvent<RepositorySaveAsInvokedEvent>().Subscribe(SaveAsConfig);
            _eventAggregator.GetEvent<RepositoryRenameInvokedEvent>().Subscribe(RenameConfig);
        }

        /// <summary>
        /// Also called by the OK command before the view closes.
        /// </summary>
        private void SaveConfig()
        {
            _eventAggregator.GetEvent<RepositorySaveEvent<SBSortMarkConfiguration>>().Publish(GetCurrentSBSortMarkConfiguration());
        }

        private void SaveAsConfig()
        {
            _eventAggregator.GetEvent<RepositorySaveAsEvent<SBSortMarkConfiguration>>().Publish(GetCurrentSBSortMarkConfiguration());
        }

        private void RenameConfig()
        {
            _eventAggregator.GetEvent<RepositoryRenameEvent<SBSortMarkConfiguration>>().Publish(GetCurrentSBSortMarkConfiguration());
        }

        /// <summary>
        /// config is dereferenced on its first member access, so it must not be null even though
        /// later lines use null-conditional access. Getters and setters are reattached before the
        /// display models are built, so the models wrap the patched instances.
        /// </summary>
        private void BindActiveConfig(SBSortMarkConfiguration config)
        {
            _currentConfig = config;

            // When the configuration has no mark parameter, the previous MarkParameter is kept.
            if (config.MarkParameter != null)
            {
                MarkParameter = new DisplayModel<ParameterData>(config.MarkParameter.ParameterGUID, config.MarkParameter.NameSource, config.MarkParameter);
            }
            SortDirection = config.SortDirection;

            AssignValueGettersAndSetters(config?.ParamsGroupBy);
            AssignValueGettersAndSetters(config?.ParamsNumberBy);
            AssignValueGettersAndSetters(config?.ParamsSortBy);
            AssignValueGettersAndSetters(config?.SortMarkParts);

            // A new list holding the same DisplayModel objects, so each selection view model
            // receives its own list.
            var availableParms = _availableParameters.Select(x => x).ToList();
            var selectedGroupingParams = config?.ParamsGroupBy?.Select(x =>
                new DisplayModel<ParameterData>(x.ParameterGUID, x.NameSource, x));

            // Null when the configuration has no ParamsGroupBy, which gives an empty selection.
            if (selectedGroupingParams == null)
            {
                selectedGroupingParams = new List<DisplayModel<ParameterData>>();
            }

            // Grouping and numbering pass Collapsed for displayingVisibility, while sorting and
            // sort mark parts pass Visible.
            GroupingSelectionVM = new ListViewItemSelectionViewModel<ParameterData>(availableParms,
                new List<DisplayModel<ParameterData>>(selectedGroupingParams), true, displayingVisibility: System.Windows.Visibility.Collapsed);


            availableParms = _availableParameters.Select(x => x).ToList();
            var selectedNumberingParams = config?.ParamsNumberBy?.Select(x =>
                new DisplayModel<ParameterData>(x.ParameterGUID, x.NameSource, x));
            
            if (selectedNumberingParams == null)
            {
                selectedNumberingParams = new List<DisplayModel<ParameterData>>();
            }

            NumberingSelectionVM = new ListViewItemSelectionViewModel<ParameterData>(availableParms,
                new List<DisplayModel<ParameterData>>(selectedNumberingParams), true, displayingVisibility: System.Windows.Visibility.Collapsed);


            availableParms = _availableParameters.Select(x => x).ToList();
            var selectedSortParams = config?.ParamsSortBy?.Select(x =>
                new DisplayModel<ParameterData>(x.ParameterGUID, x.NameSource, x));

            if (selectedSortParams == null)
            {
                selectedSortParams = new List<DisplayModel<ParameterData>>();
            }
            SortingSelectionVM = new ListViewItemSelectionViewModel<ParameterData>(availableParms,
                new List<DisplayModel<ParameterData>>(selectedSortParams), true, displayingVisibility: System.Windows.Visibility.Visible);


            // Sort mark parts are keyed by their inner parameter's GUID and name. Each part must
            // therefore have a non-null Parameter.
            var selectedSortMarkParts = config?.SortMarkParts == null ? new List<DisplayModel<NumberingPart<ParameterData>>>() 
                : new List<DisplayModel<NumberingPart<ParameterData>>>(config?.SortMarkParts?.Select(x => 
                new DisplayModel<NumberingPart<ParameterData>>(x.Parameter.ParameterGUID, x.Parameter.NameSource, x)));
            
            SortMarkSelectionVM = new ListViewItemSelectionViewModel<NumberingPart<ParameterData>>(_sortMarkAvailableParameters.Select(x => x).ToList(),
                selectedSortMarkParts, true, displayingVisibility: System.Windows.Visibility.Visible);

            // The three filter slots are filled from indexes 0 to 2. When FilterRules or Filters
            // is null, null is passed; otherwise Filters must hold at least three entries.
            var vm = FilteringBy3ViewModel<oType, ParameterData, object>.ConstructFilteringViewModel(_availableTypeFilters);
            PersitedFilterWithBooleanOperationManager<oType, ParameterData>.SetValuesByConfig(vm.Filter1, config.FilterRules?.Filters?[0]);
            PersitedFilterWithBooleanOperationManager<oType, ParameterData>.SetValuesByConfig(vm.Filter2, config.FilterRules?.Filters?[1]);
            PersitedFilterWithBooleanOperationManager<oType, ParameterData>.SetValuesByConfig(vm.Filter3, config.FilterRules?.Filters?[2]);
            // Assigned only after all three filters are filled, so the view receives a view model
            // that is already populated.
            FilteringVM = vm;
        }

        /// <summary>
        /// For each parameter, the first available parameter that is equal by Equals lends its
        /// non-null ValueGetterSetter. A null or empty list does nothing. Any exception is
        /// swallowed, leaving the parameters after the failing one unpatched.
        /// </summary>
        private void AssignValueGettersAndSetters(List<ParameterData> deserializedParams)
        {
            try
            {
                if (deserializedParams.IsNullOrEmptyIList() == false)
                {
                    foreach (var p in deserializedParams)
                    {
                        
                        var source = _availableParameters.Find(x => p.Equals(x.Value));
                        if (source != null && source.Value.ValueGetterSetter != null)
                        {
                            p.ValueGetterSetter = source.Value.ValueGetterSetter;
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Matches each part's Parameter against _availableParameters, not
        /// _sortMarkAvailableParameters. A part with a null Parameter throws, and the catch ends
        /// the loop.
        /// </summary>
        private void AssignValueGettersAndSetters(List<NumberingPart<ParameterData>> deserializedParams)
        {
            try
            {
                if (deserializedParams.IsNullOrEmptyIList() == false)
                {
                    foreach (var p in deserializedParams)
                    {

                        var source = _availableParameters.Find(x => p.Parameter.Equals(x.Value));
                        if (source != null && source.Value.ValueGetterSetter != null)
                        {
                            p.Parameter.ValueGetterSetter = source.Value.ValueGetterSetter;
                        }
                    }
                }
            }
            catch
            { }
        }

        private void OkCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            CanExecuteOkCommand(null);
        }

        /// <summary>
        /// The UI is marked Busy while the repository initialises, and Loaded once the awaited call
        /// returns.
        /// </summary>
        public override async void ViewLoaded()
        {
            UiStatus = UiState.Busy;
            await LoadSettings();
            UiStatus = UiState.Loaded;
        }

        private async Task LoadSettings()
        {
            await Repository.Init();
        }

        /// <summary>
        /// Returns false while any UI validation error exists. Otherwise it returns true only when
        /// sort mark parts exist with at least one selected. Before the first bind,
        /// SortMarkSelectionVM is null, so the null-conditional result compared with false gives
        /// false.
        /// </summary>
        private bool CanExecuteOkCommand(object obj)
        {
            if (_uiErrors.Any() == false)
            {
                return SortMarkSelectionVM?.SelectedItems.IsNullOrEmptyIList() == false;
            }
            return false;
        }

        /// <summary>
        /// Publishes the save request and then closes with true; nothing waits for the repository
        /// to finish saving.
        /// </summary>
        private void ExecuteOkCommand(object obj)
        {
            SaveConfig();
            CloseView(true);
        }

        /// <summary>
        /// Copies the UI state into _currentConfig and returns that same instance. The filter slots
        /// are written into the existing Filters collection, so FilterRules.Filters must already
        /// exist with three slots. Any exception, such as a selection view model that is still
        /// null, stops the copy partway and returns the partially updated object.
        /// </summary>
        public SBSortMarkConfiguration GetCurrentSBSortMarkConfiguration()
        {
            try
            {
                _currentConfig.MarkParameter = MarkParameter.Value;
                _currentConfig.SortDirection = SortDirection;
                _currentConfig.ParamsGroupBy = new List<ParameterData>(GroupingSelectionVM.SelectedItems.Select(x => x.Value));
                _currentConfig.ParamsNumberBy = new List<ParameterData>(NumberingSelectionVM.SelectedItems.Select(x => x.Value));
                _currentConfig.ParamsSortBy = new List<ParameterData>(SortingSelectionVM.SelectedItems.Select(x => x.Value));
                _currentConfig.SortMarkParts = new List<NumberingPart<ParameterData>>(SortMarkSelectionVM.SelectedItems.Select(x => x.Value));
                _currentConfig.FilterRules.Filters[0] = PersitedFilterWithBooleanOperationManager<oType, ParameterData>.Convert(FilteringVM.Filter1);
                _currentConfig.FilterRules.Filters[1] = PersitedFilterWithBooleanOperationManager<oType, ParameterData>.Convert(FilteringVM.Filter2);
                _currentConfig.FilterRules.Filters[2] = PersitedFilterWithBooleanOperationManager<oType, ParameterData>.Convert(FilteringVM.Filter3);
            }
            catch
            { }
            return _currentConfig;
        }

        /// <summary>
        /// The mark parameter is replaced only when the provider returns a parameter that differs
        /// from the current one by Equals. For example, picking the already active parameter leaves
        /// MarkParameter untouched and raises no notification.
        /// </summary>
        private void ExecuteChangeMarkParameterCommand(object obj)
        {
            var param = _sortMarkParameterProvider?.Provide();
            if (param != null &&
                param.Equals(MarkParameter.Value) == false)
            {
                MarkParameter = new DisplayModel<ParameterData>(param.ParameterGUID, param.NameSource, param);
            }
        }

        /// <summary>
        /// Closes with false without publishing a save, so edits stay only in the bound instance.
        /// </summary>
        private void ExecuteCloseCommand(object obj)
        {
            CloseView(false);
        }
    }
}
