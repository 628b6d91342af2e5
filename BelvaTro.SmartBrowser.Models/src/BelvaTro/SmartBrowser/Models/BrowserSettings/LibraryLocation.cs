using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BelvaTro.SmartBrowser.Models.BrowserSettings
{
    /// <summary>
    /// A library: its XML file and the folders of its family files and of its previews.
    /// </summary>
    public class LibraryLocation
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public LibraryLocation()
        {
        }

        public LibraryLocation(string storageLocation)
        {
            StorageLocation = storageLocation;
        }

        public string ID { get; set; } = Guid.NewGuid().ToString();

        public string StorageLocation { get; set; }

        public List<string> FamiliesLocations { get; set; } = new List<string>();

        public List<string> ExtraFilesLocations { get; set; } = new List<string>();

        [XmlIgnore]
        public string StorageDirectory => System.IO.Path.GetDirectoryName(StorageLocation);

        [XmlIgnore]
        public string StorageName => System.IO.Path.GetFileNameWithoutExtension(StorageLocation);
    }
}
