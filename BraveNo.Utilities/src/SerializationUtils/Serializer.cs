using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace BraveNo.Utilities.SerializationUtils
{
    /// <summary>
    /// XML serialization of objects to strings and files.
    /// </summary>
    public static class Serializer
    {
        public static string SerializeXml(object item)
        {
            var serializer = new XmlSerializer(item.GetType());
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, item);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Writes the object to the file (UTF-8 without a byte order mark, which the browser's
        /// plain-text library readers need), creating its folder when missing.
        /// </summary>
        public static void SerializeXml(object item, string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            var serializer = new XmlSerializer(item.GetType());
            using (var writer = new StreamWriter(path, false, new UTF8Encoding(false)))
            {
                serializer.Serialize(writer, item);
            }
        }

        /// <summary>
        /// Reads an object of the type from XML text; with catchExceptions a failure gives null.
        /// </summary>
        public static object DeserializeXml(string xml, Type type, bool catchExceptions = false)
        {
            try
            {
                using (var reader = new StringReader(xml))
                {
                    return new XmlSerializer(type).Deserialize(reader);
                }
            }
            catch when (catchExceptions)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads an object of the type from the file. With useCanDeserializeToCheck a file whose
        /// root is not of the type gives null; with catchExceptions any failure gives null.
        /// </summary>
        public static object DeserializeXml(Type type, string path, bool catchExceptions = false, bool useCanDeserializeToCheck = false)
        {
            try
            {
                var serializer = new XmlSerializer(type);
                using (var reader = XmlReader.Create(path))
                {
                    if (useCanDeserializeToCheck && !serializer.CanDeserialize(reader))
                    {
                        return null;
                    }
                    return serializer.Deserialize(reader);
                }
            }
            catch when (catchExceptions)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the file from the roaming application data folder product\subProduct; null when
        /// it is missing or unreadable.
        /// </summary>
        public static object DeserializeFromToolAppFolder(Type type, string fileName, string productFolder, string subProductFolder)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), productFolder, subProductFolder, fileName);
            return File.Exists(path) ? DeserializeXml(type, path, true) : null;
        }

        /// <summary>
        /// A deep copy made by writing the object to XML and reading it back; members that XML
        /// serialization skips are not copied.
        /// </summary>
        public static T CloneObjectByXml<T>(T item)
        {
            return (T)DeserializeXml(SerializeXml(item), item.GetType());
        }

        public static T CloneObjectByXmlSerialization<T>(T item)
        {
            return CloneObjectByXml(item);
        }
    }
}
