using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

using BraveNo.ElementExtentions;
using BraveNo.Revit.Extentions.Common.Models;

namespace BraveNo.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance
{
    /// <summary>
    /// A grid's settings kept in XML files of the settings folder: the chosen parameter columns
    /// ("sp_" file) and the grouping fields ("grouping_" file). No file name, or no file yet, gives
    /// the form's defaults.
    /// </summary>
    public class FormContentController
    {
        private readonly BidDataHolder _holder;
        private List<string> _groupFields;

        public FormContentController(BidDataHolder holder, string settingsFolder, string selectedParametersFile, string groupingFile)
        {
            _holder = holder;
            SettingsFolder = settingsFolder;
            SelectedParametersFile = selectedParametersFile;
            GroupingFile = groupingFile;
        }

        public string SettingsFolder { get; }
        public string SelectedParametersFile { get; }
        public string GroupingFile { get; }

        /// <summary>
        /// The saved grouping fields, else the default grouping's fields in order.
        /// </summary>
        public List<string> GetSelectedGroupFields()
        {
            return Read<List<string>>(GroupingFile)
                   ?? _groupFields
                   ?? _holder?.FormDefaultGrouping?.SelectMany(g => g.Value).ToList()
                   ?? new List<string>();
        }

        public List<ParameterInfo> GetSelectedParameters()
        {
            return Read<List<ParameterInfo>>(SelectedParametersFile)
                   ?? _holder?.FormDefaultParameters?.ToList()
                   ?? new List<ParameterInfo>();
        }

        public void SaveSelectedGroupFields(List<string> groupFields)
        {
            _groupFields = groupFields;
            Write(GroupingFile, groupFields);
        }

        /// <summary>
        /// Lets the user check the grouping fields, in order, among the table's columns and the given
        /// additional fields (only among these when onlyAdditionalFields); keeps the choice and tells
        /// whether it was confirmed.
        /// </summary>
        public bool InvokeGroupingSelection(string caption, List<Field> additionalFields, bool onlyAdditionalFields)
        {
            var fields = new List<Field>();
            if (!onlyAdditionalFields && _holder?.DT != null)
                foreach (System.Data.DataColumn column in _holder.DT.Columns)
                    if (column.ColumnName != GlobalConstants.ColumnName_ElementInfo && column.ColumnName != GlobalConstants.ColumnName_ParameterInfoList && !_holder.HiddenColumns.Contains(column.ColumnName))
                        fields.Add(new Field { Name = column.ColumnName, Caption = column.ColumnName });
            fields.AddRange((additionalFields ?? new List<Field>()).Where(f => fields.All(x => x.Name != f.Name)));
            List<string> selected = GetSelectedGroupFields();
            using (var form = new Form { Text = caption, StartPosition = FormStartPosition.CenterParent, Size = new System.Drawing.Size(300, 400) })
            {
                var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = nameof(Field.Caption) };
                foreach (Field field in fields)
                    list.Items.Add(field, selected.Contains(field.Name));
                var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                if (form.ShowDialog() != DialogResult.OK) return false;
                SaveSelectedGroupFields(list.CheckedItems.Cast<Field>().Select(f => f.Name).ToList());
                return true;
            }
        }

        public void SaveSelectedParameters(List<ParameterInfo> parameters) => Write(SelectedParametersFile, parameters);

        private string PathOf(string file) =>
            string.IsNullOrWhiteSpace(file) || string.IsNullOrWhiteSpace(SettingsFolder) ? null : Path.Combine(SettingsFolder, file);

        private T Read<T>(string file) where T : class
        {
            string path = PathOf(file);
            if (path == null || !File.Exists(path)) return null;
            try
            {
                using (var stream = File.OpenRead(path))
                    return new XmlSerializer(typeof(T)).Deserialize(stream) as T;
            }
            catch
            {
                return null;
            }
        }

        private void Write<T>(string file, T value)
        {
            string path = PathOf(file);
            if (path == null) return;
            Directory.CreateDirectory(SettingsFolder);
            using (var stream = File.Create(path))
                new XmlSerializer(typeof(T)).Serialize(stream, value);
        }
    }

    /// <summary>
    /// Sorting and filtering state of a grid, kept while its tree is rebuilt: the selected node,
    /// the filter and sort of the shown rows and the elements the grid is limited to.
    /// </summary>
    public class FilterAndSortControl
    {
        private readonly UserControls.UcBidData _bidData;
        private List<string> _nodePath;
        private string _rowFilter;
        private string _sort;
        private List<ElementInfoCS> _seenElements;

        public FilterAndSortControl(UserControls.UcBidData bidData)
        {
            _bidData = bidData;
        }

        /// <summary>
        /// Sorts the table by the grouping fields while the tree is built, so nodes come in value order.
        /// </summary>
        public bool SortTreeView { get; set; } = true;

        /// <summary>
        /// Keeps the selected node (as its path of texts) and the shown rows' filter and sort.
        /// </summary>
        public void CollectUiData()
        {
            _nodePath = new List<string>();
            for (var node = _bidData.treeView.SelectedNode; node != null; node = node.Parent)
                _nodePath.Insert(0, node.Text);
            _rowFilter = _bidData.ViewTable?.DefaultView.RowFilter;
            _sort = _bidData.ViewTable?.DefaultView.Sort;
        }

        /// <summary>
        /// Selects the kept node again (the nearest one still there) and applies the kept filter and sort.
        /// </summary>
        public void SetUiData()
        {
            if (_nodePath == null || _nodePath.Count == 0) return;
            System.Windows.Forms.TreeNode found = null;
            var nodes = _bidData.treeView.Nodes;
            foreach (string text in _nodePath)
            {
                var next = nodes.Cast<System.Windows.Forms.TreeNode>().FirstOrDefault(n => n.Text == text);
                if (next == null) break;
                found = next;
                nodes = next.Nodes;
            }
            if (found == null) return;
            _bidData.treeView.SelectedNode = found;
            _bidData.ShowNodeRows(found);
            if (_bidData.ViewTable == null) return;
            try
            {
                _bidData.ViewTable.DefaultView.RowFilter = _rowFilter ?? "";
                _bidData.ViewTable.DefaultView.Sort = _sort ?? "";
            }
            catch (System.Exception)
            {
                // A column of the filter or sort is gone: the rows stay unfiltered.
            }
        }

        public void TemporaryStoreVisibleElements()
        {
            _seenElements = _bidData.ViewOnlyElements?.ToList();
        }

        public void TemporaryRestoreSeenElements()
        {
            if (_seenElements != null)
                _bidData.ViewOnlyElements = _seenElements;
        }
    }
}
