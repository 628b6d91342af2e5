using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Autodesk.Revit.DB;

using BraveNo.ElementExtentions;
using BraveNo.Revit.Extentions.BIDGUI.BidDataTableBuilder;
using BraveNo.Revit.Extentions.Migrate2013.Schedules;

namespace BraveNo.Revit.Extentions.BIDGUI
{
    /// <summary>
    /// The data behind a grid: the elements, the parameters shown and the table built from them.
    /// </summary>
    public class BidDataHolder
    {
        public DataTable DT { get; set; }
        public DocumentContainer DocumentHolder { get; set; }
        public List<ElementInfoCS> AllElements { get; set; } = new List<ElementInfoCS>();

        /// <summary>
        /// When set, only these elements make rows.
        /// </summary>
        public List<ElementInfoCS> SelectedElements { get; set; }

        /// <summary>
        /// Categories (ids) whose elements make rows; null or empty takes every category.
        /// </summary>
        public HashSet<int> PredefinedCategories { get; set; }

        public List<ParameterInfo> SelectedParameters { get; set; } = new List<ParameterInfo>();
        public List<ParameterInfo> AllParameters { get; set; } = new List<ParameterInfo>();
        public List<ParameterInfo> FormDefaultParameters { get; set; } = new List<ParameterInfo>();
        public Dictionary<string, List<string>> FormDefaultGrouping { get; set; } = new Dictionary<string, List<string>>();
        public List<ParameterInfo> BidDataPredefinedParameters { get; set; }
        public bool AddBidGoupingParameters { get; set; }

        /// <summary>
        /// When set, the grid colours cells of parameters its schedule fields lack.
        /// </summary>
        public ScheduleColorController ScheduleColorController { get; set; }

        public List<string> HiddenColumns { get; set; } = new List<string>();
        public List<string> AdditionalVisibleColumns { get; set; } = new List<string>();
        public List<string> ReadOnlyColumnsColumns { get; set; } = new List<string>();

        /// <summary>
        /// Adds the caller's own columns and values to the built table.
        /// </summary>
        public Action<DataTable, Document> AddAdditionalDataForTable { get; set; }

        /// <summary>
        /// Drops parameters the caller does not offer from those collected from the elements.
        /// </summary>
        public Action<List<ParameterInfo>> CollectedParametersFiltering { get; set; }

        public Func<ElementSet, ElementSet> FilterElementsForDelete { get; set; }

        /// <summary>
        /// Builds DT: the hidden element-info and parameter-list columns, the grouping columns, the selected parameters
        /// and one row per element of the allowed categories; then the caller's additional data.
        /// Balloon (bid item) definitions come from no worksheet here, so the first flag changes
        /// nothing; the second keeps the rows of a table already built and adds only new elements.
        /// </summary>
        public void BuildTable(bool useBallonDefinitionFromWorksheet = false, bool keepExistingRows = false)
        {
            var elements = (SelectedElements ?? AllElements ?? new List<ElementInfoCS>())
                .Where(e => e != null && (PredefinedCategories == null || PredefinedCategories.Count == 0 ||
                                          (e.Element?.Category != null && PredefinedCategories.Contains(e.Element.Category.Id.IntegerValue))))
                .ToList();

            AllParameters = elements.SelectMany(e => e.ParameterInfoList ?? new List<ParameterInfo>())
                .GroupBy(p => p.Name).Select(g => g.First()).ToList();
            CollectedParametersFiltering?.Invoke(AllParameters);
            if (SelectedParameters == null || SelectedParameters.Count == 0)
                SelectedParameters = FormDefaultParameters?.ToList() ?? new List<ParameterInfo>();

            if (!keepExistingRows || DT == null)
            {
                DT = new DataTable("BidData");
                DT.Columns.Add(GlobalConstants.ColumnName_ElementInfo, typeof(object));
                DT.Columns.Add(GlobalConstants.ColumnName_ParameterInfoList, typeof(object));
                TableBuilder.CreateTableColumns(BidDataBidGroupingConstants.GetBidGroupingParameterInfos(AddBidGoupingParameters), DT);
            }
            TableBuilder.CreateTableColumns(SelectedParameters, DT);

            var present = new HashSet<ElementInfoCS>(DT.Rows.Cast<DataRow>().Select(r => r[GlobalConstants.ColumnName_ElementInfo] as ElementInfoCS));
            foreach (var ei in elements.Where(e => !present.Contains(e)))
            {
                DataRow row = DT.NewRow();
                row[GlobalConstants.ColumnName_ElementInfo] = ei;
                row[GlobalConstants.ColumnName_ParameterInfoList] = ei.ParameterInfoList;
                TableBuilder.AddBidGroupingValuesToRow(ei, ref row);
                TableBuilder.AddMissingValues(SelectedParameters, row);
                DT.Rows.Add(row);
            }

            AddAdditionalDataForTable?.Invoke(DT, DocumentHolder?.CurrentProjectDocument);
            DT.AcceptChanges();
        }

        /// <summary>
        /// Adds columns of newly selected parameters and fills every empty cell from its element.
        /// </summary>
        public void AddMissingValues()
        {
            if (DT == null) return;
            TableBuilder.CreateTableColumns(SelectedParameters, DT);
            foreach (DataRow row in DT.Rows)
                TableBuilder.AddMissingValues(SelectedParameters, row);
        }
    }
}
