using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BraveNo.Utilities
{
    /// <summary>
    /// Rows of a DataTable by a column's value.
    /// </summary>
    public static class DtUtilities
    {
        /// <summary>
        /// The rows (not deleted) whose value in the column equals the value (compared as text).
        /// </summary>
        public static List<DataRow> FindRowsByColumnsAndValue(this DataTable dt, string columnName, object value)
        {
            if (dt == null || !dt.Columns.Contains(columnName)) return new List<DataRow>();
            return dt.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached
                                                      && Equals(r[columnName]?.ToString(), value?.ToString())).ToList();
        }
    }
}
