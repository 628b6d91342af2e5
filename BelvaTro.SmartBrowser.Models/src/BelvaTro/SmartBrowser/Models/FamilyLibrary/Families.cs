using System.Collections.Generic;
using System.Xml.Serialization;

namespace BelvaTro.SmartBrowser.Models.FamilyLibrary
{
    /// <summary>
    /// A family library as kept in its XML file: the header, then one Family element per family.
    /// </summary>
    public class Families
    {
        public XmlInformation XmlInformation { get; set; }

        [XmlElement("Family")]
        public List<oFamily> Family { get; set; } = new List<oFamily>();
    }
}
