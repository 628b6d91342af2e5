/*
 * Sorts IBimElement items by a chain of keys: it groups by the first key, orders the groups, then
 * sorts inside each group by the next key. ParamInfoSortingKeyProvider produces one key by reading
 * a value from the item's Revit element and passing it through KeyValueFormatter. SorterByGrouping
 * links one Sorter per key provider and runs the first. Each Sorter groups the items, orders the
 * groups by key and hands each group to the next Sorter, concatenating the results.
 */
using BraveNo.BimCore.Models.BimElement;
using BraveNo.Common.Grouping;
using BraveNo.Common.ValueProviders.Implementations;
using BraveNo.Utilities.Comparers;
using Autodesk.Revit.DB;
using System.Linq;

namespace BraveNo.BimCore.Services.SortingByGrouping
{
    public class ParamInfoSortingKeyProvider : ISortingKeyProvider<IBimElement>
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public Common.ValueProviders.Interfaces.IValueProvider<IBimElement, object> KeyValueProvider { get; set; }
        public string SplitValueCharacter { get; set; }
        public int TakeSplitMember { get; set; }
        public int NumberOfLetters { get; set; }
        public Common.ValueProviders.Interfaces.IValueProvider<object, object> KeyValueFormatter { get; set; } = new GenericEmptyValueProvider<object>();
        public Common.ValueProviders.Interfaces.IValueProvider<Element, object> KeyValueProviderByElement { get; set; } = new EmptyValueProvider<Element, Parameter, object>();

        /// <summary>
        /// Sorter checks only for Descending; Ascending and Unspecified both sort ascending.
        /// </summary>
        public System.Data.SqlClient.SortOrder Order { get; set; } = System.Data.SqlClient.SortOrder.Unspecified;

        /// <summary>
        /// KeyValueFormatter keeps its default unless it is set afterwards, as
        /// SortingKeysProviderByParamInfos does.
        /// </summary>
        public ParamInfoSortingKeyProvider(string name,
            string guid,
            Common.ValueProviders.Interfaces.IValueProvider<Element, object> keyValueProviderByElement,
            System.Data.SqlClient.SortOrder order)
        {
            Name = name;
            Guid = guid;
            KeyValueProviderByElement = keyValueProviderByElement;
            Order = order;
        }

        /// <summary>
        /// Reads from item.E, so an item whose element is null fails here; Sorter catches that and
        /// returns that level's items in their original order.
        /// </summary>
        public object Provide(IBimElement item)
        {
            return KeyValueFormatter.Provide(KeyValueProviderByElement.Provide(item.E));
        }

        /// <summary>
        /// Returns Name, so a key shows by its name wherever it is turned into text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class SorterByGrouping : Common.ValueProviders.Interfaces.IValueProvider<System.Collections.Generic.IEnumerable<IBimElement>, System.Collections.Generic.IEnumerable<IBimElement>>
    {
        private Sorter<IBimElement> _sorter;

        /// <summary>
        /// Builds the chain back to front: for providers A, B, C, sorter B gets C as next, then A
        /// gets B, and A becomes _sorter. An empty list makes sorters[0] throw, so at least one
        /// provider is required; SortingKeysProviderByParamInfos supplies an empty key provider for
        /// that case.
        /// </summary>
        public SorterByGrouping(System.Collections.Generic.List<ISortingKeyProvider<IBimElement>> sortAndGroupProviders)
        {
            System.Collections.Generic.List<Sorter<IBimElement>> sorters = new System.Collections.Generic.List<Sorter<IBimElement>>();
            sortAndGroupProviders.ForEach(x => sorters.Add(new Sorter<IBimElement>(x)));
            for (int i = sorters.Count - 2; i >= 0; i--)
            {
                sorters[i].NextSorter = sorters[i + 1];
            }
            _sorter = sorters[0];
        }

        public System.Collections.Generic.IEnumerable<IBimElement> Provide(System.Collections.Generic.IEnumerable<IBimElement> items)
        {
            try
            {
                // Sorter catches its own failures; this catch returns the input unchanged if
                // anything else throws.
                return _sorter.Provide(items);
            }
            catch
            {
            }
            return items;
        }
    }

    public class Sorter<T> : Common.ValueProviders.Interfaces.IValueProvider<System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IEnumerable<T>>
    {
        private ISortingKeyProvider<T> _keyProvider;

        /// <summary>
        /// Null marks the last key; items in its groups keep the order GroupBy gave them.
        /// </summary>
        public Sorter<T> NextSorter { get; set; }
        public Sorter(ISortingKeyProvider<T> keyProvider)
        {
            _keyProvider = keyProvider;
        }

        public System.Collections.Generic.IEnumerable<T> Provide(System.Collections.Generic.IEnumerable<T> items)
        {
            System.Collections.Generic.List<T> sortedItems = new System.Collections.Generic.List<T>();
            try
            {
                // Null keys become "", so items without a value share one group with items whose
                // key is the empty string; GroupBy keeps the first-seen order of items within each
                // group.
                var groups = items.GroupBy(x => _keyProvider.Provide(x) ?? "");

                // With no items nothing runs, and an empty list is returned.
                if (groups.Any())
                {
                    // Example: keys "b", "a", "b" in ascending order give group "a" (one item) and
                    // then group "b" (two items). Each group is then ordered by the next key.
                    switch (_keyProvider.Order)
                    {
                        case System.Data.SqlClient.SortOrder.Descending:

                            groups = groups.OrderByDescending(x => x.Key, new AlphanumComparatorIvariantCultureInfo<object>());
                            break;

                        default:
                            groups = groups.OrderBy(x => x.Key, new AlphanumComparatorIvariantCultureInfo<object>());
                            break;
                    }
                    foreach (var group in groups)
                    {
                        // Each group goes to the next sorter as its own list, so deeper keys order
                        // items only within their group and never move them across groups.
                        var sortedGroupedItems = NextSorter == null ? group.ToList() : NextSorter.Provide(group.ToList());
                        sortedItems.AddRange(sortedGroupedItems);
                    }
                }
            }
            catch
            {
                return items;
            }
            // If any step throws, the items are returned in their original order, so no item is
            // dropped from the result.
            return sortedItems;
        }
    }
}
