using System;
using System.Collections.Generic;

namespace BraveNo.CollectionExtensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Keeps the first item of each key, in input order.
        /// </summary>
        public static IEnumerable<T> DistinctByExt<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in items)
            {
                if (seen.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Runs the action on every item; a null collection does nothing.
        /// </summary>
        public static void ForEachExt<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
