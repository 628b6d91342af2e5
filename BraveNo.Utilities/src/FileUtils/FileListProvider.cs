using System.Collections.Generic;
using System.IO;

namespace BraveNo.Utilities.FileUtils
{
    public static class FileListProvider
    {
        /// <summary>
        /// The files of the folder matching the filter, sorted by path; empty for a missing folder.
        /// </summary>
        public static List<string> GetFilesFiltered(string folder, string filter, SearchOption searchOption)
        {
            var files = new List<string>();
            if (Directory.Exists(folder))
            {
                files.AddRange(Directory.GetFiles(folder, filter, searchOption));
                files.Sort();
            }
            return files;
        }
    }
}
