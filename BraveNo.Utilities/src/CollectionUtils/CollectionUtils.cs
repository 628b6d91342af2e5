using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Utilities
{
    /// <summary>
    /// Emptiness checks of collections, callable as statics or as extensions.
    /// </summary>
    public static class CollectionUtils
    {
        /// <summary>
        /// True when the list is null or has no items.
        /// </summary>
        public static bool IsNullOrEmptyIList(this IList list)
        {
            return list == null || list.Count == 0;
        }

        public static bool IsNullOrEmptyList<T>(this List<T> list)
        {
            return list == null || list.Count == 0;
        }

        public static bool IsEmptyIList<T>(this IList<T> list)
        {
            return list == null || list.Count == 0;
        }

        /// <summary>
        /// True when the sequence is null or yields no item.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return IsNullOrEmpty(source);
        }
    }
}
