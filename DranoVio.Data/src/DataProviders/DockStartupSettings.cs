/*
 * Holds whether the dock is shown at startup and builds a repository that keeps this flag in
 * DockStartupSettings.xml under the per-version dock tools folder. The repository is given an XML
 * reader for that file and DefaultDockSartupSettingsFactory.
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
    public class DockStartupSettings
    {

        /// <summary>
        /// The property initializer sets this to true, so a factory-built instance shows the dock
        /// on startup.
        /// </summary>
        public bool ShowDockOnStartup { get; set; } = true;

        public static IRepository<DockStartupSettings> ConstructRepository()
        {
            // The path joins the install root picked by InstallAppsInProgramData, the dock tools
            // folder and CurrentRevitVersion.
            var filePath = Path.Combine(
            AppInstallConstants.GetRootFolderForInstall(Ac21.MsiAppInstaller.Models.SettingsModel.InstallAppsInProgramData, Environment.SpecialFolderOption.Create),
            AppInstallConstants.FolderDockTools,
            AppInstallConstants.CurrentRevitVersion,
            "DockStartupSettings.xml");


            IXmlReader<DockStartupSettings> reader = new XmlFullReader<DockStartupSettings>(filePath);
            IFactory<DockStartupSettings> factory = new DefaultDockSartupSettingsFactory();

            return new XmlFileRepository<DockStartupSettings>(filePath, reader, factory);
        }
    }

    public class DefaultDockSartupSettingsFactory : IFactory<DockStartupSettings>
    {

        public DockStartupSettings Construct()
        {
            return new DockStartupSettings();
        }
    }
}
