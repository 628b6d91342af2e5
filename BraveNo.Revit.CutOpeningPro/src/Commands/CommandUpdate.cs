/*
 * Read-only command that opens the product's update download page through HttpLinkLauncher. The
 * address comes from the component parameter "UpdateUrl" when it has a value, otherwise from the
 * static default UpdateUrl.
 */
using Ac.Gui.Controls;
using Ac.Products;
using Ac.Products.Licence;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BraveNo.Revit.CutOpeningPro.Commands
{
    [Transaction(TransactionMode.ReadOnly),
    Journaling(JournalingMode.NoCommandData)]
    public class CommandUpdate : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            HttpLinkLauncher.OpenLink(GetUpdateURL());

            return Result.Succeeded;
        }

        /// <summary>
        /// Public and not readonly, so other code can replace this fallback before GetUpdateURL
        /// reads it.
        /// </summary>
        public static string UpdateUrl = @"http://www.vendor.example/products/bim-solutions/cut-opening/download";
        public static string GetUpdateURL()
        {
            // Only null falls back to the default; any other value, including an empty string, is
            // returned as is.
            if (CurrentComponent.Component.Parameters.GetValue("UpdateUrl") != null)
                return CurrentComponent.Component.Parameters.GetValue("UpdateUrl");
            return UpdateUrl;
        }
    }
}
