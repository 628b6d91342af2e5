using System.Collections.Generic;
using System.Linq;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering {
    /// <summary>
    /// The filter factories of the tree levels, from the root down.
    /// </summary>
    public class FilterFactoryChain<T> {
        private readonly List<IFilterFactory<T>> _factories;

        public FilterFactoryChain(IEnumerable<IFilterFactory<T>> factories) {
            _factories = factories?.Where(f => f != null).ToList() ?? new List<IFilterFactory<T>>();
        }

        public int Count => _factories.Count;

        /// <summary>
        /// The filters of the item at the level; none below the last level.
        /// </summary>
        public List<ITreeFilter<T>> Construct(T item, int level) {
            return level < _factories.Count ? _factories[level].Construct(item) ?? new List<ITreeFilter<T>>() : new List<ITreeFilter<T>>();
        }
    }
}
