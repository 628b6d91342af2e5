using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils.ExtensionMethods
{
    public static class ElementTypeExtensions
    {
        /// <summary>
        /// The element's type; null when it has none.
        /// </summary>
        public static Element GetTypeElement(this Element element)
        {
            return element.Document.GetElement(element.GetTypeId());
        }
    }
}
