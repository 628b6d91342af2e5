/*
 * Resolves paths under the user's roaming and local application-data folders, creates missing
 * directories along the way, and reads or writes XML files there through Serializer. Most paths
 * are built as AppData\product\subproduct. Each part comes from ConfigAppDomain.GetValue, with a
 * resource string as fallback, so values stored by ConfigAppDomain.InitAppDomain must be set
 * before these calls for them to take effect. When the target file already exists, a
 * FileExistsAction value decides whether it is deleted, replaced by a numbered name, or returned
 * unchanged. The single-name serialize, deserialize, delete, rename and copy helpers all go
 * through GetFileName and share its folder-creation and delete rules, while the Revit helpers at
 * the end edit the host's library path table.
 */
using System.IO;
using BelvaTro.Utilities.SerializationUtils;
using Ac.Products;
using System;
using Autodesk.Revit.UI;
using BelvaTro.Utilities.Properties;

namespace BelvaTro.Utilities.AppDomainUtils
{
    /// <summary>
    /// Static-only helper with no fields; all configuration is read again from the AppDomain on
    /// each call.
    /// </summary>
    public class ApplicationData
    {
        #region Enums
        /// <summary>
        /// Tells the path-resolving methods what to do when the computed file already exists. None
        /// returns the existing path unchanged and Delete removes the file. DeleteOrAddIndex tries
        /// to delete and falls back to a numbered name if the delete throws. AddIndex keeps the
        /// file and picks the first free numbered name.
        /// </summary>
        public enum FileExistsAction
        {
            None,
            Delete,
            DeleteOrAddIndex,
            AddIndex
        }
        #endregion

        #region Konkrete Funktionen -- kann man am besten nutzen
        /// <summary>
        /// Boolean shortcut: true maps to FileExistsAction.Delete and false to None, so an existing
        /// file is either removed or its path is returned as is.
        /// </summary>
        public static string GetFileName(string FileName, bool DeleteIfExist)
        {
            return GetFileName(FileName, DeleteIfExist ? FileExistsAction.Delete : FileExistsAction.None);
        }

        /// <summary>
        /// Same boolean mapping as GetFileName, but the file is resolved directly under the product
        /// folder without the subproduct level.
        /// </summary>
        public static string GetFileNameInToolsFolder(string FileName, bool DeleteIfExist)
        {
            return GetFileNameInToolsFolder(FileName, DeleteIfExist ? FileExistsAction.Delete : FileExistsAction.None);
        }

        /// <summary>
        /// Metodo para a pasta onde fica o xml, o LIBRARY ainda nao esta
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationDataAndToolFolder ()
        {
            // Builds AppData\product\subproduct without creating it; the product and subproduct
            // names come from the AppDomain when set there, otherwise from resources.
            string specialFolder = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);

            string productResource = Properties.Resources.ApplicationData_ProductC70;
            string subProductResource = Properties.Resources.ApplicationData_SubProductC70;

            string productC70 = ConfigAppDomain.GetValue ("ApplicationData_ProductC70", productResource);
            string subProductC70 = ConfigAppDomain.GetValue ("ApplicationData_SubProductC70", subProductResource);
            // A value under the _HACK key takes precedence over the normal subproduct value; if
            // neither key is set, the resource value survives both lookups.
            subProductC70 = ConfigAppDomain.GetValue ("ApplicationData_SubProductC70_HACK", subProductC70);

            string SubProductFolder = System.IO.Path.Combine (productC70, subProductC70);
            return System.IO.Path.Combine (specialFolder, SubProductFolder);
        }


        /// <summary>
        /// Metodo para obter a pasta, se precisar criar criar
        /// </summary>
        public static string GetFolderInApplicationDataAndToolFolder (string folderName, bool createIfNotExist = true)
        {
            // Appends folderName to the product\subproduct folder; with the default
            // createIfNotExist of true, the folder is created when missing, so callers normally
            // get an existing directory.
            string root = GetApplicationDataAndToolFolder ();

            root = Path.Combine (root, folderName);

            if (createIfNotExist && !InputOutputUtilities.DirectoryExists (root)) {
                InputOutputUtilities.CreateDirectory (root);
            }
            return root;
        }

