/*
 * Revit external command that opens the help web page for the running product edition. Execute
 * forwards to Start, which opens the address from GetHelpURL and returns Succeeded. GetHelpURL
 * tries three sources in order: an address configured in the app domain settings for the current
 * component, then the component's EHelpUrl parameter, then a built-in page chosen by
 * Core.SmartBrowserVersion.
 */
using System.Windows.Forms;






using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using BraveNo.Revit.Extentions;
using BelvaTro.Revit.SmartBrowser;
using BelvaTro.SmartBrowser.Models;
using Ac.Gui.Controls;
using Ac.AppApi.Controllers.Interfaces;
using BraveNo.Utilities.AppDomainUtils;



namespace BelvaTro.SmartBrowser.Commands

{
    /// <summary>
    /// ReadOnly transaction mode means the command opens no model transaction, and journaling
    /// records no command data.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.ReadOnly)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]

    public class  cEHelpWeb:IExternalCommand,ISmartRevitAppWithResult
    {
        /// <summary>
        /// message and elements are left untouched; the result is Succeeded unless opening the link
        /// throws.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return this.Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            HttpLinkLauncher.OpenLink(GetHelpURL());
            return Result.Succeeded;
        }
        public static string GetHelpURL()
        {
            // A configured address that is null, empty or whitespace is skipped in favour of the
            // next source.
            if (!string.IsNullOrWhiteSpace(ConfigAppDomain.GetHelpAdress(CurrentComponent.Component)))
                return ConfigAppDomain.GetHelpAdress(CurrentComponent.Component);

            // The parameter wins whenever it is non-null, even if it is empty.
            if (CurrentComponent.Component.Parameters.
                GetValue("EHelpUrl") != null)
                return CurrentComponent.Component.Parameters.
                    GetValue("EHelpUrl");

            // SmartBrowser and any other unlisted edition fall through to the default page.
            switch (Core.SmartBrowserVersion)
            {
                case SmartBrowserType.PowerManage: return "http://www.vendor-site.example/products/bim-solutions/smart-browser-manage/e-help"; 
                case SmartBrowserType.Free: return "http://www.vendor-site.example/products/tools4revit/smart-browser-free/e-help"; 
                case SmartBrowserType.Power: return "http://www.vendor-site.example/products/tools4revit/smart-browser-power/e-help"; 
                case SmartBrowserType.Simple: return "http://www.vendor-site.example/products/tools4revit/smart-browser-simple/e-help"; 

                default: return "http://www.family-browser-site.example/Free-Extension_for_Revit-Family-Searches/Smart-Browser/Let-s-go.html"; 
            
            }
        }
    }
}
