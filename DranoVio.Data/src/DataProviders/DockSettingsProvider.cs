/*
 * Wraps a DockSettingsModel and builds a repository that stores it as DockSettings.xml in the
 * per-version dock tools folder. The repository combines an XML reader for that path with
 * DefaultDockSettingsFactory.
 */
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Data.Xml.Interfaces;
using Ac21.MsiAppInstaller;
using Ac21.T4RDock.Models;
using System;
using System.IO;

namespace DranoVio.Data.DataProviders
{
    public class DockSettingsProvider
    {
        /// <summary>
        /// Nothing sets this on construction, so instances from DefaultDockSettingsFactory hold
        /// null until a model is assigned.
        /// </summary>
        public DockSettingsModel DockSettings { get; set; }


        public static IRepository<DockSettingsProvider> ConstructRepository()
        {
            // The path is read from InstallAppsInProgramData and CurrentRevitVersion each time
            // this runs, so repositories built under different settings point at different files.
            var filePath = Path.Combine(
                AppInstallConstants.GetRootFolderForInstall(Ac21.MsiAppInstaller.Models.SettingsModel.InstallAppsInProgramData, Environment.SpecialFolderOption.Create),
                AppInstallConstants.FolderDockTools,
                AppInstallConstants.CurrentRevitVersion,
            "DockSettings.xml");


            IXmlReader<DockSettingsProvider> reader = new XmlFullReader<DockSettingsProvider>(filePath);
            IFactory<DockSettingsProvider> factory = new DefaultDockSettingsFactory();

            return new XmlFileRepository<DockSettingsProvider>(filePath, reader, factory);
        }
    }



    public class DefaultDockSettingsFactory : IFactory<DockSettingsProvider>
    {

        public DockSettingsProvider Construct()
        {
            return new DockSettingsProvider();
        }
    }
}
