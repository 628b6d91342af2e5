using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;

namespace BelvaTro.Revit.SmartBrowser.XMLDataClases
{
    /// <summary>
    /// Opening libraries and jobs, and picking families out of them.
    /// </summary>
    public static class FamiliesUtils
    {
        /// <summary>
        /// The library or job file, read by deserialization and else by parsing; null when it
        /// cannot be read (with a message when showMessage).
        /// </summary>
        public static Families OpenFamiliesLibraryFromPath(string path, bool showMessage)
        {
            if (!InputOutputUtilities.FileExists(path))
            {
                return null;
            }
            Families families = null;
            try
            {
                families = ApplicationData.DeserializeXmlFromPath(typeof(Families), path, false) as Families;
                if (families == null)
                {
                    families = FamiliesRepositoryBySerializationAndParsing.ParseXMLByXDocumentAndLinque(path);
                }
            }
            catch (System.Exception ex)
            {
                if (showMessage)
                {
                    MessageBox.Show(ex.Message, CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return families;
        }

        /// <summary>
        /// Orders the families by their folder path.
        /// </summary>
        public static void OrderFamiliesByFolderParentName(Families families)
        {
            if (families.Family != null)
            {
                families.Family = families.Family.OrderBy(f => f.ParentFolderName).ThenBy(f => f.FamilyName).ToList();
            }
        }

        /// <summary>
        /// The entries of the library at originalFilePath for the families of the job (by path).
        /// </summary>
        public static List<oFamily> ExtractedUpdatedFamiliesFromOriginalLibrary(string originalFilePath, Families families)
        {
            Families original = OpenFamiliesLibraryFromPath(originalFilePath, false);
            if (original?.Family == null || families?.Family == null)
            {
                return null;
            }
            HashSet<string> paths = new HashSet<string>(families.Family.Select(f => f.Path));
            return original.Family.Where(f => paths.Contains(f.Path)).ToList();
        }
    }

    /// <summary>
    /// Reads a library whose file the serializer refuses, family by family, skipping those that
    /// cannot be read.
    /// </summary>
    public static class FamiliesRepositoryBySerializationAndParsing
    {
        public static Families ParseXMLByXDocumentAndLinque(string path)
        {
            System.Xml.Linq.XDocument document = System.Xml.Linq.XDocument.Load(path);
            Families families = new Families { XmlInformation = Read<XmlInformation>(document.Root.Element("XmlInformation")) };
            foreach (System.Xml.Linq.XElement element in document.Root.Elements("Family"))
            {
                oFamily family = Read<oFamily>(new System.Xml.Linq.XElement("oFamily", element.Attributes(), element.Nodes()));
                if (family != null)
                {
                    families.Family.Add(family);
                }
            }
            return families;
        }

        private static T Read<T>(System.Xml.Linq.XElement element) where T : class
        {
            if (element == null)
            {
                return null;
            }
            try
            {
                using (System.Xml.XmlReader reader = element.CreateReader())
                {
                    return new System.Xml.Serialization.XmlSerializer(typeof(T)).Deserialize(reader) as T;
                }
            }
            catch
            {
                return null;
            }
        }
    }

    public static class XMLInformationUtils
    {
        /// <summary>
        /// A copy of the header.
        /// </summary>
        public static XmlInformation DublicateXMLInformation(XmlInformation xmlInformation)
        {
            if (xmlInformation == null)
            {
                return new XmlInformation();
            }
            return new XmlInformation
            {
                ID = xmlInformation.ID,
                Version = xmlInformation.Version,
                CompanyName = xmlInformation.CompanyName,
                PersonCreated = xmlInformation.PersonCreated,
                PersonModified = xmlInformation.PersonModified,
                DateCreated = xmlInformation.DateCreated,
                DateModified = xmlInformation.DateModified,
                ModificationDescription = xmlInformation.ModificationDescription,
                ShortDescription = xmlInformation.ShortDescription,
            };
        }
    }
}
