/*
 * Models one family entry in a library as an XML-serializable, bindable record holding its
 * folders, metadata, preview and DWFX paths, types and parameters. Members marked XmlIgnore are
 * computed on each read and never reach the XML. When a type searcher is assigned, the display
 * name and tooltip reflect the first type it returns. Equality and hashing depend only on Path, so
 * entries with the same path but different metadata collapse together in sets and dictionaries.
 */
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Utilities;
using BraveNo.Utilities.SerializationUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BelvaTro.SmartBrowser.Models.FamilyLibrary
{
    public class oFamily : BindableBase, IEquatable<oFamily>
    {
        public string XMLVersion { get; set; }

        public string FolderName { get; set; }
        public string ParentFolderName { get; set; }
        public string RootFolder { get; set; }
        public string UnitType { get; set; }
        public string FamilyName { get; set; }
        [XmlElement(IsNullable = true)]
        public string Manufacturer { get; set; }
        [XmlElement(IsNullable = true)]
        public string OmniclassTitle { get; set; }
        public FamilyAndTypeInfo FamilyStatus { get; set; }
        public string AdditionalDesc { get; set; }
        public string Version { get; set; }
        public string Category { get; set; }
        public int CategoryID { get; set; }
        public string HostType { get; set; }
        public string DateModified { get; set; }
        public string Path { get; set; }
        public string PNGPath { get; set; }
        [XmlElement(IsNullable = true)]
        public string DWFXPath { get; set; }
        public List<string> DWFXFiles { get; set; }
        public List<oType> Types { get; set; }
        public List<ParameterData> FamilyParameters { get; set; }
        [XmlElement(IsNullable = true)]
        public SubcategoryCollection SubCategoriesForCreation { get; set; }
        /// <summary>
        /// XmlSerializer's Specified convention: when false, the element is left out entirely
        /// instead of being written as a nil element.
        /// </summary>
        [XmlIgnore]
        public bool SubCategoriesForCreationSpecified => SubCategoriesForCreation != null;

        [XmlIgnore]
        public bool IsPNGAvailable => InputOutputUtilities.FileExists(PNGPath);
        [XmlIgnore]
        public string DisplayName => (TypeSearcher?.Search(Types))?.FirstOrDefault()?.Name ?? FamilyName;
        [XmlIgnore]
        public string ToolTipDesc => (TypeSearcher == null) ? FamilyName + "\n" + Path : FamilyName + " : " + DisplayName + "\n" + Path;
        [XmlIgnore]
        public ISearcher<oType> TypeSearcher { get; set; }
        /// <summary>
        /// As a public field it is still written by XmlSerializer, unlike the XmlIgnore members.
        /// </summary>
        public FamilyComparisionResult comparisionResult;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public oFamily()
        {
        }
        public override string ToString()
        {
            return FamilyName + " : " + Path;
        }
        public oFamily CloneFamily()
        {
            // Round-trips through XML, so XmlIgnore members such as TypeSearcher are not copied.
            return Serializer.CloneObjectByXmlSerialization(this);
        }

        public oFamily CloneByObject()
        {
            return ReflectionUtils.CloneObject(this);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as oFamily);
        }

        public bool Equals(oFamily other)
        {
            // Paths compare case-insensitively. Both paths must be set, and a null other compares
            // unequal.
            return Path.ToLower() == other?.Path.ToLower();
        }

        public override int GetHashCode()
        {
            // Hashes the same lowercased path that Equals compares, so equal families land in the
            // same bucket.
            return Path.ToLower().GetHashCode();
        }
    }
}
