using System.Collections.Generic;

namespace BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete
{
    /// <summary>
    /// The older data-load configuration (XMLDataLoadConfiguration.xml and its company twin), read
    /// only to migrate it: the library files and the active one.
    /// </summary>
    public class DataLoadConfigurationFields
    {
        public string Path { get; set; }

        public List<string> Paths { get; set; } = new List<string>();

        public bool exportDWFX { get; set; }

        public bool StartExternalSmartBrowserAutomaticaly { get; set; }
    }
}
