/*
 * Shows the load settings dialog modally and maps its result to the command result: OK gives
 * Succeeded, any other button gives Cancelled.
 */
using BelvaTro.Revit.SmartBrowser.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
	public class ExternalCommandSubCategoriesDataLoadConfiguration
	{
		public static Result AGAExecute(UIApplication uiApp, ref string message, ElementSet elements)
		{
			LoadSettingsForm loadSettingsForm = new LoadSettingsForm();
			if (loadSettingsForm.ShowDialog() == DialogResult.OK)
			{
				return Result.Succeeded;
			}

			return Result.Cancelled;
		}
	}
}
