/*
 * Registers a fixed set of seven grid actions: value editing, column selection, filtering,
 * distinct values, removing a filter, sorting and copying. Each is added to the inherited command
 * manager as a name constant paired with the matching click handler on BidData. A context-menu
 * item is then built for each of the same seven names and stored by its Name. HideCommands only
 * works on separators. It runs the same routine over the main strip and over the context strip,
 * and skips either strip when it has nothing in it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BraveNo.Revit.Extentions.BIDGUI.CommandManager;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using static BraveNo.Revit.Extentions.BIDGUI.GlobalConstants;


namespace BraveNo.Revit.CutOpeningPro.Forms.MenuControllers
{
    /// <summary>
    /// Holds no state of its own: it relies on the inherited command manager, context-menu
    /// dictionary, strips and BidData, and adds no actions beyond the generic grid ones.
    /// </summary>
    public class BidDataMenuCommands_DampersConfiguration : BidDataCommandsController_Elements
    {
        /// <summary>
        /// Creates the controller without a grid. AddCommandsToCommandManager reads handlers from
        /// BidData, so BidData must be available before that call.
        /// </summary>
        public BidDataMenuCommands_DampersConfiguration() { }

        /// <summary>
        /// Hands the grid control to the base constructor; this class keeps no reference of its own
        /// to it.
        /// </summary>
        public BidDataMenuCommands_DampersConfiguration(UcBidData bidData) :base(bidData)
        {
        }

        /// <summary>
        /// Each handler is a delegate bound to the BidData instance present at the time of this
        /// call. The third Command argument is null for all seven entries.
        /// </summary>
        public override void AddCommandsToCommandManager()
        {
            _commandManager.Commands.Add(
              new
              Command(
                    menuItemChangeValue
                  , BidData.menuItemChangeValue_Click
                  , null
              ));

            _commandManager.Commands.Add(
                new
               Command(
                     menuItemSelectColumn
                   , BidData.menuItemSelectColumn_Click
                   , null
               ));

            _commandManager.Commands.Add(
              new
              Command(
                    menuItemFilterBySelectedData
                  , BidData.menuItemFilterBySelectedData_Click
                  , null
              ));

            _commandManager.Commands.Add(
                new
               Command(
                     menuItemDistinctValues
                   , BidData.menuItemDistinctValues_Click
                   , null
               ));

            _commandManager.Commands.Add(
              new
              Command(
                    menuItemRemoveFilter
                  , BidData.menuItemRemoveFilter_Click
                  , null
              ));

            _commandManager.Commands.Add(
                new
               Command(
                     menuItemSort
                   , BidData.menuItemSort_Click
                   , null
               ));

            _commandManager.Commands.Add(
              new
              Command(
                    menuItemCopyToClipboard
                  , BidData.menuItemCopyToClipboard_Click
                  , null
              ));

        }

        public override void CreateContextMenuItems()
        {
            // Replaces any earlier dictionary, so calling this again rebuilds the items from
            // scratch rather than appending to the old set.
            _contextMenuItems = new Dictionary<string, ToolStripItem>();

            // The same constant is passed as the first two arguments, and both trailing arguments
            // are empty strings. The returned item is then stored under its own Name.
            var menuItemChangeValue___ =
                CreateToolStripMenuItem
                (
                    menuItemChangeValue
                  , menuItemChangeValue
                  , ""
                  , ""
                );
            // Dictionary.Add throws ArgumentException on a repeated key, so each created item must
            // come back with a distinct Name.
            _contextMenuItems.Add(menuItemChangeValue___.Name, menuItemChangeValue___);

            var menuItemSelectColumn___ =
                CreateToolStripMenuItem
                (
                    menuItemSelectColumn
                  , menuItemSelectColumn
                  , ""
                  , ""
                );
            _contextMenuItems.Add(menuItemSelectColumn___.Name, menuItemSelectColumn___);

            var menuItemFilterBySelectedData___ =
                CreateToolStripMenuItem
                (
                    menuItemFilterBySelectedData
                  , menuItemFilterBySelectedData
                  , ""
                  , ""
                );
            _contextMenuItems.Add(menuItemFilterBySelectedData___.Name, menuItemFilterBySelectedData___);

            var menuItemDistinctValues___ =
                CreateToolStripMenuItem
                (
                    menuItemDistinctValues
                  , menuItemDistinctValues
                  , ""
                  , ""
                );
            _contextMenuItems.Add(menuItemDistinctValues___.Name, menuItemDistinctValues___);

            var menuItemRemoveFilter___ =
                CreateToolStripMenuItem
                (
                    menuItemRemoveFilter
                  , menuItemRemoveFilter
                  , ""
                  , ""
                );
            _contextMenuItems.Add(menuItemRemoveFilter___.Name, menuItemRemoveFilter___);

            var menuItemSort___ =
                CreateToolStripMenuItem
                (
                    menuItemSort
                  , menuItemSort
                  , ""
                  , ""
                );
            _contextMenuItems.Add(menuItemSort___.Name, menuItemSort___);

            var menuItemCopyToClipboard___ =
                CreateToolStripMenuItem
                (
                    menuItemCopyToClipboard
                  , menuItemCopyToClipboard
                  , ""
                  , ""
                );
            _contextMenuItems.Add(menuItemCopyToClipboard___.Name, menuItemCopyToClipboard___);

        }

        /// <summary>
        /// Only separators are handled here. HideRedundantSeparators runs on the main strip and
        /// then on the context strip, each independently.
        /// </summary>
        public override void HideCommands()
        {
            // Skips the main strip when it is null, has no item collection or has zero items, so
            // an unbuilt or empty menu is left alone.
            if
            (
                      menuStrip            != null
                   && menuStrip.Items      != null
                   && menuStrip.Items.Count > 0
            )
            {
                this.HideRedundantSeparators(menuStrip.Items);
            }

            // Checked apart from the main strip, so the context menu is still processed when the
            // main strip is absent.
            if
            (
                      contextMenuStrip            != null
                   && contextMenuStrip.Items      != null
                   && contextMenuStrip.Items.Count > 0
            )
            {
                this.HideRedundantSeparators(contextMenuStrip.Items);
            }

        }

    }
}
