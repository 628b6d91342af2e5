using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    /// <summary>
    /// What a family load did.
    /// </summary>
    public class LoadFamilyResult
    {
        public bool Loaded { get; set; }

        /// <summary>
        /// The message of a failed load.
        /// </summary>
        public string Error { get; set; }
    }

    /// <summary>
    /// Loads families from .rfa files, in a transaction of their own when asked.
    /// </summary>
    public static class FamilyLoaderUtilities
    {
        /// <summary>
        /// Loads the family file; the family of that name when it is loaded already; null on
        /// failure (result tells why). With overwriteParameterValues a loaded family is replaced.
        /// </summary>
        public static Family LoadFamily(Document doc, string path, bool inOwnTransaction, ref LoadFamilyResult result, string transactionName, bool overwriteParameterValues)
        {
            return Load(doc, path, inOwnTransaction, ref result, transactionName, overwriteParameterValues ? new OverwriteOptions() : null);
        }

        /// <summary>
        /// Loads the family file over a loaded family of the same name (options, or overwriting
        /// its values when null).
        /// </summary>
        public static Family LoadFamilyOverwriteExisting(Document doc, string path, bool inOwnTransaction, ref LoadFamilyResult result, string transactionName, IFamilyLoadOptions options)
        {
            return Load(doc, path, inOwnTransaction, ref result, transactionName, options ?? new OverwriteOptions());
        }

        /// <summary>
        /// Loads the .rfa files of a folder whose names contain filter; without
        /// forceLoadNotJustMissing only the families the document lacks.
        /// </summary>
        public static List<Family> LoadAllRFAFromLibrary(Document doc, string libraryPath, bool inOwnTransaction, string filter, string transactionName,
            bool overwriteParameterValues, SearchOption searchOption, bool skipBackups, bool forceLoadNotJustMissing = false)
        {
            var families = new List<Family>();
            if (!Directory.Exists(libraryPath))
            {
                return families;
            }
            var loadedNames = new HashSet<string>(new FilteredElementCollector(doc).OfClass(typeof(Family)).Select(x => x.Name));
            foreach (var path in Directory.GetFiles(libraryPath, "*.rfa", searchOption))
            {
                var name = Path.GetFileNameWithoutExtension(path);
                if ((skipBackups && System.Text.RegularExpressions.Regex.IsMatch(name, @"\.\d{4}$"))
                    || (!string.IsNullOrEmpty(filter) && name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0)
                    || (!forceLoadNotJustMissing && loadedNames.Contains(name)))
                {
                    continue;
                }
                var result = new LoadFamilyResult();
                var family = LoadFamily(doc, path, inOwnTransaction, ref result, transactionName, overwriteParameterValues);
                if (family != null)
                {
                    families.Add(family);
                }
            }
            return families;
        }

        private static Family Load(Document doc, string path, bool inOwnTransaction, ref LoadFamilyResult result, string transactionName, IFamilyLoadOptions options)
        {
            result = result ?? new LoadFamilyResult();
            Transaction transaction = null;
            try
            {
                if (inOwnTransaction)
                {
                    transaction = new Transaction(doc, string.IsNullOrEmpty(transactionName) ? "Load family" : transactionName);
                    transaction.Start();
                }
                Family family;
                result.Loaded = options == null ? doc.LoadFamily(path, out family) : doc.LoadFamily(path, options, out family);
                transaction?.Commit();
                if (family == null)
                {
                    var name = Path.GetFileNameWithoutExtension(path);
                    family = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(x => x.Name == name);
                }
                return family;
            }
            catch (Exception e)
            {
                if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
                result.Loaded = false;
                result.Error = e.Message;
                return null;
            }
        }

        private class OverwriteOptions : IFamilyLoadOptions
        {
            public bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues)
            {
                overwriteParameterValues = true;
                return true;
            }

            public bool OnSharedFamilyFound(Family sharedFamily, bool familyInUse, out FamilySource source, out bool overwriteParameterValues)
            {
                source = FamilySource.Family;
                overwriteParameterValues = true;
                return true;
            }
        }
    }
}
