/*
 * Read-only command that opens the upgrade page in a browser. Execute passes Revit's UI
 * application to Start, a public method that can also be called directly with a UIApplication, and
 * GetUpgradeProUrl picks the address from a component parameter or a built-in fallback.
 */
using Ac.Gui.Controls;
using Ac.Products;
using Ac.Products.Licence;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Revit.CutOpeningPro;

namespace BraveNo.Revit.CutOpeningPro.Commands
{
    [Transaction(TransactionMode.ReadOnly),
    Journaling(JournalingMode.NoCommandData)]
    public class cUpgradePro : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        /// <summary>
        /// Returns Succeeded whatever page opens, unless OpenLink throws.
        /// </summary>
        public Result Start(UIApplication UiApp)
        {
            HttpLinkLauncher.OpenLink(GetUpgradeProUrl());

            return Result.Succeeded;
        }

        public static string GetUpgradeProUrl()
        {
            // The component parameter "UpgradeProUrl" overrides the built-in address whenever it
            // is not null.
            if (CurrentComponent.Component.Parameters.GetValue("UpgradeProUrl") != null)
                return CurrentComponent.Component.Parameters.GetValue("UpgradeProUrl");
            else
                return "http://www.vendor.example/Revit-BIM-tool/Cut-Opening-Pro.html";

        }
    }
}
