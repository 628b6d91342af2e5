using BraveNo.Repository.Configuration.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Repositories.Interfaces;

namespace BraveNo.Repository.Common
{
    /// <summary>
    /// An item read from a file, with the repository of that file.
    /// </summary>
    public class DeserializedObjectFromFile<T>
    {
        public T Item { get; set; }
        public string FilePath { get; set; }
        public IRepository<T> FileRep { get; set; }

        public DeserializedObjectFromFile(T item, string filePath)
        {
            Item = item;
            FilePath = filePath;
        }
    }

    /// <summary>
    /// The record of which configuration of a folder is current.
    /// </summary>
    public class CurrentRepository
    {
        public string GUID { get; set; }
        public string ConfigurationName { get; set; }
    }

    /// <summary>
    /// Remembers the current configuration of a folder in its "CurrentRepository.xml" file.
    /// </summary>
    public class CurrentRepositoryProvider<T> where T : IConfiguration
    {
        public const string FileName = "CurrentRepository";

        private readonly IDirectoryRepository<T> _repository;
        private readonly IRepository<CurrentRepository> _current;

        public CurrentRepositoryProvider(IDirectoryRepository<T> repository, IFactory<IRepository<CurrentRepository>, string> currentRepositoryFactory)
        {
            _repository = repository;
            _current = currentRepositoryFactory.Construct(repository.GetPath(FileName));
        }

        /// <summary>
        /// The configuration recorded as current, read from its file; default when none is
        /// recorded or its file is gone.
        /// </summary>
        public T GetCurrentRepository()
        {
            CurrentRepository current = _current.Load();
            if (current?.ConfigurationName == null)
            {
                return default(T);
            }
            try
            {
                return new XmlFullReader<T>(_repository.GetPath(current.ConfigurationName), true).DeserializeItem();
            }
            catch
            {
                return default(T);
            }
        }

        public void Set(string guid, string configurationName)
        {
            _current.Save(new CurrentRepository { GUID = guid, ConfigurationName = configurationName });
        }
    }
}
