using System.Collections.Generic;
using System.Linq;
using BraveNo.Utilities.Comparers;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering {
    /// <summary>
    /// Groups items level by level under the filters the chain gives them. An item given several
    /// filters at a level (e.g. one per type) is placed under each.
    /// </summary>
    public class FilterableTree<T> {
        private List<FilterTree<T>> _roots = new List<FilterTree<T>>();

        public void AddItemToTheEnd(T item, FilterFactoryChain<T> chain) {
            Add(_roots, null, item, chain, 0);
        }

        private void Add(List<FilterTree<T>> nodes, FilterTree<T> parent, T item, FilterFactoryChain<T> chain, int level) {
            // Equal filters (same text) share one node.
            foreach (ITreeFilter<T> filter in chain.Construct(item, level).Distinct()) {
                FilterTree<T> node = nodes.Find(n => n.Filter.Equals(filter));
                if (node == null) {
                    node = new FilterTree<T>(filter) { Parent = parent };
                    nodes.Add(node);
                }
                if (!node.Items.Contains(item)) {
                    node.Items.Add(item);
                }
                Add(node.InnerFilters, node, item, chain, level + 1);
            }
        }

        /// <summary>
        /// Orders the nodes of every level by their text, numbers by value ("H2" before "H10").
        /// </summary>
        public void NormalizeTree() {
            _roots = Sort(_roots);
        }

        private static List<FilterTree<T>> Sort(List<FilterTree<T>> nodes) {
            foreach (FilterTree<T> node in nodes) {
                node.InnerFilters = Sort(node.InnerFilters);
            }
            return nodes.OrderBy(n => n.Filter.TextValue, new AlphanumComparatorFast<string>(false)).ToList();
        }

        /// <summary>
        /// The filters of the top level.
        /// </summary>
        public IEnumerable<ITreeFilter<T>> GetFilters() {
            return _roots.Select(n => n.Filter);
        }

        public IEnumerable<FilterTree<T>> GetFilterTree() {
            return _roots;
        }

        /// <summary>
        /// The items of the node reached by following the filters from the top level down; an empty
        /// path or one that leads nowhere gives an empty list.
        /// </summary>
        public IList<T> GetFilteredItems(IEnumerable<ITreeFilter<T>> filters) {
            List<FilterTree<T>> nodes = _roots;
            FilterTree<T> node = null;
            foreach (ITreeFilter<T> filter in filters ?? Enumerable.Empty<ITreeFilter<T>>()) {
                node = nodes.Find(n => n.Filter.Equals(filter));
                if (node == null) {
                    return new List<T>();
                }
                nodes = node.InnerFilters;
            }
            return node == null ? new List<T>() : node.Items.ToList();
        }
    }
}
