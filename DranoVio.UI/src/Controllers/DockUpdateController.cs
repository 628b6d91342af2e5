/*
 * Checks whether a newer Dock build is published, downloads its installer and runs it silently.
 * The constructor compares the running assembly's version with the Dock entry of the app store
 * source, sets the update and critical flags once, and subscribes to the cancel event.
 * DownloadDockUpdate saves the installer to a temporary folder, forwarding progress and
 * cancellation through the Prism event aggregator. Its result, a local path or an empty string, is
 * what InstallDockUpdate expects to run.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;
using DranoVio.Data.Repositories;
using DranoVio.Events;
using Ac21.T4RDock.Models.DTO;
using Ac21.MsiAppInstaller;
using Ac21.MsiAppInstaller.Controllers;
using Ac21.T4RDock.Services.Utils;
using Ac21.T4RDock.Mui;
using Ac21.Utilities;
using Prism.Events;

namespace DranoVio.UI.Controllers
{
    public class DockUpdateController
    {
        IEventAggregator _eventAggregator;

        /// <summary>
        /// Only Version is filled in for the current dock, while the latest dock is taken whole
        /// from the app store source and stays null when there is none.
        /// </summary>
        DockModel _currentDock;
        DockModel _latestDock;

        /// <summary>
        /// Holds the client of the most recent download so that CancelDownload can reach it; it is
        /// null until the first download starts.
        /// </summary>
        WebClient _client;

        public DockModel LatestDock
        {
            get { return _latestDock; }
        }

        public bool DockUpdateAvailable { get; set; }

        public bool IsUpdateCritical { get; set; }

        public bool CriticalUpdateSkipped { get; set; }

        public DockUpdateController(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            _currentDock = new DockModel();
            // The current version always comes from the running assembly, not from any stored
            // setting.
            _currentDock.Version = AssemblyAttributeUtils.AssemblyVersion;
            AppStoreSource ss = new AppSourceRepsitory().GetAppStoreSource();
            // With no app store source, the latest dock stays null and both DockUpdateAvailable
            // and IsUpdateCritical stay false.
            if (ss != null)
            {
                _latestDock = ss.Dock;
                // This call must come after the latest dock is assigned, because
                // CheckForDockUpdates does nothing while it is null.
                CheckForDockUpdates();
                bool valParsed;
                // The flag is stored as text: "True" or "true" gives true, and any other value
                // (for example "yes" or null) leaves it false.
                bool.TryParse(_latestDock.IsCriticalUpdate, out valParsed);
                IsUpdateCritical = valParsed;
            }

            // The subscription lasts as long as this controller and cancels whatever download is
            // running when the event is published.
            _eventAggregator.GetEvent<CancelDownloadEvent>().Subscribe(CancelDownload);
        }

        private void CancelDownload()
        {
            if (_client != null)
            {
                // Cancelling raises DownloadFileCompleted with Cancelled set, which
                // OnDownloadCompleted reports, and makes the awaited download in
                // DownloadDockUpdate end in its catch.
                _client.CancelAsync();
            }
        }

        public void CheckForDockUpdates()
        {
            if (_latestDock != null)
            {
                Version latestVersion = null;
                Version currentVersion = null;
                // Both strings must parse as System.Version; if either fails, DockUpdateAvailable
                // keeps its previous value.
                if (Version.TryParse(_latestDock.Version, out latestVersion) && Version.TryParse(_currentDock.Version, out currentVersion))
                {
                    // Any difference counts as an update, in either direction. For example,
                    // current "2.0.5" and latest "2.1.0" give true, and so would current "2.1.0"
                    // with latest "2.0.5". The flag is never reset to false here.
                    if (currentVersion.CompareTo(latestVersion) != 0)
                        DockUpdateAvailable = true;
                }
            }

        }

        public async Task<string> DownloadDockUpdate(string installerUrl)
        {
            // A new client is made for each download and replaces the one CancelDownload would
            // reach.
            _client = new WebClient();
            string downloadLocation;
            var tempFolder = InputOutputUtils.GetTemporaryPath();
            try
            {
                Directory.CreateDirectory(tempFolder);

                string filename = Path.GetFileName(installerUrl);

                string downloadPath = Path.Combine(tempFolder, filename);

                _client.DownloadProgressChanged +=
                  new DownloadProgressChangedEventHandler(OnDockDownloadProgressChanged);
                _client.DownloadFileCompleted += new AsyncCompletedEventHandler(OnDownloadCompleted);
                try
                {
                    #region Proxy/WebClient discovery...
                    // GetProxy returns the destination itself when no proxy applies, so a
                    // different URI means a proxy is configured. Only then is an explicit proxy
                    // built, carrying the user's default network credentials.
                    if (!Equals(WebRequest.DefaultWebProxy.GetProxy(new Uri(installerUrl)), installerUrl))
                    {
                        //We should try proxy...
                        var myproxy = new WebProxy(WebRequest.DefaultWebProxy.GetProxy(new Uri(installerUrl)), false);
                        myproxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                        _client.Proxy = myproxy;
                    }
                    #endregion
                }
                catch { }
                // Any failure in the proxy lookup above is swallowed, and the download then goes
                // ahead with the client's default proxy settings.
                await _client.DownloadFileTaskAsync(new Uri(installerUrl), downloadPath);
                downloadLocation = downloadPath;
            }
            catch
            {
                // Failure and cancellation both end here, so an empty string is the only sign that
                // no installer was saved.
                downloadLocation = string.Empty;
            }

            return downloadLocation;
        }

        public int InstallDockUpdate(string installerLocation)
        {
            Process cmd = new Process();
            cmd.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            cmd.StartInfo.FileName = AppInstaller.InstallerProgram;
            cmd.StartInfo.Verb = "runas";
            // The installer path is wrapped in quotes so that a path with spaces stays one
            // argument. For "C:\Temp\Dock.msi" the line is: /i "C:\Temp\Dock.msi" /norestart /qn,
            // which means install without UI and without restarting.
            cmd.StartInfo.Arguments = "/i \"" + installerLocation + "\"" + " " + "/norestart" + " /qn";
            cmd.Start();

            // Blocks the calling thread until the installer exits, then returns its exit code
            // unchanged for the caller to interpret.
            cmd.WaitForExit();
            return cmd.ExitCode;
        }

        private void OnDownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Only cancellation is reported here; errors surface as the empty path returned by
            // DownloadDockUpdate.
            if (e.Cancelled)
            {
                _eventAggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs()
                {
                    Message = MuiHelper.TranslateText("messageOperationCancelledByUser", "Operation cancelled by user")
                });
            }
        }

        void OnDockDownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // Percentages are passed on as-is and tagged with the product name "Dock" so that
            // listeners can tell this download apart.
            _eventAggregator.GetEvent<DownloadProgressChangedEvent>().Publish(new Events.DownloadProgressChangedEventArgs()
            {
                Value = e.ProgressPercentage,
                ProductName = "Dock"
            });
        }

    }
}
