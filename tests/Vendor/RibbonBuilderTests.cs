using System.Linq;
using Autodesk.Revit.UI;
using EldeMex.Menu;
using Xunit;

namespace Tests.Vendor
{
    public class RibbonBuilderTests
    {
        [Fact]
        public void Panels_go_on_the_last_named_tab_or_on_Add_Ins_and_take_their_buttons()
        {
            var application = new UIControlledApplication(new UIApplication(new Autodesk.Revit.ApplicationServices.Application()));
            var browser = new Panel("59854F65-3DEC-4CC7-89DD-6D8788063F8E", "Smart Browser");
            var openings = new Panel("D5D0B1A4-0000-0000-0000-000000000001", "Cut Opening");
            var free = new Panel("D5D0B1A4-0000-0000-0000-000000000002", "Free");

            MenuCreator.Create(application, browser, "TOOLS 4 BIM", "Company Tools");
            MenuCreator.Create(application, openings, "Company Tools", " ");
            MenuCreator.Create(application, free);

            var about = new Command("About", "About", "Addin.dll", "Addin.About");
            browser.CreatedPanel.AddItem(new PushButtonData("Toggle", "Smart Family\nBrowser", "Addin.dll", "Addin.Toggle"));
            browser.CreatedPanel.AddStackedItems(
                new PushButtonData("Help", "Help", "Addin.dll", "Addin.Help"),
                new PushButtonData(about.Name, about.Text, about.AssemblyPath, about.ClassName));

            Assert.Equal(new[] { "Smart Browser", "Cut Opening" }, application.GetRibbonPanels("Company Tools").Select(p => p.Name));
            Assert.Equal(new[] { "Free" }, application.GetRibbonPanels().Select(p => p.Name));
            Assert.Empty(application.GetRibbonPanels("TOOLS 4 BIM"));
            Assert.Equal(new[] { "Addin.Toggle", "Addin.Help", "Addin.About" },
                application.GetRibbonPanels("Company Tools")[0].GetItems().Cast<PushButton>().Select(b => b.ClassName));
        }
    }
}
