/*
 * Holds a string list of apps marked for later uninstall and builds a repository that keeps the
 * list in DelayedAppsForUninstall.xml inside a per-version dock tools folder. ConstructRepository
 * derives the path from the install constants, then gives the repository an XML reader for that
 * file and DefaultDelayedUninstallSettingsFactory.
 */
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Data.Xml.Interfaces;
using Ac21.MsiAppInstaller;
using System;
using System.Collections.Generic;
using System.IO;

namespace DranoVio.Data.DataProviders
{
    public class DelayedUninstallAppsProvider
    {
        public List<string> AppsToUninstall { get; set; }

        public DelayedUninstallAppsProvider()
        {
            // Starts empty rather than null, so an instance from the factory can be added to at
            // once without a null check.
            AppsToUninstall = new List<string>();
        }

        public static IRepository<DelayedUninstallAppsProvider> ConstructRepository()
        {
            // The root comes from GetRootFolderForInstall, chosen by the InstallAppsInProgramData
            // setting; the dock tools folder and the CurrentRevitVersion folder follow, so each
            // version keeps its own file.
            var filePath = Path.Combine(
                    AppInstallConstants.GetRootFolderForInstall(Ac21.MsiAppInstaller.Models.SettingsModel.InstallAppsInProgramData, Environment.SpecialFolderOption.Create),
                    AppInstallConstants.FolderDockTools,
                    AppInstallConstants.CurrentRevitVersion,
                   "DelayedAppsForUninstall.xml");


            IXmlReader<DelayedUninstallAppsProvider> reader = new XmlFullReader<DelayedUninstallAppsProvider>(filePath);
            IFactory<DelayedUninstallAppsProvider> factory = new DefaultDelayedUninstallSettingsFactory();

            return new XmlFileRepository<DelayedUninstallAppsProvider>(filePath, reader, factory);


        }
    }

    public class DefaultDelayedUninstallSettingsFactory : IFactory<DelayedUninstallAppsProvider>
    {

        public DelayedUninstallAppsProvider Construct()
        {
            return new DelayedUninstallAppsProvider();
        }
    }


}
