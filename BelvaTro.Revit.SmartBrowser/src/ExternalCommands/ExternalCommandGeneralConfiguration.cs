/*
 * Closes the family browser and DWF viewer windows, then shows the general configuration dialog
 * modally for the current application; the command reports Succeeded whatever closes the dialog.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Ac;
using BraveNo.Utilities.AppDomainUtils;
using System.Windows.Forms;
using BelvaTro.Revit.SmartBrowser.Forms;
using BelvaTro.SmartBrowser.Common;
using BelvaTro.Revit.SmartBrowser;
using BelvaTro.Revit.SmartBrowser.CommonFunctions;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
	public class ExternalCommandGeneralConfiguration
	{
		public static Result AGAExecute(UIApplication uiApp, ref string message, ElementSet elements)
		{
			Utilities.FamilyBrowserFormShutDown();
			DwfxViewerUtils.DWFViewerFormShutDown();

			GeneralConfigurationForm generalConfigurationForm = new GeneralConfigurationForm(uiApp);
			generalConfigurationForm.ShowDialog();


			return Result.Succeeded;
		}
	}
}
