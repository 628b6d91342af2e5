/*
 * Bundles the inputs for one library read: mode, library location, families and extra-files
 * folders, browser configuration and synchronisation status. The constructor sets every value
 * once, and the private setters keep them fixed afterwards.
 */
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;

namespace BelvaTro.SmartBrowser.DAL.RfaReaders
{
    public class LibraryReaderArgs
    {
        /// <summary>
        /// Read makes LibraryReader check the header's age and possibly prompt; any other value
        /// sends the library straight to synchronisation.
        /// </summary>
        public ReaderMode Mode { get; private set; }

        public LibraryLocation LibLocation { get; private set; }

        public string FamiliesDir { get; private set; }

        public string ExtraFilesDirectory { get; private set; }

        public BrowserLibrariesConfiguration Config { get; private set; }

        public LibraryStatus LibrarySynchronizationStatus { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="libLocation"></param>
        /// <param name="familiesDirectory"></param>
        /// <param name="extraFilesDirectory"></param>
        /// <param name="config"></param>
        /// <param name="librarySynchronizationStatus"></param>
        public LibraryReaderArgs(ReaderMode mode, LibraryLocation libLocation, string familiesDirectory, string extraFilesDirectory, BrowserLibrariesConfiguration config, LibraryStatus librarySynchronizationStatus)
        {
            Mode = mode;
            LibLocation = libLocation;
            FamiliesDir = familiesDirectory;
            ExtraFilesDirectory = extraFilesDirectory;
            Config = config;
            LibrarySynchronizationStatus = librarySynchronizationStatus;
        }
    }
}
