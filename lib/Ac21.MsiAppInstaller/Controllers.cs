using System;
using System.Collections.Generic;
using System.Linq;
using Ac21.AppRemover.Model;
using Ac21.MsiAppInstaller.Models;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Services.Logger;
using Ac21.T4RDock.Services.Utils;
using Microsoft.Win32;

namespace Ac21.MsiAppInstaller.Controllers
{
    /// <summary>
    /// Keeps the install options (SettingsModel) in the dock's key Software\Owner\LauncherName.
    /// </summary>
    public static class OptionsController
    {
        public static RegistryKey GetDockSettingsKey(bool writable, RegistryHive hive)
        {
            try
            {
                return RegistryUtils.GetBaseRegisterKey(hive).OpenSubKey(string.Join("\\", RegistyConstants.Software, RegistyConstants.Owner, RegistyConstants.LauncherName), writable);
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the options from the given key, else from the HKLM dock key; missing values keep
        /// their defaults.
        /// </summary>
        public static void RetrieveOptionsFromRegister(RegistryKey key)
        {
            key = key ?? GetDockSettingsKey(false, RegistryHive.LocalMachine);
            if (key == null)
                return;
            if (bool.TryParse(RegistryUtils.RetrieveRegisterValue(key, nameof(SettingsModel.InstallAppsInProgramData)), out bool programData))
                SettingsModel.InstallAppsInProgramData = programData;
            if (bool.TryParse(RegistryUtils.RetrieveRegisterValue(key, nameof(SettingsModel.UseNetworkLicences)), out bool network))
                SettingsModel.UseNetworkLicences = network;
            if (Enum.TryParse(RegistryUtils.RetrieveRegisterValue(key, nameof(SettingsModel.UpdateActionSetting)), out UpdateAction action))
                SettingsModel.UpdateActionSetting = action;
        }

        /// <summary>
        /// Writes the options into the HKLM dock key, only when that key exists.
        /// </summary>
        public static void WriteOptionsToRegister()
        {
            using (RegistryKey key = GetDockSettingsKey(true, RegistryHive.LocalMachine))
            {
                if (key == null)
                    return;
                key.SetValue(nameof(SettingsModel.InstallAppsInProgramData), SettingsModel.InstallAppsInProgramData.ToString());
                key.SetValue(nameof(SettingsModel.UseNetworkLicences), SettingsModel.UseNetworkLicences.ToString());
                key.SetValue(nameof(SettingsModel.UpdateActionSetting), SettingsModel.UpdateActionSetting.ToString());
            }
        }
    }
}

namespace Ac21.MsiAppInstaller
{
    /// <summary>
    /// Writes an installed tool's values under PathToKeys\{app guid}, as InstalledAppRepository reads them.
    /// </summary>
    public class RegistryController
    {
        public void CreateUpdateAppRegistryValues(AppModel app, string productName, List<string> productGroups)
        {
            using (RegistryKey key = OpenAppKey(app))
            {
                key.SetValue("AppName", app.Name ?? string.Empty);
                foreach (var value in new[] { ("AppShortName", app.AppShortName), ("AppConfiguration", app.AppConfigLocation), ("AssemblyName", app.AssemblyName), ("Version", app.Version) })
                    if (!string.IsNullOrEmpty(value.Item2))
                        key.SetValue(value.Item1, value.Item2);
                if (!string.IsNullOrEmpty(app.VersionHash))
                    key.SetValue("VersionHash", app.VersionHash);
                key.SetValue("Products", Join(RegistryUtils.RetrieveRegisterValue(key, "Products"), new[] { productName }));
                key.SetValue("ProductGroups", Join(RegistryUtils.RetrieveRegisterValue(key, "ProductGroups"), productGroups));
            }
        }

        /// <summary>
        /// Records that the tool's ribbon toolbar is shown.
        /// </summary>
        public void SetAppToolbarCreated(AppModel app)
        {
            using (RegistryKey key = OpenAppKey(app))
            {
                key.SetValue("RevitToolbarIsVisible", app.CreateRevitToolbar.ToString());
            }
        }

        private static RegistryKey OpenAppKey(AppModel app)
        {
            return RegistryUtils.GetBaseRegisterKey(SettingsModel.GetRegistryHive()).CreateSubKey(RegistyConstants.PathToKeys + "\\" + app.Guid);
        }

        private static string Join(string existing, IEnumerable<string> names)
        {
            var all = (existing ?? string.Empty).Split(',').Concat(names ?? Enumerable.Empty<string>());
            return string.Join(",", all.Where(n => !string.IsNullOrWhiteSpace(n)).Distinct());
        }
    }
}
