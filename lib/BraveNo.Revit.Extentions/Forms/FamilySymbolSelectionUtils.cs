using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BraveNo.Revit.Extentions.Forms
{
    public static class FamilySymbolSelectionUtils
    {
        /// <summary>
        /// Asks for a type of the controller's categories in the active document: a tree of the
        /// families and their types with OK and Cancel. The type chosen, or null.
        /// </summary>
        public static FamilySymbol PromptUserToSelectFamilySymbolOpening(UIApplication uiApp, string caption, CategoryBrowserController controller)
        {
            using (var form = new Form { Text = caption, Width = 400, Height = 500, StartPosition = FormStartPosition.CenterScreen, MinimizeBox = false, MaximizeBox = false })
            {
                var tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false, Dock = DockStyle.Right };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
                var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
                buttons.Controls.Add(ok);
                buttons.Controls.Add(cancel);
                form.Controls.Add(tree);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                controller.FillTree(tree, uiApp.ActiveUIDocument.Document);
                // The choice is kept as it is made: a closed tree need not keep its selection.
                FamilySymbol chosen = null;
                tree.AfterSelect += (s, e) => ok.Enabled = (chosen = e.Node?.Tag as FamilySymbol) != null;
                tree.NodeMouseDoubleClick += (s, e) => { if (e.Node?.Tag is FamilySymbol) form.DialogResult = DialogResult.OK; };
                return form.ShowDialog() == DialogResult.OK ? chosen : null;
            }
        }
    }
}
