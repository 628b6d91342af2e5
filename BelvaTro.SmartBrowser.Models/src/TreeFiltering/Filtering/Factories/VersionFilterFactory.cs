/*
 * Groups families by version string: each family gets one StringFilter built from its Version. A
 * null or whitespace version lands in Empty.
 */
using System;
using System.Collections.Generic;
using BraveNo.Repository.Data.Factory.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using static BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Factories {
    public class VersionFilterFactory : IFilterFactory<oFamily> {
        private static readonly Func<oFamily, string> _valueProvider = (f) => f.Version;
        private static readonly Func<int, string> _nameProvider = (v) => v.ToString();

        /// <summary>
        /// Filters compare only by text, so families with the same version string give equal
        /// filters.
        /// </summary>
        public List<ITreeFilter<oFamily>> Construct(oFamily item) {
            List<ITreeFilter<oFamily>> filters = new List<ITreeFilter<oFamily>> {
                new StringFilter<oFamily>(item.Version)
            };

            return filters;
        }
    }
}
