using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.DAL.LibraryReaders.RfaFilesReader
{
    /// <summary>
    /// Класс параметров чтения RFA-файлов.
    /// </summary>
    public class RfaReaderArgs
    {
        /// <summary>
        /// Параметры библиотеки.
        /// </summary>
        /// <param name="libLocation"><see cref="LibraryLocation"/></param>
        /// <param name="familiesDirectory"></param>
        /// <param name="extraFilesDirectory"></param>
        /// <param name="config"><see cref="BrowserLibrariesConfiguration"/></param>
        /// <param name="xmlInfo"><see cref="XmlInformation"/></param>
        public RfaReaderArgs(LibraryLocation libLocation, string familiesDirectory, string extraFilesDirectory, XmlInformation xmlInfo, BrowserLibrariesConfiguration config, LibraryStatus librarySynchronizationStatus)
        {
            // Copies the library request together with the header information read from the
            // catalogue, for use by the RFA readers.
            LibLocation = libLocation;
            FamiliesDir = familiesDirectory;
            ExtraFilesDirectory = extraFilesDirectory;
            XmlInfo = xmlInfo;
            Config = config;
            LibrarySynchronizationStatus = librarySynchronizationStatus;
        }

        /// <summary>
        /// Настройки библиотеки (хранилище, firm, style).
        /// </summary>
        public LibraryLocation LibLocation { get; private set; }

        /// <summary>
        /// Папка с Revit-файлами.
        /// </summary>
        public string FamiliesDir { get; private set; }

        /// <summary>
        /// Папка с дополнительными файлами библиотеки.
        /// </summary>
        public string ExtraFilesDirectory { get; private set; }

        /// <summary>
        /// Свойства заголовка Xml-файла.
        /// </summary>
        public XmlInformation XmlInfo { get; private set; }

        /// <summary>
        /// Passed through unchanged from LibraryReaderArgs.
        /// </summary>
        public BrowserLibrariesConfiguration Config { get; private set; }

        /// <summary>
        /// Flags from LibraryReaderArgs, passed on to the RFA readers.
        /// </summary>
        public LibraryStatus LibrarySynchronizationStatus { get; private set; }
    }
}
