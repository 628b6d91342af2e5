/*
 * Sets up the commands and context menu for a bid-data grid control. It registers seven commands,
 * each bound to a click handler on the wrapped UcBidData, and builds seven context-menu items
 * under the same constant names. Separators are tidied on both the main strip and the context
 * strip. The Change Value command gets a special-case rule before falling back to the base rule.
 */
namespace BraveNo.Revit.CutOpeningPro.Forms.MenuControllers
{
    using Ac.Mui;
    using BraveNo.Revit.Extentions.BIDGUI;
    using BraveNo.Revit.Extentions.BIDGUI.CommandManager;
    using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
    using BraveNo.Revit.Extentions.BIDGUI.UserControls;
    using System.Collections.Generic;


    /// <summary>
    /// Inherits menu-state logic from the elements controller and overrides only the command list,
    /// the menu items, separator hiding and the Change Value rule.
    /// </summary>
    public class BidDataMenuCommands_Reader : BidDataCommandsController_Elements
    {
        public BidDataMenuCommands_Reader() : base() { }


        /// <summary>
        /// Passes the grid control to the base, which exposes it as BidData, the object whose click
        /// handlers are registered below.
        /// </summary>
        public BidDataMenuCommands_Reader(UcBidData bidData) : base(bidData) { }

        public override void AddCommandsToCommandManager()
        {
            // Each command pairs a GlobalConstants name with a handler on BidData, and the third
            // argument is null for all seven.
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemChangeValue, new Command.ExecuteHandler(base.BidData.menuItemChangeValue_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemSelectColumn, new Command.ExecuteHandler(base.BidData.menuItemSelectColumn_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemFilterBySelectedData, new Command.ExecuteHandler(base.BidData.menuItemFilterBySelectedData_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemDistinctValues, new Command.ExecuteHandler(base.BidData.menuItemDistinctValues_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemRemoveFilter, new Command.ExecuteHandler(base.BidData.menuItemRemoveFilter_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemSort, new Command.ExecuteHandler(base.BidData.menuItemSort_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemCopyToClipboard, new Command.ExecuteHandler(base.BidData.menuItemCopyToClipboard_Click), null));





        }


        public override void CreateContextMenuItems()
        {
            // A fresh dictionary is created on every call, so items from an earlier call are
            // dropped rather than duplicated. Keys are the items' Name, and Dictionary.Add throws
            // if two items end up with the same Name.
            this._contextMenuItems = new Dictionary<string, System.Windows.Forms.ToolStripItem>();

            // Each item is created from the same constant used for its command in
            // AddCommandsToCommandManager, with the two trailing strings left empty.
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItemChangeValue = CreateToolStripMenuItem(GlobalConstants.menuItemChangeValue, GlobalConstants.menuItemChangeValue, "", "");
            this._contextMenuItems.Add(toolStripMenuItemChangeValue.Name, toolStripMenuItemChangeValue);

            System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSelectColumn = CreateToolStripMenuItem(GlobalConstants.menuItemSelectColumn, GlobalConstants.menuItemSelectColumn, "", "");
            this._contextMenuItems.Add(toolStripMenuItemSelectColumn.Name, toolStripMenuItemSelectColumn);

            System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFilter = CreateToolStripMenuItem(GlobalConstants.menuItemFilterBySelectedData, GlobalConstants.menuItemFilterBySelectedData, "", "");
            this._contextMenuItems.Add(toolStripMenuItemFilter.Name, toolStripMenuItemFilter);

            System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDistinctValues = CreateToolStripMenuItem(GlobalConstants.menuItemDistinctValues, GlobalConstants.menuItemDistinctValues, "", "");
            this._contextMenuItems.Add(toolStripMenuItemDistinctValues.Name, toolStripMenuItemDistinctValues);

            System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRemoveFilter = CreateToolStripMenuItem(GlobalConstants.menuItemRemoveFilter, GlobalConstants.menuItemRemoveFilter, "", "");
            this._contextMenuItems.Add(toolStripMenuItemRemoveFilter.Name, toolStripMenuItemRemoveFilter);

            System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSort = CreateToolStripMenuItem(GlobalConstants.menuItemSort, GlobalConstants.menuItemSort, "", "");
            this._contextMenuItems.Add(toolStripMenuItemSort.Name, toolStripMenuItemSort);

            System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCopyToClipboard = CreateToolStripMenuItem(GlobalConstants.menuItemCopyToClipboard, GlobalConstants.menuItemCopyToClipboard, "", "");
            this._contextMenuItems.Add(toolStripMenuItemCopyToClipboard.Name, toolStripMenuItemCopyToClipboard);
        }


        public override void HideCommands() {

            // Each strip is checked for null and for having items before its separators are
            // processed, so a control without a menu bar or context menu is skipped.
            if (menuStrip != null && menuStrip.Items != null && menuStrip.Items.Count > 0)
            {
                HideRedundantSeparators(menuStrip.Items);
            }
            if (contextMenuStrip != null && contextMenuStrip.Items != null && contextMenuStrip.Items.Count > 0)
            {
                HideRedundantSeparators(contextMenuStrip.Items);
            }
        
        }



        /// <summary>
        /// For three named columns the command is enabled without reading noReadOnlyCells, which
        /// only the base rule uses. Example: one column named globalElevationCalculationType with
        /// one selected row enables Change Value and returns at once. The same column with two
        /// rows, or any other column, goes to the base rule.
        /// </summary>
        public override void DefineStateForChangeValue(bool noReadOnlyCells, List<System.Windows.Forms.DataGridViewColumn> columns, List<System.Windows.Forms.DataGridViewRow> selectedRows)
        {
            // Any exception, including one from null columns or selectedRows or from the base
            // rule, is swallowed, so it never reaches the caller.
            try
            {
                if (columns.Count == 1 && selectedRows.Count == 1)
                {
                    if (columns[0].Name == "globalCaptionOpeningShape" || columns[0].Name == "globalElevationCalculationType" || columns[0].Name == "globalElevationCalculationPosition")
                    {
                        EnableCommand(GlobalConstants.menuItemChangeValue, true);
                        return;
                    }
                }
                base.DefineStateForChangeValue(noReadOnlyCells, columns, selectedRows);
            }
            catch { }
        }
    }
}
