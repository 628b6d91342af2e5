using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelvaTro.Revit.SmartBrowser.Commands;
using BelvaTro.Revit.SmartBrowser.Forms;
using BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using Xunit;
using Forms = System.Windows.Forms;
using SBCore = BelvaTro.Revit.SmartBrowser.Core.Core;

namespace Tests.Browser
{
    /// <summary>
    /// The project and internal browsers on a model and on a library made by the read job. The
    /// libraries configuration in the application data folder is put back as it was.
    /// </summary>
    [Collection("WinForms")]
    public class HostBrowsersTests : IDisposable
    {
        private readonly BrowserLibraryFixture _library = new BrowserLibraryFixture();
        private readonly string _configuration = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk;C70;SmartBrowser", "V2020", "BrowserLibrariesConfiguration.xml");
        private readonly byte[] _configurationBefore;

        public HostBrowsersTests()
        {
            if (File.Exists(_configuration)) _configurationBefore = File.ReadAllBytes(_configuration);
        }

        public void Dispose()
        {
            if (_configurationBefore != null) File.WriteAllBytes(_configuration, _configurationBefore);
            else if (File.Exists(_configuration)) File.Delete(_configuration);
            _library.Dispose();
        }

        private UIApplication OpenProject()
        {
            string project = Path.Combine(_library.Root, "Project.rvt");
            new XElement("model", new XAttribute("kind", "project"), new XAttribute("units", "METRIC")).Save(project);
            var uiApp = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
            uiApp.OpenAndActivateDocument(project);
            return uiApp;
        }

        [Fact]
        public void ProjectBrowserListsTheModelsFamiliesByCategory()
        {
            string door = _library.WriteFamily(@"Doors\Door.rfa", "OST_Doors", 300, 600);
            UIApplication uiApp = OpenProject();
            Document doc = uiApp.ActiveUIDocument.Document;
            using (var transaction = new Transaction(doc, "Load"))
            {
                transaction.Start();
                doc.LoadFamily(door);
                transaction.Commit();
            }

            Assert.Equal(Result.Succeeded, new CommandProjectFamilyBrowser().Start(uiApp));

            Forms.Form form = Forms.Application.OpenForms.Cast<Forms.Form>().Single(f => f.Name == "MCategoryBrowserForm");
            try
            {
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

        [Fact]
        public void InternalBrowserFindsAFamilyByNameAndLoadsATypeOnIdling()
        {
            _library.WriteFamily(@"Doors\Door.rfa", "OST_Doors", 300);
            _library.WriteFamily(@"Doors\Gate.rfa", "OST_Doors", 900, 1200);
            _library.Run(ReaderMode.Read);
            new SBCore().Start(); // sets the application data folder up, as the ribbon's first command does
            LibraryLocation location = _library.Location;
            new LibrariesConfigFactory().Construct().Save(new BrowserLibrariesConfiguration { AvailableLibraries = { location }, ActiveLibraryID = location.ID });
            UIApplication uiApp = OpenProject();
            Document doc = uiApp.ActiveUIDocument.Document;

            Assert.Equal(Result.Succeeded, new CommandInternalFamilyBrowser().Start(uiApp));
            uiApp.RaiseIdling();
            var form = Forms.Application.OpenForms.OfType<InternalFamilyLoadAndSearchForm>().Single(f => f.Visible);
            try
            {
                form.textBoxSearch.Text = "gAT";
                oFamily gate = Assert.IsType<oFamily>(Assert.Single(form.listBoxFamilies.Items));
                form.listBoxFamilies.SelectedItem = gate;
                form.listBoxTypes.SelectedItem = gate.Types.Single(t => t.Name == "1200 mm");
                form.buttonLoad.PerformClick();
                Assert.Empty(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)));
                uiApp.RaiseIdling();
                Assert.Equal(new[] { "1200 mm" }, new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Select(e => e.Name));
            }
            finally
            {
                form.Close();
            }
            uiApp.RaiseIdling();
            Assert.DoesNotContain("InternalFamilyLoadAndSearchForm", SBCore.OpenModelessForms);
        }
    }
}
