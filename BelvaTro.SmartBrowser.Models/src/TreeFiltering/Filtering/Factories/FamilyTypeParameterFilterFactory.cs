/*
 * Gives a family one StringFilter holding its first type's value for the configured parameter, or
 * Empty when no value can be read.
 */
using System.Collections.Generic;
using BraveNo.ElementExtentions;
using BraveNo.Repository.Data.Factory.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;
using static BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Factories {
    public class FamilyTypeParameterFilterFactory : IFilterFactory<oFamily> {
        private IFactory<Searching.ISearcher<Models.FamilyLibrary.ParameterData>, SearchModel> _typeSearcherFactory;
        private ParameterData _parameterData;

        public FamilyTypeParameterFilterFactory(DocumentContainer docH, ParameterData parameterData) {
            this._parameterData = parameterData;
        }

        public List<ITreeFilter<oFamily>> Construct(oFamily item) {
            string value = null;
            try {
                // Only the first type is read. Types[0] is indexed directly, so a family with no
                // types throws here, and the catch below then leaves value null.
                if (!CollectionUtils.IsNullOrEmptyIList(item?.Types[0]?.Parameters)) {
                    value = this._parameterData[item.Types[0]]?.ToString();
                }
            } catch {
            }
            // A null value becomes Empty inside StringFilter.
            List<ITreeFilter<oFamily>> filters = new List<ITreeFilter<oFamily>> {
                new  StringFilter<oFamily>(value)
            };
            return filters;
        }
    }
}
