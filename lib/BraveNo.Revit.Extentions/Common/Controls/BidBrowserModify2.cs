using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Utilities;

namespace BraveNo.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Grid base of the browsers: a tree of the rows grouped by the group fields on the left, the rows of the
    /// selected node in the grid on the right, with the grid's context menu and the button bar.
    /// </summary>
    public class BidBrowserModify2 : UserControl
    {
        public TreeView treeView;
        public DataGridView dataGridView;
        public ContextMenuStrip cmGrid;
        public ToolStripMenuItem menuItemChangeValue;
        public ToolStripMenuItem menuItemDeleteRows;
        public Button GenericButton;
        public Button buttonDrawTable;
        public Button buttonExport2Excel;
        public Button buttonConfigureGrouping;
        public TextBox textBoxFilter;

        public UIApplication _uiApp;
        public Document _document;
        public DataTable _dataTable;
        public BidBrowserControler _controler;
        public List<string> _visibleColumns;
        protected List<string> _groupFields = new List<string>();
        public Dictionary<TreeNode, List<DataRow>> _treeRows = new Dictionary<TreeNode, List<DataRow>>();
        /// <summary>The grouping file and fields the controller gives (read in Init and by the grouping button).</summary>
        protected GroupingFilter _filter;
        protected ElementFilterSelected _filterSelected;

        public delegate void ListOfObjectsEventHandler(object sender, List<object> values);
        /// <summary>Raised with the filter text when the rows are filtered by it.</summary>
        public event ListOfObjectsEventHandler SetRowFilterEvent;

        public EventHandler BeforeConfigure;
        public EventHandler AfterConfigure;
        /// <summary>Raised after a grouping change with the whole table as sender.</summary>
        public EventHandler AfterConfigureQuantity;
        public event EventHandler DataSourceChanged;

        private string _selectedNodePath;

        public BidBrowserModify2()
        {
            treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            dataGridView = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
            menuItemChangeValue = new ToolStripMenuItem(Ac.Mui.Localization.GetString("menuItemChangeValue"));
            menuItemDeleteRows = new ToolStripMenuItem(Ac.Mui.Localization.GetString("menuItemDeleteRows"));
            cmGrid = new ContextMenuStrip();
            cmGrid.Items.AddRange(new ToolStripItem[] { menuItemChangeValue, new ToolStripSeparator(), menuItemDeleteRows });
            dataGridView.ContextMenuStrip = cmGrid;
            GenericButton = new Button { AutoSize = true };
            buttonDrawTable = new Button { AutoSize = true, Text = Ac.Mui.Localization.GetString("buttonDrawTable") };
            buttonExport2Excel = new Button { AutoSize = true, Text = Ac.Mui.Localization.GetString("buttonExport2Excel") };
            buttonConfigureGrouping = new Button { AutoSize = true, Text = Ac.Mui.Localization.GetString("buttonConfigureGrouping") };
            textBoxFilter = new TextBox { Width = 150 };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.AddRange(new System.Windows.Forms.Control[] { buttonConfigureGrouping, GenericButton, buttonDrawTable, buttonExport2Excel, textBoxFilter });
            var split = new SplitContainer { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(treeView);
            split.Panel2.Controls.Add(dataGridView);
            Controls.Add(split);
            Controls.Add(bar);

            buttonConfigureGrouping.Click += (s, e) => buttonConfigureGrouping_Click(s, e);
            buttonDrawTable.Click += (s, e) => buttonDrawTable_Click(s, e);
            buttonExport2Excel.Click += (s, e) => buttonExport2Excel_Click(s, e);
            treeView.AfterSelect += (s, e) => ShowNodeRows(e.Node);
            textBoxFilter.TextChanged += (s, e) =>
            {
                ShowNodeRows(treeView.SelectedNode);
                SetRowFilterEvent?.Invoke(this, new List<object> { textBoxFilter.Text });
            };
        }

        public TreeView TreeView => treeView;
        public UIApplication UiApp => _uiApp;
        public List<string> GroupFields => _groupFields;
        public bool ConfigureGroupingOK { get; set; }

        /// <summary>
        /// Takes the data and shows it grouped; all columns are visible when no visible columns were set.
        /// </summary>
        public void Init(UIApplication uiApp, DataTable dataTable, BidBrowserControler controler)
        {
            _uiApp = uiApp;
            _document = uiApp?.ActiveUIDocument?.Document;
            _dataTable = dataTable;
            _controler = controler;
            if (_visibleColumns == null)
                _visibleColumns = dataTable?.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList() ?? new List<string>();
            if (_controler != null)
            {
                _controler.GetFilter(out _filter, out _filterSelected);
                _groupFields = _filterSelected.Fields;
            }
            UpdateTree();
            // The columns shown can group the rows.
            if (_controler != null)
                _controler.GroupingFields = dataGridView.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name).ToList();
        }

        public void Init(UIApplication uiApp, DataTable dataTable, List<string> visibleColumns, BidBrowserControler controler)
        {
            _visibleColumns = visibleColumns;
            Init(uiApp, dataTable, controler);
        }

        /// <summary>
        /// Rebuilds the tree from the table, one level per group field, and shows the rows of the root.
        /// </summary>
        public void UpdateTree()
        {
            _treeRows.Clear();
            treeView.Nodes.Clear();
            if (_dataTable == null)
            {
                dataGridView.DataSource = null;
                return;
            }
            List<string> fields = (_groupFields ?? new List<string>()).Where(f => _dataTable.Columns.Contains(f)).ToList();
            treeView.BeginUpdate();
            TreeNode root = treeView.Nodes.Add(_document?.Title ?? Ac.Mui.Localization.GetString("globalCaptionDocument"));
            foreach (DataRow row in _dataTable.Rows)
            {
                if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached) continue;
                TreeNode parent = root;
                foreach (string field in fields)
                {
                    string text = row[field]?.ToString() ?? "";
                    parent = parent.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == text) ?? parent.Nodes.Add(text);
                }
                if (!_treeRows.ContainsKey(parent))
                    _treeRows.Add(parent, new List<DataRow>());
                _treeRows[parent].Add(row);
            }
            treeView.EndUpdate();
            root.Expand();
            treeView.SelectedNode = root;
            ShowNodeRows(root);
        }

        /// <summary>
        /// Shows the rows of the node and of all nodes below it that contain the filter text.
        /// </summary>
        public void ShowNodeRows(TreeNode node)
        {
            if (node == null || _dataTable == null) return;
            var rows = new List<DataRow>();
            CollectRows(node, rows);
            string filter = textBoxFilter.Text.Trim();
            if (filter.Length > 0)
                rows = rows.Where(r => r.ItemArray.Any(v => v != null && v.ToString().IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
            ShowRows(rows);
        }

        /// <summary>
        /// Keeps in the grid only the rows shown for which the condition holds.
        /// </summary>
        public void FilterRows(Predicate<object> condition)
        {
            if (!(dataGridView.DataSource is DataTable shown)) return;
            ShowRows(shown.Rows.Cast<DataRow>().Where(r => condition(r)).ToList());
        }

        /// <summary>
        /// The columns that are selected or hold a selected cell, in display order.
        /// </summary>
        public List<DataGridViewColumn> GetSelectedColumns()
        {
            return dataGridView.GetSelectedColumns();
        }

        /// <summary>
        /// Remembers the selected tree node, so SetUiData can select it again after the tree is rebuilt.
        /// </summary>
        public void CollectUiData()
        {
            _selectedNodePath = treeView.SelectedNode?.FullPath;
        }

        public void SetUiData()
        {
            if (_selectedNodePath == null) return;
            TreeNode node = FindNode(treeView.Nodes, _selectedNodePath);
            if (node != null)
                treeView.SelectedNode = node;
        }

        protected virtual void buttonConfigureGrouping_Click(object sender, EventArgs e)
        {
            BeforeConfigure?.Invoke(sender, e);
            CollectUiData();
            UpdateTree();
            ConfigureGroupingOK = true;
            AfterConfigure?.Invoke(sender, e);
            SetUiData();
        }

        /// <summary>The browser's own action on the selected rows.</summary>
        public virtual void buttonDrawTable_Click(object sender, EventArgs e)
        {
        }

        /// <summary>The browser's own export of the grid.</summary>
        public virtual void buttonExport2Excel_Click(object sender, EventArgs e)
        {
        }

        private void CollectRows(TreeNode node, List<DataRow> rows)
        {
            foreach (TreeNode child in node.Nodes)
                CollectRows(child, rows);
            if (_treeRows.TryGetValue(node, out List<DataRow> nodeRows))
                rows.AddRange(nodeRows.Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached));
        }

        private void ShowRows(List<DataRow> rows)
        {
            DataTable t = _dataTable.Clone();
            foreach (DataRow row in rows)
                t.ImportRow(row);
            dataGridView.DataSource = t;
            foreach (DataGridViewColumn column in dataGridView.Columns)
                column.Visible = _visibleColumns == null || _visibleColumns.Contains(column.Name);
            DataSourceChanged?.Invoke(dataGridView, EventArgs.Empty);
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, string path)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.FullPath == path) return node;
                TreeNode found = FindNode(node.Nodes, path);
                if (found != null) return found;
            }
            return null;
        }
    }
}
