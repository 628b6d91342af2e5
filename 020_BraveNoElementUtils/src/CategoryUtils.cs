using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    /// <summary>
    /// Names of categories.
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
    }
}
