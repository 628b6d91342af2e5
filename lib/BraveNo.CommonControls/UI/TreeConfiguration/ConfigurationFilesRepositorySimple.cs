using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BraveNo.Repository.Common;
using BraveNo.Repository.Configuration.Interfaces;
using BraveNo.Utilities.SerializationUtils;

namespace BraveNo.CommonControls.UI.TreeConfiguration.Configuration
{
    /// <summary>
    /// The name of a configurations folder's default configuration, kept in a file of the folder.
    /// </summary>
    [XmlRoot("DefaultConfigurationInfo")]
    public class DefaultConfigurationInfo
    {
        public string ConfigurationName { get; set; } = string.Empty;

        [XmlIgnore]
        public string FilePath { get; set; }

        public void Persist()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            Serializer.SerializeXml(this, FilePath);
        }
    }

    /// <summary>
    /// The configurations saved as XML files in a folder, and which of them is the default.
    /// </summary>
    public class ConfigurationFilesRepositorySimple<T> where T : class, IConfiguration
    {
        public const string DefaultConfigurationFileName = "DefaultConfigurationInfo.xml";

        private readonly string _path;

        public ConfigurationFilesRepositorySimple(string path)
        {
            _path = path;
            ReLoad();
        }

        public List<SerializedTypeInfo<T>> Configurations { get; private set; }

        public DefaultConfigurationInfo DefaultConfigInfo { get; private set; }

        /// <summary>
        /// Reads the folder's configurations and its default again.
        /// </summary>
        public void ReLoad()
        {
            Configurations = new SerializedTypeProvider(_path).GetObjectsAndFileInfoFromPath<T>(true);
            string file = Path.Combine(_path ?? string.Empty, DefaultConfigurationFileName);
            DefaultConfigInfo = (File.Exists(file)
                ? Serializer.DeserializeXml(typeof(DefaultConfigurationInfo), file, true) as DefaultConfigurationInfo
                : null) ?? new DefaultConfigurationInfo();
            DefaultConfigInfo.FilePath = file;
        }

        /// <summary>
        /// The configurations read; with reload the folder is read again first.
        /// </summary>
        public List<T> GetConfigBaseInfo(bool reload)
        {
            if (reload) ReLoad();
            return Configurations.Where(x => x.Item != null).Select(x => x.Item).ToList();
        }

        /// <summary>
        /// Puts the configuration in place of the one read under its name.
        /// </summary>
        public void UpdateConfigs(T config)
        {
            var entry = Configurations.FirstOrDefault(x => x.Item != null && x.Item.ConfigurationName == config?.ConfigurationName);
            if (entry != null) entry.Item = config;
        }

        /// <summary>
        /// The default configuration with its file; null when there is none.
        /// </summary>
        public SerializedTypeInfo<T> GetDefaultConfig()
        {
            return Configurations.FirstOrDefault(x => x.Item != null && x.Item.ConfigurationName == DefaultConfigInfo.ConfigurationName);
        }

        public T GetDefaultConfiggg()
        {
            return GetDefaultConfig()?.Item;
        }
    }
}
