/*
 * Holds the locally stored list of maintenance license entries and builds an XML file repository
 * for it. ConstructRepository places the file under the install root chosen by the
 * InstallAppsInProgramData setting (created if missing), then the dock tools folder and a version
 * folder. The repository reads the whole object back from that one file.
 */
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Data.Xml.Interfaces;
using Ac21.MsiAppInstaller;
using Ac21.MsiAppInstaller.Models;
using Ac21.T4RDock.Models;
using System;
using System.Collections.Generic;
using System.IO;

namespace DranoVio.Activation.Services.LicenseKeyInfoPersistance
{
    public class LicensesKeysInfo
    {
        public static IRepository<LicensesKeysInfo> ConstructRepository()
        {
            var rootFolder = AppInstallConstants.GetRootFolderForInstall(SettingsModel.InstallAppsInProgramData, Environment.SpecialFolderOption.Create);
            var licenseKeyFile = Path.Combine(rootFolder, AppInstallConstants.FolderDockTools, AppInstallConstants.CurrentRevitVersion, "LocalLicenseKeysInformation.xml");
            IXmlReader<LicensesKeysInfo> reader = new XmlFullReader<LicensesKeysInfo>(licenseKeyFile);
            return new XmlFileRepository<LicensesKeysInfo>(licenseKeyFile, reader);
        }

        /// <summary>
        /// Initialized empty so a freshly constructed instance already has a list to add to.
        /// </summary>
        public List<MaintenanceLicenseModel> LicsKeysInfos { get; set; } = new List<MaintenanceLicenseModel>();
    }
}
