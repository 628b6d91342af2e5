/*
 * Builds the XML repository for the local browser libraries configuration, stored in
 * "BrowserLibrariesConfiguration.xml" under application data. Two additional readers go to the
 * composite reader: one converts the older data-load configuration format and one converts the v2
 * browser settings format. The repository is also given RemoveEmptyLibraryLocations in both
 * callback positions, so the same function prunes libraries whose storage file is missing.
 */
namespace BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository
{
    using System.Collections.Generic;

    using BraveNo.Repository.Data.Factory.Interfaces;
    using BraveNo.Repository.Data.Xml.Implemantations;
    using BraveNo.Repository.Data.Xml.Interfaces;
    using BraveNo.Repository.Repositories;
    using BraveNo.Repository.Repositories.Implementations;
    using BraveNo.Repository.Repositories.Interfaces;
    using BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository.MigrationReaders;
    using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
    using BelvaTro.SmartBrowser.Models.BrowserSettings;
    using BraveNo.Utilities.AppDomainUtils;
    using BraveNo.Utilities;

    /// <summary>
    /// Session browser settings configuration factory
    /// </summary>
    public class LibrariesConfigFactory :
        IFactory<IRepository<BrowserLibrariesConfiguration>>
    {
        /// <summary>
        /// Construct browser libraries configuration repository
        /// </summary>
        /// <returns>
        /// The <see cref="XmlFileRepository"/>.
        /// </returns>
        public IRepository<BrowserLibrariesConfiguration> Construct()
        {
            var repositoryFileName = ApplicationData.GetFileName("BrowserLibrariesConfiguration.xml", false);

            // The data-load reader is listed before the v2 settings reader. Both come from
            // MigrationReaders, and their SerializeItem returns false.
            var additionalReaders = new List<IXmlReader<BrowserLibrariesConfiguration>>()
                                        {
                                            new XmlDataLoadConfigRepositoryReader(
                                                "XMLDataLoadConfiguration.xml",
                                                new XmlRootAndExternalFoldersReader()),
                                            new BrowserSettingsv2RepositoryReader()
                                        };

            IXmlReader<BrowserLibrariesConfiguration> reader =
                new XmlFullReaderAdditionalReaders<BrowserLibrariesConfiguration>(
                    repositoryFileName,
                    additionalReaders,
                    true,
                    true);

            IFactory<BrowserLibrariesConfiguration> defaultItemFactory =
                new DefaultBrowserLibrariesConfigFactory();

            return new XmlFileRepository<BrowserLibrariesConfiguration>(
                repositoryFileName,
                reader,
                defaultItemFactory,
                RemoveEmptyLibraryLocations,
                RemoveEmptyLibraryLocations);
        }

        /// <summary>
        /// Remmove all library locations with nonexistent path
        /// </summary>
        /// <param name="config">
        /// The config.
        /// </param>
        /// <returns>
        /// The <see cref="BrowserLibrariesConfiguration"/>.
        /// </returns>
        public static BrowserLibrariesConfiguration RemoveEmptyLibraryLocations(BrowserLibrariesConfiguration config)
        {
            // Null-safe at both levels: a null config or a null AvailableLibraries list leaves
            // nothing to do. RemoveAll edits the list in place, so three libraries with one
            // storage file gone leave two.
            config?.AvailableLibraries?.RemoveAll(x => !x.StorageLocation.FileExists());

            // The same instance it received is returned, which fits the repository's item-to-item
            // callback shape.
            return config;
        }
    }
}
