/*
 * Input for the library status provider: the library whose XML is checked, and whether its cached
 * status and entries must be recomputed.
 */
namespace BelvaTro.SmartBrowser.DAL.XmlLibraryStatusProviders
{

    using BelvaTro.SmartBrowser.Models.BrowserSettings;

    public class LibraryStatusProviderArgs
    {
        public LibraryLocation Lib { get; private set; }
        public bool Reset { get; private set; }
        public LibraryStatusProviderArgs(LibraryLocation lib, bool reset)
        {
            this.Lib = lib;
            this.Reset = reset;
        }
    }
}
