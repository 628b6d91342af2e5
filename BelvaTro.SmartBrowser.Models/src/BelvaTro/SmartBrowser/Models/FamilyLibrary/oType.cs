using System.Collections.Generic;

namespace BelvaTro.SmartBrowser.Models.FamilyLibrary
{
    /// <summary>
    /// A family type with the values of the family's parameters for it.
    /// </summary>
    public class oType
    {
        public string Name { get; set; }
        public FamilyAndTypeInfo TypeStatus { get; set; }
        public List<ParameterData> Parameters { get; set; }
        public FamilyComparisionResult comparisionResult;

        /// <summary>
        /// The family the type belongs to (set after reading, not saved).
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public oFamily Family { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
