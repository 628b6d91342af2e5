using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BraveNo.Revit.Extentions.Common.Controls;
using BraveNo.Revit.Extentions.Utilities;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    /// <summary>
    /// The job menu of the grid and the handlers kept in step with the project browser's grid.
    /// </summary>
    public partial class SB_BidBrowser2 : BidBrowserModify2
    {
        /// <summary>
        /// Adds the job's items to the grid menu, each named by its text key; cmGrid_Opening shows and enables them.
        /// </summary>
        private void AddNewMenuItems()
        {
            menuItemCopyValue = NewMenuItem("menuItemCopyValue", null);
            menuItemCreateSharedParameters = NewMenuItem("menuItemCreateSharedParameters", null);
            menuItemAddSelectedParameters = NewMenuItem("menuItemAddSelectedParameters", null);
            menuItemCreateFamilyParameters = NewMenuItem("menuItemCreateFamilyParameters", null);
            menuItemDeleteParameter = NewMenuItem("menuItemDeleteParameter", null);
            menuItemRenameParameters = NewMenuItem("menuItemRenameParameters", null);
            menuItemChangeParameterTypeAndGroup = NewMenuItem("menuItemChangeParameterTypeAndGroup", null);
            menuItemAddFormula = NewMenuItem("menuItemAddFormula", menuItemAddFormula_Click);
            menuItemChangeFormula = NewMenuItem("menuItemChangeFormula", menuItemChangeFormula_Click);
            menuItemRemoveFormula = NewMenuItem("menuItemRemoveFormula", menuItemRemoveFormula_Click);
            menuItemLockParameter = NewMenuItem("menuItemLockParameter", null);
            menuItemRenameFamilyName = NewMenuItem("menuItemRenameFamilyName", menuItemRenameFamilyName_Click);
            menuItemDeleteFamily = NewMenuItem("menuItemDeleteFamily", null);
            menuItemRenameTypeName = NewMenuItem("menuItemRenameTypeName", menuItemRenameTypeName_Click);
            menuItemRenameTypeNameByConfiguration = NewMenuItem("menuItemRenameTypeNameByConfiguration", menuItemRenameTypeNameByConfiguration_Click);
            menuItemDeleteType = NewMenuItem("menuItemDeleteType", menuItemDeleteType_Click);
            menuItemAddNewType = NewMenuItem("menuItemAddNewType", null);
            menuItemModifyCategory = NewMenuItem("menuItemModifyCategory", null);
            menuItemReplaceWithFamily = NewMenuItem("menuItemReplaceWithFamily", menuItemReplaceWithFamilyParameter_Click);
            menuItemAddSubCategories = NewMenuItem("menuItemAddSubCategories", null);
        }

        private ToolStripMenuItem NewMenuItem(string name, EventHandler click)
        {
            var item = new ToolStripMenuItem(Ac.Mui.Localization.GetString(name)) { Name = name };
            if (click != null)
                item.Click += click;
            cmGrid.Items.Add(item);
            return item;
        }

        private void dataGridView_Sorted(object sender, EventArgs e)
        {
            ColorCels();
        }

        private void bidBrowser_BeforeConfigure(object sender, EventArgs e)
        {
            CollectCurrentGridRowsGUIDS();
        }

        private void bidBrowser_AfterConfigure(object sender, EventArgs e)
        {
            FilterRowsByCollectedGUIDS();
        }

        /// <summary>
        /// Keeps in the grid only the rows whose GUIDs CollectCurrentGridRowsGUIDS collected, then forgets them.
        /// </summary>
        public void FilterRowsByCollectedGUIDS()
        {
            if (_currentDataGridRows == null || _currentDataGridRows.Count == 0) return;
            FilterRows(row => _currentDataGridRows.Contains((string)((System.Data.DataRow)row)[SBGlobalConstants.ColumnName_GUID]));
            _currentDataGridRows.Clear();
        }
    
        /// <summary>The form the grid is shown in (its job).</summary>
        public FormModifyFamilies FormModifyFamilies { get; set; }

        /// <summary>
        /// Shows the grid again after a change of the job: takes the job's new description, adds the
        /// given parameters to the shown columns (saveTMP: into the unsaved selection), and with newStep
        /// counts the step and builds the table again from the families, else regroups the changed
        /// table; the tree, sort, scroll position and selected cells are kept when keepState.
        /// </summary>
        private void ReininBrowserData(List<ParameterData> addedParameters, XmlInformation xmlInformation, bool saveTMP, bool keepState, bool newStep)
        {
            _xmlController.XmlInformation = xmlInformation;
            if (addedParameters != null && addedParameters.Count > 0)
                ResaveSelectedParameters(addedParameters, saveTMP);
            string colSort = null;
            SortOrder order = SortOrder.None;
            int rowIndex = 0, columnIndex = 0;
            Dictionary<int, List<int>> selectedCells = null;
            if (keepState)
            {
                GetSortColumnNameAndSortOrder(ref colSort, ref order);
                SaveDataGridViewState(out rowIndex, out columnIndex, out selectedCells);
                _treeStates = TreeViewUtilities.SaveTreeState(treeView);
            }
            if (newStep)
            {
                steps++;
                RefillData(UserFamilies.Family.ToList()); // a copy: the refill empties the old list
            }
            else
            {
                CollectUiData();
                UpdateTree();
                SetUiData();
            }
            if (keepState)
            {
                TreeViewUtilities.RestoreTreeState(treeView, _treeStates);
                SetSortOrderForColumn(colSort, order);
                RestoreDataGridViewState(ref rowIndex, ref columnIndex, selectedCells);
            }
        }

        /// <summary>
        /// The section shape and the assembly code cannot be typed in (CellBeginEdit refuses them):
        /// a double click picks them from their lists.
        /// </summary>
        private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly) return;
            FamilyTypeInfo typeInfo = null;
            ParameterData info = ExtractParameterDataFromCell(dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex], ref typeInfo);
            if (info == null) return;
            if ((int)info.BuiltInParam == -1005501)
                ChangeStructuralSectionShape(info);
            else if ((int)info.BuiltInParam == -1002502)
                ChangeAssemblyUniformatCode();
        }

        /// <summary>The family of all selected rows can be renamed when they are of one family.</summary>
        private void MangeRenameFamilyMenuItem(List<DataGridViewRow> selectedRows)
        {
            menuItemRenameFamilyName.Enabled = selectedRows != null && selectedRows.Count > 0
                && selectedRows.Select(r => r.Cells[SBGlobalConstants.ColumnName_FullPath].Value).Distinct().Count() == 1;
        }

        private void ManageRenameTypeAndDeleteTypeMenuItems(List<DataGridViewRow> selectedRows)
        {
            menuItemRenameTypeName.Enabled = selectedRows != null && selectedRows.Count > 0;
        }

        private void ManageDeleteTypeMenuItem(List<DataGridViewRow> selectedRows)
        {
            menuItemDeleteType.Enabled = selectedRows != null && selectedRows.Count > 0;
        }

        /// <summary>Types are renamed by a configuration of the selected columns' values.</summary>
        private void ManageRenameTypeByConfiguration(List<DataGridViewColumn> selectedColumns)
        {
            menuItemRenameTypeNameByConfiguration.Enabled = dataGridView.SelectedCells.Count > 0;
        }

        /// <summary>One parameter column can be replaced by the family's own parameter.</summary>
        private void ManageReplaceParameterMenuItems(List<DataGridViewRow> selectedRows, List<DataGridViewColumn> selectedColumns)
        {
            menuItemReplaceWithFamily.Enabled = selectedColumns != null && selectedColumns.Count == 1 && GetSelectedRowsParams().Count > 0;
        }

        /// <summary>A formula can be removed where it can be changed.</summary>
        private void ManageRemoveFormulaMenuItem(List<DataGridViewRow> selectedRows, List<DataGridViewColumn> selectedColumns)
        {
            menuItemRemoveFormula.Enabled = menuItemChangeFormula.Enabled;
        }

        // The jobs of these items (family deletion, subcategories, new types, parameter creation,
        // renaming, type and group change, deletion, value copy) are nowhere in the tree: not offered.
        private void ManageDeleteFamilyMenuItem() => menuItemDeleteFamily.Visible = false;
        private void ManageAddSubcategoriesMenuItem() => menuItemAddSubCategories.Visible = false;
        private void ManageAddNewTypeMenuItem(List<DataGridViewRow> selectedRows) => menuItemAddNewType.Visible = false;
        private void ManageCreateSharedParametersMenuItem() => menuItemCreateSharedParameters.Visible = false;
        private void ManageCreateFamilyParametersMenuItem() => menuItemCreateFamilyParameters.Visible = false;
        private void ManageAddSelectedParametersMenuItem() => menuItemAddSelectedParameters.Visible = false;
        private void ManageRenameParametersMenuItem() => menuItemRenameParameters.Visible = false;
        private void ManageModifyParameterMenuItem(List<DataGridViewColumn> selectedColumns) => menuItemChangeParameterTypeAndGroup.Visible = false;
        private void ManageDeleteParameterMenuItem(List<DataGridViewRow> selectedRows, List<DataGridViewColumn> selectedColumns) => menuItemDeleteParameter.Visible = false;
        private void ManageCopyValueMenuItem(List<DataGridViewColumn> selectedColumns) => menuItemCopyValue.Visible = false;
    }
}
