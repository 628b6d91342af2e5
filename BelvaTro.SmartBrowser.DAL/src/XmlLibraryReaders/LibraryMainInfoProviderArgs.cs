/*
 * Input for XmlFamilyDatePathAndExternalPathReader: the library XML path, and whether that path's
 * cached entries must be dropped and reread.
 */
namespace BelvaTro.SmartBrowser.DAL.XmlLibraryReaders
{
    public class LibraryMainInfoProviderArgs
    {
        public string Path { get; private set; }
        public bool Reset { get; private set; }
        public LibraryMainInfoProviderArgs(string libPath, bool reset)
        {
            this.Path = libPath;
            this.Reset = reset;
        }
    }
}
