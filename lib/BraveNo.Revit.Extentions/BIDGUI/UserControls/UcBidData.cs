using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ac.Mui;

using Autodesk.Revit.DB;

using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.ElementExtentions;
using BraveNo.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.Extentions.BIDGUI.ElementViewController;
using BraveNo.Revit.Extentions.BIDGUI.Interfaces;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Utilities;
using BraveNo.Revit.Extentions.Common.Controls;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Revit.UnitUtilities;

namespace BraveNo.Revit.Extentions.BIDGUI.UserControls
{
    /// <summary>
    /// Tree and grid of elements: the tree groups the rows of BidDataHolder.DT by the grouping
    /// fields, the grid shows the rows under the selected node, and the menus (from the commands
    /// controller) select, filter, sort, copy and change values. Column and grouping choices are
    /// kept in XML files (FormContentController).
    /// </summary>
    public class UcBidData : UserControl
    {
        public SplitContainer splitContainerTreeAndDataGridView;
        public TreeView treeView;
        public DataGridView dataGridView;
        public Panel panelMenu;
        public TableLayoutPanel tableLayoutPanelMainControl;
        public TableLayoutPanel tableLayoutPanelDynamic;
        public Button ButtonOK;
        public Button ButtonCancel;
        public Button ButtonSelectCategories;
        public Button buttonConfigureGrouping;
        public CheckBox checkBoxSectionBox;

        public event EventHandler OKClick;
        public event EventHandler CancelClick;

        /// <summary>
        /// Raised by subclasses around deleting rows and after the grouping was configured.
        /// </summary>
        public EventHandler BeforeDelete;
        public EventHandler AfterDelete;
        public EventHandler AfterDeletedAllOfSelected;
        public EventHandler AfterConfigure;

        /// <summary>
        /// Rows of the table shown in the grid mapped to the rows of BidDataHolder.DT they copy.
        /// </summary>
        protected Dictionary<DataRow, DataRow> _newOldRows = new Dictionary<DataRow, DataRow>();
        public ElementViewControl _elementViewControl;

        public UcBidData()
        {
            InitializeComponent();
            BidDataHolder = new BidDataHolder();
            FilterAndSortControl = new FilterAndSortControl(this);
        }

        public BidDataHolder BidDataHolder { get; set; }
        public DocumentContainer DocumentHolder { get; set; }
        public BidDataCommandsController CommandsController { get; set; }
        public IBidDataTreeViewController ITreeViewController { get; set; }
        public FormContentController FormContentController { get; set; }
        public FilterAndSortControl FilterAndSortControl { get; set; }
        public Dictionary<TreeNode, List<DataRow>> TreeRows { get; set; } = new Dictionary<TreeNode, List<DataRow>>();
        public List<string> GroupFields { get; set; } = new List<string>();
        public string TreeViewRootName { get; set; }
        public string LibraryLocation { get; set; }
        public string ModelessDomainName { get; set; }
        public bool AllowMultiCategory { get; set; }

        /// <summary>
        /// Set when the user starts an edit; only then does a changed cell go to the model.
        /// </summary>
        public bool AllowCellValueChanged { get; set; }

        public DataGridView DGV => dataGridView;

        /// <summary>
        /// Off while the grid itself writes to the model, so its own changes are not read back as
        /// outside ones.
        /// </summary>
        public bool ExecuteUpdater { get; set; } = true;

        /// <summary>
        /// The table shown in the grid (a copy of the selected node's rows).
        /// </summary>
        public DataTable ViewTable => dataGridView.DataSource as DataTable;

        /// <summary>
        /// Elements the grid is limited to; empty shows all rows of the node.
        /// </summary>
        public List<ElementInfoCS> ViewOnlyElements { get; set; } = new List<ElementInfoCS>();

        #region Set-up

