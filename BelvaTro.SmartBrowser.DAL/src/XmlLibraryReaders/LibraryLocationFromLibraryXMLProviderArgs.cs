/*
 * Input for LibraryLocationFromLibraryXMLProvider: the libraries already registered, used to
 * reject a repeated pick, and the folder where the dialog opens. Either value may be null.
 */
namespace BelvaTro.SmartBrowser.DAL.XmlLibraryReaders
{
    using BelvaTro.SmartBrowser.Models.BrowserSettings;
    using System.Collections.Generic;

    public class LibraryLocationFromLibraryXMLProviderArgs
    {
        public List<LibraryLocation> ExistingLibraryLocations { get; private set; }
        public string InitialDir { get; private set; }
        public LibraryLocationFromLibraryXMLProviderArgs(List<LibraryLocation> existingLibraryLocations, string initialDir)
        {
            this.ExistingLibraryLocations = existingLibraryLocations;
            this.InitialDir = initialDir;
        }
    }
}
