using System;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters {
    /// <summary>
    /// Groups families by their folder, shown as its path from the library's root folder
    /// (e.g. "Doors\Single"); a folder outside the root is shown whole.
    /// </summary>
    public class DirectoryFilter<T> : StringFilter<T> {
        public DirectoryFilter(string directory, string rootFolder) : base(RelativePath(directory, rootFolder)) {
            GUID = "4B7E2D90-2C61-4F3A-8E55-6D0A9C1B3F22";
        }

        private static string RelativePath(string directory, string rootFolder) {
            if (!string.IsNullOrEmpty(directory) && !string.IsNullOrEmpty(rootFolder)
                && directory.StartsWith(rootFolder, StringComparison.OrdinalIgnoreCase)) {
                return directory.Substring(rootFolder.Length).TrimStart('\\', '/');
            }
            return directory;
        }
    }
}
