using System;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BraveNo.Revit.Extentions.Forms.Moddles
{
    /// <summary>
    /// The modeless project browser: the families of the active model by category, with their
    /// types.
    /// </summary>
    public class ModlessProjectBrowserManager
    {
        public const string FormName = "MCategoryBrowserForm";
        private readonly UIApplication _uiApp;

        public ModlessProjectBrowserManager(UIApplication uiApp)
        {
            _uiApp = uiApp;
        }

        /// <summary>
        /// Tag families go under one "Annotation Symbols" node, as the host's browser shows them.
        /// </summary>
        public bool GroupAnnotationSymbolsAsInRevit { get; set; }

        /// <summary>
        /// Shows the browser; onStart and onEnd get the form's name when it opens and closes.
        /// </summary>
        public void ShowModlesProjecBrowser(Action<string> onStart, Action<string> onEnd)
        {
            Document doc = _uiApp.ActiveUIDocument.Document;
            var tree = new TreeView { Dock = DockStyle.Fill };
            var annotations = new TreeNode("Annotation Symbols");
            foreach (Family family in new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().OrderBy(f => f.Name))
            {
                Category category = family.FamilyCategory;
                string categoryName = category?.Name ?? "";
                TreeNodeCollection parent = tree.Nodes;
                if (GroupAnnotationSymbolsAsInRevit && category != null && ((BuiltInCategory)category.Id.IntegerValue).ToString().EndsWith("Tags"))
                {
                    parent = annotations.Nodes;
                }
                else
                {
                    TreeNode categoryNode = tree.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == categoryName) ?? tree.Nodes.Add(categoryName);
                    parent = categoryNode.Nodes;
                }
                TreeNode familyNode = parent.Add(family.Name);
                foreach (ElementId id in family.GetFamilySymbolIds())
                {
                    familyNode.Nodes.Add(doc.GetElement(id).Name);
                }
            }
            if (annotations.Nodes.Count > 0)
            {
                tree.Nodes.Add(annotations);
            }
            var form = new Form { Name = FormName, Text = doc.Title, Width = 320, Height = 480 };
            form.Controls.Add(tree);
            form.FormClosed += (s, e) => onEnd?.Invoke(FormName);
            onStart?.Invoke(FormName);
            form.Show();
        }
    }
}
