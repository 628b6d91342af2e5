using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using BraveNo.Common.Filtering.Interfaces;

namespace BraveNo.Common.Filtering.Implementations.MultiValues
{
    /// <summary>
    /// An element filter that holds criteria for some categories only.
    /// </summary>
    public interface ICategoriesFilter
    {
        IEnumerable<BuiltInCategory> Categories { get; }
    }

    public static class CategoriesFilterExtensions
    {
        /// <summary>
        /// True for no filter or one without categories.
        /// </summary>
        public static bool IsEmpty(this IFilter<Element> filter) =>
            filter == null || (filter is ICategoriesFilter categories && !categories.Categories.Any());

        /// <summary>
        /// True when the filter holds criteria for the category.
        /// </summary>
        public static bool Belongs(this IFilter<Element> filter, BuiltInCategory category) =>
            filter is ICategoriesFilter categories && categories.Categories.Contains(category);

        /// <summary>
        /// True when the filter holds criteria for exactly these categories.
        /// </summary>
        public static bool Belongs(this IFilter<Element> filter, IEnumerable<BuiltInCategory> categories, IEqualityComparer<IEnumerable<BuiltInCategory>> comparer) =>
            filter is ICategoriesFilter own && comparer.Equals(own.Categories, categories);
    }

    /// <summary>
    /// Compares sequences as sets.
    /// </summary>
    public class EnumerableEqualityComparer<T> : IEqualityComparer<IEnumerable<T>>
    {
        public bool Equals(IEnumerable<T> x, IEnumerable<T> y)
        {
            if (x == null || y == null)
            {
                return x == null && y == null;
            }
            return new HashSet<T>(x).SetEquals(y);
        }

        public int GetHashCode(IEnumerable<T> obj) => obj == null ? 0 : obj.Distinct().Aggregate(0, (h, x) => h ^ (x?.GetHashCode() ?? 0));
    }
}
