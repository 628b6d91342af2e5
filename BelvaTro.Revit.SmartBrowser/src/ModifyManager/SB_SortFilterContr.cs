using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using BraveNo.Utilities.AppDomainUtils;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    /// <summary>
    /// Keeps a job grid's sort (column and direction) and row filter in a file per setup, in the
    /// job's sort-filter folder (AppSubFolder) of the application data folder.
    /// </summary>
    public class SB_SortFilterContr
    {
        private string _rowFilter = string.Empty;

        public string AppSubFolder = SBGlobalConstants.Folder_CurrentSortFilter;
        /// <summary>Set while the row filter comes from the selected cells.</summary>
        public bool FromSelection;

        /// <summary>The sort and filter a file keeps.</summary>
        public class SortFilterState
        {
            public string SortColumn { get; set; }
            public SortOrder SortOrder { get; set; }
            public string RowFilter { get; set; }
        }

        /// <summary>Takes the grid's filter text as it is typed.</summary>
        public void SetRowFilter(object sender, List<object> values)
        {
            _rowFilter = values != null && values.Count > 0 ? values[0]?.ToString() ?? string.Empty : string.Empty;
        }

        /// <summary>The file of the setup: folder empty means the job's sort-filter folder.</summary>
        private string PathOf(string folder, string fileName)
        {
            return ApplicationData.GetFileName(Path.Combine(string.IsNullOrEmpty(folder) ? AppSubFolder : folder, fileName), ApplicationData.FileExistsAction.None);
        }

        public void Serialize(string folder, string fileName, SB_BidBrowser2 browser)
        {
            Serialize(PathOf(folder, fileName), browser);
        }

        public void Serialize(string fullPath, SB_BidBrowser2 browser)
        {
            var state = new SortFilterState
            {
                SortColumn = browser.dataGridView.SortedColumn?.Name,
                SortOrder = browser.dataGridView.SortOrder,
                RowFilter = _rowFilter,
            };
            ApplicationData.SerializeXmlWithPath(state, fullPath);
        }

        public void SetSortAndFilter(ref SB_BidBrowser2 browser, string folder, string fileName)
        {
            SetSortAndFilter(ref browser, PathOf(folder, fileName));
        }

        /// <summary>
        /// Filters and sorts the grid as the file says; a missing file changes nothing.
        /// </summary>
        public void SetSortAndFilter(ref SB_BidBrowser2 browser, string fullPath)
        {
            if (!(ApplicationData.DeserializeXmlFromPath(typeof(SortFilterState), fullPath) is SortFilterState state)) return;
            browser.textBoxFilter.Text = state.RowFilter ?? string.Empty;
            if (!string.IsNullOrEmpty(state.SortColumn) && state.SortOrder != SortOrder.None && browser.dataGridView.Columns.Contains(state.SortColumn))
                browser.dataGridView.Sort(browser.dataGridView.Columns[state.SortColumn],
                    state.SortOrder == SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
        }

        public void Delete(string folder, string configurationName)
        {
            string path = PathOf(folder, configurationName + ".xml");
            if (File.Exists(path)) File.Delete(path);
        }

        public void Rename(string folder, string oldName, string newName)
        {
            string oldPath = PathOf(folder, oldName + ".xml");
            if (File.Exists(oldPath)) File.Move(oldPath, PathOf(folder, newName + ".xml"));
        }
    }
}
