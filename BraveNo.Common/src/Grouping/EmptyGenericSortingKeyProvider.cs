/*
 * Sorting key provider that gives every item the same empty-string key, so it sets no order
 * between items. Order defaults to Unspecified from System.Data.SqlClient, and Provide never reads
 * the other settings.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using System.Data.Common;
using System.Data.SqlClient;

namespace BraveNo.Common.Grouping
{
    public class EmptyGenericSortingKeyProvider<T> : ISortingKeyProvider<T>
    {
        public string Guid { get; set; } = "9B440F51-27B3-4899-AF76-661F2D6B8EDE";
        public string Name { get; set; } = "none";
        public IValueProvider<T, object> KeyValueProvider { get; set; }
        public IValueProvider<object, object> KeyValueFormatter { get; set; }
        public string SplitValueCharacter { get; set; }
        public int TakeSplitMember { get; set; }
        public int NumberOfLetters { get; set; }
        public SortOrder Order { get; set; } = SortOrder.Unspecified;

        public object Provide(T item)
        {
            return "";
        }
    }
}
