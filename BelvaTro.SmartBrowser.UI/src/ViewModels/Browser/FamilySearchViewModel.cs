using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.Common.Excecutors.Interfaces;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.Progress;
using BraveNo.ElementExtentions;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.Repositories;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.Events;
using Prism.Events;

namespace BelvaTro.SmartBrowser.UI.ViewModels.Browser
{
    /// <summary>
    /// The search window: what to compare (name, type, parameter name, then its value) and how;
    /// a search publishes a family searcher (the tree answers with the families found) and a type
    /// searcher (the selected-family panel keeps the matching types).
    /// </summary>
    public class FamilySearchViewModel : ViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IFactory<ISearcher<oFamily>, SearchModel> _familySearcherFactory;
        private readonly IFactory<ISearcher<oType>, SearchModel> _typeSearcherFactory;
        private FamilyValuesGetterFactory _valueGetter;

        public FamilySearchViewModel(SmartBrowserType browserType,
                                     DocumentContainer docH,
                                     IEventAggregator eventAggregator,
                                     IExecutor<Action> taskExecutor,
                                     IMessageDialogService messageDialogService,
                                     IProgressDialogService progressDialogService,
                                     FamilyValueGetterModelRepository valueGetterRepository,
                                     SearchModelRepository searchFilterRepository,
                                     IFactory<ISearcher<oFamily>, SearchModel> familySearcherFactory,
                                     IFactory<ISearcher<oType>, SearchModel> typeSearcherFactory,
                                     SearchSettings settings)
        {
            _eventAggregator = eventAggregator;
            _familySearcherFactory = familySearcherFactory;
            _typeSearcherFactory = typeSearcherFactory;
            Settings = settings;
            ValueGetters = valueGetterRepository.Get();
            SearchFilters = searchFilterRepository.Get();
            ValueGetter = ValueGetters.FirstOrDefault();
            SearchFilter = SearchFilters.FirstOrDefault();
            InnerSearchFilter = SearchFilter;

            SearchCommand = new RelayCommand(x => Search());
            ResetCommand = new RelayCommand(x => Publish(new EmptySearcher<oFamily>(), new EmptySearcher<oType>()));
            CloseCommand = new RelayCommand(x => CloseView(false));
        }

        public SearchSettings Settings { get; }
        public List<FamilyValuesGetterFactory> ValueGetters { get; }
        public List<SearchFilterFactory> SearchFilters { get; }

        public FamilyValuesGetterFactory ValueGetter
        {
            get => _valueGetter;
            set { SetProperty(ref _valueGetter, value); OnPropertyChanged(nameof(HasInnerSearch)); }
        }

        public SearchFilterFactory SearchFilter { get; set; }
        public string SearchCriteria { get; set; }

        /// <summary>
        /// A getter with an inner search (parameter name) asks for the value as well.
        /// </summary>
        public bool HasInnerSearch => ValueGetter?.InnerSearch != null;
        public SearchFilterFactory InnerSearchFilter { get; set; }
        public string InnerSearchCriteria { get; set; }

        public RelayCommand SearchCommand { get; }
        public RelayCommand ResetCommand { get; }
        public RelayCommand CloseCommand { get; }

        public SearchModel CurrentSearch()
        {
            var model = new SearchModel { SearchCriteria = SearchCriteria, FamilyValueGetterFactory = ValueGetter, SearchFilterFactory = SearchFilter };
            if (HasInnerSearch)
                model.InnerSearch = new SearchModel { SearchCriteria = InnerSearchCriteria, FamilyValueGetterFactory = ValueGetter.InnerSearch.FamilyValueGetterFactory, SearchFilterFactory = InnerSearchFilter };
            return model;
        }

        private void Search()
        {
            var model = CurrentSearch();
            Publish(_familySearcherFactory.Construct(model), _typeSearcherFactory.Construct(model));
        }

        private void Publish(ISearcher<oFamily> families, ISearcher<oType> types)
        {
            _eventAggregator.GetEvent<SearchEvent<oFamily>>().Publish(new SearchData<oFamily>(Settings, families));
            _eventAggregator.GetEvent<SearchEvent<oType>>().Publish(new SearchData<oType>(Settings, types));
        }
    }
}
