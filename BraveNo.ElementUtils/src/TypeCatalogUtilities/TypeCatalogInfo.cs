using System.Collections.Generic;
using System.Globalization;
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
            _rows.AddRange(types.Select(t => new[] { t.Name }.Concat(_parameters.Select(p => Value(t, p))).Select(Quoted).ToList()));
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
            IEnumerable<string> lines = new[] { "," + string.Join(",", _parameters.Select(p => p.Definition.Name + "##" + Unit(p).Header)) }
                .Concat(_rows.Select(r => string.Join(",", r)));
            File.WriteAllLines(Path.ChangeExtension(_doc.PathName, ".txt"), lines);
            return true;
        }

        /// <summary>
        /// The catalog's type and unit of a parameter ("LENGTH##FEET"; "OTHER##" for a value
        /// without a unit) and the unit its numbers are written in.
        /// </summary>
        private static (string Header, DisplayUnitType Unit) Unit(FamilyParameter parameter)
        {
            switch (parameter.Definition.ParameterType)
            {
                case ParameterType.Length: return ("LENGTH##FEET", DisplayUnitType.DUT_DECIMAL_FEET);
                case ParameterType.Area: return ("AREA##SQUARE_FEET", DisplayUnitType.DUT_SQUARE_FEET);
                case ParameterType.Volume: return ("VOLUME##CUBIC_FEET", DisplayUnitType.DUT_CUBIC_FEET);
                case ParameterType.Angle: return ("ANGLE##DEGREES", DisplayUnitType.DUT_DECIMAL_DEGREES);
                default: return ("OTHER##", DisplayUnitType.DUT_GENERAL);
            }
        }

        /// <summary>
        /// A number in its catalog unit, unrounded; any other value as the host shows it (a
        /// material by its name).
        /// </summary>
        private static string Value(FamilyType type, FamilyParameter parameter)
        {
            double? number = type.AsDouble(parameter);
            return number.HasValue
                ? UnitUtils.ConvertFromInternalUnits(number.Value, Unit(parameter).Unit).ToString("R", CultureInfo.InvariantCulture)
                : type.AsValueString(parameter) ?? type.AsString(parameter) ?? "";
        }

        /// <summary>
        /// A value holding the delimiter (or a quote) is quoted, its quotes doubled.
        /// </summary>
        private static string Quoted(string value) =>
            value.IndexOfAny(new[] { ',', '"' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";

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
