using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using BelvaTro.Revit.SmartBrowser;
using BelvaTro.Revit.SmartBrowser.Forms;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using Ac.Mui;

using BraveNo.Utilities.AppDomainUtils;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
    public class ExternalCommandPurgeFamily
    {
        /// <summary>
        /// Runs only in a family document; a project document gets a localized notice and
        /// Cancelled. The user picks clean settings in CleanSettingsForm. On OK,
        /// FamilyCleaner.CleanFamily runs with those settings, and the command returns Succeeded
        /// whatever the cleaning does. Any other dialog result returns Cancelled without touching
        /// the family.
        /// </summary>
        public static Autodesk.Revit.UI.Result AGAExecute(Autodesk.Revit.UI.UIApplication uiApp, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            if (!uiApp.ActiveUIDocument.Document.IsFamilyDocument)
            {
                System.Windows.Forms.MessageBox.Show(
                    Localization.GetString("message002"), ConfigAppDomain.GetComponentDisplayName(),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            else
            {
                CleanSettingsForm cleanSettingsForm = new CleanSettingsForm();
                cleanSettingsForm.ShowDialog();
                if (cleanSettingsForm.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    string errorMessage = string.Empty;
                    PurgeSettingsXML settings = cleanSettingsForm.CleanSettings;
                    if (cleanSettingsForm != null)
                    {
                        FamilyCleaner cleaner = new FamilyCleaner();
                        // The settings come straight from the form's CleanSettings property, with
                        // null and false passed for the other options.
                        cleaner.CleanFamily(uiApp, null, errorMessage, cleanSettingsForm.CleanSettings, false);
                    }
                    return Autodesk.Revit.UI.Result.Succeeded;
                }
                else
                {
                    return Autodesk.Revit.UI.Result.Cancelled;
                }
            }
        }
    }
}
