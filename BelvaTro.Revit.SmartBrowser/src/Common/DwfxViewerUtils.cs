using System.Diagnostics;

namespace BelvaTro.SmartBrowser.Common
{
    /// <summary>
    /// The separate DWFX viewer program that the browser starts.
    /// </summary>
    public static class DwfxViewerUtils
    {
        /// <summary>
        /// Ends a viewer left running; nothing happens when there is none.
        /// </summary>
        public static void DWFViewerFormShutDown()
        {
            try
            {
                foreach (Process process in Process.GetProcessesByName("BelvaTro.Revit.DwfxViewer"))
                {
                    process.CloseMainWindow();
                }
            }
            catch { }
        }
    }
}
