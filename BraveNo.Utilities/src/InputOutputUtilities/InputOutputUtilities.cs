using System;
using System.IO;

namespace BraveNo.Utilities
{
    /// <summary>
    /// File and folder helpers that take paths as strings; most are also string extensions.
    /// </summary>
    public static class InputOutputUtilities
    {
        /// <summary>
        /// False for a null or blank path.
        /// </summary>
        public static bool FileExists(this string path)
        {
            return !string.IsNullOrWhiteSpace(path) && File.Exists(path);
        }

        public static bool DirectoryExists(this string path)
        {
            return !string.IsNullOrWhiteSpace(path) && Directory.Exists(path);
        }

        public static DateTime GetLastWriteTime(this string path)
        {
            return File.GetLastWriteTime(path);
        }

        /// <summary>
        /// Makes the file writable; false when it is missing or stays read-only.
        /// </summary>
        public static bool RemoveReadOnlyAtribute(this string path)
        {
            if (!FileExists(path))
            {
                return false;
            }
            File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
            return (File.GetAttributes(path) & FileAttributes.ReadOnly) == 0;
        }

        public static void MoveFile(this string path, string destination)
        {
            File.Move(path, destination);
        }

        /// <summary>
        /// Deletes the file if it exists; a read-only file is made writable first.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (FileExists(path))
            {
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
            }
        }

        /// <summary>
        /// Copies the file over any existing target, creating the target folder when missing.
        /// </summary>
        public static void CopyFile(string source, string target)
        {
            string folder = Path.GetDirectoryName(target);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            DeleteFile(target);
            File.Copy(source, target, true);
        }

        public static void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Deletes the folder with everything in it, if it exists.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            if (DirectoryExists(path))
            {
                Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// Moves the folder to the new path, if the folder exists.
        /// </summary>
        public static void RenameDirectory(string from, string to)
        {
            if (DirectoryExists(from) && from != to)
            {
                Directory.Move(from, to);
            }
        }

        /// <summary>
        /// Copies the files matching the pattern and all sub folders into the target folder.
        /// </summary>
        public static void CopyDirectoryAndSubDirectories(string from, string to, bool overwrite, string searchPattern)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from, searchPattern))
            {
                string target = Path.Combine(to, Path.GetFileName(file));
                if (overwrite || !File.Exists(target))
                {
                    File.Copy(file, target, true);
                }
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                CopyDirectoryAndSubDirectories(dir, Path.Combine(to, Path.GetFileName(dir)), overwrite, searchPattern);
            }
        }
    }
}
