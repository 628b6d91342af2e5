using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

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

        private static readonly Regex BackupFile = new Regex(@"\.\d{4}\.rfa$", RegexOptions.IgnoreCase);

        /// <summary>
        /// A library without a header, or with a header of another format version, is old.
        /// </summary>
        public static bool CheckIfXmlIsOldVersion(XmlInformation xmlInformation)
        {
            return xmlInformation == null || xmlInformation.Version != CurrentXmlVersion;
        }

        /// <summary>
        /// The host's backup copies are named like "Door.0001.rfa".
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
    }
}
