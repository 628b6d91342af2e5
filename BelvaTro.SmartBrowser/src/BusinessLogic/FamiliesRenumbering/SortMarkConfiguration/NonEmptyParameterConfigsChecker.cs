/*
 * Keeps only the sort-mark configuration files that have a non-null MarkParameter.
 * ConstructLoadedConfigsFilter falls back to this filter when it has no specific parameter to
 * match. Input that fails the IsNullOrEmptyIList check yields a new empty list.
 */
using System.Collections.Generic;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Common;
using BraveNo.Utilities;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration
{
    public class NonEmptyParameterConfigsChecker : IValueProvider<List<DeserializedObjectFromFile<SBSortMarkConfiguration>>, List<DeserializedObjectFromFile<SBSortMarkConfiguration>>>
    {
        public List<DeserializedObjectFromFile<SBSortMarkConfiguration>> Provide(List<DeserializedObjectFromFile<SBSortMarkConfiguration>> items)
        {
            if (!items.IsNullOrEmptyIList())
            {
                return items.FindAll(x => x.Item.MarkParameter != null);
            }

            return new List<DeserializedObjectFromFile<SBSortMarkConfiguration>>();
        }
    }
}
