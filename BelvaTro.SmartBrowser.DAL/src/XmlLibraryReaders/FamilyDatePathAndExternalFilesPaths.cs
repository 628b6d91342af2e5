/*
 * Holds one family entry read from a library XML: its root folder, its file path, its modification
 * date as raw XML text, and its PNG and DWFX preview paths, all set once by the constructor.
 */
namespace BelvaTro.SmartBrowser.DAL.XmlLibraryReaders
{
    public class FamilyDatePathAndExternalFilesPaths
    {
        public string RootFolder { get; private set; }
        public string Path { get; private set; }
        public string Date { get; private set; }
        public string PngPath { get; private set; }
        public string DwfxPath { get; private set; }
        public FamilyDatePathAndExternalFilesPaths(string rootFolder, string path, string date, string pngPath, string dwfxPath)
        {
            RootFolder = rootFolder;
            this.Path = path;
            this.Date = date;
            PngPath = pngPath;
            DwfxPath = dwfxPath;
        }
    }
}
