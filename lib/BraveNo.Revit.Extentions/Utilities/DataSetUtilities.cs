using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.Extentions.Utilities
{
    /// <summary>
    /// Sort strings of DataViews.
    /// </summary>
    public static class DataSetUtilities
    {
        /// <summary>
        /// "[a] ASC, [b] ASC" for the fields in order.
        /// </summary>
        public static string GetSortString4DataView(List<string> fields)
        {
            return string.Join(", ", (fields ?? new List<string>()).Select(f => "[" + f.Replace("]", "\\]") + "] ASC"));
        }
    }
}
