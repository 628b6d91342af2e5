using System;
using System.IO;

namespace BraveNo.Utilities.FileUtils
{
    public static class FileInfoUtils
    {
        /// <summary>
        /// The file's last write time; DateTime.MinValue for a missing file.
        /// </summary>
        public static DateTime GetLastWriteTime(string path)
        {
            return File.Exists(path) ? File.GetLastWriteTime(path) : DateTime.MinValue;
        }
    }
}
