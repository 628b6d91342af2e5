using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using BraveNo.Repository.Data.Xml.Interfaces;
using BraveNo.Utilities.SerializationUtils;

namespace BraveNo.Repository.Data.Xml.Implemantations
{
    /// <summary>
    /// Reads and writes the whole file as one serialized item.
    /// </summary>
    public class XmlFullReader<T> : IXmlReader<T>
    {
        protected readonly string _path;
        private readonly bool _useCanDeserializeToCheck;

        /// <param name="useCanDeserializeToCheck">A file whose root is not a T reads as nothing
        /// instead of failing.</param>
        public XmlFullReader(string path, bool useCanDeserializeToCheck = false)
        {
            _path = path;
            _useCanDeserializeToCheck = useCanDeserializeToCheck;
        }

        /// <summary>
        /// The item of the file; default when the file is missing.
        /// </summary>
        public virtual T DeserializeItem()
        {
            if (!File.Exists(_path))
            {
                return default(T);
            }
            return Serializer.DeserializeXml(typeof(T), _path, false, _useCanDeserializeToCheck) is T item ? item : default(T);
        }

        public bool SerializeItem(T item)
        {
            try
            {
                Serializer.SerializeXml(item, _path);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// A full reader that, when the file gives nothing and readInAdditionalReaders is set, takes
    /// the item from the first additional reader that gives one (older formats).
    /// </summary>
    public class XmlFullReaderAdditionalReaders<T> : XmlFullReader<T>
    {
        private readonly List<IXmlReader<T>> _additionalReaders;
        private readonly bool _readInAdditionalReaders;

        public XmlFullReaderAdditionalReaders(string path, List<IXmlReader<T>> additionalReaders, bool readInAdditionalReaders, bool useCanDeserializeToCheck)
            : base(path, useCanDeserializeToCheck)
        {
            _additionalReaders = additionalReaders ?? new List<IXmlReader<T>>();
            _readInAdditionalReaders = readInAdditionalReaders;
        }

        public override T DeserializeItem()
        {
            T item = default(T);
            try
            {
                item = base.DeserializeItem();
            }
            catch
            {
            }
            if (item == null && _readInAdditionalReaders)
            {
                foreach (var reader in _additionalReaders)
                {
                    item = reader.DeserializeItem();
                    if (item != null)
                    {
                        break;
                    }
                }
            }
            return item;
        }
    }

    /// <summary>
    /// Reads and writes one element, by name, of a larger XML file.
    /// </summary>
    public class XmlPartialReader<T> : IXmlReader<T>
    {
        private readonly string _path;
        private readonly string _elementName;

        public XmlPartialReader(string path, string elementName)
        {
            _path = path;
            _elementName = elementName;
        }

        /// <summary>
        /// The first element of the name in the file as a T; default when file or element is
        /// missing.
        /// </summary>
        public T DeserializeItem()
        {
            if (!File.Exists(_path))
            {
                return default(T);
            }
            XElement element = XDocument.Load(_path).Descendants().FirstOrDefault(x => x.Name.LocalName == _elementName);
            if (element == null)
            {
                return default(T);
            }
            using (var reader = element.CreateReader())
            {
                return (T)ElementSerializer().Deserialize(reader);
            }
        }

        /// <summary>
        /// Replaces the element in the file (or adds it under the root; a missing file gets a root
        /// of the element itself).
        /// </summary>
        public bool SerializeItem(T item)
        {
            try
            {
                var content = new XDocument();
                using (var writer = content.CreateWriter())
                {
                    var names = new XmlSerializerNamespaces();
                    names.Add("", "");
                    ElementSerializer().Serialize(writer, item, names);
                }
                XElement element = content.Root;
                XDocument doc = File.Exists(_path) ? XDocument.Load(_path) : new XDocument();
                XElement old = doc.Descendants().FirstOrDefault(x => x.Name.LocalName == _elementName);
                if (old != null)
                {
                    old.ReplaceWith(element);
                }
                else if (doc.Root != null)
                {
                    doc.Root.Add(element);
                }
                else
                {
                    doc.Add(element);
                }
                // UTF-8 without a byte order mark, which the browser's plain-text library readers
                // do not skip.
                using (var writer = XmlWriter.Create(_path, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                {
                    doc.Save(writer);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private XmlSerializer ElementSerializer()
        {
            return new XmlSerializer(typeof(T), new XmlRootAttribute(_elementName));
        }
    }
}
