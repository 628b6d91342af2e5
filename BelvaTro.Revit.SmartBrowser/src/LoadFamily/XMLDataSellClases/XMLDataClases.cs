/*
 * Defines the types XmlSerializer maps to and from family records. Families holds a list of
 * oFamily entries, each with text fields, a flag, a Params block, and wrappers for image, file and
 * DWFX file lists. Small classes wrap a single text value so that it can carry an attribute or sit
 * in a list. Most text setters here ignore null or empty input, so those values fall back to an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LoadFamily.XMLDataSellClases
{
    /// <summary>
    /// The element text maps to oCategory and the oxidid attribute maps to Oxidid. For example, a
    /// Category element with oxidid 7 and text Doors yields Doors and 7.
    /// </summary>
    public class Category
    {
        /// <summary>
        /// An empty or null value leaves the current value, initially an empty string, in place.
        /// The same rule holds for the other single-text classes.
        /// </summary>
        private string ocategory = string.Empty;
        [XmlText()]
        public string oCategory { get { return ocategory; } set { if (!String.IsNullOrEmpty(value)) { ocategory = value; } } }
        private string oxidid = string.Empty;
        [XmlAttribute(AttributeName = "oxidid")]
        public string Oxidid { get { return oxidid; } set { if (!String.IsNullOrEmpty(value)) { oxidid = value; } } }
    }

    public class Keywords
    {
        private string okeywords = string.Empty;
        [XmlText()]
        public string oKeywords { get { return okeywords; } set { if (!String.IsNullOrEmpty(value)) { okeywords = value; } } }
    }

    public class DWFXFile
    {
        private string dwfxFile = string.Empty;
        [XmlText()]
        public string oDwfxFile { get { return dwfxFile; } set { if (!String.IsNullOrEmpty(value)) { dwfxFile = value; } } }
    }
    public class DWFXFiles
    {
        private List<DWFXFile> dwfxFiles = null;
        [XmlElement(ElementName = "DWFX Files")]
        public List<DWFXFile> oDwfxFiles { get { return dwfxFiles; } set { dwfxFiles = value; } }
    }

    /// <summary>
    /// XmlElement on the list makes each oFamily appear as a Family element directly under
    /// Families, with no extra wrapper element.
    /// </summary>
    public class Families
    {
        [XmlElement(ElementName = "Family", Type = typeof(oFamily))]
        public List<oFamily> OFamily { get; set; }
    }

    public class File
    {
        private string file = string.Empty;
        [XmlText()]
        public string oFile { get { return file; } set { if (!String.IsNullOrEmpty(value)) { file = value; } } }
    }
    public class Files
    {
        /// <summary>
        /// XmlElement on a list writes each item directly as its own element named Files. oFamily's
        /// Files member therefore becomes a Files element holding one Files element per path. The
        /// list stays null when none are read.
        /// </summary>
        private System.Collections.Generic.List<File> files = null;
        [XmlElement(ElementName = "Files")]
        public System.Collections.Generic.List<File> oFiles { get { return files; } set { files = value; } }
    }

    public class Image
    {
        private string image = string.Empty;
        [XmlText()]
        public string oImage { get { return image; } set { if (!String.IsNullOrEmpty(value)) { image = value; } } }
    }
    public class Images
    {
        /// <summary>
        /// As with Files, each image is written as its own Images element inside the outer Images
        /// element, and the list stays null when none are read.
        /// </summary>
        private System.Collections.Generic.List<Image> image = null;
        [XmlElement(ElementName = "Images")]
        public System.Collections.Generic.List<Image> oImages { get { return image; } set { image = value; } }
    }

    /// <summary>
    /// Unlike the single-text classes, these setters accept empty strings, so an empty Description
    /// element sets Description to an empty string. XmlSerializer maps the public fields category
    /// and keywords as it maps the properties, but ignores private fields that have no public
    /// property.
    /// </summary>
    public class oFamily
    {
        private string cost = string.Empty;
        [XmlElement(ElementName = "Cost")]
        public string oCost { get { return cost; } set { cost = value; } }
        private bool freeModel = false;
        /// <summary>
        /// Stays false when the element is missing, since the serializer then never calls the
        /// setter.
        /// </summary>
        [XmlElement(ElementName = "FreeModel")]
        public bool FreeModel { get { return freeModel; } set { freeModel = value; } }
        private string ofamilyName = string.Empty;
        [XmlElement(ElementName = "FamilyName")]
        public string oFamilyName { get { return ofamilyName; } set { ofamilyName = value; } }
        [XmlElement(ElementName = "Category")]
        public Category category;
        private string ocategory = string.Empty;
        private string description = string.Empty;
        [XmlElement(ElementName = "Description")]
        public string Description { get { return description; } set { description = value; } }
        private string descriptionAdditional = string.Empty;
        [XmlElement(ElementName = "DescriptionAdditional")]
        public string DescriptionAdditional { get { return descriptionAdditional; } set { descriptionAdditional = value; } }
        [XmlElement(ElementName = "Keywords")]
        public Keywords keywords;
        private string version = string.Empty;
        [XmlElement(ElementName = "Version")]
        public string Version { get { return version; } set { version = value; } }
        private string typesParameters = string.Empty;
        private Params oParams;
        [XmlElement(ElementName = "Params")]
        public Params OParams { get { return oParams; } set { oParams = value; } }
        private Images images;
        [XmlElement(ElementName = "Images")]
        public Images Images { get { return images; } set { images = value; } }
        private Files files;
        [XmlElement(ElementName = "Files")]
        public Files Files { get { return files; } set { files = value; } }
        private DWFXFiles dwfxFiles;
        [XmlElement(ElementName = "DWFX Files")]
        public DWFXFiles DwfxFiles { get { return dwfxFiles; } set { dwfxFiles = value; } }
    }

    public class Params
    {
        
        /// <summary>
        /// Manufacturer and HostType ignore empty input, like the single-text classes, so a missing
        /// or empty value reads back as an empty string.
        /// </summary>
        private string manufacturer = string.Empty;
        [XmlElement(ElementName = "Manufacturer")]
        public string Manufacturer { get { return manufacturer; } set { if (!String.IsNullOrEmpty(value)) { manufacturer = value; } } }

        private string hostType = string.Empty;
        [XmlElement(ElementName = "HostType")]
        public string HostType { get { return hostType; } set { if (!String.IsNullOrEmpty(value)) { hostType = value; } } }
    }
}
