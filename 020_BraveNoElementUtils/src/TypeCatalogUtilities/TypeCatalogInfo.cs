using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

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

        private Document _doc;
        private List<FamilyParameter> _parameters;
        private readonly List<List<string>> _rows = new List<List<string>>();

        /// <summary>
        /// The catalog of a family document: its type parameters and types.
        /// </summary>
        public static TypeCatalogInfo GenerateTypeCatalog(Document familyDocument)
        {
            FamilyManager manager = familyDocument?.FamilyManager;
            if (manager == null)
            {
                return null;
            }
            TypeCatalogInfo info = new TypeCatalogInfo { _doc = familyDocument };
            info._parameters = manager.GetParameters().Where(p => !p.IsInstance).ToList();
            info.ParameterNames.AddRange(info._parameters.Select(p => p.Definition.Name));
            info.TypeNames.AddRange(manager.Types.Cast<FamilyType>().Select(t => t.Name));
            return info;
        }

        /// <summary>
        /// Takes every type's values into the catalog and leaves the family with its first type
        /// only; false when the family has no types.
        /// </summary>
        public bool AddTypeCatalogTypeAndRemoveAllOtherTypes()
        {
            FamilyManager manager = _doc.FamilyManager;
            List<FamilyType> types = manager.Types.Cast<FamilyType>().ToList();
            _rows.Clear();
            _rows.AddRange(types.Select(t => new[] { t.Name }.Concat(_parameters.Select(p => t.AsValueString(p) ?? t.AsString(p) ?? "")).ToList()));
            foreach (FamilyType type in types.Skip(1))
            {
                manager.CurrentType = type;
                manager.DeleteCurrentType();
            }
            return _rows.Count > 0;
        }

        /// <summary>
        /// Writes the catalog beside the family file; false when the document has no file.
        /// </summary>
        public bool Export()
        {
            if (string.IsNullOrEmpty(_doc?.PathName))
            {
                return false;
            }
            IEnumerable<string> lines = new[] { "," + string.Join(",", ParameterNames.Select(n => n + "##OTHER##")) }
                .Concat(_rows.Select(r => string.Join(",", r)));
            File.WriteAllLines(Path.ChangeExtension(_doc.PathName, ".txt"), lines);
            return true;
        }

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
