/*
 * Converts the older BrowserSettings.xml (BrowseSettingsv2) into a BrowserLibrariesConfiguration
 * and serves as an additional reader. Only libraries whose storage file still exists are carried
 * over, with their folder lists filtered to existing directories, and the DWF and backup flags are
 * copied. The active library is the old active ID if that library survived, otherwise the first
 * surviving library. SerializeItem returns false, and any exception while reading yields null.
 */
namespace BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository.MigrationReaders
{
    using System.Linq;

    using BraveNo.Repository.Data.Xml.Implemantations;
    using BraveNo.Repository.Data.Xml.Interfaces;
    using BelvaTro.SmartBrowser.Models.BrowserSettings;
    using BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete;
    using BraveNo.Utilities.AppDomainUtils;
    using BraveNo.Utilities;

    /// <summary>
    /// Browser settings XML repository reader
    /// </summary>
    public class BrowserSettingsv2RepositoryReader :
        IXmlReader<BrowserLibrariesConfiguration>
    {
        /// <summary>
        /// Points at the application-data BrowserSettings.xml, resolved once in the constructor.
        /// </summary>
        private readonly XmlFullReader<BrowseSettingsv2> _browseSettingsv2Reader;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowserSettingsv2RepositoryReader"/> class.
        /// </summary>
        public BrowserSettingsv2RepositoryReader()
        {
            _browseSettingsv2Reader = new XmlFullReader<BrowseSettingsv2>(
                ApplicationData.GetFileName("BrowserSettings.xml", false),
                true);
        }

        /// <inheritdoc />
        public BrowserLibrariesConfiguration DeserializeItem()
        {
            // Stays null unless at least one old library still exists, so a missing, empty or
            // unreadable old file gives null.
            BrowserLibrariesConfiguration result = null;
            try
            {
                var oldConfig = _browseSettingsv2Reader.DeserializeItem();
                if (oldConfig != null && !oldConfig.AvailableLibraries.IsNullOrEmptyIList())
                {
                    // Checked before allocating, so a file whose libraries are all gone yields
                    // null rather than an empty configuration.
                    if (oldConfig.AvailableLibraries.Any(p => p.StorageLocation.FileExists()))
                    {
                        result = new BrowserLibrariesConfiguration();
                        result.Create3DDwf = oldConfig.Create3DDwf;
                        result.Create3DDwfOnSynchronization =
                            oldConfig.Create3DDwfOnSynchronization;
                        result.DeleteBackupsOnSynchronization =
                            oldConfig.DeleteBackupsOnSynchronization;

                        foreach (var libraryLocation in oldConfig.AvailableLibraries)
                        {
                            if (libraryLocation.StorageLocation.FileExists())
                            {
                                // The old ID is kept, so the active library below is found.
                                var newLibraryLocation = new LibraryLocation(
                                    libraryLocation.StorageLocation) { ID = libraryLocation.ID };
                                // The families and extra-files folder lists are copied only when
                                // present, and FindAll keeps only existing directories. For
                                // example, two folders with one deleted leaves one.
                                if (libraryLocation.FamiliesLocations.IsNullOrEmptyIList() == false)
                                {
                                    newLibraryLocation.FamiliesLocations =
                                        libraryLocation.FamiliesLocations.FindAll(
                                            x => x.DirectoryExists());
                                }

                                if (libraryLocation.ExtraFilesLocation.IsNullOrEmptyIList()
                                    == false)
                                {
                                    newLibraryLocation.ExtraFilesLocations =
                                        libraryLocation.ExtraFilesLocation.FindAll(
                                            x => x.DirectoryExists());
                                }

                                result.AvailableLibraries.Add(
                                    newLibraryLocation);
                            }
                        }

                        // If the old active ID refers to a library whose file is gone, Find
                        // returns null and the first surviving library becomes active.
                        var availableLibrary =
                            result.AvailableLibraries.Find(
                                x => x.ID == oldConfig.ActiveLibraryID);
                        if (availableLibrary == null)
                        {
                            availableLibrary = result.AvailableLibraries.FirstOrDefault();
                        }

                        result.ActiveLibraryID = availableLibrary?.ID;
                    }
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
            // Returning false leaves the old file untouched; this reader only supplies converted
            // data.
            return false;
        }
    }
}
