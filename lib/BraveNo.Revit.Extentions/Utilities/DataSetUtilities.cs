using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BraveNo.Revit.Extentions.Utilities
{
    /// <summary>
    /// Sort strings of DataViews; values of rows.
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

        /// <summary>
        /// The row's value in the column read as a bool; false when the column is missing or the value is not one.
        /// </summary>
        public static bool GetValueBool(DataRow row, string columnName)
        {
            return row.Table.Columns.Contains(columnName) && bool.TryParse(row[columnName]?.ToString(), out bool value) && value;
        }
    }
}
