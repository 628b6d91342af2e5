/*
 * Opens a help web page chosen by a fixed priority: first a configured help address, then the
 * EHelpUrl component parameter, then a page picked from the edition switches that StartUp sets.
 */
using System;
using Ac.AppApi.Controllers.Interfaces;
using Ac.Gui.Controls;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Repository;
using BraveNo.Utilities.AppDomainUtils;
using BelvaTro.Revit.SmartBrowser.Applications;

namespace BelvaTro.Revit.SmartBrowser.Commands
{

    [Transaction(TransactionMode.ReadOnly)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class EHelpWeb : IExternalCommand, ISmartRevitAppWithResult
    {

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Execute only forwards the Revit application to Start.
            return Start(commandData.Application);
        }

        /// <summary>
        /// Only null disqualifies the EHelpUrl parameter, so an empty value is returned as is. The
        /// edition checks read the StartUp switches as they stand, so before ManageInitialSwitches
        /// runs, the default ProSB value selects the first page.
        /// </summary>
        public static string GetHelpURL()
        {
			// Get Help Default - New
			if (!String.IsNullOrWhiteSpace(ConfigAppDomain.GetHelpAdress(CurrentComponent.Component))) return ConfigAppDomain.GetHelpAdress(CurrentComponent.Component);
			// Get Old One - Values from MASTER.xML
			if (CurrentComponent.Component.Parameters.GetValue("EHelpUrl") != null)  return CurrentComponent.Component.Parameters.GetValue("EHelpUrl");
			// ProSB stays true for the Power edition too, so Power is excluded here and gets its
			// own page below.
			if (StartUp.ProSB && !StartUp.Power)  return "http://www.vendor.example/products/bim-solutions/smart-browser-manage/e-help"; 
			if (StartUp.Free)  return "http://www.vendor.example/products/tools4revit/smart-browser-free/e-help";
			if (StartUp.Power)  return "http://www.vendor.example/products/tools4revit/smart-browser-power/e-help";
			if (StartUp.Simple)  return "http://www.vendor.example/products/tools4revit/smart-browser-simple/e-help";
			// Reached only when ProSB, Free, Power and Simple are all false.
			return "http://www.helpsite.example/Free-Extension_for_Revit-Family-Searches/Smart-Browser/Let-s-go.html";
        }

        /// <summary>
        /// UiApp is not used, and Succeeded is returned after the link launch call.
        /// </summary>
        public Result Start(UIApplication UiApp)
        {
            // Open URL

            HttpLinkLauncher.OpenLink(GetHelpURL());           

            return Result.Succeeded;
        }
    }
}
