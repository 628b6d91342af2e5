using System.Collections.Generic;

namespace BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete
{
    /// <summary>
    /// The older browser settings file (BrowserSettings.xml), read only to migrate it.
    /// </summary>
    public class BrowseSettingsv2
    {
        public List<LibraryLocationv2> AvailableLibraries { get; set; } = new List<LibraryLocationv2>();

        public string ActiveLibraryID { get; set; }

        public bool Create3DDwf { get; set; }

        public bool Create3DDwfOnSynchronization { get; set; }

        public bool DeleteBackupsOnSynchronization { get; set; }
    }

    /// <summary>
    /// A library of the older settings: one folder of previews.
    /// </summary>
    public class LibraryLocationv2
    {
        public string ID { get; set; }

        public string StorageLocation { get; set; }

        public List<string> FamiliesLocations { get; set; }

        public List<string> ExtraFilesLocation { get; set; }
    }
}
