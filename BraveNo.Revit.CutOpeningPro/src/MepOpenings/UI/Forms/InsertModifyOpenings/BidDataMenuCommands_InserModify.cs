/*
 * Connects the grid on the insert/modify openings form to a shared command framework. The
 * constructor hands the form's grid control to the base controller. AddCommandsToCommandManager
 * maps each menu key to a handler on the form or on that grid, and CreateContextMenuItems builds a
 * matching context menu item for each key. HideCommands tidies separators in both menus. The
 * enable override uses the element data behind the selected rows to decide whether the
 * accept-changes and delete-rows commands are available.
 */
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.UC;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.BIDGUI;
using BraveNo.Revit.Extentions.BIDGUI.CommandManager;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.InsertModifyOpenings
{
    public class BidDataMenuCommands_InserModify : BidDataCommandsController_Elements
    {
        /// <summary>
        /// The form this controller serves; bidDataCO and the accept command both read from it, so
        /// it must be set before either is used.
        /// </summary>
        public FormInsertModifyOpenings formInsertModifyOpenings { get; set; }

        /// <summary>
        /// Passes straight through to the form's bidData, so setting it replaces the grid on the
        /// form itself.
        /// </summary>
        public UcBidDataCO bidDataCO
        {
            get { return formInsertModifyOpenings.bidData; }
            set { formInsertModifyOpenings.bidData = value; }
        }


     

        /// <summary>
        /// Leaves formInsertModifyOpenings null; the property setter must be used before commands
        /// are added.
        /// </summary>
        public BidDataMenuCommands_InserModify() { }
        /// <summary>
        /// The base receives the form's grid cast to UcBidData, so the BidData handlers wired below
        /// act on that same control.
        /// </summary>
        public BidDataMenuCommands_InserModify(FormInsertModifyOpenings formInsertModifyOpenings) : base((UcBidData)formInsertModifyOpenings.bidData)
        {
            this.formInsertModifyOpenings = formInsertModifyOpenings;
        }

        public override void AddCommandsToCommandManager()
        {
            // The only command whose handler lives on the form rather than the grid; it runs the
            // same code as the form's accept-and-proceed button.
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemAgreeWithChanges4TreeView, formInsertModifyOpenings.buttonAgreeAndProceed_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemChangeValue, BidData.menuItemChangeValue_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemSelectColumn, BidData.menuItemSelectColumn_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemFilterBySelectedData, BidData.menuItemFilterBySelectedData_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemDistinctValues, BidData.menuItemDistinctValues_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemRemoveFilter, BidData.menuItemRemoveFilter_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemSort, BidData.menuItemSort_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemCopyToClipboard, BidData.menuItemCopyToClipboard_Click));
        }

        public override void CreateContextMenuItems()
        {
            // Rebuilt on each call, discarding earlier items; Dictionary.Add throws on a repeated
            // Name, so every key here must be distinct.
            _contextMenuItems = new Dictionary<string, ToolStripItem>();

            // The same constant is passed for both arguments, and the item is then stored under
            // its Name, keeping menu keys aligned with the command keys above.
            ToolStripMenuItem item0 = CreateToolStripMenuItem(GlobalConstants.menuItemAgreeWithChanges4TreeView, GlobalConstants.menuItemAgreeWithChanges4TreeView);
            _contextMenuItems.Add(item0.Name, item0);

            ToolStripMenuItem item1 = CreateToolStripMenuItem(GlobalConstants.menuItemChangeValue, GlobalConstants.menuItemChangeValue);
            _contextMenuItems.Add(item1.Name, item1);

            ToolStripMenuItem item2 = CreateToolStripMenuItem(GlobalConstants.menuItemSelectColumn, GlobalConstants.menuItemSelectColumn);
            _contextMenuItems.Add(item2.Name, item2);

            ToolStripMenuItem item3 = CreateToolStripMenuItem(GlobalConstants.menuItemFilterBySelectedData, GlobalConstants.menuItemFilterBySelectedData);
            _contextMenuItems.Add(item3.Name, item3);

            ToolStripMenuItem item4 = CreateToolStripMenuItem(GlobalConstants.menuItemDistinctValues, GlobalConstants.menuItemDistinctValues);
            _contextMenuItems.Add(item4.Name, item4);

            ToolStripMenuItem item5 = CreateToolStripMenuItem(GlobalConstants.menuItemRemoveFilter, GlobalConstants.menuItemRemoveFilter);
            _contextMenuItems.Add(item5.Name, item5);

            ToolStripMenuItem item6 = CreateToolStripMenuItem(GlobalConstants.menuItemSort, GlobalConstants.menuItemSort);
            _contextMenuItems.Add(item6.Name, item6);

            ToolStripMenuItem item7 = CreateToolStripMenuItem(GlobalConstants.menuItemCopyToClipboard, GlobalConstants.menuItemCopyToClipboard);
            _contextMenuItems.Add(item7.Name, item7);
        }


        public override void HideCommands()
        {
            // Skips a menu strip that is missing or has no items.
            if (menuStrip != null && menuStrip.Items != null && menuStrip.Items.Count > 0)
            {
                HideRedundantSeparators(menuStrip.Items);
            }
            if (contextMenuStrip != null && contextMenuStrip.Items != null && contextMenuStrip.Items.Count > 0)
            {
                HideRedundantSeparators(contextMenuStrip.Items);
            }
        }
        protected override void EnableCommandsWhichRequireElementFromActiveDocument(List<DataGridViewRow> selectedRows, List<DataGridViewColumn> selectedColumns)
        {
            // The base runs first so the states set below override what it decided.
            base.EnableCommandsWhichRequireElementFromActiveDocument(selectedRows, selectedColumns);
            if (!(selectedRows).IsNullOrEmpty())
            {
                var els = BidDataUtils.GetGridViewRowsElementInfos(selectedRows);
                if (!els.IsNullOrEmpty())
                {
                    // True when any selected element is in the Generic Models category; the
                    // category id is compared with the enum's underlying integer, which
                    // GetHashCode returns for an int-backed enum.
                    var exists = els.Any(x => x != null && x.Element != null && x.Element.Category != null && x.Element.Category.Id.IntegerValue== Autodesk.Revit.DB.BuiltInCategory.OST_GenericModel.GetHashCode());

                    // Delete rows stays disabled unless at least one such element is selected.
                    base.EnableCommand(GlobalConstants.menuItemDeleteRows, exists);

                    try
                    {
                        // Accept is enabled if any selected pair has a change state other than
                        // None; for example, states None and Add give true. If AdditionalData is
                        // not an ElementPair, the cast yields null, the property access throws,
                        // and the catch disables the command.
                        var exists2 = els.Any(x => x != null && x.AdditionalData != null && !((x.AdditionalData as ElementPair).PairStateType == Enums.ElementChangeType.None));
                        base.EnableCommand(GlobalConstants.menuItemAgreeWithChanges4TreeView, exists2);

                        exists2 = els.Any(x => x != null && x.AdditionalData != null && (x.AdditionalData as ElementPair).PairStateType != Enums.ElementChangeType.None && !((x.AdditionalData as ElementPair).PairStateType == Enums.ElementChangeType.Add));
                    }
                    catch
                    {
                        // Any exception while reading pair states leaves accept disabled.
                        base.EnableCommand(GlobalConstants.menuItemAgreeWithChanges4TreeView, false);
                    }
                    
                }
                else {
                    // Selected rows without element infos disable accept; with no rows selected,
                    // the state the base set is kept.
                    base.EnableCommand(GlobalConstants.menuItemAgreeWithChanges4TreeView, false);
                }
            }
        }
    }
}
