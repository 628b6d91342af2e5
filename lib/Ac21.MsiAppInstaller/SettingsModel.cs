using Microsoft.Win32;

namespace Ac21.MsiAppInstaller.Models
{
    /// <summary>
    /// The dock's install options, read from and written to the registry by OptionsController.
    /// </summary>
    public static class SettingsModel
    {
        public static bool InstallAppsInProgramData { get; set; }
        public static bool UseNetworkLicences { get; set; }
        public static UpdateAction UpdateActionSetting { get; set; }

        /// <summary>
        /// Tools installed for all users are recorded under HKLM, else under HKCU.
        /// </summary>
        public static RegistryHive GetRegistryHive()
        {
            return InstallAppsInProgramData ? RegistryHive.LocalMachine : RegistryHive.CurrentUser;
        }
    }

    /// <summary>
    /// What the dock does when a tool has a newer version.
    /// </summary>
    public enum UpdateAction
    {
        [Localized("updateActionNotify", "Notify me")]
        Notify,
        [Localized("updateActionInstall", "Install automatically")]
        Install,
        [Localized("updateActionIgnore", "Do nothing")]
        Ignore
    }
}
