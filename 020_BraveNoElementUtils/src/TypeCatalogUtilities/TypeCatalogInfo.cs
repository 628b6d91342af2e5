using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BraveNo.ElementUtils.TypeCatalogUtilities
{
    /// <summary>
    /// A family's type catalog (the .txt beside it): the header names the parameters
    /// ("Width##LENGTH##MILLIMETERS"), each further line a type and its values.
    /// </summary>
    public class TypeCatalogInfo
    {
        public List<string> ParameterNames { get; } = new List<string>();

        public List<string> TypeNames { get; } = new List<string>();

        /// <summary>
        /// Null for a missing or empty file.
        /// </summary>
        public static TypeCatalogInfo ExtractParameterNamesAndTypeNamesFromTypeCatalogFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            List<string> lines = File.ReadAllLines(path).Where(l => !string.IsNullOrWhiteSpace(l)).ToList();
            if (lines.Count == 0)
            {
                return null;
            }
            TypeCatalogInfo info = new TypeCatalogInfo();
            info.ParameterNames.AddRange(lines[0].Split(',').Skip(1).Select(h => h.Split(new[] { "##" }, System.StringSplitOptions.None)[0].Trim()));
            info.TypeNames.AddRange(lines.Skip(1).Select(l => l.Split(',')[0].Trim().Trim('"')));
            return info;
        }
    }
}
