using System.Collections.Generic;
using System.IO;
using BraveNo.Utilities.SerializationUtils;

namespace BraveNo.Repository.Common
{
    /// <summary>
    /// An object read from a file, with the file.
    /// </summary>
    public class SerializedTypeInfo<T>
    {
        public T Item { get; set; }
        public FileInfo FileInformation { get; set; }
    }

    /// <summary>
    /// Reads the objects of a type that the XML files of a folder hold.
    /// </summary>
    public class SerializedTypeProvider
    {
        private readonly string _path;

        public SerializedTypeProvider(string path)
        {
            _path = path;
        }

        /// <summary>
        /// One entry a file holding a T (files of other roots are skipped); with catchExceptions a
        /// file that cannot be read is skipped too. No folder, no entries.
        /// </summary>
        public List<SerializedTypeInfo<T>> GetObjectsAndFileInfoFromPath<T>(bool catchExceptions)
        {
            var result = new List<SerializedTypeInfo<T>>();
            if (!Directory.Exists(_path))
                return result;
            foreach (string file in Directory.GetFiles(_path, "*.xml"))
            {
                object item = Serializer.DeserializeXml(typeof(T), file, catchExceptions, true);
                if (item is T)
                    result.Add(new SerializedTypeInfo<T> { Item = (T)item, FileInformation = new FileInfo(file) });
            }
            return result;
        }
    }
}
