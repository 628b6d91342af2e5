/*
 * Converts the older data-load configuration file (DataLoadConfigurationFields) into a
 * BrowserLibrariesConfiguration. Each listed path whose file exists becomes a LibraryLocation. The
 * injected provider then supplies root and external folder pairs, which are added to that location
 * when the directory exists and is not yet listed. The old single Path picks the active library,
 * falling back to the first converted one. Reading errors yield null, and SerializeItem writes
 * nothing and returns false.
 */
namespace BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository.MigrationReaders
{
    using System.Linq;

    using BraveNo.Common.ValueProviders.Interfaces;
    using BraveNo.Repository.Data.Xml.Implemantations;
    using BraveNo.Repository.Data.Xml.Interfaces;
    using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
    using BelvaTro.SmartBrowser.Models.BrowserSettings;
    using BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete;
    using BraveNo.Utilities.AppDomainUtils;
    using BraveNo.Utilities;

    /// <summary>
    /// Data load configuration repository reader.
    /// </summary>
    public class XmlDataLoadConfigRepositoryReader :
        IXmlReader<BrowserLibrariesConfiguration>
    {
        /// <summary>
        /// Reads the file named in the constructor, resolved through ApplicationData, so the same
        /// class serves both the local and the company data-load files.
        /// </summary>
        private readonly XmlFullReader<DataLoadConfigurationFields> _dataLoadConfigReader;

        /// <summary>
        /// Given a library path, returns the root and external folder pairs used to fill the new
        /// location's folder lists.
        /// </summary>
        private readonly IValueProvider<string, System.Collections.Generic.List<RootAndExternalDir>>
            _xmlRootAndExternalFoldersReader;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlDataLoadConfigRepositoryReader"/> class.
        /// </summary>
        /// <param name="repositoryFileName">
        /// The repository file name.
        /// </param>
        /// <param name="xmlRootAndExternalFoldersReader">
        /// The xml root and external folders reader.
        /// </param>
        public XmlDataLoadConfigRepositoryReader(
            string repositoryFileName,
            IValueProvider<string, System.Collections.Generic.List<RootAndExternalDir>>
                xmlRootAndExternalFoldersReader)
        {
            _dataLoadConfigReader = new XmlFullReader<DataLoadConfigurationFields>(
                ApplicationData.GetFileName(repositoryFileName, false),
                true);
            _xmlRootAndExternalFoldersReader = xmlRootAndExternalFoldersReader;
        }

        /// <inheritdoc />
        public BrowserLibrariesConfiguration DeserializeItem()
        {
            BrowserLibrariesConfiguration result = null;
            try
            {
                var oldConfig = _dataLoadConfigReader.DeserializeItem();
                // Null is returned unless at least one listed path exists, so a missing file or a
                // list of deleted libraries produces no configuration.
                if (oldConfig != null && !oldConfig.Paths.IsNullOrEmptyIList() && oldConfig.Paths.Any(p => p.FileExists()))
                {
                    result = new BrowserLibrariesConfiguration();
                    result.Create3DDwf = oldConfig.exportDWFX;
                    result.StartSmartBrowserOnStartUp = oldConfig.StartExternalSmartBrowserAutomaticaly;

                    foreach (var path in oldConfig.Paths)
                    {
                        if (path.FileExists())
                        {
                            var newLibraryLocation = new LibraryLocation(path);
                            // Called once per existing path; a null or empty answer leaves the
                            // folder lists untouched.
                            var foldersCouple = _xmlRootAndExternalFoldersReader.Provide(path);
                            if (foldersCouple.IsNullOrEmptyIList() == false)
                            {
                                foreach (var roots in foldersCouple)
                                {
                                    // Root and External are checked separately, so a pair with a
                                    // missing root can still add its external folder. The Any
                                    // check drops duplicates, so two pairs sharing one root add
                                    // that root once.
                                    if (newLibraryLocation.FamiliesLocations.Any(x => x == roots.Root) == false
                                        && roots.Root.DirectoryExists())
                                    {
                                        newLibraryLocation.FamiliesLocations.Add(roots.Root);
                                    }

                                    if (newLibraryLocation.ExtraFilesLocations.Any(x => x == roots.External) == false
                                        && roots.External.DirectoryExists())
                                    {
                                        newLibraryLocation.ExtraFilesLocations.Add(roots.External);
                                    }
                                }
                            }

                            result.AvailableLibraries.Add(newLibraryLocation);
                        }
                    }

                    // Matching uses exact string equality against the old active path. If the path
                    // differs only in letter case, or its file is gone, the first converted
                    // library becomes active.
                    var availableLibrary = result.AvailableLibraries.Find(
                        x => x.StorageLocation == oldConfig.Path);
                    if (availableLibrary == null)
                    {
                        availableLibrary = result.AvailableLibraries.FirstOrDefault();
                    }

                    result.ActiveLibraryID = availableLibrary?.ID;
                }
            }
            catch
            {
                // ignored
            }

            return result;
        }

        /// <inheritdoc />
        public bool SerializeItem(BrowserLibrariesConfiguration item)
        {
            return false;
        }
    }
}
