namespace BelvaTro.SmartBrowser.Models.FamilyLibrary
{
    /// <summary>
    /// Header of a library file: who made and changed it, when, and the format version.
    /// </summary>
    public class XmlInformation
    {
        public System.Guid ID { get; set; }
        public string Version { get; set; }
        public string CompanyName { get; set; }
        public string PersonCreated { get; set; }
        public string PersonModified { get; set; }
        public string DateCreated { get; set; }
        public string DateModified { get; set; }
        public string ModificationDescription { get; set; }
        public string ShortDescription { get; set; }

        /// <summary>
        /// True for a header that was never filled (no file read or made).
        /// </summary>
        public bool IsEmpty()
        {
            return ID == System.Guid.Empty && string.IsNullOrEmpty(Version) && string.IsNullOrEmpty(CompanyName) && string.IsNullOrEmpty(PersonCreated);
        }
    }
}
