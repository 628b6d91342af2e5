using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.Common.Grouping
{
    /// <summary>
    /// A named grouping key of an item.
    /// </summary>
    public interface IKeyProvider<T> : IValueProvider<T, object>
    {
        string Guid { get; set; }
        string Name { get; set; }
    }

    /// <summary>
    /// A grouping key with the order its groups are sorted in.
    /// </summary>
    public interface ISortingKeyProvider<T> : IKeyProvider<T>
    {
        SortOrder Order { get; set; }
    }

    public interface IGroupKeyProvider<T> : IValueProvider<T, string>
    {
    }

    public interface IGrouper<TKey, T>
    {
        List<IGrouping<TKey, T>> Group(List<T> items);
    }
}
