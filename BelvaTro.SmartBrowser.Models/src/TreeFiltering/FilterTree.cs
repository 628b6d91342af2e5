using System.Collections.Generic;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering {
    /// <summary>
    /// A node of the library tree: its filter, the items under it and its child nodes.
    /// </summary>
    public class FilterTree<T> {
        public FilterTree(ITreeFilter<T> filter) {
            Filter = filter;
        }

        public ITreeFilter<T> Filter { get; }

        /// <summary>
        /// Every item in this node and the nodes below it, each once.
        /// </summary>
        public List<T> Items { get; } = new List<T>();

        public List<FilterTree<T>> InnerFilters { get; internal set; } = new List<FilterTree<T>>();

        public FilterTree<T> Parent { get; internal set; }

        /// <summary>
        /// The filters from the root node down to this one.
        /// </summary>
        public IEnumerable<ITreeFilter<T>> GetFromRoot() {
            var path = new List<ITreeFilter<T>>();
            for (var node = this; node != null; node = node.Parent) {
                path.Insert(0, node.Filter);
            }
            return path;
        }

        public override string ToString() {
            return Filter?.TextValue;
        }
    }
}
