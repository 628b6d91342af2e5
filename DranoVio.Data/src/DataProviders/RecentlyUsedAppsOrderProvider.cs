/*
 * Stores an integer for each app, keyed by a name and GUID pair, and builds a repository that
 * saves the map as RecentlyUsedAppsOrder.xml in the per-version dock tools folder. AppNameAndGuid
 * is the dictionary key, so its Equals and GetHashCode decide when two entries refer to the same
 * app. The factory yields an instance whose dictionary is empty.
 */
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Data.Xml.Interfaces;
using Ac21.MsiAppInstaller;
using System;
using System.IO;

namespace DranoVio.Data.DataProviders
{
    public class RecentlyUsedAppsOrderProvider
    {
        public SerializableDictionary<AppNameAndGuid, int> RecentlyUsedApps { get; set; }
        public RecentlyUsedAppsOrderProvider()
        {
            // The dictionary begins empty, so a factory-built instance holds no entries.
            RecentlyUsedApps = new SerializableDictionary<AppNameAndGuid, int>();
        }

        public static IRepository<RecentlyUsedAppsOrderProvider> ConstructRepository()
        {
            var filePath = Path.Combine(
      AppInstallConstants.GetRootFolderForInstall(Ac21.MsiAppInstaller.Models.SettingsModel.InstallAppsInProgramData, Environment.SpecialFolderOption.Create),
      AppInstallConstants.FolderDockTools,
      AppInstallConstants.CurrentRevitVersion,
      "RecentlyUsedAppsOrder.xml");


            IXmlReader<RecentlyUsedAppsOrderProvider> reader = new XmlFullReader<RecentlyUsedAppsOrderProvider>(filePath);
            IFactory<RecentlyUsedAppsOrderProvider> factory = new DefaultRecentlyUsedAppsOrderFactory();

            return new XmlFileRepository<RecentlyUsedAppsOrderProvider>(filePath, reader, factory);
        }
    }

    public class DefaultRecentlyUsedAppsOrderFactory : IFactory<RecentlyUsedAppsOrderProvider>
    {

        public RecentlyUsedAppsOrderProvider Construct()
        {
            return new RecentlyUsedAppsOrderProvider();
        }
    }

    /// <summary>
    /// Key for RecentlyUsedApps. It holds two strings and compares by both values.
    /// </summary>
    public class AppNameAndGuid
    {
        public string Name { get; set; }
        public string Guid { get; set; }


        /// <summary>
        /// Allows creation without arguments; both properties stay null until set.
        /// </summary>
        public AppNameAndGuid()
        {

        }

        /// <summary>
        /// This constructor takes guid first and name second, the reverse of the property order.
        /// Swapping the arguments produces a key that matches no stored entry.
        /// </summary>
        public AppNameAndGuid(string guid, string name)
        {
            Guid = guid;
            Name = name;
        }

        /// <summary>
        /// Both strings are compared ordinally and case-sensitively, and null matches null.
        /// Example: Name "Tool" with Guid "1" equals another "Tool"/"1" key but not "tool"/"1".
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as AppNameAndGuid;
            return other != null && string.Equals(Name, other.Name) && string.Equals(Guid, other.Guid);
        }

        /// <summary>
        /// The Name hash is multiplied by 397 before the XOR with the Guid hash, so two keys
        /// holding the same two strings in swapped properties usually hash apart. A null string
        /// counts as 0, and unchecked keeps the product wrapping on overflow even under checked
        /// arithmetic. Both properties are settable, so a key must not change while it is stored,
        /// or lookups will miss it.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return ((Name != null ? Name.GetHashCode() : 0) * 397) ^ (Guid != null ? Guid.GetHashCode() : 0);
            }
        }
    }

}
