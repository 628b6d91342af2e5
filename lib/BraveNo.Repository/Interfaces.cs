namespace BraveNo.Repository.Data.Factory.Interfaces
{
    /// <summary>
    /// Makes a new item.
    /// </summary>
    public interface IFactory<T>
    {
        T Construct();
    }

    /// <summary>
    /// Makes a new item from an argument.
    /// </summary>
    public interface IFactory<T, TArg>
    {
        T Construct(TArg arg);
    }
}

namespace BraveNo.Repository.Data.Xml.Interfaces
{
    /// <summary>
    /// Reads an item from its XML store and writes it back.
    /// </summary>
    public interface IXmlReader<T>
    {
        T DeserializeItem();

        /// <summary>
        /// True when the item was written.
        /// </summary>
        bool SerializeItem(T item);
    }
}

namespace BraveNo.Repository.Repositories
{
    /// <summary>
    /// How a repository is used; a ReadOnly repository never writes.
    /// </summary>
    public enum RepositoryMode
    {
        ReadWrite,
        ReadOnly,
        Create,
        Write,
        Fast,
        Xml
    }
}

namespace BraveNo.Repository.Repositories.Interfaces
{
    /// <summary>
    /// Keeps one item.
    /// </summary>
    public interface IRepository<T>
    {
        T Load();
        void Save(T item);
        void Delete();
        RepositoryMode Mode { get; set; }
    }

    /// <summary>
    /// Keeps items by name in a folder.
    /// </summary>
    public interface IDirectoryRepository<T>
    {
        /// <summary>
        /// Writes the item under the name and returns the path of its file.
        /// </summary>
        string Save(string name, T item);

        /// <summary>
        /// The path of the file of the name.
        /// </summary>
        string GetPath(string name);
    }
}

namespace BraveNo.Repository.Configuration.Interfaces
{
    /// <summary>
    /// A named configuration with a stable GUID.
    /// </summary>
    public interface IConfiguration
    {
        string GUID { get; set; }
        string ConfigurationName { get; set; }
    }
}

namespace BraveNo.Repository.Configuration
{
    /// <summary>
    /// Manages the configurations of a window and gives the current one.
    /// </summary>
    public interface IConfigManagerVM<T>
    {
        T GetCurentConfigVM();
        void SaveAndSetDefaultConfig();
    }
}
