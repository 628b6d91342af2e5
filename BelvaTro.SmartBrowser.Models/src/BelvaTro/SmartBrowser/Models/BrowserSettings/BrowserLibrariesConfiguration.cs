using System.Collections.Generic;

namespace BelvaTro.SmartBrowser.Models.BrowserSettings
{
    /// <summary>
    /// The libraries the browser knows, the active one and the reading options.
    /// </summary>
    public class BrowserLibrariesConfiguration
    {
        public List<LibraryLocation> AvailableLibraries { get; set; } = new List<LibraryLocation>();

        public string ActiveLibraryID { get; set; }

        public bool Create3DDwf { get; set; }

        public bool Create3DDwfOnSynchronization { get; set; }

        public bool DeleteBackupsOnSynchronization { get; set; }

        public bool UpdateThumbnailsOnSynchronization { get; set; }

        public bool StartSmartBrowserOnStartUp { get; set; }

        /// <summary>
        /// The library whose ID is ActiveLibraryID, or null.
        /// </summary>
        public LibraryLocation ActiveLibrary()
        {
            return AvailableLibraries?.Find(x => x.ID == ActiveLibraryID);
        }
    }
}
