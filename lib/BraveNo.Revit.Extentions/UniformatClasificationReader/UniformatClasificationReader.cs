using System.Collections.Generic;
using System.IO;
using System.Linq;

using BraveNo.Revit.Extentions.Utilities;

namespace BraveNo.Revit.Extentions.UniformatClasificationReader
{
    /// <summary>
    /// One Uniformat code: its key (e.g. "B2020"), description, level in the code tree and the
    /// category it is offered for (empty: any).
    /// </summary>
    public class UniformatEntry
    {
        public string Key { get; set; }
        public string Description { get; set; }
        public int Level { get; set; }
        public string Category { get; set; }

        public UniformatEntry Dublicate() => (UniformatEntry)MemberwiseClone();

        public override string ToString() => Key + "  " + Description;
    }

    /// <summary>
    /// Reads the Uniformat classification file (tab-separated: key, description, level, category), kept
    /// as UniformatClassifications.txt in the data folder beside the library.
    /// </summary>
    public static class UniformatClasificationReader
    {
        public static string FilePath => Path.Combine(LibraryUtilities.GetDataFolderPath(
            Path.GetDirectoryName(typeof(UniformatClasificationReader).Assembly.Location)), "UniformatClassifications.txt");

        /// <summary>
        /// The codes offered for the category (all when no category is given); none when there is no file.
        /// </summary>
        public static List<UniformatEntry> Read(string category)
        {
            if (!File.Exists(FilePath)) return new List<UniformatEntry>();
            return File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length >= 3 && int.TryParse(p[2], out _))
                .Select(p => new UniformatEntry { Key = p[0], Description = p[1], Level = int.Parse(p[2]), Category = p.Length > 3 ? p[3] : "" })
                .Where(e => string.IsNullOrEmpty(category) || string.IsNullOrEmpty(e.Category) || e.Category == category).ToList();
        }
    }
}