        /// <summary>
        /// Builds the context menu and menu strip of the grid from the commands controller.
        /// </summary>
        public virtual void InitializeCommandsManager(BidDataCommandsController predefinedCommandsController)
        {
            CommandsController = predefinedCommandsController ?? new BidDataCommandsController(this);
            CommandsController.BidData = this;
            CommandsController.CreateSideMenuPlaceHolder();
            CommandsController.CreateContextMenu();
            CommandsController.RegisterExecutors(new List<CommandManager.CommandExecutor> { new CommandManager.ToolStripMenuItemCommandExecutor() });
            CommandsController.AddCommandsToCommandManager();
            CommandsController.CreateContextMenuItems();
            CommandsController.AssignMenuStripItemInstancesToCommandUiInstances();
            CommandsController.InsertToolStripItemsToContextMenu(CommandsController.contextMenuStrip, GlobalConstants.GetMainElementContextMenuCommandsOrder(false));
            CommandsController.CreateMenuStripItemsFromContexMenuItems();
            CommandsController.AssignMenuStripInstancesToCommandUiInstances();
            CommandsController.InsertMenuStripItemsToMenuStripControl(GlobalConstants.GetMainElementContextMenuCommandsOrder(true));
            CommandsController.HideCommands();
        }

        /// <summary>
        /// Reads the saved columns and grouping (files in LibraryLocation; empty names keep the
        /// form's defaults). The flags say whether the user may pick categories, parameters and
        /// grouping.
        /// </summary>
        public void InitializeContentControllers(bool allowCategorySelection, bool allowParameterSelection, bool allowGroupingSelection,
            string selectedParametersFile = "", string groupingFile = "", string categoriesFile = "")
        {
            ButtonSelectCategories.Visible = allowCategorySelection;
            FormContentController = new FormContentController(BidDataHolder, LibraryLocation, selectedParametersFile, groupingFile);
            BidDataHolder.SelectedParameters = FormContentController.GetSelectedParameters();
            GroupFields = FormContentController.GetSelectedGroupFields();
        }

        public Control GetControlByName(string name)
        {
            return GuiControlUtils.GetControlByName(this, name);
        }

        #endregion

        #region Tree and grid

        /// <summary>
        /// Rebuilds the tree (through ITreeViewController when set, else grouped by GroupFields)
        /// and shows the rows of the root.
        /// </summary>
        public void UpdateTree()
        {
            if (ITreeViewController != null)
            {
                ITreeViewController.UpdateTree();
                return;
            }

            TreeRows = new Dictionary<TreeNode, List<DataRow>>();
            treeView.Nodes.Clear();
            if (BidDataHolder?.DT == null || BidDataHolder.DT.Rows.Count == 0)
            {
                dataGridView.DataSource = null;
                return;
            }
            if (FormContentController != null)
                GroupFields = FormContentController.GetSelectedGroupFields();

            treeView.BeginUpdate();
            TreeNode root = treeView.Nodes.Add(!string.IsNullOrEmpty(TreeViewRootName) ? TreeViewRootName
                : DocumentHolder?.ProjectInformationName ?? Localization.GetString("globalCaptionDocument"));
            // Sorted by the grouping fields while the tree is built, so nodes come in value order.
            if (FilterAndSortControl.SortTreeView)
                BidDataHolder.DT.DefaultView.Sort = DataSetUtilities.GetSortString4DataView(GroupFields.Where(f => BidDataHolder.DT.Columns.Contains(f)).ToList());
            List<DataRow> rows = BidDataHolder.DT.DefaultView.Cast<DataRowView>().Select(v => v.Row).ToList();
            BidDataHolder.DT.DefaultView.Sort = "";
            foreach (DataRow row in rows)
            {
                TreeNode parent = root;
                foreach (string field in GroupFields.Where(f => BidDataHolder.DT.Columns.Contains(f)))
                {
                    string value = row[field]?.ToString();
                    string text = string.IsNullOrEmpty(value) ? TranslationUtilities.GetMessageText("globalCaptionEmptyPlus") : value;
                    parent = parent.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == text) ?? parent.Nodes.Add(text);
                }
                if (!TreeRows.ContainsKey(parent))
                    TreeRows.Add(parent, new List<DataRow>());
                TreeRows[parent].Add(row);
            }
            treeView.EndUpdate();
            root.Expand();
            treeView.SelectedNode = root;
            ShowNodeRows(root);
        }

        /// <summary>
        /// Cells are coloured (ColorCells) while this is on.
        /// </summary>
        protected bool performColoring = true;

