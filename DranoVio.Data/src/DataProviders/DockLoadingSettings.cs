/*
 * Records four first-open flags, one for the dock and three for free tools, and builds a
 * repository that stores them as DockLoadingSettings.xml in the per-version dock tools folder. A
 * new instance, whether made directly or by DefaultDockLoadingSettingsFactory, starts with all
 * four flags true. ConstructRepository joins the path, an XML reader and that factory.
 */
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Data.Xml.Interfaces;
using Ac21.MsiAppInstaller;
using System;
using System.IO;

namespace DranoVio.Data.DataProviders
{
    public class DockLoadingSettings
    {
        public bool DockOpenFirstTime { get; set; }
        public bool SmartBrowserFreeOpenFirstTime { get; set; }
        public bool SmartSelectFreeOpenFirstTime { get; set; }
        public bool CutOpeningFreeOpenFirstTime { get; set; }

        public DockLoadingSettings()
        {
            // Every flag starts true, so an instance with no saved values reports each part as
            // opening for the first time.
            this.DockOpenFirstTime = true;
            this.SmartBrowserFreeOpenFirstTime = true;
            this.SmartSelectFreeOpenFirstTime = true;
            this.CutOpeningFreeOpenFirstTime = true;
        }

        public static IRepository<DockLoadingSettings> ConstructRepository()
        {
            // This path uses the same folder scheme as the other dock settings files: the install
            // root chosen by InstallAppsInProgramData, then the dock tools folder, then
            // CurrentRevitVersion.
            var filePath = Path.Combine(
                AppInstallConstants.GetRootFolderForInstall(Ac21.MsiAppInstaller.Models.SettingsModel.InstallAppsInProgramData, Environment.SpecialFolderOption.Create),
                AppInstallConstants.FolderDockTools,
                AppInstallConstants.CurrentRevitVersion,
            "DockLoadingSettings.xml");

            IXmlReader<DockLoadingSettings> reader = new XmlFullReader<DockLoadingSettings>(filePath);
            IFactory<DockLoadingSettings> factory = new DefaultDockLoadingSettingsFactory();

            return new XmlFileRepository<DockLoadingSettings>(filePath, reader, factory);
        }
    }

    public class DefaultDockLoadingSettingsFactory : IFactory<DockLoadingSettings>
    {
        public DockLoadingSettings Construct()
        {
            return new DockLoadingSettings();
        }
    }
}
