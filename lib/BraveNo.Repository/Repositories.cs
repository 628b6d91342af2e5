using System;
using System.IO;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Data.Xml.Interfaces;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Utilities;

namespace BraveNo.Repository.Repositories.Implementations
{
    /// <summary>
    /// Keeps one item in an XML file through a reader. Load gives the default factory's item when
    /// the file gives nothing; a ReadOnly repository never writes or deletes.
    /// </summary>
    public class XmlFileRepository<T> : IRepository<T>
    {
        private readonly string _path;
        private readonly IXmlReader<T> _reader;
        private readonly IFactory<T> _defaultFactory;
        private readonly Func<T, T> _afterLoad;
        private readonly Func<T, T> _beforeSave;

        public RepositoryMode Mode { get; set; } = RepositoryMode.ReadWrite;

        /// <param name="afterLoad">Applied to every loaded item.</param>
        /// <param name="beforeSave">Applied to every item before it is written.</param>
        public XmlFileRepository(string path, IXmlReader<T> reader, IFactory<T> defaultFactory = null, Func<T, T> afterLoad = null, Func<T, T> beforeSave = null)
        {
            _path = path;
            _reader = reader;
            _defaultFactory = defaultFactory;
            _afterLoad = afterLoad;
            _beforeSave = beforeSave;
        }

        public T Load()
        {
            T item = default(T);
            try
            {
                item = _reader.DeserializeItem();
            }
            catch
            {
            }
            if (item == null && _defaultFactory != null)
            {
                item = _defaultFactory.Construct();
            }
            return _afterLoad != null ? _afterLoad(item) : item;
        }

        public void Save(T item)
        {
            if (Mode == RepositoryMode.ReadOnly)
            {
                return;
            }
            _reader.SerializeItem(_beforeSave != null ? _beforeSave(item) : item);
        }

        public void Delete()
        {
            if (Mode != RepositoryMode.ReadOnly)
            {
                InputOutputUtilities.DeleteFile(_path);
            }
        }
    }

    /// <summary>
    /// A repository over an item held in memory.
    /// </summary>
    public class RepositoryAsSimpleProvider<T> : IRepository<T>
    {
        private T _item;

        public RepositoryAsSimpleProvider(T item)
        {
            _item = item;
        }

        public T Load() => _item;

        public void Save(T item) => _item = item;

        public void Delete() => _item = default(T);

        public RepositoryMode Mode { get; set; }
    }

    /// <summary>
    /// Keeps items as "&lt;name&gt;.xml" files of a folder, written by the readers the factory
    /// makes.
    /// </summary>
    public class XmlDirectoryRepository<T> : IDirectoryRepository<T>
    {
        private readonly string _folder;
        private readonly IFactory<IXmlReader<T>, string> _readerFactory;

        public XmlDirectoryRepository(string folder, IFactory<IXmlReader<T>, string> readerFactory)
        {
            _folder = folder;
            _readerFactory = readerFactory;
        }

        public string GetPath(string name)
        {
            return Path.Combine(_folder, StringUtils.PrepareFileName(name) + ".xml");
        }

        public string Save(string name, T item)
        {
            string path = GetPath(name);
            _readerFactory.Construct(path).SerializeItem(item);
            return path;
        }
    }
}

namespace BraveNo.Repository.Data.Factory.Implemantations
{
    using BraveNo.Repository.Data.Xml.Implemantations;
    using BraveNo.Repository.Repositories.Implementations;

    public class XmlFullReaderFactory<T> : IFactory<IXmlReader<T>, string>
    {
        public IXmlReader<T> Construct(string path) => new XmlFullReader<T>(path, true);
    }

    public class XmlRepositoryFullReaderFactory<T> : IFactory<IRepository<T>, string>
    {
        public IRepository<T> Construct(string path) => new XmlFileRepository<T>(path, new XmlFullReader<T>(path, true));
    }
}
