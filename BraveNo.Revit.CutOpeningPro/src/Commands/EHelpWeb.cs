/*
 * Read-only command that opens the online help page. GetHelpURL is also called by About to
 * register the help address. The component parameter "EHelpUrl" wins when set; otherwise the
 * address depends on GlobalParametersOpenings.PRO.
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
    public class EHelpWeb : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            HttpLinkLauncher.OpenLink(GetHelpURL());
            return Result.Succeeded;
        }

        public static string GetHelpURL()
        {
            if (CurrentComponent.Component.Parameters.GetValue("EHelpUrl") != null)
                return CurrentComponent.Component.Parameters.GetValue("EHelpUrl");
            // When PRO is false the first page is returned, otherwise the second.
            if (!GlobalParametersOpenings.PRO)
                return @"http://www.vendor.example/products/tools4revit/cut-opening-free/e-help";
            else
                return @"http://www.vendor.example/products/tools4revit/cut-opening/e-help";
        }
    }
}