        /// <summary>
        /// The tree's selection handler: shows the rows of the selected node.
        /// </summary>
        protected void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowNodeRows(e?.Node);
        }

        /// <summary>
        /// Shows in the grid the rows of the node and all nodes below it.
        /// </summary>
        public void ShowNodeRows(TreeNode node)
        {
            if (node == null || BidDataHolder?.DT == null) return;
            DataTable t = BidDataHolder.DT.Clone();
            _newOldRows = new Dictionary<DataRow, DataRow>();
            ViewGridRows(t, node, ViewOnlyElements);
            dataGridView.DataSource = t;
            SetUpColumns();
        }

        /// <summary>
        /// Hidden columns, captions and cell colours; again whenever the grid makes its columns anew
        /// (as when a form filled before it is shown is shown).
        /// </summary>
        private void SetUpColumns()
        {
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                column.Visible = column.Name != GlobalConstants.ColumnName_ElementInfo && column.Name != GlobalConstants.ColumnName_ParameterInfoList && !BidDataHolder.HiddenColumns.Contains(column.Name);
                column.SortMode = DataGridViewColumnSortMode.Programmatic;
            }
            SetGridMultiLanguage();
            ColorCells();
        }

        /// <summary>
        /// Copies into t the rows under the node (children first), leaving out rows of elements not
        /// in viewOnlyElements.
        /// </summary>
        public virtual void ViewGridRows(DataTable t, TreeNode node, List<ElementInfoCS> viewOnlyElements)
        {
            foreach (TreeNode child in node.Nodes)
                ViewGridRows(t, child, viewOnlyElements);
            if (!TreeRows.ContainsKey(node)) return;
            foreach (DataRow row in TreeRows[node])
            {
                if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached) continue;
                if (viewOnlyElements != null && viewOnlyElements.Count > 0 && CheckIfRowShouldBeOmmited(row, viewOnlyElements)) continue;
                DataRow newRow = t.NewRow();
                newRow.ItemArray = row.ItemArray;
                _newOldRows.Add(newRow, row);
                t.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// True when the row's element is not among viewOnlyElements.
        /// </summary>
        protected virtual bool CheckIfRowShouldBeOmmited(DataRow row, List<ElementInfoCS> viewOnlyElements)
        {
            var ei = BidDataUtils.GetElementInfoFromDataGridRow(row);
            return ei == null || !viewOnlyElements.Any(v => v.Element != null && ei.Element != null && v.Element.Id == ei.Element.Id);
        }

        /// <summary>
        /// Column headers from the Mui strings (a key without text keeps its name).
        /// </summary>
        public virtual void SetGridMultiLanguage()
        {
            foreach (DataGridViewColumn column in dataGridView.Columns)
                column.HeaderText = Localization.GetString(column.Name, column.Name);
        }

        /// <summary>
        /// Read-only look for cells that cannot be edited: rows of read-only or linked elements,
        /// read-only columns and columns that are no parameter of the element.
        /// </summary>
        public virtual void ColorCells()
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                var ei = BidDataUtils.GetElementInfoFromDataGridRow(row);
                foreach (DataGridViewColumn column in dataGridView.Columns)
                {
                    if (!column.Visible) continue;
                    var cell = row.Cells[column.Index];
                    var parameter = ei?.GetParameterFromList(column.Name, StorageType.None);
                    bool readOnly = ei == null || ei.ReadOnly || parameter == null || parameter.IsReadOnly
                                    || BidDataHolder.ReadOnlyColumnsColumns.Contains(column.Name);
                    if (BidDataHolder.AdditionalVisibleColumns.Contains(column.Name) && !BidDataHolder.ReadOnlyColumnsColumns.Contains(column.Name))
                        readOnly = false;
                    cell.ReadOnly = readOnly;
                    cell.Style.BackColor = readOnly ? GlobalColorValues.Color_readOnlyValue : GlobalColorValues.Color_instanceParameter;
                }
            }
        }

        #endregion

        #region Grid events

        protected virtual void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            var cell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            var ei = BidDataUtils.GetElementInfoFromDataGridRow(dataGridView.Rows[e.RowIndex]);
            if (cell.ReadOnly || ei == null || ei.ReadOnly ||
                DocumentHolder != null && ei.Element != null && DocumentHolder.IsElementLinked(ei.Element))
                e.Cancel = true;
            if (!e.Cancel) AllowCellValueChanged = true;
        }

        /// <summary>
        /// A number typed into a Double parameter must read as a length of the document's units.
        /// </summary>
        protected virtual void dataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.RowIndex < 0 || !dataGridView.IsCurrentCellInEditMode) return;
            var ei = BidDataUtils.GetElementInfoFromDataGridRow(dataGridView.Rows[e.RowIndex]);
            var parameter = ei?.GetParameterFromList(dataGridView.Columns[e.ColumnIndex].Name, StorageType.Double);
            if (parameter != null && DocumentHolder?.CurrentProjectDocument != null)
            {
                bool valid = true;
                MyUnit.ConvertToApiFromVisibleStringValue(e.FormattedValue?.ToString() ?? "0", DocumentHolder.CurrentProjectDocument, UnitType.UT_Length, ref valid);
                e.Cancel = !valid;
            }
        }

        /// <summary>
        /// Writes an edited cell to the element's parameter (one transaction) and to the main table.
        /// </summary>
        protected virtual void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!AllowCellValueChanged || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            AllowCellValueChanged = false;
            DataGridViewRow row = dataGridView.Rows[e.RowIndex];
            string columnName = dataGridView.Columns[e.ColumnIndex].Name;
            object value = row.Cells[e.ColumnIndex].Value;
            if (SetParameterValues(new List<DataGridViewRow> { row }, columnName, value?.ToString(), Localization.GetString("ChangeValueForm")))
                BidDataUtils.UpdateValueInDataTableAndTreeRowsCollection(BidDataHolder.DT, row, columnName, value, ref _newOldRows);
        }

        protected virtual void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e != null && e.RowIndex >= 0 && dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly)
                return;
            menuItemChangeValue_Click(dataGridView, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the parameter columnName of each row's element to the text (converted from the
        /// document's units for Double), in one transaction; the rows' values are read again. False
        /// when nothing could be set.
        /// </summary>
        protected bool SetParameterValues(List<DataGridViewRow> rows, string columnName, string text, string transactionName)
        {
            var infos = BidDataUtils.GetGridViewRowsElementInfos(rows).Where(ei => ei.Element != null && !ei.ReadOnly).ToList();
            Document doc = DocumentHolder?.CurrentProjectDocument ?? infos.FirstOrDefault()?.Element.Document;
            if (doc == null || infos.Count == 0) return false;
            bool changed = false;
            using (var transaction = new Transaction(doc, transactionName))
            {
                transaction.Start();
                foreach (var ei in infos)
                {
                    Parameter parameter = ei.Element.LookupParameter(columnName);
                    if (parameter == null || parameter.IsReadOnly) continue;
                    switch (parameter.StorageType)
                    {
                        case StorageType.Double:
                            bool valid = true;
                            double value = MyUnit.ConvertToApiFromVisibleStringValue(text ?? "0", doc, UnitType.UT_Length, ref valid);
                            changed |= valid && parameter.Set(value);
                            break;
                        case StorageType.Integer:
                            changed |= int.TryParse(text, out int i) && parameter.Set(i);
                            break;
                        case StorageType.String:
                            changed |= parameter.Set(text ?? "");
                            break;
                    }
                    ei.Init(ei.Element, ei.LinkInstance, true);
                }
                if (changed) transaction.Commit(); else transaction.RollBack();
            }
            return changed;
        }

        #endregion

        #region Model changes

        public void StartTransaction(string name)
        {
            DocumentHolder.StartTransaction(name);
        }

        public void EndTransaction(bool rollBack, bool regenerate = false)
        {
            DocumentHolder.CommitTransaction(rollBack, regenerate);
        }

        /// <summary>
        /// Adds the row's element to the set when it belongs to the current project.
        /// </summary>
        protected void ExtractElementForDelete(ElementSet elements, DataGridViewRow row)
        {
            var ei = BidDataUtils.GetElementInfoFromDataGridRow(row);
            if (ei?.Element != null && !ei.ReadOnly && (DocumentHolder == null || !DocumentHolder.IsElementLinked(ei.Element)))
                elements.Insert(ei.Element);
        }

        protected void DeleteElements(ElementSet elements)
        {
            var ids = elements.Cast<Element>().Select(e => e.Id).ToList();
            if (ids.Count > 0)
                (DocumentHolder?.CurrentProjectDocument ?? elements.Cast<Element>().First().Document).Delete(ids);
        }

        #endregion

        #region Menu commands

        public void menuItemChangeValue_Click(object sender, EventArgs e)
        {
            menuItemChangeValue_ClickTask(sender, e);
        }

        /// <summary>
        /// Asks a new value for the column of the selected cells and sets it on each selected
        /// row's element.
        /// </summary>
        public virtual void menuItemChangeValue_ClickTask(object sender, EventArgs e)
        {
            if (dataGridView.SelectedCells.Count == 0) return;
            DataGridViewCell cell = dataGridView.SelectedCells[0];
            string columnName = cell.OwningColumn.Name;
            var rows = dataGridView.GetSelectedRows();
            var parameter = BidDataUtils.GetElementInfoFromDataGridRow(cell.OwningRow)?.GetParameterFromList(columnName, StorageType.None);
            using (var form = new FormGetValue("ChangeValue", cell, parameter?.StorageType ?? StorageType.String,
                       DocumentHolder?.CurrentProjectDocument?.GetUnits(), parameter?.StorageType == StorageType.Double ? UnitType.UT_Length : UnitType.UT_Undefined))
            {
                if (form.ShowDialog() != DialogResult.OK) return;
                ChangeValue(rows, columnName, form.ReturnValueObject?.ToString(), sender?.ToString());
            }
        }

        /// <summary>
        /// Sets the value on the rows' elements and shows the values read back in the grid and tables.
        /// </summary>
        public void ChangeValue(List<DataGridViewRow> rows, string columnName, string text, string transactionName)
        {
            if (!SetParameterValues(rows, columnName, text, transactionName ?? columnName)) return;
            AllowCellValueChanged = false;
            foreach (var row in rows)
            {
                var value = BidDataUtils.GetElementInfoFromDataGridRow(row)?.GetParameterFromList(columnName, StorageType.None)?.Value;
                BidDataUtils.UpdateValueInDataTableAndTreeRowsCollection(BidDataHolder.DT, row, columnName, value, ref _newOldRows);
            }
        }

        /// <summary>
        /// Selects all cells of the columns of the selected cells.
        /// </summary>
        public void menuItemSelectColumn_Click(object sender, EventArgs e)
        {
            var columns = dataGridView.SelectedCells.Cast<DataGridViewCell>().Select(c => c.ColumnIndex).Distinct().ToList();
            foreach (DataGridViewRow row in dataGridView.Rows)
                foreach (int column in columns)
                    row.Cells[column].Selected = true;
        }

        /// <summary>
        /// Keeps only the rows whose values equal those of the selected cells (per column; added
        /// to a filter already set).
        /// </summary>
        public void menuItemFilterBySelectedData_Click(object sender, EventArgs e)
        {
            DataTable t = ViewTable;
            if (t == null || dataGridView.SelectedCells.Count == 0) return;
            var conditions = dataGridView.SelectedCells.Cast<DataGridViewCell>()
                .GroupBy(c => c.OwningColumn.DataPropertyName)
                .Select(g => "(" + string.Join(" OR ", g.Select(c => c.Value).Distinct().Select(v => Condition(g.Key, v))) + ")")
                .ToList();
            string filter = string.Join(" AND ", conditions);
            t.DefaultView.RowFilter = string.IsNullOrEmpty(t.DefaultView.RowFilter) ? filter : "(" + t.DefaultView.RowFilter + ") AND " + filter;
            ColorCells();
        }

        private static string Condition(string column, object value)
        {
            string name = "[" + column.Replace("]", "\\]") + "]";
            if (value == null || value == DBNull.Value || value.ToString() == "")
                return name + " IS NULL OR " + name + " = ''";
            return name + " = '" + value.ToString().Replace("'", "''") + "'";
        }

        /// <summary>
        /// Shows the distinct values of the selected cells' column.
        /// </summary>
        public void menuItemDistinctValues_Click(object sender, EventArgs e)
        {
            if (dataGridView.SelectedCells.Count == 0) return;
            string column = dataGridView.SelectedCells[0].OwningColumn.Name;
            var values = GetDistinctValues(column);
            MessageBoxUtilities.ShowText(string.Join(Environment.NewLine, values));
        }

        public List<string> GetDistinctValues(string column)
        {
            return dataGridView.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value?.ToString() ?? "").Distinct().OrderBy(v => v).ToList();
        }

        public void menuItemRemoveFilter_Click(object sender, EventArgs e)
        {
            if (ViewTable != null) ViewTable.DefaultView.RowFilter = "";
            ColorCells();
        }

        /// <summary>
        /// Sorts by the column of the current cell, ascending, or descending when already ascending.
        /// </summary>
        public void menuItemSort_Click(object sender, EventArgs e)
        {
            DataGridViewColumn column = dataGridView.CurrentCell?.OwningColumn ?? dataGridView.SelectedCells.Cast<DataGridViewCell>().FirstOrDefault()?.OwningColumn;
            if (column == null || ViewTable == null) return;
            string ascending = "[" + column.DataPropertyName + "] ASC";
            ViewTable.DefaultView.Sort = ViewTable.DefaultView.Sort == ascending ? "[" + column.DataPropertyName + "] DESC" : ascending;
            // The sorted column stays current, so sorting again turns the order.
            if (dataGridView.Rows.Count > 0)
                dataGridView.CurrentCell = dataGridView.Rows[0].Cells[column.Index];
            ColorCells();
        }

        public void menuItemCopyToClipboard_Click(object sender, EventArgs e)
        {
            var content = dataGridView.GetClipboardContent();
            if (content != null) Clipboard.SetDataObject(content);
        }

        /// <summary>
        /// Lets the user choose the grouping fields among the grid's columns; they are saved and
        /// the tree is rebuilt.
        /// </summary>
        public virtual void buttonConfigureGrouping_Click(object sender, EventArgs e)
        {
            if (BidDataHolder?.DT == null || FormContentController == null) return;
            if (FormContentController.InvokeGroupingSelection((sender as Button)?.Text, null, false))
                UpdateTree();
        }

        /// <summary>
        /// Adds the section box check box to the dynamic panel: while it is checked, the active 3D
        /// view's section box is fitted to the elements of the selected rows (run through the
        /// modeless domain's executor).
        /// </summary>
        public void InitializeDynamicSectionBox(string modelessDomainName, bool isChecked = false)
        {
            checkBoxSectionBox = new CheckBox
            {
                Name = "checkBoxSectionBox", Text = Localization.GetString("checkBoxSectionBox"), AutoSize = true,
                Anchor = AnchorStyles.Left, Checked = isChecked
            };
            tableLayoutPanelDynamic.ColumnCount += 1;
            tableLayoutPanelDynamic.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanelDynamic.Controls.Add(checkBoxSectionBox, tableLayoutPanelDynamic.ColumnCount - 1, 0);
            dataGridView.SelectionChanged += (s, e) =>
            {
                if (checkBoxSectionBox.Checked)
                    TaskExecutor.ExecuteTaskModalOrModless(SetSectionBoxToSelectedRows, modelessDomainName);
            };
        }

        /// <summary>
        /// Fits the active 3D view's section box around the project elements of the selected rows.
        /// </summary>
        public void SetSectionBoxToSelectedRows()
        {
            if (!(DocumentHolder?.ActiveUiDocument?.ActiveView is View3D view)) return;
            var boxes = BidDataUtils.GetGridViewRowsElementInfos(dataGridView.GetSelectedRows())
                .Where(ei => ei.Element != null && !DocumentHolder.IsElementLinked(ei.Element))
                .Select(ei => ei.Element.get_BoundingBox(null)).Where(b => b != null).ToList();
            if (boxes.Count == 0) return;
            var box = new BoundingBoxXYZ
            {
                Min = new XYZ(boxes.Min(b => b.Min.X), boxes.Min(b => b.Min.Y), boxes.Min(b => b.Min.Z)),
                Max = new XYZ(boxes.Max(b => b.Max.X), boxes.Max(b => b.Max.Y), boxes.Max(b => b.Max.Z))
            };
            StartTransaction(Localization.GetString("checkBoxSectionBox"));
            view.SetSectionBox(box);
            EndTransaction(false);
        }

        /// <summary>
        /// Keeps the grouping fields in the grouping file and rebuilds the tree.
        /// </summary>
        public void SetGroupFields(List<string> groupFields)
        {
            GroupFields = groupFields;
            FormContentController?.SaveSelectedGroupFields(groupFields);
            UpdateTree();
        }

        #endregion

        private void InitializeComponent()
        {
            splitContainerTreeAndDataGridView = new SplitContainer { Name = "splitContainerTreeAndDataGridView", Dock = DockStyle.Fill };
            treeView = new TreeView { Name = "treeView", Dock = DockStyle.Fill, HideSelection = false };
            dataGridView = new DataGridView
            {
                Name = "dataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.CellSelect, RowHeadersVisible = false
            };
            panelMenu = new Panel { Name = "panelMenu", Dock = DockStyle.Top, Height = 24 };
            tableLayoutPanelMainControl = new TableLayoutPanel { Name = "tableLayoutPanelMainControl", Dock = DockStyle.Bottom, Height = 32, ColumnCount = 6, RowCount = 1 };
            tableLayoutPanelDynamic = new TableLayoutPanel { Name = "tableLayoutPanelDynamic", AutoSize = true, ColumnCount = 1, RowCount = 1 };
            ButtonSelectCategories = new Button { Name = "ButtonSelectCategories", Text = Localization.GetString("buttonSelectCategories"), AutoSize = true };
            buttonConfigureGrouping = new Button { Name = "buttonConfigureGrouping", Text = Localization.GetString("buttonConfigureGrouping"), AutoSize = true };
            ButtonOK = new Button { Name = "ButtonOK", Text = Localization.GetString("buttonOK", "OK"), AutoSize = true };
            ButtonCancel = new Button { Name = "ButtonCancel", Text = Localization.GetString("buttonCancel", "Cancel"), AutoSize = true };

            tableLayoutPanelMainControl.Controls.Add(ButtonSelectCategories, 0, 0);
            tableLayoutPanelMainControl.Controls.Add(buttonConfigureGrouping, 1, 0);
            tableLayoutPanelMainControl.Controls.Add(tableLayoutPanelDynamic, 2, 0);
            tableLayoutPanelMainControl.Controls.Add(ButtonOK, 4, 0);
            tableLayoutPanelMainControl.Controls.Add(ButtonCancel, 5, 0);
            splitContainerTreeAndDataGridView.Panel1.Controls.Add(treeView);
            splitContainerTreeAndDataGridView.Panel2.Controls.Add(dataGridView);
            splitContainerTreeAndDataGridView.Panel2.Controls.Add(panelMenu);
            Controls.Add(splitContainerTreeAndDataGridView);
            Controls.Add(tableLayoutPanelMainControl);

            treeView.AfterSelect += treeView_AfterSelect;
            dataGridView.CellBeginEdit += (s, e) => dataGridView_CellBeginEdit(s, e);
            dataGridView.CellValidating += (s, e) => dataGridView_CellValidating(s, e);
            dataGridView.CellValueChanged += (s, e) => dataGridView_CellValueChanged(s, e);
            dataGridView.CellDoubleClick += (s, e) => dataGridView_CellDoubleClick(s, e);
            dataGridView.SelectionChanged += (s, e) => CommandsController?.UpdateCommandsState();
            dataGridView.DataBindingComplete += (s, e) => SetUpColumns();
            buttonConfigureGrouping.Click += (s, e) => buttonConfigureGrouping_Click(s, e);
            ButtonOK.Click += (s, e) => OKClick?.Invoke(this, e);
            ButtonCancel.Click += (s, e) => CancelClick?.Invoke(this, e);
            Size = new Size(800, 400);
        }
    }
}
