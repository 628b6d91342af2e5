using System;
using System.Diagnostics;

namespace Ac.Gui.Controls
{
    public static class HttpLinkLauncher
    {
        /// <summary>
        /// The address last given to OpenLink, whether or not a browser could show it.
        /// </summary>
        public static string LastOpenedLink { get; private set; }

        /// <summary>
        /// Opens the address in the system's browser; where there is none, the address is only kept
        /// in LastOpenedLink.
        /// </summary>
        public static void OpenLink(string url)
        {
            LastOpenedLink = url;
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception)
            {
                // no browser on this machine
            }
        }
    }
}
