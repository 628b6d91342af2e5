using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace BraveNo.Utilities.HtmlUtils
{
    public static class HtmlReadUtils
    {
        /// <summary>
        /// Loads the HTML file in a browser control and returns its document once loaded; null when
        /// the browser does not finish within a minute (no engine).
        /// </summary>
        public static HtmlDocument GetHtmlDocument(string path)
        {
            var browser = new WebBrowser { ScriptErrorsSuppressed = true };
            browser.Navigate(new Uri(Path.GetFullPath(path)).AbsoluteUri);
            var clock = Stopwatch.StartNew();
            while (browser.ReadyState != WebBrowserReadyState.Complete)
            {
                if (clock.Elapsed > TimeSpan.FromMinutes(1))
                {
                    return null;
                }
                Application.DoEvents();
            }
            return browser.Document;
        }
    }
}
