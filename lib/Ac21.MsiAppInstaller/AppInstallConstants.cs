using System;
using Ac21.AppRemover.Model;

namespace Ac21.MsiAppInstaller
{
    /// <summary>
    /// Where tools and the dock's files are kept: {root}\{FolderDockTools}\{version}\…
    /// </summary>
    public static class AppInstallConstants
    {
        public static string FolderDockTools = "TOOLS 4 BIM Dock";
        public static string PackIconFolder = "PackIcons";

        public static string CurrentRevitVersion => RegistyConstants.CurrentRevitVersion;

        /// <summary>
        /// Common program data when tools are installed for all users, else the user's roaming folder.
        /// </summary>
        public static string GetRootFolderForInstall(bool installInProgramData, Environment.SpecialFolderOption option = Environment.SpecialFolderOption.None)
        {
            return Environment.GetFolderPath(installInProgramData ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.ApplicationData, option);
        }
    }

    public enum InstallResult
    {
        Ok,
        Failed
    }

    /// <summary>
    /// Translated caption of an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizedAttribute : Attribute
    {
        private readonly string _key;
        private readonly string _defaultText;

        public LocalizedAttribute(string key, string defaultText)
        {
            _key = key;
            _defaultText = defaultText;
        }

        public string Description => Ac21.T4RDock.Mui.MuiHelper.TranslateText(_key, _defaultText);
    }
}