        /// <summary>
        /// Metodo para a pasta onde fica o xml e tambem a biblioteca
        /// </summary>
        public static string GetApplicationDataAndToolFolder (string toolName, bool createIfNotExist = false)
        {
            string specialFolder = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);
            string productResource = Properties.Resources.ApplicationData_ProductC70;
            string productC70 = ConfigAppDomain.GetValue ("ApplicationData_ProductC70", productResource);
            // The tool name replaces the configured subproduct, giving AppData\product\toolName;
            // unlike the folder-name overload above, creation is off by default.
            string subProductC70 = toolName;
            string SubProductFolder = System.IO.Path.Combine (productC70, subProductC70);
            string fullFolder = System.IO.Path.Combine (specialFolder, SubProductFolder);
            if (createIfNotExist && !InputOutputUtilities.DirectoryExists (fullFolder)) {
                InputOutputUtilities.CreateDirectory (fullFolder);
            }
            return fullFolder;
        }



        /// <summary>
        /// Metodo para a pasta onde fica o xml e tambem a biblioteca
        /// </summary>
        public static string GetApplicationDataAndToolFolder (string t4rName, string toolWithVersionName)
        {
            string specialFolder = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);
            // Uses both arguments as given and ignores the AppDomain settings; nothing is created.
            string fullFolder = System.IO.Path.Combine (specialFolder, t4rName, toolWithVersionName);
            return fullFolder;
        }
        /// <summary>
        /// Metodo para a pasta onde ficam os arquivos da empresa
        /// </summary>
        public static string GetApplicationData ()
        {
            string specialFolder = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);

            string productResource = Properties.Resources.ApplicationData_ProductC70;

            // Returns only AppData\product, the parent of the folders the other methods use.
            string productC70 = ConfigAppDomain.GetValue ("ApplicationData_ProductC70", productResource);

            return System.IO.Path.Combine (specialFolder, productC70);
        }


        public static string GetFileName (string FileName, ApplicationData.FileExistsAction fileExistsAction)
        {
            // Only this overload cleans the name through StringUtils.PrepareFileName; the other
            // path builders use the name as given.
            FileName = StringUtils.PrepareFileName (FileName);
            string specialFolder = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);

            string productResource = Properties.Resources.ApplicationData_ProductC70;
            string subProductResource = Properties.Resources.ApplicationData_SubProductC70;


            string productC70 = ConfigAppDomain.GetValue ("ApplicationData_ProductC70", productResource);
            string subProductC70 = ConfigAppDomain.GetValue ("ApplicationData_SubProductC70", subProductResource);

            subProductC70 = ConfigAppDomain.GetValue ("ApplicationData_SubProductC70_HACK", subProductC70);

            string SubProductFolder = System.IO.Path.Combine (productC70, subProductC70);

            // Combining before splitting lets FileName carry its own subfolders: the directory
            // part becomes product\subproduct plus those subfolders, and the last segment is the
            // bare file name. Example: product Prod, subproduct Sub and name settings.xml give
            // fullPath Prod\Sub and fileName settings.xml.
            string SubProductPath = System.IO.Path.Combine (SubProductFolder, FileName);
            string fileName = System.IO.Path.GetFileName (SubProductPath);
            string fullPath = System.IO.Path.GetDirectoryName (SubProductPath);
            string rootPath = System.IO.Path.Combine (specialFolder, fullPath);

            // Creates each missing level by walking fullPath one backslash-separated segment at a
            // time from AppData, so AppData\Prod and then AppData\Prod\Sub are made in that order.
            // This also runs for callers that only read.
            if (!Directory.Exists (rootPath)) {
                string[] source = fullPath.Split ('\\');
                string str = specialFolder;
                foreach (var varItem in source) {
                    str = Path.Combine (str, varItem);
                    if (!Directory.Exists (str)) {
                        Directory.CreateDirectory (str);
                    }
                }
            }

            // Joined with a literal backslash, so the result uses the Windows separator.
            string fullPath2 = rootPath + "\\" + fileName;

            // Nothing is done when the file is absent, so every action returns the unindexed path
            // in that case.
            if (System.IO.File.Exists (fullPath2)) {
                switch (fileExistsAction) {
                case FileExistsAction.Delete:
                    InputOutputUtilities.DeleteFile (fullPath2);
                    break;

                case FileExistsAction.DeleteOrAddIndex:
                    // File.Delete is called directly here so that a failure, such as a locked
                    // file, can be caught; in that case the original file stays and a numbered
                    // name is searched for instead.
                    try {
                        System.IO.File.Delete (fullPath2);
                    } catch (Exception) {
                        int i = 1;

                        // The index starts at 1 and is inserted before the extension: settings.xml
                        // becomes settings1.xml, then settings2.xml, until a name that does not
                        // exist is found. There is no upper bound.
                        do {
                            string indexedFileName = System.IO.Path.GetFileNameWithoutExtension (FileName) + i +
                                                     System.IO.Path.GetExtension (FileName);
                            fullPath2 = System.IO.Path.Combine (rootPath, indexedFileName);
                            i++;
                        }
                        while (System.IO.File.Exists (fullPath2));
                    }
                    break;
                // Never touches the existing file; the first free index is taken, so if
                // settings1.xml is free it is returned even when settings2.xml exists.
                case FileExistsAction.AddIndex:
                    int j = 1;
                    do {
                        string indexedFileName = System.IO.Path.GetFileNameWithoutExtension (FileName) + j +
                                                 System.IO.Path.GetExtension (FileName);
                        fullPath2 = System.IO.Path.Combine (rootPath, indexedFileName);
                        j++;
                    }
                    while (System.IO.File.Exists (fullPath2));
                    break;
                }
            }


            return fullPath2;
        }

        public static string GetFileNameInUserLocal (string Folder, string FileName, ApplicationData.FileExistsAction fileExistsAction)
        {
            // Uses the local, non-roaming application-data folder and a caller-given relative
            // Folder instead of the configured product names.
            string specialFolder = Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData);

            string root = System.IO.Path.Combine (specialFolder, Folder);

            if (!Directory.Exists (root)) {
                // Creates each missing level of Folder in turn: A\B gives LocalAppData\A and then
                // LocalAppData\A\B.
                string[] source = Folder.Split ('\\');
                string str = specialFolder;
                for (int index = 0; index <= source.Length - 1; ++index) {
                    str = str + "\\" + source[index];
                    if (!Directory.Exists (str)) {
                        Directory.CreateDirectory (str);
                    }
                }
            }

            string fullpath = System.IO.Path.Combine (root, FileName);
            // Only Delete is honoured here; every other action returns the existing path
            // unchanged.
            if (System.IO.File.Exists (fullpath) && fileExistsAction == FileExistsAction.Delete) {
                InputOutputUtilities.DeleteFile (fullpath);
            }
            return fullpath;
        }



        public static string GetFileNameInFolder (string FileName, string Folder, ApplicationData.FileExistsAction fileExistsAction)
        {
            string root = Folder;

            // Folder is used as an absolute path. Subfolders are created only when Folder itself
            // is missing: Folder is created first, then one level for each FileName segment except
            // the last. For example, a\b\c.xml under a missing Folder yields Folder\a and
            // Folder\a\b.
            if (!Directory.Exists (root)) {
                string[] source = FileName.Split ('\\');
                string str = Folder;
                Directory.CreateDirectory (str);
                for (int index = 0; index <= source.Length - 2; ++index) {
                    str = str + "\\" + source[index];
                    if (!Directory.Exists (str)) {
                        Directory.CreateDirectory (str);
                    }
                }
            }

            // FileName may contain subfolders, but the indexed names below are built from its bare
            // file name and combined directly with Folder.
            string root2 = root + "\\" + FileName;

            if (System.IO.File.Exists (root2)) {
                switch (fileExistsAction) {
                case FileExistsAction.Delete:
                    InputOutputUtilities.DeleteFile (root2);
                    break;

                case FileExistsAction.DeleteOrAddIndex:
                    try {
                        System.IO.File.Delete (root2);
                    } catch (Exception) {
                        int i = 1;

                        do {
                            string indexedFileName = System.IO.Path.GetFileNameWithoutExtension (FileName) + i +
                                                     System.IO.Path.GetExtension (FileName);
                            root2 = System.IO.Path.Combine (root, indexedFileName);
                            i++;
                        }
                        while (System.IO.File.Exists (root2));
                    }
                    break;
                case FileExistsAction.AddIndex:
                    int j = 1;
                    do {
                        string indexedFileName = System.IO.Path.GetFileNameWithoutExtension (FileName) + j +
                                                 System.IO.Path.GetExtension (FileName);
                        root2 = System.IO.Path.Combine (root, indexedFileName);
                        j++;
                    }
                    while (System.IO.File.Exists (root2));
                    break;
                }
            }


            return root2;
        }

        /// <summary>
        /// Returns the configured product folder name alone, not a path.
        /// </summary>
        public static string GetToolNameFolderName ()
        {
            string productResource = Properties.Resources.ApplicationData_ProductC70;
            return ConfigAppDomain.GetValue ("ApplicationData_ProductC70", productResource);

        }



        /// <summary>
        /// Returns Folder\FolderName and creates each missing level of FolderName below Folder;
        /// FolderName may hold several backslash-separated levels.
        /// </summary>
        public static string GetFolderNameInFolder (string FolderName, string Folder, ApplicationData.FileExistsAction fileExistsAction)
        {
            string root = System.IO.Path.Combine (Folder, FolderName);

            if (!Directory.Exists (root)) {
                string[] source = FolderName.Split ('\\');
                string str = Folder;
                for (int index = 0; index <= source.Length - 1; ++index) {
                    str = str + "\\" + source[index];
                    if (!Directory.Exists (str)) {
                        Directory.CreateDirectory (str);
                    }
                }
            }

            return root;
        }




        /// <summary>
        /// Resolves the file directly in AppData\product; the name is not cleaned and no subproduct
        /// level is added.
        /// </summary>
        public static string GetFileNameInToolsFolder (string FileName, ApplicationData.FileExistsAction fileExistsAction)
        {
            string specialFolder = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);
            string productResource = Properties.Resources.ApplicationData_ProductC70;
            string productC70 = ConfigAppDomain.GetValue ("ApplicationData_ProductC70", productResource);
            string productFolder = System.IO.Path.Combine (specialFolder, productC70);
            if (!Directory.Exists (productFolder)) {
                // The product name itself is split on backslashes, so a configured value such as
                // Prod\Tools creates both levels.
                string[] source = productC70.Split ('\\');
                string str = specialFolder;
                for (int index = 0; index <= source.Length - 1; ++index) {
                    str = str + "\\" + source[index];
                    if (!Directory.Exists (str)) {
                        Directory.CreateDirectory (str);
                    }
                }
            }

            string fullpath = productFolder + "\\" + FileName;

            if (System.IO.File.Exists (fullpath)) {
                switch (fileExistsAction) {
                case FileExistsAction.Delete:
                    InputOutputUtilities.DeleteFile (fullpath);
                    break;

                case FileExistsAction.DeleteOrAddIndex:
                    try {
                        System.IO.File.Delete (fullpath);
                    } catch (Exception) {
                        int i = 1;

                        do {
                            string indexedFileName = System.IO.Path.GetFileNameWithoutExtension (FileName) + i +
                                                     System.IO.Path.GetExtension (FileName);
                            fullpath = System.IO.Path.Combine (productFolder, indexedFileName);
                            i++;
                        }
                        while (System.IO.File.Exists (fullpath));
                    }
                    break;
                case FileExistsAction.AddIndex:
                    int j = 1;
                    do {
                        string indexedFileName = System.IO.Path.GetFileNameWithoutExtension (FileName) + j +
                                                 System.IO.Path.GetExtension (FileName);
                        fullpath = System.IO.Path.Combine (productFolder, indexedFileName);
                        j++;
                    }
                    while (System.IO.File.Exists (fullpath));
                    break;
                }
            }


            return fullpath;
        }


        /// <summary>
        /// Resolves through GetFileName with Delete, so an existing file of that name is removed
        /// before Serializer writes the new one.
        /// </summary>
        public static void SerializeXml (object oSerializationObject, string sFileName)
        {
            string FullPath = GetFileName (sFileName,true);
            Serializer.SerializeXml (oSerializationObject, FullPath);
        }

        /// <summary>
        /// Like the overload above, but with caller-given product and subproduct names instead of
        /// the configured ones. Folder levels are created first, then GetFullPath deletes any
        /// existing file before writing.
        /// </summary>
        public static void SerializeXml (object oSerializationObject, string sFileName, string productFolder, string subProductFolder)
        {
            string SubProductFolder = System.IO.Path.Combine (productFolder, subProductFolder);
            string specialFolder = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);
            string fullPath = System.IO.Path.Combine (specialFolder, SubProductFolder);


            if (!Directory.Exists (fullPath)) {
                string[] source = SubProductFolder.Split ('\\');
                string str = specialFolder;
                for (int index = 0; index <= source.Length - 1; ++index) {
                    str = str + "\\" + source[index];
                    if (!Directory.Exists (str)) {
                        Directory.CreateDirectory (str);
                    }
                }
            }
            string Path2 = GetFullPath(fullPath,sFileName,FileExistsAction.Delete);

            Serializer.SerializeXml (oSerializationObject, Path2);
        }

        public static void DeleteFile (string sFileName)
        {
            // Resolving with Delete already removes an existing file inside GetFileName.
            string FullPath = GetFileName (sFileName, true);

            InputOutputUtilities.DeleteFile (FullPath);
        }

        /// <summary>
        /// Returns null when the file does not exist; resolving with None still creates the product
        /// folders if they are missing.
        /// </summary>
        public static object DeserializeXml (System.Type oSerializationClass, string sFileName)
        {
            string FullPath = GetFileName (sFileName, false);

            if (File.Exists (FullPath)) {
                return Serializer.DeserializeXml (oSerializationClass, FullPath);
            } else {
                return null;
            }
        }

        /// <summary>
        /// Uses caller-given product and subproduct names; unlike the single-name overload it
        /// creates no folders, and it returns null when the file is missing.
        /// </summary>
        public static object DeserializeXml (System.Type oSerializationClass, string sFileName, string productFolder, string subProductFolder)
        {
            string SubProductFolder = System.IO.Path.Combine (productFolder, subProductFolder);
            string specialFolder = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);
            string rootFolder = System.IO.Path.Combine (specialFolder, SubProductFolder);

            string FullPath = GetFullPath(rootFolder,sFileName,FileExistsAction.None);

            if (File.Exists (FullPath)) {
                return Serializer.DeserializeXml (oSerializationClass, FullPath);
            }
            return null;
        }

        /// <summary>
        /// Returns AppData\product\subproduct\name without creating folders or touching an existing
        /// file.
        /// </summary>
        public static string GetFilePath (string sFileName, string productFolder, string subProductFolder)
        {
            string SubProductFolder = System.IO.Path.Combine (productFolder, subProductFolder);
            string specialFolder = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);
            string rootFolder = System.IO.Path.Combine (specialFolder, SubProductFolder);

            return GetFullPath(rootFolder,sFileName,FileExistsAction.None);
        }
        #endregion

        #region Hilfsfunktionen

        /// <summary>
        /// Joins folder and FileName with a backslash and applies the FileExistsAction rules. It
        /// creates no directories; if folder is missing, File.Exists is false and the joined path
        /// is returned unchanged.
        /// </summary>
        public static String GetFullPath (string folder, string FileName, ApplicationData.FileExistsAction fileExistsAction)
        {
            string root = folder + "\\" + FileName;
            if (System.IO.File.Exists (root)) {
                switch (fileExistsAction) {
                case FileExistsAction.Delete:
                    InputOutputUtilities.DeleteFile (root);
                    break;

                case FileExistsAction.DeleteOrAddIndex:
                    try {
                        System.IO.File.Delete (root);
                    } catch (Exception) {
                        int i = 1;

                        do {
                            string indexedFileName = System.IO.Path.GetFileNameWithoutExtension (FileName) + i +
                                                     System.IO.Path.GetExtension (FileName);
                            root = System.IO.Path.Combine (folder, indexedFileName);
                            i++;
                        }
                        while (System.IO.File.Exists (root));
                    }
                    break;
                case FileExistsAction.AddIndex:
                    int j = 1;
                    do {
                        string indexedFileName = System.IO.Path.GetFileNameWithoutExtension (FileName) + j +
                                                 System.IO.Path.GetExtension (FileName);
                        root = System.IO.Path.Combine (folder, indexedFileName);
                        j++;
                    }
                    while (System.IO.File.Exists (root));
                    break;
                }
            }


            return root;
        }
        #endregion

        #region functions for C7

        /// <summary>
        /// Tests write access by creating, writing and deleting test_Permissions.txt, and any
        /// exception counts as no permission. The folder comes straight from the resource strings,
        /// so AppDomain values set by InitAppDomain do not change which folder is probed.
        /// </summary>
        public static bool CheckWritePermissionsInApplicationDataFolder ()
        {
            string specialFolder = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);

            string SubProductFolder = Path.Combine (Properties.Resources.ApplicationData_ProductC70, Properties.Resources.ApplicationData_SubProductC70);
            string SubProductPath = Path.Combine (specialFolder, SubProductFolder);

            string fileTest = SubProductPath + "\\test_Permissions.txt";

            // If the product\subproduct folder does not exist yet, the probe falls back to the
            // AppData root itself.
            if (Directory.Exists (SubProductPath)) {
                try {
                    using (FileStream fileStream = new FileStream (fileTest, FileMode.Create)) {
                        using (TextWriter textWriter = new StreamWriter (fileStream)) {
                            textWriter.WriteLine ("some text");
                        }
                    }
                    System.IO.File.Delete (fileTest);
                } catch (UnauthorizedAccessException) {
                    return false;
                } catch (Exception) {
                    return false;
                }
            } else {
                fileTest = specialFolder + "\\test_Permissions.txt";
                try {
                    using (FileStream fileStream = new FileStream (fileTest, FileMode.Create)) {
                        using (TextWriter textWriter = new StreamWriter (fileStream)) {
                            textWriter.WriteLine ("sometext");
                        }
                    }
                    System.IO.File.Delete (fileTest);
                } catch (UnauthorizedAccessException) {
                    return false;
                } catch (Exception) {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Same probe for a given folder; when that folder does not exist, no file is written and
        /// the method returns true.
        /// </summary>
        public static bool CheckWritePermissionsInApplicationDataFolder (string folder)
        {


            string fileTest = folder + "\\test_Permissions.txt";
            if (Directory.Exists (folder)) {
                try {
                    using (FileStream fileStream = new FileStream (fileTest, FileMode.Create)) {
                        using (TextWriter textWriter = new StreamWriter (fileStream)) {
                            textWriter.WriteLine ("some text");
                        }
                    }
                    System.IO.File.Delete (fileTest);
                } catch (UnauthorizedAccessException) {
                    return false;
                } catch (Exception) {
                    return false;
                }
            }

            return true;
        }

        #endregion 

        #region functions used to export to the library
        /// <summary>
        /// Wraps the single-name deserialize flow in a catch-all: a missing file, or any exception
        /// from path resolution or deserialization, yields null.
        /// </summary>
        public static object DeserializeXml (System.Type oSerializationClass, string sFileName, bool catchExceptions)
        {
            try {
                string FullPath = GetFileName (sFileName, false);

                if (File.Exists (FullPath)) {
                    return Serializer.DeserializeXml (oSerializationClass, FullPath);
                } else {
                    return null;
                }
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Reads from an absolute path with no folder logic; the flag is passed on to
        /// Serializer.DeserializeXml, and null is returned when the file is missing.
        /// </summary>
        public static object DeserializeXmlFromPath (System.Type oSerializationClass, string fullPath, bool useCanDeserializeToCheck = false)
        {
            if (File.Exists (fullPath)) {
                return Serializer.DeserializeXml (oSerializationClass, fullPath, useCanDeserializeToCheck: useCanDeserializeToCheck);
            } else {
                return null;
            }
        }
        /// <summary>
        /// Resolves with None, so missing folders are created but an existing file is left in
        /// place.
        /// </summary>
        public static string GetFilePath (string sFileName)
        {
            // Obtém o nome de arquivo, sem caracteres inválidos.
            string FullPath = GetFileName (sFileName, false);
            return FullPath;
        }


        /// <summary>
        /// Rename file from the Isolated storage
        /// </summary>
        /// <returns></returns>
        public static void RenameFile (string pathOld, string pathNew)
        {
            // Copies to the new name and then deletes the old one. The target is resolved with
            // Delete, so an existing file there is removed first and File.Copy, which does not
            // overwrite, can succeed. All failures are swallowed: if the copy fails the old file
            // stays, and if only the delete fails both files remain.
            try {
                string oldPath = GetFileName (pathOld, false);
                string newPath = GetFileName (pathNew, true);
                System.IO.File.Copy (oldPath, newPath);
                System.IO.File.Delete (oldPath);
            } catch (Exception) {


            }
        }

        /// <summary>
        /// Writes to the exact path given, with no folder creation or existing-file handling.
        /// </summary>
        public static void SerializeXmlWithPath (object oSerializationObject, string fullPath)
        {
            string FullPath = fullPath;
            Serializer.SerializeXml (oSerializationObject, FullPath);
        }

        /// <summary>
        /// Builds AppData\product\subproduct from the arguments only; nothing is created.
        /// </summary>
        public static string GetFolderPath (string productFolder, string subProductFolder)
        {


            string SubProductFolder = System.IO.Path.Combine (productFolder, subProductFolder);
            string specialFolder = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);
            string fullPath = System.IO.Path.Combine (specialFolder, SubProductFolder);

            return fullPath;
        }


        /// <summary>
        /// Deletes by absolute path and ignores any exception.
        /// </summary>
        public static void DeleteFileByFullPath (string fullPath)
        {
            try {
                System.IO.File.Delete (fullPath);

            } catch (Exception) {

            }
        }

        /// <summary>
        /// Copies an external file into the configured product\subproduct folder under
        /// destinationFileName. An existing destination is deleted during path resolution, and any
        /// copy failure returns an empty string instead of the path.
        /// </summary>
        public static string CopyFile2IsolatedStorage (string sourceFullFileName, string destinationFileName)
        {

            string newFileName = GetFileName (destinationFileName, true);

            try {
                File.Copy (sourceFullFileName, newFileName);
                return newFileName;
            } catch {
            }
            return string.Empty;
        }



        /// <summary>
        /// Registers libraryPath in Revit's library path table under the display name prefixed with
        /// T4B. Entries under the plain, T4B and T4R forms of the name are removed first.
        /// </summary>
        public static void SetLibraryPaths (UIControlledApplication application, string displayName, string libraryPath)
        {
            RemoveFromLibraryPath (application, displayName);

            var libpaths = application.ControlledApplication.GetLibraryPaths ();

            displayName = "T4B " + displayName;
            // If an entry with the prefixed key is still present, it is replaced only when its
            // path differs, and the method returns either way; otherwise the new entry is added
            // and saved below.
            foreach (var item in libpaths) {
                if (item.Key.Equals (displayName)) {
                    if (!item.Value.Equals (libraryPath)) {
                        libpaths.Remove (item);
                        libpaths.Add (displayName, libraryPath);
                        application.ControlledApplication.SetLibraryPaths (libpaths);
                    }
                    return;
                }
            }
            libpaths.Add (displayName, libraryPath);
            application.ControlledApplication.SetLibraryPaths (libpaths);

        }

        public static void RemoveLibraryPath (UIControlledApplication application, string displayName, string libraryPath)
        {
        }

        /// <summary>
        /// Removes the plain, T4B-prefixed and T4R-prefixed forms of displayName from the library
        /// path table. The table is written back only if at least one entry was removed, and
        /// exceptions are swallowed.
        /// </summary>
        public static void RemoveFromLibraryPath (Autodesk.Revit.UI.UIControlledApplication application, string displayName)
        {
            try {

                var libpaths = application.ControlledApplication.GetLibraryPaths ();

                string t4bDisplayName = "T4B " + displayName;

                bool edited = false;

                if (libpaths.ContainsKey (displayName)) {
                    libpaths.Remove (displayName);
                    edited = true;
                }
                if (libpaths.ContainsKey (t4bDisplayName)) {
                    libpaths.Remove (t4bDisplayName);
                    edited = true;
                }
                t4bDisplayName = "T4R " + displayName;

                if (libpaths.ContainsKey (t4bDisplayName)) {
                    libpaths.Remove (t4bDisplayName);
                    edited = true;
                }
                if (edited) {
                    application.ControlledApplication.SetLibraryPaths (libpaths);
                }

            } catch {

            }
        }

        #endregion
    }
}
