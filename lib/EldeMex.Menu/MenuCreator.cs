using System.Linq;
using Autodesk.Revit.UI;

namespace EldeMex.Menu
{
    public static class MenuCreator
    {
        /// <summary>
        /// Makes the panel on the ribbon, titled with its name. Of the tab names given (a package's,
        /// then a component's) the last one that is not blank wins, and the tab is made when the
        /// ribbon has none by that name; with no tab name the panel goes on the Add-Ins tab.
        /// </summary>
        public static void Create(UIControlledApplication application, Panel panel, params string[] ribbonTabNames)
        {
            string tabName = ribbonTabNames.LastOrDefault(x => !string.IsNullOrWhiteSpace(x));
            if (tabName == null)
            {
                panel.CreatedPanel = application.CreateRibbonPanel(panel.Name);
            }
            else
            {
                try
                {
                    application.CreateRibbonTab(tabName);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    // the tab is there already
                }
                panel.CreatedPanel = application.CreateRibbonPanel(tabName, panel.Name);
            }
        }
    }
}
