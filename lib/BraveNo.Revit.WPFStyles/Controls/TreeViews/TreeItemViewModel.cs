using System.Collections.Generic;
using System.Linq;
using BraveNo.Revit.WPFStyles.Base;

namespace BraveNo.Revit.WPFStyles.Controls.TreeViews
{
    /// <summary>
    /// A tree node for a tree view: its caption, the item it shows, its parent and children, and
    /// its expanded and selected state.
    /// </summary>
    public class TreeItemViewModel<T> : BindableBase
    {
        private bool _isExpanded;
        private bool _isSelected;
        private List<TreeItemViewModel<T>> _children;

        public TreeItemViewModel(string name, T nodeItem, TreeItemViewModel<T> parent)
        {
            Name = name;
            NodeItem = nodeItem;
            Parent = parent;
        }

        public string Name { get; }
        public T NodeItem { get; }
        public TreeItemViewModel<T> Parent { get; }

        public List<TreeItemViewModel<T>> Children
        {
            get => _children;
            set => SetProperty(ref _children, value);
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// The nodes none of whose ancestors is among the nodes, each once.
        /// </summary>
        public static List<TreeItemViewModel<T>> CollectDistinctTopNodes(List<TreeItemViewModel<T>> nodes)
        {
            var set = new HashSet<TreeItemViewModel<T>>(nodes);
            return set.Where(n => !Ancestors(n).Any(set.Contains)).ToList();
        }

        private static IEnumerable<TreeItemViewModel<T>> Ancestors(TreeItemViewModel<T> node)
        {
            for (var p = node.Parent; p != null; p = p.Parent)
                yield return p;
        }
    }
}
