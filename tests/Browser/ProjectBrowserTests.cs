using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using Forms = System.Windows.Forms;
using SBCore = BelvaTro.Revit.SmartBrowser.Core.Core;

namespace Tests.Browser
{
    [Collection("WinForms")]
    public class ProjectBrowserTests
    {
        [Fact]
        public void ProjectBrowserListsTheModelsFamiliesByCategory()
        {
            using (var library = new BrowserLibraryFixture())
            {
                string door = library.WriteFamily(@"Doors\Door.rfa", "OST_Doors", 300, 600);
                string project = Path.Combine(library.Root, "Project.rvt");
                new XElement("model", new XAttribute("kind", "project"), new XAttribute("units", "METRIC")).Save(project);
                var uiApp = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
                uiApp.OpenAndActivateDocument(project);
                Document doc = uiApp.ActiveUIDocument.Document;
                using (var transaction = new Transaction(doc, "Load"))
                {
                    transaction.Start();
                    doc.LoadFamily(door);
                    transaction.Commit();
                }

                var core = new SBCore { uiApp = uiApp, action = "ProjectFamilyBrowser" };
                core.Start();

                Forms.Form form = Forms.Application.OpenForms.Cast<Forms.Form>().Single(f => f.Name == "MCategoryBrowserForm");
                try
                {
                    Assert.Equal(Result.Succeeded, core.Result);
                    Forms.TreeNode category = form.Controls.OfType<Forms.TreeView>().Single().Nodes.Cast<Forms.TreeNode>().Single();
                    Assert.Equal(doc.Settings.Categories.get_Item(BuiltInCategory.OST_Doors).Name, category.Text);
                    Forms.TreeNode family = category.Nodes.Cast<Forms.TreeNode>().Single();
                    Assert.Equal("Door", family.Text);
                    Assert.Equal(new[] { "300 mm", "600 mm" }, family.Nodes.Cast<Forms.TreeNode>().Select(n => n.Text).OrderBy(n => n));
                    Assert.Contains("MCategoryBrowserForm", SBCore.OpenModelessForms);
                }
                finally
                {
                    form.Close();
                }
                Assert.DoesNotContain("MCategoryBrowserForm", SBCore.OpenModelessForms);
            }
        }
    }
}
