/*
 * Answers every family with a one-entry list that holds a new EmptyFilter. The family's data is
 * never looked at.
 */
using System.Collections.Generic;
using BraveNo.Repository.Data.Factory.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using static BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Factories {
    /// <summary>
    /// Puts every family under one shared empty filter.
    /// </summary>
    public class EmptyFilterFactory : IFilterFactory<oFamily> {
        /// <summary>
        /// The item argument is never read, so the result is the same for any family, even a null
        /// one.
        /// </summary>
        public List<ITreeFilter<oFamily>> Construct(oFamily item) {
            List<ITreeFilter<oFamily>> filters = new List<ITreeFilter<oFamily>> {
                new EmptyFilter<oFamily>()
            };
            // A new list is built on each call, so callers may change it freely.
            return filters;
        }
    }
}
