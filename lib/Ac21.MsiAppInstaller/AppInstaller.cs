using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using Ac21.MsiAppInstaller.Models;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Services.Logger;
using Ac21.Utilities;

namespace Ac21.MsiAppInstaller.Controllers
{
    /// <summary>
    /// Installs a tool: downloads its installer (InstallerUrl), runs it into the tool's folder
    /// ({root}\{FolderDockTools}\{version}\{app name}) and records the tool in the registry. The
    /// tool's assembly is the installer's file name with the extension .dll.
    /// </summary>
    public class AppInstaller
    {
        public const string InstallerSettingName = "DRANOVIO_INSTALLER";

        /// <summary>
        /// The program that runs an installer: Windows Installer, or the one the environment
        /// variable DRANOVIO_INSTALLER names (the stand-in stubs/Installer where Windows Installer
        /// can't run).
        /// </summary>
        public static string InstallerProgram { get; set; } = Environment.GetEnvironmentVariable(InstallerSettingName) ?? "msiexec";

        private readonly RegistryController _registryController;

        public AppInstaller(RegistryController registryController)
        {
            _registryController = registryController;
        }

        public InstallResult InstallApp(AppModel app, string productName, List<string> productGroups)
        {
            string tempFolder = InputOutputUtils.GetTemporaryPath();
            try
            {
                Directory.CreateDirectory(tempFolder);
                string package = Path.Combine(tempFolder, Path.GetFileName(new Uri(app.InstallerUrl).LocalPath));
                using (var client = new WebClient())
                {
                    client.DownloadFile(app.InstallerUrl, package);
                }

                string folder = Path.Combine(AppInstallConstants.GetRootFolderForInstall(SettingsModel.InstallAppsInProgramData),
                    AppInstallConstants.FolderDockTools, AppInstallConstants.CurrentRevitVersion, app.Name);
                int exitCode = RunInstaller(package, folder);
                if (exitCode != 0)
                {
                    LoggerInternal.WriteLine($"Installer of {app.Name} ended with {exitCode}.");
                    return InstallResult.Failed;
                }

                app.AppConfigLocation = folder;
                app.AssemblyName = Path.GetFileNameWithoutExtension(package) + ".dll";
                _registryController.CreateUpdateAppRegistryValues(app, productName, productGroups);
                app.AppInstallStatus = AppStoreStatus.Installed;
                return InstallResult.Ok;
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine($"Installing {app.Name} failed.", ex);
                return InstallResult.Failed;
            }
            finally
            {
                try
                {
                    Directory.Delete(tempFolder, true);
                }
                catch
                {
                }
            }
        }

        private static int RunInstaller(string package, string folder)
        {
            using (var process = new Process())
            {
                process.StartInfo.FileName = InstallerProgram;
                process.StartInfo.Arguments = $"/i \"{package}\" /qn /norestart TARGETDIR=\"{folder}\"";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
