using System.Windows;
using System.Windows.Controls;

using Autodesk.Revit.DB;

namespace BraveNo.Revit.Extentions.UniformatClasificationReader.WPF
{
    /// <summary>
    /// Lets the user pick a Uniformat code for a category from the code tree (WPF window built in code).
    /// </summary>
    public class AssemblyUniformatCodeTreeWindow : Window
    {
        public AssemblyUniformatCodeTreeWindow(Document document, string category)
        {
            Title = "Uniformat";
            Width = 400;
            Height = 500;
            var tree = new TreeView();
            var parents = new System.Collections.Generic.Dictionary<int, ItemsControl> { { 0, tree } };
            foreach (UniformatEntry entry in UniformatClasificationReader.Read(category))
            {
                var item = new TreeViewItem { Header = entry.ToString(), Tag = entry };
                (parents.TryGetValue(entry.Level - 1, out ItemsControl parent) ? parent : tree).Items.Add(item);
                parents[entry.Level] = item;
            }
            var ok = new Button { Content = "OK", IsDefault = true };
            ok.Click += (s, e) =>
            {
                SelectedPropertyValue = (tree.SelectedItem as TreeViewItem)?.Tag as UniformatEntry;
                if (SelectedPropertyValue != null) DialogResult = true;
            };
            var panel = new DockPanel();
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(tree);
            Content = panel;
        }

        public UniformatEntry SelectedPropertyValue { get; private set; }
    }
}
