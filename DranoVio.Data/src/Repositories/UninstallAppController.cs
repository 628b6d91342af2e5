/*
 * Uninstalls one installed app by guid. It finds the app among the installed repository's product
 * features and collects the app, version and config folders under either the common or the
 * per-user application data folder, depending on the install setting. It then checks the registry
 * key lookup, deletes the app's registry entries, and deletes the folders only if that deletion
 * reports Ok. Failures are published as error events through the event aggregator, with a message
 * that depends on whether the app has a name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ac21.AppRemover.Model;
using DranoVio.Data.Interfaces;
using DranoVio.Events;
using Ac21.MsiAppInstaller;
using Ac21.MsiAppInstaller.Models;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Mui;
using Ac21.T4RDock.Services.Installation;
using Ac21.T4RDock.Services.Utils;
using Prism.Events;

namespace DranoVio.Data.Repositories
{
    public class UninstallAppController
    {
        private IAppRepository _installedAppRepo;
        private IEventAggregator _eventAggregator;

        public UninstallAppController(IAppRepository installedAppRepo, IEventAggregator eventAggregator)
        {
            _installedAppRepo = installedAppRepo;
            _eventAggregator = eventAggregator;
        }

        public void UninstallApp(string appGuid)
        {
            AppModel app = null;
            try
            {
                // The guid comparison is exact and case-sensitive; if no feature matches, the
                // method does nothing and publishes no event.
                app = _installedAppRepo.GetAllProducts()
                                    .SelectMany(f => f.Features)
                                    .Distinct()
                                    .FirstOrDefault(x => x.Guid == appGuid);
                if (app != null)
                {
                    List<string> foldersForDeleting = new List<string>();

                    // Both branches build their paths the same way and differ only in the base
                    // folder, except that the per-user branch also looks for a "<name> <version>"
                    // folder.
                    if (SettingsModel.InstallAppsInProgramData)
                    {
                        var toolsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppInstallConstants.FolderDockTools, AppInstallConstants.CurrentRevitVersion);
                        var appFolder = Path.Combine(toolsFolder, app.Name);
                        // Folders are added only if they exist at collection time; DeleteFolders
                        // checks again before deleting.
                        if (!string.IsNullOrWhiteSpace(app.Name) && Directory.Exists(appFolder))
                            foldersForDeleting.Add(appFolder);

                        try
                        {
                            if (!string.IsNullOrWhiteSpace(app.AppConfigLocation))
                            {
                                // The config folder name is the segment two places after the tools
                                // folder name; for parts [C:, X, <tools>, <ver>, Cfg, file],
                                // toolsIndex is 2 and the result is toolsFolder\Cfg.
                                var pathParts = app.AppConfigLocation.Split(new char[] { '\\' }).ToList();
                                int toolsIndex = pathParts.FindIndex(p => p == AppInstallConstants.FolderDockTools);
                                // toolsIndex > 0 rules out -1 (not found) and position 0; a
                                // segment index past the end throws, and the empty catch below
                                // skips the config folder.
                                if (toolsIndex > 0 && !string.IsNullOrWhiteSpace(pathParts[toolsIndex + 2]))
                                {
                                    var configFolder = Path.Combine(toolsFolder, pathParts[toolsIndex + 2]);
                                    if (Directory.Exists(configFolder))
                                        foldersForDeleting.Add(configFolder);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // Per-user installs use the roaming application data folder, with the same
                        // tools and version subfolders as the common branch.
                        var toolsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppInstallConstants.FolderDockTools, AppInstallConstants.CurrentRevitVersion);
                        var appFolder = Path.Combine(toolsFolder, app.Name);
                        var appVersionFolder = Path.Combine(toolsFolder, app.Name + " " + AppInstallConstants.CurrentRevitVersion);
                        if (!string.IsNullOrWhiteSpace(app.Name) && Directory.Exists(appFolder))
                            foldersForDeleting.Add(appFolder);
                        if (Directory.Exists(appVersionFolder))
                            foldersForDeleting.Add(appVersionFolder);

                        try
                        {
                            if (!string.IsNullOrWhiteSpace(app.AppConfigLocation))
                            {
                                var pathParts = app.AppConfigLocation.Split(new char[] { '\\' }).ToList();
                                int toolsIndex = pathParts.FindIndex(p => p == AppInstallConstants.FolderDockTools);
                                // This applies the same segment rule as the common branch,
                                // resolved against the per-user tools folder.
                                if (toolsIndex > 0 && !string.IsNullOrWhiteSpace(pathParts[toolsIndex + 2]))
                                {
                                    var configFolder = Path.Combine(toolsFolder, pathParts[toolsIndex + 2]);
                                    if (Directory.Exists(configFolder))
                                        foldersForDeleting.Add(configFolder);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Any non-empty text in registryKeyError means the registry lookup failed; the
                    // uninstall stops before anything is deleted.
                    var registryKeyError = "";
                    // The returned key is not used; the call serves only to fill registryKeyError.
                    RegistryUtils.GetAppsRegistryKey(SettingsModel.GetRegistryHive(), app.RevitVersion, false, ref registryKeyError);
                    if (!string.IsNullOrWhiteSpace(registryKeyError))
                    {
                        // there is error in the registry for sure
                        if(!string.IsNullOrWhiteSpace(app.Name))
                            _eventAggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs() { Message = string.Format(MuiHelper.TranslateText("messageUninstallError", "Unexpected app's {0} uninstall error occurred:\n{1}"), app.Name, registryKeyError) });
                        else
                            _eventAggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs() { Message = string.Format(MuiHelper.TranslateText("messageUnexpectedUninstallError", "Unexpected app uninstall error occurred:\n{0}"), registryKeyError) });
                        return;
                    }


                    // The app's Guid is the key to remove, and the sub-key names that follow it
                    // are passed in order, ending with the app's version.
                    UninstallService service = new UninstallService();

                    List<string> applicationKeysForDeleting = new List<string>
                    {
                        app.Guid
                    };

                    List<string> subRegistryKeysForDeleting = new List<string>
                    {
                        RegistyConstants.Software,
                        RegistyConstants.Owner,
                        RegistyConstants.LauncherName,
                        RegistyConstants.Apps,
                        app.RevitVersion
                    };

                    if (service.DeleteRegistryInformation(false, SettingsModel.InstallAppsInProgramData, 
                        applicationKeysForDeleting,
                        subRegistryKeysForDeleting) == InstallResult.Ok)
                    {
                        // Folders are removed only after the registry deletion returns Ok; any
                        // other result leaves the files in place and publishes no event.
                        DeleteFolders(foldersForDeleting, true);
                    }
                }
            }
            catch (Exception e)
            {
                // If the failure happens before the app is found, nothing is published.
                if(app != null)
                {
                    if (!string.IsNullOrWhiteSpace(app.Name))
                        _eventAggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs() { Message = string.Format(MuiHelper.TranslateText("messageUninstallError", "Unexpected app {0} uninstall error occurred:\n{1}"), app.Name, e.Message) });
                    else
                        _eventAggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs() { Message = string.Format(MuiHelper.TranslateText("messageUnexpectedUninstallError", "Unexpected app uninstall error occurred:\n{0}"), e.Message) });
                }
            }
        }

        /// <summary>
        /// Deletes each existing folder recursively, skipping blank or missing paths; exceptions
        /// from Directory.Delete reach the caller, and UninstallApp turns them into an error event.
        /// </summary>
        public void DeleteFolders(List<string> foldersToDelete, bool showExceptionMessage)
        {
            if (foldersToDelete != null && foldersToDelete.Count > 0)
            {
                foreach (var folder in foldersToDelete)
                {
                    if (!string.IsNullOrWhiteSpace(folder) && Directory.Exists(folder))
                    {
                        Directory.Delete(folder, true);
                    }
                }
            }
        }
    }
}
