using System;
using System.IO;
using Ac21.AppRemover.Model;
using Ac21.MsiAppInstaller;
using Ac21.T4RDock.Services;
using Microsoft.Win32;
using Xunit;

namespace Tests.Dock
{
    /// <summary>
    /// The dock's tests share its static settings (registry owner, tools folder, web address), so they run one at a time.
    /// </summary>
    [CollectionDefinition("Dock")]
    public class DockCollection
    {
    }

    /// <summary>
    /// A test-only registry owner key and tools folder; both are removed at the end.
    /// </summary>
    public class DockEnvironment : IDisposable
    {
        private readonly string _owner = RegistyConstants.Owner;
        private readonly string _folder = AppInstallConstants.FolderDockTools;
        private readonly string _address = VendorWebService.BaseAddress;

        public string TempFolder { get; } = Path.Combine(Path.GetTempPath(), "DockTests_" + Guid.NewGuid().ToString("N"));

        public DockEnvironment()
        {
            string name = "DockTests_" + Guid.NewGuid().ToString("N");
            RegistyConstants.Owner = name;
            AppInstallConstants.FolderDockTools = name;
            Directory.CreateDirectory(TempFolder);
        }

        /// <summary>
        /// {ApplicationData}\{FolderDockTools}\{version}, where the dock keeps its files and per-user tools.
        /// </summary>
        public string ToolsFolder => Path.Combine(AppInstallConstants.GetRootFolderForInstall(false), AppInstallConstants.FolderDockTools, AppInstallConstants.CurrentRevitVersion);

        /// <summary>
        /// Records an installed tool as the installer does, with its assembly file in a folder of its own.
        /// </summary>
        public string RegisterApp(string guid, string name, string product, string versionHash, string group = null)
        {
            string appFolder = Path.Combine(ToolsFolder, name);
            Directory.CreateDirectory(appFolder);
            File.WriteAllText(Path.Combine(appFolder, name + ".dll"), "");
            using (var key = Registry.CurrentUser.CreateSubKey(RegistyConstants.PathToKeys + "\\" + guid))
            {
                key.SetValue("AppName", name);
                key.SetValue("AppShortName", name.Replace(" ", ""));
                key.SetValue("AppConfiguration", appFolder);
                key.SetValue("AssemblyName", name + ".dll");
                key.SetValue("Products", product);
                key.SetValue("Version", "1.0.0");
                key.SetValue("VersionHash", versionHash);
                if (group != null)
                    key.SetValue("ProductGroups", group);
            }
            return appFolder;
        }

        public RegistryKey OpenAppKey(string guid) => Registry.CurrentUser.OpenSubKey(RegistyConstants.PathToKeys + "\\" + guid);

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(RegistyConstants.Software + "\\" + RegistyConstants.Owner, false);
            string root = Path.Combine(AppInstallConstants.GetRootFolderForInstall(false), AppInstallConstants.FolderDockTools);
            if (Directory.Exists(root))
                Directory.Delete(root, true);
            Directory.Delete(TempFolder, true);
            RegistyConstants.Owner = _owner;
            AppInstallConstants.FolderDockTools = _folder;
            VendorWebService.BaseAddress = _address;
        }
    }
}
