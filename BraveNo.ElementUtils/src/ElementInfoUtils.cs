using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    public static class ElementInfoUtils
    {
        /// <summary>
        /// The family's types in name order.
        /// </summary>
        public static List<FamilySymbol> Symbols(Family family)
        {
            if (family == null)
            {
                return new List<FamilySymbol>();
            }
            return family.GetFamilySymbolIds().Select(x => family.Document.GetElement(x)).OfType<FamilySymbol>().OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// The element's type, or null; read from document when given (else the element's own).
        /// </summary>
        public static Element GetObjectTypeAsElement(this Element element, Document document = null)
        {
            return document == null || element == null ? CollectorUtils.GetObjectType(element) : document.GetElement(element.GetTypeId());
        }

        /// <summary>
        /// The family name of an element or type: a family type's family, else the type's name.
        /// </summary>
        public static string GetFamilyName(Element element)
        {
            var type = element as ElementType ?? GetObjectTypeAsElement(element) as ElementType;
            return type?.FamilyName;
        }

        /// <summary>
        /// "Family : Type" of an element; with originalType both come from the element's type
        /// element, otherwise the type part is the element's own name.
        /// </summary>
        public static string GetFamilyAndTypeName(this Element element, bool originalType = false)
        {
            if (element == null)
            {
                return string.Empty;
            }
            var type = element as ElementType ?? GetObjectTypeAsElement(element) as ElementType;
            var typeName = originalType && type != null ? type.Name : element.Name;
            return (type?.FamilyName ?? string.Empty) + " : " + typeName;
        }

        /// <summary>
        /// Changes the element's type; gives the new type id, or InvalidElementId with
        /// internalError set when the change failed.
        /// </summary>
        public static ElementId ChangeTypeId(ref Element element, ElementId typeId, ref bool internalError)
        {
            try
            {
                element.ChangeTypeId(typeId);
                internalError = false;
                return element.GetTypeId();
            }
            catch (System.Exception)
            {
                internalError = true;
                return ElementId.InvalidElementId;
            }
        }
    }
}
