/*
 * Narrows a list of deserialized sort-mark configuration files to those whose MarkParameter equals
 * the parameter given at construction, as one filtering stage of the value-provider chain.
 */
using System;
using System.Collections.Generic;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Common;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration
{
    public class EqualToSelectedParameterConfigsChecker : IValueProvider<List<DeserializedObjectFromFile<SBSortMarkConfiguration>>, List<DeserializedObjectFromFile<SBSortMarkConfiguration>>>
    {
        private ParameterData _param;
        public EqualToSelectedParameterConfigsChecker(ParameterData param)
        {
            _param = param;
        }

        public List<DeserializedObjectFromFile<SBSortMarkConfiguration>> Provide(
            List<DeserializedObjectFromFile<SBSortMarkConfiguration>> items)
        {
            if (!items.IsNullOrEmptyIList())
            {
                // Entries with no MarkParameter are dropped first, so the Equals call below is
                // never made on a null MarkParameter.
                items = items.FindAll(x => x.Item.MarkParameter != null);
                if (!items.IsNullOrEmptyIList())
                {
                    return items.FindAll(x => x.Item.MarkParameter.Equals(_param));
                }
            }

            // Reached when the input or the null-filtered list fails the IsNullOrEmptyIList check,
            // so callers get a list and not null.
            return new List<DeserializedObjectFromFile<SBSortMarkConfiguration>>();
        }
    }
}
