using System.Collections.Generic;

namespace BraveNo.CollectionExtensions.RangedCollection
{
    /// <summary>
    /// Keeps the ranges of a list consecutive.
    /// </summary>
    public class RangeCollectionItemsManager<T> where T : IRangeCollectionItem
    {
        /// <summary>
        /// Chains the ranges in list order: the first starts at start, each next one where the
        /// previous ends. Returns the same list.
        /// </summary>
        public List<T> ProcessToFromRanges(List<T> items, double start)
        {
            var from = start;
            foreach (var item in items)
            {
                item.From = from;
                from = item.To;
            }
            return items;
        }
    }
}
