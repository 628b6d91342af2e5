using Autodesk.Revit.UI.Events;
using BelvaTro.Revit.SmartBrowser.LoggerUtilities;

namespace BelvaTro.Revit.SmartBrowser.CommonFunctions
{
    /// <summary>
    /// Answers the host's dialogs while family files are opened one after another, so none waits
    /// for the user.
    /// </summary>
    public static class DialogWindowsManager
    {
        public static void Application_DialogBoxShowing(object sender, DialogBoxShowingEventArgs e)
        {
            LoggingUtilities.WriteToLogFile("Dialog dismissed: " + e.DialogId);
            // 1 is the host's OK.
            e.OverrideResult(1);
        }
    }
}
