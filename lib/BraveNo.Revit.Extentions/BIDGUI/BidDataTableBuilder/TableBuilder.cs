using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Autodesk.Revit.DB;

using BraveNo.ElementExtentions;

namespace BraveNo.Revit.Extentions.BIDGUI.BidDataTableBuilder
{
    /// <summary>
    /// The grouping ("bid") columns every grid row gets from its element: names, identity and, for
    /// MEP elements, system and space.
    /// </summary>
    public static class BidDataBidGroupingConstants
    {
        public static List<ParameterInfo> GetBidGroupingCommonParameterInfos()
        {
            return new[] { "Document", "Id", "Category", "Family", "Type", "Level", "Mark", "Type Mark", "Phase" }
                .Select(n => new ParameterInfo(n, StorageType.String) { IsReadOnly = true }).ToList();
        }

        public static List<ParameterInfo> GetBidGroupingMechanicalParameterInfos()
        {
            return new[] { "System Name", "System Type", "Space Name", "Space Number", "Zone Name" }
                .Select(n => new ParameterInfo(n, StorageType.String) { IsReadOnly = true }).ToList();
        }

        /// <summary>
        /// The common columns, and the mechanical ones when addMechanical.
        /// </summary>
        public static List<ParameterInfo> GetBidGroupingParameterInfos(bool addMechanical)
        {
            var result = GetBidGroupingCommonParameterInfos();
            if (addMechanical)
                result.AddRange(GetBidGroupingMechanicalParameterInfos());
            return result;
        }
    }

    /// <summary>
    /// Builds and fills the data table behind a grid: one row per element, the element's info in the
    /// hidden column, grouping values and the chosen parameters as text.
    /// </summary>
    public static class TableBuilder
    {
        public static void CreateTableColumns(List<ParameterInfo> parameters, DataTable dt)
        {
            if (parameters == null || dt == null) return;
            foreach (var p in parameters)
            {
                if (!string.IsNullOrEmpty(p.Name) && !dt.Columns.Contains(p.Name))
                    dt.Columns.Add(p.Name, typeof(string));
            }
        }

        /// <summary>
        /// Writes the value when the table has the column; null is written as DBNull.
        /// </summary>
        public static void AddValue(DataRow row, string columnName, object value)
        {
            if (row != null && row.Table.Columns.Contains(columnName))
                row[columnName] = value ?? DBNull.Value;
        }

        public static void AddBidGroupingValuesToRow(ElementInfoCS ei, ref DataRow row)
        {
            if (ei == null || row == null) return;
            var values = new Dictionary<string, string>
            {
                { "Document", ei.Document }, { "Id", ei.Id.ToString() }, { "Category", ei.Category },
                { "Family", ei.Family }, { "Type", ei.Type }, { "Level", ei.Level }, { "Mark", ei.Mark },
                { "Type Mark", ei.TypeMark }, { "Phase", ei.Phase }, { "System Name", ei.SystemName },
                { "System Type", ei.SystemType }, { "Space Number", ei.SpaceNumber }, { "Zone Name", ei.ZoneName }
            };
            foreach (var v in values)
                AddValue(row, v.Key, v.Value);
        }

        /// <summary>
        /// Fills each empty cell of the given parameters with the value read from the row's element.
        /// </summary>
        public static void AddMissingValues(List<ParameterInfo> parameters, DataRow row)
        {
            var ei = Utils.BidDataUtils.GetElementInfoFromDataGridRow(row);
            if (parameters == null || ei == null) return;
            foreach (var p in parameters)
            {
                if (row.Table.Columns.Contains(p.Name) && (row[p.Name] == DBNull.Value || row[p.Name] == null))
                    AddValue(row, p.Name, ei.GetParameterFromList(p.Name, StorageType.None)?.Value);
            }
        }

        /// <summary>
        /// Puts the updated element info on the row and writes the given parameters' values again.
        /// </summary>
        public static void RefillReadParametersForDataRow(DataRow row, ElementInfoCS ei, List<ParameterInfo> parameters)
        {
            if (row == null || ei == null) return;
            row[GlobalConstants.ColumnName_ElementInfo] = ei;
            foreach (var p in parameters ?? new List<ParameterInfo>())
                AddValue(row, p.Name, ei.GetParameterFromList(p.Name, StorageType.None)?.Value);
        }
    }
}
