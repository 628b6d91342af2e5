/*
 * Keeps a list of news feed IDs and builds a repository that persists it in the per-version dock
 * tools folder. ConstructRepository joins the path and hands the repository an XML reader for that
 * file. It also passes DefaultNewsfeedIdsProvider, the factory that yields an instance with an
 * empty list.
 */
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Data.Xml.Interfaces;
using Ac21.MsiAppInstaller;
using Ac21.T4RDock.Models;
using System;
using System.Collections.Generic;
using System.IO;

namespace DranoVio.Data.DataProviders
{
    /// <summary>
    /// Stores the news IDs already seen, in newsids.xml.
    /// </summary>
    public class NewsFeedIdProvider
    {
        /// <summary>
        /// This is a plain list, so duplicates are not rejected here. Any check for an ID already
        /// present is up to the caller.
        /// </summary>
        public List<string> NewsfeedIds { get; set; }

        public NewsFeedIdProvider()
        {
            // The list starts empty, so a new instance reads as having no IDs recorded.
            NewsfeedIds = new List<string>();
        }

        public static IRepository<NewsFeedIdProvider> ConstructRepository()
        {
            // The folder layout matches the other dock files: the install root from
            // InstallAppsInProgramData, then the dock tools folder, then CurrentRevitVersion.
            var filePath = Path.Combine(
                    AppInstallConstants.GetRootFolderForInstall(Ac21.MsiAppInstaller.Models.SettingsModel.InstallAppsInProgramData, Environment.SpecialFolderOption.Create),
                    AppInstallConstants.FolderDockTools,
                    AppInstallConstants.CurrentRevitVersion,
                    "newsids.xml");


            IXmlReader<NewsFeedIdProvider> reader = new XmlFullReader<NewsFeedIdProvider>(filePath);
            IFactory<NewsFeedIdProvider> factory = new DefaultNewsfeedIdsProvider();

            return new XmlFileRepository<NewsFeedIdProvider>(filePath, reader, factory);


        }
    }

    public class DefaultNewsfeedIdsProvider : IFactory<NewsFeedIdProvider>
    {

        public NewsFeedIdProvider Construct()
        {
            return new NewsFeedIdProvider();
        }
    }
}
