using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using Ac.Mui;
using BraveNo.Utilities.AppDomainUtils;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
    /// <summary>
    /// Gives the active document's units to every family file of a chosen folder and its
    /// subfolders, each saved, and tells the counts.
    /// </summary>
    public class ExternalCommandTransferUnits
    {
        public static Autodesk.Revit.UI.Result AGAExecute(Autodesk.Revit.UI.UIApplication uiApp, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            Document source = uiApp.ActiveUIDocument.Document;
            List<string> files = ExternalCommandUpgradeFamilies.ChooseFiles(uiApp, "*.rfa", Localization.GetString("messageSelectAnotherFolder"));
            if (files == null)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            Units units = source.GetUnits();
            int saved = ExternalCommandUpgradeFamilies.SaveEach(uiApp, files, doc => doc.SetUnits(units));
            MessageBox.Show(
                string.Format(Localization.GetString("messageUnitsTransferred"), source.Title, saved, files.Count - saved),
                ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
