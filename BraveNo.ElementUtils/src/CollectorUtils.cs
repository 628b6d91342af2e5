using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    /// <summary>
    /// Element look-ups; each gives null (or an empty list) instead of throwing.
    /// </summary>
    public static class CollectorUtils
    {
        public static Element GetElement(Document doc, ElementId id)
        {
            if (doc == null || id == null || id == ElementId.InvalidElementId)
            {
                return null;
            }
            return doc.GetElement(id);
        }

        public static Element GetElement(Document doc, int id)
        {
            return GetElement(doc, new ElementId(id));
        }

        /// <summary>
        /// The element of the given UniqueId.
        /// </summary>
        public static Element GetElement(Document doc, string uniqueId)
        {
            if (doc == null || string.IsNullOrWhiteSpace(uniqueId))
            {
                return null;
            }
            try
            {
                return doc.GetElement(uniqueId);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The type of an element, or null when it has none.
        /// </summary>
        public static Element GetObjectType(Element element)
        {
            return element == null ? null : GetElement(element.Document, element.GetTypeId());
        }

        public static List<Element> GetFamilySymbolsOfCategory(Document doc, BuiltInCategory category)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).OfCategory(category).ToList();
        }

        /// <summary>
        /// The symbol of that type and family name among symbols; names compared case-insensitively
        /// when ignoreCase.
        /// </summary>
        public static FamilySymbol GetFamilySymbolByNameAndFamilyName(string symbolName, string familyName, IEnumerable<Element> symbols, bool ignoreCase)
        {
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return symbols?.OfType<FamilySymbol>().FirstOrDefault(x => string.Equals(x.Name, symbolName, comparison) && string.Equals(x.FamilyName, familyName, comparison));
        }

        public static FamilySymbol GetFamilySymbolBySymbolNameAndFamilyName(Document doc, string symbolName, string familyName)
        {
            var symbols = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().ToList();
            return GetFamilySymbolByNameAndFamilyName(symbolName, familyName, symbols, false);
        }

        public static Family GetFamilyByName(Document doc, string name)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// The element types that pass filter.
        /// </summary>
        public static List<Element> GetElementTypes(Document doc, ElementFilter filter)
        {
            return new FilteredElementCollector(doc).WhereElementIsElementType().WherePasses(filter).ToElements().ToList();
        }

        /// <summary>
        /// The placed elements of a class (Wall, FamilyInstance …).
        /// </summary>
        public static List<Element> GetElementsOfCategoryClass(this Document doc, Type type)
        {
            return new FilteredElementCollector(doc).OfClass(type).WhereElementIsNotElementType().ToElements().ToList();
        }

        /// <summary>
        /// The document's placed elements (no types).
        /// </summary>
        public static List<Element> GetAllElements(this Document doc)
        {
            return new FilteredElementCollector(doc).WhereElementIsNotElementType().ToElements().ToList();
        }

        public static List<Material> GetMaterials(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(Material)).Cast<Material>().ToList();
        }

        /// <summary>
        /// The materials an element uses.
        /// </summary>
        public static List<Material> GetMaterials(Element element)
        {
            return element.GetMaterialIds(false).Select(x => element.Document.GetElement(x)).OfType<Material>().ToList();
        }
    }
}
