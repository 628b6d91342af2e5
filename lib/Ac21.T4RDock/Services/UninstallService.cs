using System;
using System.Collections.Generic;
using Ac21.MsiAppInstaller;
using Ac21.T4RDock.Services.Logger;
using Ac21.T4RDock.Services.Utils;
using Microsoft.Win32;

namespace Ac21.T4RDock.Services.Installation
{
    public class UninstallService
    {
        /// <summary>
        /// Deletes the application keys (with their subkeys) under the key that subKeys name in
        /// order, in HKLM or HKCU; with showError a failure is also shown to the user.
        /// </summary>
        public InstallResult DeleteRegistryInformation(bool showError, bool installedInProgramData, List<string> applicationKeys, List<string> subKeys)
        {
            try
            {
                RegistryHive hive = installedInProgramData ? RegistryHive.LocalMachine : RegistryHive.CurrentUser;
                using (RegistryKey parent = RegistryUtils.GetBaseRegisterKey(hive).OpenSubKey(string.Join("\\", subKeys), true))
                {
                    if (parent == null)
                        return InstallResult.Failed;
                    foreach (string applicationKey in applicationKeys)
                    {
                        parent.DeleteSubKeyTree(applicationKey, false);
                    }
                }
                return InstallResult.Ok;
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Deleting registry information failed.", ex);
                if (showError)
                    new MessageService().ShowMessage(ex.Message, "Uninstall");
                return InstallResult.Failed;
            }
        }
    }
}
