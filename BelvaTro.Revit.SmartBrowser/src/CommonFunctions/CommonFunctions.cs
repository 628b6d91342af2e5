using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using BelvaTro.Revit.SmartBrowser.LoggerUtilities;
using BelvaTro.Revit.SmartBrowser.Properties;
using BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities.AppDomainUtils;
using OpenMcdf;

namespace BelvaTro.Revit.SmartBrowser.CommonFunctions
{
    /// <summary>
    /// Helpers the library readers share.
    /// </summary>
    public static class CommonFunctions
    {
        /// <summary>
        /// The library format this browser writes (SBGlobalConstants.XML_Version).
        /// </summary>
        public const string CurrentXmlVersion = "5.0";

        private static readonly Regex BackupFile = new Regex(@"\.\d{4}\.(rfa|rvt)$", RegexOptions.IgnoreCase);

        /// <summary>
        /// The host release a family file was saved in, as its BasicFileInfo stream gives it.
        /// </summary>
        private static readonly Regex FileYear = new Regex(@"(?:Format: |Autodesk Revit )(20\d\d)");

        private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        /// <summary>
        /// A library without a header, or with a header of another format version, is old.
        /// </summary>
        public static bool CheckIfXmlIsOldVersion(XmlInformation xmlInformation)
        {
            return xmlInformation == null || xmlInformation.Version != CurrentXmlVersion;
        }

        /// <summary>
        /// The host's backup copies are named like "Door.0001.rfa" (projects "Model.0001.rvt").
        /// </summary>
        public static bool CheckIfFileIsBackupFile(string path)
        {
            return !string.IsNullOrEmpty(path) && BackupFile.IsMatch(path);
        }

        /// <summary>
        /// True for a file inside a folder named Archive.
        /// </summary>
        public static bool IsFromArchiveFolder(string path)
        {
            return !string.IsNullOrEmpty(path) && Path.GetDirectoryName(path).Split('\\', '/')
                .Any(s => s.Equals("Archive", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The user's data-load configuration (its library files); a new one when there is none.
        /// </summary>
        public static DataLoadConfigurationFields GetXMLConfiguration()
        {
            return Forms.FormBrowserOptions.Read(SBGlobalConstants.File_XMLDataLoadConfigurationFile);
        }

        /// <summary>
        /// A formula can be read when it is not blank, its brackets pair up and it does not end in an operator.
        /// </summary>
        public static bool ValidateFormula(string formula)
        {
            if (string.IsNullOrWhiteSpace(formula)) return false;
            int depth = 0;
            foreach (char c in formula)
            {
                if (c == '(') depth++;
                else if (c == ')' && --depth < 0) return false;
            }
            return depth == 0 && "+-*/^=<>,".IndexOf(formula.Trim().Last()) < 0;
        }

        /// <summary>
        /// The family files in the folder and its subfolders, without backups and archived files;
        /// an empty list for a missing folder.
        /// </summary>
        public static List<string> CollectRfaFiles(this string directory)
        {
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
            {
                return new List<string>();
            }
            return Directory.GetFiles(directory, "*.rfa", SearchOption.AllDirectories)
                .Where(f => !IsFromArchiveFolder(f) && !CheckIfFileIsBackupFile(f))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// The library file in the data-load configuration's folder; in the application data folder
        /// (the default library folder) when that folder is not set, missing or cannot be written.
        /// </summary>
        public static void GetXMLFilePathWithPermissionCheck(ref string xmlFilePath)
        {
            string folder = GetXMLConfiguration().Path;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder) || !ApplicationData.CheckWritePermissionsInApplicationDataFolder(folder))
            {
                folder = ApplicationData.GetFolderPath(Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70);
            }
            xmlFilePath = Path.Combine(folder, SBGlobalConstants.File_FamiliesXML);
        }

        /// <summary>
        /// Reads the family file's compound storage: the release year it was saved in (from
        /// BasicFileInfo) into dateCreated, and the preview PNG (from RevitPreview4.0) into pngPath.
        /// True when the PNG was written, else isFamilyCreated; logErrors logs a file that cannot
        /// be read.
        /// </summary>
        public static bool CreatePngFromOleStorage(string path, string pngPath, bool isFamilyCreated, ref string dateCreated, bool logErrors)
        {
            try
            {
                using (RootStorage root = RootStorage.OpenRead(path))
                {
                    CfbStream stream;
                    if (root.TryOpenStream("BasicFileInfo", out stream))
                    {
                        Match year = FileYear.Match(Encoding.Unicode.GetString(ReadAll(stream)));
                        if (year.Success)
                        {
                            dateCreated = year.Groups[1].Value;
                        }
                    }
                    if (root.TryOpenStream("RevitPreview4.0", out stream))
                    {
                        byte[] preview = ReadAll(stream);
                        for (int start = 0; start <= preview.Length - PngSignature.Length; start++)
                        {
                            if (PngSignature.SequenceEqual(new ArraySegment<byte>(preview, start, PngSignature.Length)))
                            {
                                File.WriteAllBytes(pngPath, preview.Skip(start).ToArray());
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (logErrors)
                {
                    LoggingUtilities.WriteToLogFileMessage(ex.Message, path);
                }
            }
            return isFamilyCreated;
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (stream)
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Writes the thumbnail creator's image of the family file to pngPath unless the PNG was
        /// already made (isFamilyCreated); logErrors logs a failure with the number of families read.
        /// </summary>
        public static void CreatePngWithThumbnailCreator(ThumbnailCreator.ThumbnailCreator thumbnailCreator, string path, string pngPath, bool isFamilyCreated, int count, bool logErrors)
        {
            if (isFamilyCreated)
            {
                return;
            }
            try
            {
                thumbnailCreator.CreateThumbnail(path, pngPath);
            }
            catch (Exception ex)
            {
                if (logErrors)
                {
                    LoggingUtilities.WriteToLogFile(ex.Message, path, count);
                }
            }
        }

        /// <summary>
        /// Exports the family's active view as "&lt;nameFile without .rfa&gt;.dwfx" into
        /// pngDwfxLocation, or into folder when that is empty, and sets the entry's DWFXPath and
        /// DWFXFiles. An open transaction is committed first (exports run outside transactions);
        /// a failure is logged with the number of families read.
        /// </summary>
        public static void ExportDWFXFileForFamily(oFamily family, Document doc, Transaction trans, string path, string nameFile, string folder, int count, string pngDwfxLocation)
        {
            try
            {
                if (trans != null && trans.GetStatus() == TransactionStatus.Started)
                {
                    trans.Commit();
                }
                if (!string.IsNullOrEmpty(pngDwfxLocation))
                {
                    folder = pngDwfxLocation;
                }
                ViewSet views = new ViewSet();
                views.Insert(doc.ActiveView);
                string dwfxName = Path.GetFileNameWithoutExtension(nameFile) + ".dwfx";
                if (doc.Export(folder, dwfxName, views, new DWFXExportOptions()))
                {
                    family.DWFXPath = Path.Combine(folder, dwfxName);
                    family.DWFXFiles = new List<string> { family.DWFXPath };
                }
            }
            catch (Exception ex)
            {
                LoggingUtilities.WriteToLogFile(ex.Message, path, count);
            }
        }
    }
}
