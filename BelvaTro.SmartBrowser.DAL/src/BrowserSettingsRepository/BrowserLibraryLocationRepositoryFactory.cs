/*
 * Builds the XML file repository that holds a single BrowserLibraryLocation. It pairs a composite
 * reader over the application-data file "XMLDataLocationFile.xml" with an XmlLocationReader over a
 * file of the same name, and adds a default-item factory keyed by the browser type. The browser
 * type given at construction decides both the flag handed to the composite reader and whether the
 * returned repository is read-only. Each Construct call builds new reader and repository objects.
 */
namespace BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository
{
    using System.Collections.Generic;

    using BraveNo.Common.ValueProviders.Interfaces;
    using BraveNo.Repository.Data.Factory.Interfaces;
    using BraveNo.Repository.Data.Xml.Implemantations;
    using BraveNo.Repository.Data.Xml.Interfaces;
    using BraveNo.Repository.Repositories;
    using BraveNo.Repository.Repositories.Implementations;
    using BraveNo.Repository.Repositories.Interfaces;
    using BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository.MigrationReaders;
    using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
    using BelvaTro.SmartBrowser.Models;
    using BelvaTro.SmartBrowser.Models.BrowserSettings;
    using BraveNo.Utilities.AppDomainUtils;

    /// <summary>
    /// Browser location repository factory
    /// </summary>
    public class BrowserLibraryLocationRepositoryFactory : IFactory<IRepository<BrowserLibraryLocation>>
    {
        /// <summary>
        /// Set once in the constructor and read by Construct to choose the reader flag, the
        /// repository mode and the default item's library type.
        /// </summary>
        private readonly SmartBrowserType _browserType;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowserLibraryLocationRepositoryFactory"/> class.
        /// </summary>
        /// <param name="browserType">
        /// The browser type.
        /// </param>
        public BrowserLibraryLocationRepositoryFactory(SmartBrowserType browserType)
        {
            _browserType = browserType;
        }

        /// <summary>
        /// Construct browser location repository base on chosen smart browser type
        /// </summary>
        /// <returns>
        /// The <see cref="IRepository"/>.
        /// </returns>
        public IRepository<BrowserLibraryLocation> Construct()
        {
            var repositoryFilePath = ApplicationData.GetFileName("XMLDataLocationFile.xml", false);

            var additionalReaders = new List<IXmlReader<BrowserLibraryLocation>>()
                                        {
                                            new XmlLocationReader(
                                                "XMLDataLocationFile.xml")
                                        };

            // True only for the category and company browser types. For example,
            // ExternalSmartBrowser gives false, so the repository below comes back ReadWrite.
            var readInAdditionReaders = _browserType == SmartBrowserType.CategorySmartBrowser
                                        || _browserType == SmartBrowserType.CompanySmartBrowser;

            IXmlReader<BrowserLibraryLocation> reader =
                new XmlFullReaderAdditionalReaders<BrowserLibraryLocation>(
                    repositoryFilePath,
                    additionalReaders,
                    readInAdditionReaders,
                    true);

            IFactory<BrowserLibraryLocation> defaultItemFactory =
                new DefaultBrowserLibraryLocationFactory(_browserType);

            // Mode is set by the object initializer after construction, so the category and
            // company variants come back ReadOnly.
            return new XmlFileRepository<BrowserLibraryLocation>(
                repositoryFilePath,
                reader,
                defaultItemFactory)
                       {
                           Mode = readInAdditionReaders
                                      ? RepositoryMode.ReadOnly
                                      : RepositoryMode.ReadWrite
                       };
        }
    }
}
