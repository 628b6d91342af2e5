/*
 * Reads the older XMLLocation file and turns it into a BrowserLibraryLocation, as an additional
 * reader for BrowserLibraryLocationRepositoryFactory. The result is never null: it starts as a new
 * default location and switches to External only when the old file reads and FromUserLocations is
 * false.
 */
namespace BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository.MigrationReaders
{
    using BraveNo.Repository.Data.Xml.Implemantations;
    using BraveNo.Repository.Data.Xml.Interfaces;
    using BelvaTro.SmartBrowser.Models;
    using BelvaTro.SmartBrowser.Models.BrowserSettings;
    using BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete;
    using BraveNo.Utilities.AppDomainUtils;

    /// <summary>
    /// XML Location XML repository reader
    /// </summary>
    public class XmlLocationReader
        : IXmlReader<BrowserLibraryLocation>
    {
        private readonly XmlFullReader<XMLLocation> _dataLoadConfigReader;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlLocationReader"/> class.
        /// </summary>
        /// <param name="repositoryFileName">
        /// The repository file name.
        /// </param>
        public XmlLocationReader(string repositoryFileName)
        {
            _dataLoadConfigReader = new XmlFullReader<XMLLocation>(
                ApplicationData.GetFileName(repositoryFileName, false),
                true);
        }

        /// <inheritdoc />
        public BrowserLibraryLocation DeserializeItem()
        {
            // Created before the try, so a missing or unreadable file, which the empty catch
            // swallows, still yields a default location.
            var result = new BrowserLibraryLocation();

            try
            {
                var oldConfig = _dataLoadConfigReader.DeserializeItem();
                if (oldConfig != null && !oldConfig.FromUserLocations)
                {
                    result.BrowserLibraryType = BrowserLibraryType.External;
                }
            }
            catch
            {
                // ignored
            }

            return result;
        }

        /// <inheritdoc />
        public bool SerializeItem(BrowserLibraryLocation item)
        {
            // Nothing is written back to the old file.
            return false;
        }
    }
}
