using System.Collections.Generic;

namespace BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete
{
    /// <summary>
    /// The older data-load configuration (XMLDataLoadConfiguration.xml and its company twin), read
    /// only to migrate it: the library files and the active one.
    /// </summary>
    public class DataLoadConfigurationFields
    {
        public DataLoadConfigurationFields()
        {
        }

        /// <summary>
        /// A configuration whose library folder is the given one.
        /// </summary>
        public DataLoadConfigurationFields(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        public List<string> Paths { get; set; } = new List<string>();

        public bool exportDWFX { get; set; }

        public bool StartExternalSmartBrowserAutomaticaly { get; set; }
    }
}
