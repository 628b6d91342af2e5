using System.Collections.Generic;
using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.Common.Filtering.Interfaces
{
    /// <summary>
    /// Tells whether an item passes the filter.
    /// </summary>
    public interface IFilter<T>
    {
        string Name { get; set; }
        string Guid { get; set; }
        bool Belongs(T item);
        /// <summary>
        /// Forgets what earlier passes of a collection left in the filter.
        /// </summary>
        void Reset();
    }

    /// <summary>
    /// A filter choice: a value source of the item that criteria are compared with.
    /// </summary>
    public interface IFilterBy<T, TSource, TValue>
    {
        string Name { get; set; }
        string Guid { get; set; }
    }

    /// <summary>
    /// Compares the value that valueProvider reads from the item with the criteria.
    /// </summary>
    public interface ICriteriaComparer<T, TSource, TValue>
    {
        bool MeetsCriteria(T item, IValueGeterAndSetter<T, TSource, TValue> valueProvider, TValue criteria);
    }
}
