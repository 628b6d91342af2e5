/*
 * Gives each family a single StringFilter on its family name. Families with the same name
 * therefore produce equal filters, and blank names fall under Empty.
 */
using System.Collections.Generic;
using BraveNo.ElementExtentions;
using BraveNo.Repository.Data.Factory.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using System;
using static BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Factories {
    public class FamilyNameFilterFactory : IFilterFactory<oFamily> {
        private readonly Func<oFamily, string> _nameProvider;

        public FamilyNameFilterFactory(DocumentContainer docH) {
            _nameProvider = (v) => v.FamilyName;
        }

        /// <summary>
        /// The list always holds exactly one filter, because filters compare by text alone.
        /// </summary>
        public List<ITreeFilter<oFamily>> Construct(oFamily item) {
            List<ITreeFilter<oFamily>> filters = new List<ITreeFilter<oFamily>> {
                new StringFilter<oFamily>(item.FamilyName)
            };
            return filters;
        }
    }
}
