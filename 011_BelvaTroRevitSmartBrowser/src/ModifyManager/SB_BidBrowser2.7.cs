using System;
using System.Windows.Forms;
using BraveNo.Revit.Extentions.Common.Controls;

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
    }
}
