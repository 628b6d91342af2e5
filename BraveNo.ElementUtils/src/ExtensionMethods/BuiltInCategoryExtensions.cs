using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    public static class BuiltInCategoryExtensions
    {
        /// <summary>
        /// The category's integer id, as ElementId.IntegerValue gives it.
        /// </summary>
        public static int IntValue(this BuiltInCategory category)
        {
            return (int)category;
        }
    }
}
