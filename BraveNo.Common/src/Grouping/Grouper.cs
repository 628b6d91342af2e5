/*
 * Splits a list into groups by the string key a provider computes for each item, keeping the
 * groups in order of first appearance.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Common.Grouping
{
    public class Grouper<T> : IGrouper<string, T>
    {
        private IValueProvider<T, string> _groupKeyProvider;
        public Grouper(IValueProvider<T, string> groupKeyProvider)
        {
            _groupKeyProvider = groupKeyProvider;
        }

        public List<IGrouping<string, T>> Group(List<T> items)
        {
            var groups = new List<IGrouping<string, T>>();
            var parts = items
                .GroupBy(x => _groupKeyProvider.Provide(x));
            if (parts != null)
            {
                // An empty input produces no groups, so the returned list is empty rather than
                // null.
                if (parts.Any(x => x.Any()))
                {
                    groups.AddRange(parts);
                }
            }

            return groups;
        }
    }
}
