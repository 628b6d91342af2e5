using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BraveNo.ElementUtils
{
    /// <summary>
    /// The user's selection in the active view; callable as statics or as extensions.
    /// </summary>
    public static class SelectionUtils
    {
        /// <summary>
        /// The selected elements whose category id is among categories (all when null or empty).
        /// </summary>
        public static List<Element> GetElementsFromSelection(this UIDocument uiDoc, List<int> categories)
        {
            return uiDoc.Selection.GetElementIds()
                .Select(x => uiDoc.Document.GetElement(x))
                .Where(x => x != null && (categories == null || categories.Count == 0 || (x.Category != null && categories.Contains(x.Category.Id.IntegerValue))))
                .ToList();
        }

        public static void ClearSelection(this UIDocument uiDoc)
        {
            uiDoc.Selection.SetElementIds(new List<ElementId>());
        }
    }

    public static class ElementFilterUtils
    {
        /// <summary>
        /// One category filter per category id (to combine with a logical filter).
        /// </summary>
        public static IList<ElementFilter> GetCategoryFilter(List<int> categories)
        {
            return categories.Select(x => (ElementFilter)new ElementCategoryFilter((BuiltInCategory)x)).ToList();
        }
    }
}
