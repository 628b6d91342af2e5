/*
 * Builds the XML repository for the company libraries configuration, stored as
 * "CompanyLibrariesConfiguration.xml" under application data. The composite reader gets one
 * additional reader, an XmlDataLoadConfigRepositoryReader over
 * "XMLCompanyDataLoadConfiguration.xml" that rebuilds a configuration from the older data-load
 * format. The repository uses DefaultBrowserLibrariesConfigFactory for its default item. Unlike
 * LibrariesConfigFactory, no callback that prunes library locations is passed, so entries whose
 * storage file no longer exists are kept.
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

    /// <summary>
    /// Session And company familes browser settings configuration factory
    /// </summary>
    public class CompanyLibrariesConfigFactory :
        IFactory<IRepository<BrowserLibrariesConfiguration>>
    {
        /// <summary>
        /// Construct company libraries configuration repository
        /// </summary>
        /// <returns>
        /// The <see cref="XmlFileRepository"/>.
        /// </returns>
        public IRepository<BrowserLibrariesConfiguration> Construct()
        {
            var repositoryFileName = ApplicationData.GetFileName("CompanyLibrariesConfiguration.xml", false);

            // The folder reader maps each converted library path to its root and external folder
            // pairs.
            var additionalReaders = new List<IXmlReader<BrowserLibrariesConfiguration>>()
                                        {
                                            new XmlDataLoadConfigRepositoryReader(
                                                "XMLCompanyDataLoadConfiguration.xml",
                                                new XmlRootAndExternalFoldersReader())
                                        };

            // Both flags are passed as true, the same values used in LibrariesConfigFactory.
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
                defaultItemFactory);
        }
    }
}
