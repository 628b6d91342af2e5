using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BraveNo.Common.Excecutors.Interfaces;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.Progress;
using BraveNo.ElementExtentions;
using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.DAL.FamilyManagers;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.BrowserTreeOrganizer;
using BelvaTro.SmartBrowser.UI.ViewModels.Events;
using BelvaTro.SmartBrowser.UI.Views.FamiliesBrowses;
using Prism.Events;

namespace BelvaTro.SmartBrowser.UI.ViewModels.Browser
{
    /// <summary>
    /// The picked families with the types the current type search leaves; loads them (or chosen
    /// types) into the project, or opens a family, through the family manager on the host's thread.
    /// </summary>
    public class SelectedFamilyViewModel : ViewModelBase
    {
        private readonly IExecutor<Action> _taskExecutor;
        private readonly IFamilyManager _familyManager;
        private List<oFamily> _selectedFamilies = new List<oFamily>();
        private ISearcher<oType> _typeSearcher = new EmptySearcher<oType>();
        private ObservableCollection<oType> _types;
        private oType _selectedType;

        public SelectedFamilyViewModel(SmartBrowserType browserType,
                                       DocumentContainer docH,
                                       IEventAggregator eventAggregator,
                                       IExecutor<Action> taskExecutor,
                                       IMessageDialogService messageDialogService,
                                       IProgressDialogService progressDialogService,
                                       IFamilyManager familyManager)
        {
            _taskExecutor = taskExecutor;
            _familyManager = familyManager;

            LoadFamilyCommand = new RelayCommandWithRS(x => _taskExecutor.Execute(() => _familyManager.Load(_selectedFamilies)), x => _selectedFamilies.Any());
            LoadTypeCommand = new RelayCommandWithRS(x => _taskExecutor.Execute(() => _familyManager.LoadType(SelectedFamily, SelectedType)), x => SelectedType != null);
            LoadTypesCommand = new RelayCommandWithRS(x => ExecuteLoadTypesCommand(), x => _selectedFamilies.Any());
            OpenFamilyCommand = new RelayCommandWithRS(x => _taskExecutor.Execute(() => _familyManager.Open(SelectedFamily)), x => SelectedFamily != null);

            eventAggregator.GetEvent<FamilySelectionChangedEvent>().Subscribe(x => { _selectedFamilies = x?.ToList() ?? new List<oFamily>(); ShowTypes(); });
            eventAggregator.GetEvent<SearchEvent<oType>>().Subscribe(x => { _typeSearcher = x.Searcher ?? new EmptySearcher<oType>(); ShowTypes(); });
        }

        public RelayCommandWithRS LoadFamilyCommand { get; }
        public RelayCommandWithRS LoadTypeCommand { get; }
        public RelayCommandWithRS LoadTypesCommand { get; }
        public RelayCommandWithRS OpenFamilyCommand { get; }

        /// <summary>
        /// The first picked family.
        /// </summary>
        public oFamily SelectedFamily => _selectedFamilies.FirstOrDefault();

        public ObservableCollection<oType> Types
        {
            get => _types;
            set => SetProperty(ref _types, value);
        }

        public oType SelectedType
        {
            get => _selectedType;
            set => SetProperty(ref _selectedType, value);
        }

        private void ShowTypes()
        {
            OnPropertyChanged(nameof(SelectedFamily));
            Types = new ObservableCollection<oType>(_typeSearcher.Search(SelectedFamily?.Types ?? new List<oType>()));
            SelectedType = Types.FirstOrDefault();
        }

        /// <summary>
        /// The type picker over the picked families; the ticked types are loaded.
        /// </summary>
        private void ExecuteLoadTypesCommand()
        {
            var vm = new SelectTypesForLoadViewModel(_selectedFamilies);
            if (new SelectTypesForLoadView(vm).ShowDialog() == true)
            {
                var args = vm.FamilyTypes.Where(f => f.FamilyTypes.Any(t => t.IsSelected))
                             .Select(f => new LoadTypesArgs(f.Family, f.FamilyTypes.Where(t => t.IsSelected).Select(t => t.Type).ToList()))
                             .ToList();
                _taskExecutor.Execute(() => _familyManager.LoadTypes(args));
            }
        }
    }
}
