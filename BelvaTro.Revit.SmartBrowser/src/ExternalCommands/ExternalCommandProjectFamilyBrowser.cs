/*
 * Opens the modeless project browser through ModlessProjectBrowserManager, with annotation symbols
 * grouped as in Revit. Core.OnModelessStart and Core.OnModelessEnd are passed in as callbacks for
 * the browser's modeless lifetime. If a form named "MCategoryBrowserForm" is already open, it is
 * brought forward and the command returns Cancelled. Exceptions are shown after a localized prefix
 * and also return Cancelled.
 */
using System;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using BraveNo.Common;

using BraveNo.Utilities.AppDomainUtils;
using BelvaTro.Revit.SmartBrowser.Applications;
using BelvaTro.Revit.SmartBrowser.Core;
using BraveNo.Utilities;


namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
    public class ExternalCommandProjectFamilyBrowser
    {

        public static Autodesk.Revit.UI.Result AGAExecute(Autodesk.Revit.UI.UIApplication uiApp, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            if (!StartUp.ITXMenu && StartUp.Free)
            {
                StartUp.CheckForReviewShow();
            }
            try
            {
                // An existing window counts as handled, so no second browser or manager is
                // created.
                if (FormUtilities.CheckIfFormIsAlreadyOpenAndBringToFron("MCategoryBrowserForm"))
                {
                    return Autodesk.Revit.UI.Result.Cancelled;
                }
                BraveNo.Revit.Extentions.Forms.Moddles.ModlessProjectBrowserManager pfbManager = new BraveNo.Revit.Extentions.Forms.Moddles.ModlessProjectBrowserManager(uiApp);
                pfbManager.GroupAnnotationSymbolsAsInRevit = true;
                // These delegates are passed to the manager, which calls them itself; this command
                // does not call them.
                Action<string> onModelessStartAction = new Action<string>(Core.Core.OnModelessStart);
                Action<string> onModelessEndAction = new Action<string>(Core.Core.OnModelessEnd);

                pfbManager.ShowModlesProjecBrowser(onModelessStartAction, onModelessEndAction);
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(Ac.Mui.Localization.GetString("messageProjectFamilyBrowser") + ex.Message, ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return Autodesk.Revit.UI.Result.Cancelled;
            }
        }

    }
}
