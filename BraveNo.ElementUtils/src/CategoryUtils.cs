using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    /// <summary>
    /// Names of categories and the categories of elements.
    /// </summary>
    public static class CategoryUtils
    {
        /// <summary>
        /// The category's name in the document's language; defaultName without a document or
        /// where the document lacks the category.
        /// </summary>
        public static string GetCategoryName(Document doc, BuiltInCategory category, string defaultName)
        {
            if (doc == null)
            {
                return defaultName;
            }
            try
            {
                return Category.GetCategory(doc, category)?.Name ?? defaultName;
            }
            catch
            {
                return defaultName;
            }
        }

        /// <summary>
        /// The distinct categories of the elements, in order of first use.
        /// </summary>
        public static List<Category> ExtractAvailableCategoriesFromElements(IEnumerable<Element> elements)
        {
            return elements.Where(x => x?.Category != null).Select(x => x.Category)
                .GroupBy(x => x.Id.IntegerValue).Select(x => x.First()).ToList();
        }
    }
}
