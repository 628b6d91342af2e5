/*
 * Closes the family browser and DWF viewer forms, then opens the browser options dialog modally.
 * The company settings are loaded into the dialog only when StartUp.HideCompanyTab is false. The
 * command returns Succeeded however the dialog is closed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System.Windows.Forms;

using BelvaTro.Revit.SmartBrowser;
using BraveNo.Common;
using BelvaTro.Revit.SmartBrowser.Applications;
using BelvaTro.Revit.SmartBrowser.Properties;
using BraveNo.Utilities.AppDomainUtils;
using BraveNo.Utilities;
using BelvaTro.Revit.SmartBrowser.SubCategoryManager;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
    public class ExternalCommandBrowserOptions
    {          
        public static Autodesk.Revit.UI.Result AGAExecute(Autodesk.Revit.UI.UIApplication uiApp, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {            
            Utilities.FamilyBrowserFormShutDown();
            BelvaTro.SmartBrowser.Common.DwfxViewerUtils.DWFViewerFormShutDown();
            Forms.FormBrowserOptions fmOptions = new Forms.FormBrowserOptions(uiApp);
            fmOptions.InitializeBrowserOptions();
            // The company section is filled in after the general options, so a hidden company tab
            // never receives any company data.
            if (StartUp.HideCompanyTab == false)
            {
                fmOptions.InitializeBrowserOptionsCompany();
            }
            fmOptions.ShowDialog();
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
