/*
 * Opens the update download page, taking its address from the component's UpdateUrl parameter when
 * that is set and otherwise from the static UpdateUrl default.
 */
using Ac.Gui.Controls;
using Ac.AppApi.Controllers.Interfaces;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Repository;

namespace BelvaTro.Revit.SmartBrowser.Commands
{
    [Transaction(TransactionMode.ReadOnly)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class commandUpdate : IExternalCommand, ISmartRevitAppWithResult
    {
        /// <summary>
        /// Public and writable, so other code can replace the default before GetUpdateURL reads it.
        /// </summary>
        public static string UpdateUrl = "http://t4r.vendor.example/Smart-Browser-download-page/";

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public static string GetUpdateURL()
        {
            // Only null falls back to the default, so an empty parameter value is returned as is.
            if (CurrentComponent.Component.Parameters.GetValue("UpdateUrl") != null) return CurrentComponent.Component.Parameters.GetValue("UpdateUrl");

            return UpdateUrl;
        }

        public Result Start(UIApplication UiApp)
        {
            // Open URL

            HttpLinkLauncher.OpenLink(GetUpdateURL());

            return Result.Succeeded;
        }
    }
}
