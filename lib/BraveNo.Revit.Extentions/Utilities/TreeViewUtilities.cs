using System.Collections.Generic;
using System.Windows.Forms;

namespace BraveNo.Revit.Extentions.Utilities
{
    /// <summary>
    /// Whether a tree node was expanded and selected.
    /// </summary>
    public class TreeState
    {
        public bool IsExpanded { get; set; }
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// Keeps the expanded and selected nodes of a tree over a rebuild, the nodes known by their path.
    /// </summary>
    public static class TreeViewUtilities
    {
        public static Dictionary<string, TreeState> SaveTreeState(TreeView treeView)
        {
            var states = new Dictionary<string, TreeState>();
            Save(treeView.Nodes, treeView.SelectedNode, states);
            return states;
        }

        /// <summary>
        /// Expands the nodes that were expanded and selects the one that was selected, where they still are.
        /// </summary>
        public static void RestoreTreeState(TreeView treeView, Dictionary<string, TreeState> states)
        {
            if (states == null || states.Count == 0) return;
            treeView.BeginUpdate();
            Restore(treeView, treeView.Nodes, states);
            treeView.EndUpdate();
        }

        private static void Save(TreeNodeCollection nodes, TreeNode selected, Dictionary<string, TreeState> states)
        {
            foreach (TreeNode node in nodes)
            {
                states[node.FullPath] = new TreeState { IsExpanded = node.IsExpanded, IsSelected = node == selected };
                Save(node.Nodes, selected, states);
            }
        }

        private static void Restore(TreeView treeView, TreeNodeCollection nodes, Dictionary<string, TreeState> states)
        {
            foreach (TreeNode node in nodes)
            {
                if (states.TryGetValue(node.FullPath, out TreeState state))
                {
                    if (state.IsExpanded) node.Expand();
                    if (state.IsSelected) treeView.SelectedNode = node;
                }
                Restore(treeView, node.Nodes, states);
            }
        }
    }
}
