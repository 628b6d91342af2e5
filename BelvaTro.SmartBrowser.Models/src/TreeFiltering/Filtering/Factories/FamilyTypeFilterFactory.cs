/*
 * Produces one TypeNameFilter for each type of a family. Each filter carries a searcher built to
 * match types whose name equals that type's name. A family with three types gives three filters,
 * and a family with no types gives an empty list.
 */
using System.Collections.Generic;
using BraveNo.ElementExtentions;
using BraveNo.Repository.Data.Factory.Interfaces;
using BelvaTro.Revit.SmartBrowserDock.Common.Construction;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching.Filters.CombinedFilters;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching.Filters.TextFilters;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.ModelValueGetters;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Mui;
using Autodesk.Revit.DB;
using static BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Factories {
    public class FamilyTypeFilterFactory : IFilterFactory<oFamily> {
        /// <summary>
        /// Given by the caller and used to build one searcher per type from a SearchModel.
        /// </summary>
        private IFactory<Searching.ISearcher<oType>, SearchModel> _typeSearcherFactory;

        public FamilyTypeFilterFactory(DocumentContainer docH, IFactory<Searching.ISearcher<oType>, SearchModel> typeSearcherFactory) {
            _typeSearcherFactory = typeSearcherFactory;
        }

        public List<ITreeFilter<oFamily>> Construct(oFamily item) {
            List<ITreeFilter<oFamily>> filters = new List<ITreeFilter<oFamily>>();
            foreach (Models.FamilyLibrary.oType type in item.Types) {
                // The type name is the search criteria. The value getters read type names from
                // both the family's types and single types, and the filter tests for equality as
                // text or as a number.
                Searching.ISearcher<oType> searcher = _typeSearcherFactory.Construct(new SearchModel() {
                    SearchCriteria = type.Name,
                    FamilyValueGetterFactory = new FamilyValuesGetterFactory() {
                        Name = SmartBrowserMui.GetString("comboBoxItemSearchFamilyType", "Family Type"),
                        FamilyValueGetterFactory = new QuickFactory<IManyFactory<object, oFamily>, object>((object o) => new FamilyTypeValuesGetter(new ValueGetter<oType>((oType t) => t.Name))),
                        TypeValueGetterFactory = new QuickFactory<IManyFactory<object, oType>, object>((object o) => new ValueGetter<oType>((oType t) => t.Name))
                    },
                    SearchFilterFactory = new SearchFilterFactory() {
                        Name = SmartBrowserMui.GetString("comboBoxItemSearchEquals", "Equals"),
                        Factory = new QuickFactory<BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>((object o) => new EqualTextOrNumericSearchFilter(new EqualTextSearchFilter(), new Searching.Filters.NumericFilters.EqualNumericSearchFilter())),
                        Type = SearchFilterFactory.FilterType.StringType | SearchFilterFactory.FilterType.NumericType
                    }
                });
                // The filter's text falls back to Empty for a blank name, while the searcher keeps
                // the raw name as its criteria.
                filters.Add(new TypeNameFilter<oFamily>(type.Name, searcher));
            }
            return filters;
        }
    }
}
