using System;
using Ac21.AppRemover.Model;
using Microsoft.Win32;

namespace Ac21.T4RDock.Services.Utils
{
    public static class RegistryUtils
    {
        public static RegistryKey GetBaseRegisterKey(RegistryHive hive)
        {
            return hive == RegistryHive.LocalMachine ? Registry.LocalMachine : Registry.CurrentUser;
        }

        /// <summary>
        /// The value as text; null when the key or the value is missing.
        /// </summary>
        public static string RetrieveRegisterValue(RegistryKey key, string name)
        {
            return key?.GetValue(name)?.ToString();
        }

        /// <summary>
        /// Opens Software\Owner\LauncherName\Apps\{revitVersion}; when it can't be opened the
        /// reason is put in <paramref name="result"/> and null is returned.
        /// </summary>
        public static RegistryKey GetAppsRegistryKey(RegistryHive hive, string revitVersion, bool writable, ref string result)
        {
            string path = string.Join("\\", RegistyConstants.Software, RegistyConstants.Owner, RegistyConstants.LauncherName, RegistyConstants.Apps, revitVersion);
            try
            {
                RegistryKey key = GetBaseRegisterKey(hive).OpenSubKey(path, writable);
                if (key == null)
                    result = $"Registry key {path} not found.";
                return key;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return null;
            }
        }
    }
}
