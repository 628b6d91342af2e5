/*
 * Groups families by unit type. Each family gets a single StringFilter, and StringFilter's text
 * equality merges families that have the same unit type into one node.
 */
using System;
using System.Collections.Generic;
using BraveNo.Repository.Data.Factory.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using static BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Factories {
    /// <summary>
    /// One filter per family, keyed by unit type; a blank value becomes "Empty".
    /// </summary>
    public class UnitTypeFilterFactory : IFilterFactory<oFamily> {
        /// <summary>
        /// Construct never reads this field; it takes UnitType straight from the item.
        /// </summary>
        private static readonly Func<oFamily, string> _valueProvider = (f) => f.UnitType;

        public List<ITreeFilter<oFamily>> Construct(oFamily item) {
            // A null, empty or whitespace unit type goes to the same "Empty" node as a unit type
            // whose text is "Empty".
            List<ITreeFilter<oFamily>> filters = new List<ITreeFilter<oFamily>> {
                 new StringFilter<oFamily>(item.UnitType)
            };
            return filters;
        }
    }
}
