using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using BraveNo.ElementExtentions;
using BraveNo.Utilities;

namespace BraveNo.Revit.Extentions.BIDGUI.Utils
{
    /// <summary>
    /// Reads the element infos behind grid rows and writes edited values back to the tables.
    /// </summary>
    public static class BidDataUtils
    {
        /// <summary>
        /// The element info of the row's hidden element column.
        /// </summary>
        public static ElementInfoCS GetElementInfo(this DataRow row)
        {
            return GetElementInfoFromDataGridRow(row);
        }

        /// <summary>
        /// The row's element info (from columnName, by default the hidden element column); with
        /// reRead the element's names and parameters are read again.
        /// </summary>
        public static ElementInfoCS GetElementInfoFromDataGridRow(this DataRow row, string columnName = null, bool reRead = false)
        {
            columnName = columnName ?? GlobalConstants.ColumnName_ElementInfo;
            if (row == null || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached && row.Table == null
                || !row.Table.Columns.Contains(columnName))
                return null;
            var ei = row[columnName] as ElementInfoCS;
            if (ei != null && reRead && ei.Element != null && ei.Element.IsValidObject)
                ei.Init(ei.Element, ei.LinkInstance, true);
            return ei;
        }

        public static ElementInfoCS GetElementInfoFromDataGridRow(this DataGridViewRow row, string columnName = null, bool reRead = false)
        {
            return GetElementInfoFromDataGridRow((row?.DataBoundItem as DataRowView)?.Row, columnName, reRead);
        }

        public static List<ElementInfoCS> GetGridViewRowsElementInfos(this List<DataGridViewRow> rows)
        {
            return (rows ?? new List<DataGridViewRow>()).Select(r => GetElementInfoFromDataGridRow(r)).Where(ei => ei != null).ToList();
        }

        /// <summary>
        /// The elements of the selected rows, each with its parameters read again into a list of its
        /// own (the rows' element infos keep theirs).
        /// </summary>
        public static List<ElementAndParameterInfoList> GetSelectedElementsAndReadParameters(DataGridView dgv)
        {
            return dgv.GetSelectedRows().Select(r => GetElementInfoFromDataGridRow(r)).Where(ei => ei?.Element != null && ei.Element.IsValidObject)
                .Distinct().Select(ei => new ElementAndParameterInfoList(ei)).ToList();
        }

        public static List<Element> GetSelectedElements(DataGridView dgv)
        {
            return GetGridViewRowsElementInfos(dgv.GetSelectedRows()).Select(ei => ei.Element).Where(e => e != null).Distinct().ToList();
        }

        /// <summary>
        /// Writes the value into the row shown in the grid and into the main table's row it was
        /// copied from (newOldRows maps shown rows to main rows).
        /// </summary>
        public static void UpdateValueInDataTableAndTreeRowsCollection(DataTable dt, DataGridViewRow dgvRow, string columnName, object value,
            ref Dictionary<DataRow, DataRow> newOldRows)
        {
            DataRow shown = (dgvRow?.DataBoundItem as DataRowView)?.Row;
            if (shown == null) return;
            if (shown.Table.Columns.Contains(columnName))
                shown[columnName] = value ?? System.DBNull.Value;
            if (newOldRows != null && newOldRows.TryGetValue(shown, out DataRow main) && dt != null && main.Table == dt && dt.Columns.Contains(columnName))
                main[columnName] = value ?? System.DBNull.Value;
        }

        /// <summary>
        /// The column that holds each table row's own guid.
        /// </summary>
        public const string RowGuidColumnName = "COPseudoUID";

        /// <summary>
        /// Writes the value into the main table's rows whose row guid is rowGuid.
        /// </summary>
        public static void UpdateValueInMainTableByRowGuid(DataTable dt, string columnName, object value, string rowGuid)
        {
            if (dt == null || !dt.Columns.Contains(columnName) || !dt.Columns.Contains(RowGuidColumnName)) return;
            foreach (DataRow row in dt.Rows)
            {
                if (row[RowGuidColumnName]?.ToString() == rowGuid)
                    row[columnName] = value ?? System.DBNull.Value;
            }
        }

        /// <summary>
        /// The row's value in the column as T; default when the column or value is missing.
        /// </summary>
        public static T GetRowValue<T>(this DataRow row, string columnName)
        {
            if (row == null || !row.Table.Columns.Contains(columnName)) return default(T);
            return ConvertValue<T>(row[columnName]);
        }

        public static T GetRowValue<T>(this DataGridViewRow row, string columnName)
        {
            if (row?.DataGridView == null || !row.DataGridView.Columns.Contains(columnName)) return default(T);
            return ConvertValue<T>(row.Cells[columnName].Value);
        }

        private static T ConvertValue<T>(object value)
        {
            if (value == null || value is System.DBNull) return default(T);
            if (value is T t) return t;
            if (typeof(T) == typeof(string)) return (T)(object)value.ToString();
            return (T)System.Convert.ChangeType(value, typeof(T));
        }
    }

    /// <summary>
    /// A grid row's element with its parameters freshly read.
    /// </summary>
    public class ElementAndParameterInfoList : ElementInfoCS
    {
        public ElementAndParameterInfoList(ElementInfoCS elementInfo) : base(elementInfo.Element, false)
        {
            HostElement = elementInfo.HostElement;
            AdditionalData = elementInfo.AdditionalData;
            Init(elementInfo.Element, elementInfo.LinkInstance, true);
        }
    }
}
