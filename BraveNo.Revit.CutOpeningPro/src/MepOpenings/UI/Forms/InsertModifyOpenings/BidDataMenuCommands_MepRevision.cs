/*
 * Connects the opening-revision grid's menu and context-menu commands to click handlers on the
 * insert/modify form and its grid control, and turns each command on or off for the current
 * selection. AddCommandsToCommandManager maps each menu-item key to a handler, and
 * CreateContextMenuItems builds ToolStrip items under the same keys, so a new command needs an
 * entry in both. Enabling depends on what the selected rows carry: the element's category, the
 * change state of the attached ElementPair, and whether the cutting openings share one host. The
 * form must be assigned before commands are added, because the handlers and bidDataCO are read
 * through it.
 */
using BraveNo.ElementExtentions;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.UC;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.Revit.CutOpeningPro.Utils;
using BraveNo.Revit.Extentions.BIDGUI;
using BraveNo.Revit.Extentions.BIDGUI.CommandManager;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.InsertModifyOpenings
{
    public class BidDataMenuCommands_MepRevision : BidDataCommandsController_Elements
    {
        /// <summary>
        /// Source of the form-level handlers and of the grid; while it is null, reading bidDataCO
        /// throws NullReferenceException.
        /// </summary>
        public FormInsertModifyOpenings formInsertModifyOpenings { get; set; }

        /// <summary>
        /// Has no storage of its own: get and set go straight to the form's bidData, so setting it
        /// replaces the form's grid control.
        /// </summary>
        public UcBidDataCO bidDataCO
        {
            get { return formInsertModifyOpenings.bidData; }

            set { formInsertModifyOpenings.bidData = value; }
        }

        /// <summary>
        /// Leaves formInsertModifyOpenings null; it must be set before AddCommandsToCommandManager
        /// runs or bidDataCO is read.
        /// </summary>
        public BidDataMenuCommands_MepRevision() : base()
        {
        }

        /// <summary>
        /// The base receives the form's bidData as a UcBidData reference, so at construction
        /// base.BidData and bidDataCO refer to the same control object.
        /// </summary>
        public BidDataMenuCommands_MepRevision(FormInsertModifyOpenings formInsertModifyOpenings) : base((UcBidData)formInsertModifyOpenings.bidData)
        {
            this.formInsertModifyOpenings = formInsertModifyOpenings;
        }

        /// <summary>
        /// Accept, undo, join and unjoin call handlers on the form, row deletion calls the
        /// opening-specific handler on bidDataCO, and the generic grid actions call handlers on
        /// base.BidData.
        /// </summary>
        public override void AddCommandsToCommandManager()
        {
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemAgreeWithChanges4TreeView, formInsertModifyOpenings.buttonAgreeAndProceed_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemUndoChanges4TreeView, formInsertModifyOpenings.buttonUndoAndProceed_Click));
            _commandManager.Commands.Add(new Command(GlobalParametersOpenings.menuItemJoinOpenings, formInsertModifyOpenings.JoinOpenings_Click));
            _commandManager.Commands.Add(new Command(GlobalParametersOpenings.menuItemUnjoinOpenings, formInsertModifyOpenings.UnjointOpenings_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemDeleteRows, bidDataCO.menuItemDeleteOpeningRows_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemChangeValue, base.BidData.menuItemChangeValue_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemSelectColumn, base.BidData.menuItemSelectColumn_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemFilterBySelectedData, base.BidData.menuItemFilterBySelectedData_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemDistinctValues, base.BidData.menuItemDistinctValues_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemRemoveFilter, base.BidData.menuItemRemoveFilter_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemSort, base.BidData.menuItemSort_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemCopyToClipboard, base.BidData.menuItemCopyToClipboard_Click));
        }

        /// <summary>
        /// Rebuilds the dictionary on each call, dropping earlier items; Dictionary.Add throws
        /// ArgumentException on a repeated key, so every item's Name must differ from the others.
        /// </summary>
        public override void CreateContextMenuItems()
        {
            _contextMenuItems = new Dictionary<string, ToolStripItem>();

            // Join and unjoin pass a string looked up by their own key as the last argument, while
            // the other items pass empty strings for both of their last two arguments.
            var joinOpeningsToolStripMenuItem = CreateToolStripMenuItem(GlobalParametersOpenings.menuItemJoinOpenings, GlobalParametersOpenings.menuItemJoinOpenings, "", Ac.Mui.Localization.GetString(GlobalParametersOpenings.menuItemJoinOpenings));
            _contextMenuItems.Add(joinOpeningsToolStripMenuItem.Name, joinOpeningsToolStripMenuItem);

            var unjoinOpeningsToolStripMenuItem = CreateToolStripMenuItem(GlobalParametersOpenings.menuItemUnjoinOpenings, GlobalParametersOpenings.menuItemUnjoinOpenings, "", Ac.Mui.Localization.GetString(GlobalParametersOpenings.menuItemUnjoinOpenings));
            _contextMenuItems.Add(unjoinOpeningsToolStripMenuItem.Name, unjoinOpeningsToolStripMenuItem);

            var newDataMenuItem = CreateToolStripMenuItem(GlobalConstants.menuItemAgreeWithChanges4TreeView, GlobalConstants.menuItemAgreeWithChanges4TreeView, "", "");
            _contextMenuItems.Add(newDataMenuItem.Name, newDataMenuItem);

            var oldDataMenuItem = CreateToolStripMenuItem(GlobalConstants.menuItemUndoChanges4TreeView, GlobalConstants.menuItemUndoChanges4TreeView, "", "");
            _contextMenuItems.Add(oldDataMenuItem.Name, oldDataMenuItem);

            var changeValueToolStripMenuItem = CreateToolStripMenuItem(GlobalConstants.menuItemChangeValue, GlobalConstants.menuItemChangeValue, "", "");
            _contextMenuItems.Add(changeValueToolStripMenuItem.Name, changeValueToolStripMenuItem);

            var deleteRowsToolStripMenuItem = CreateToolStripMenuItem(GlobalConstants.menuItemDeleteRows, GlobalConstants.menuItemDeleteRows, "", "");
            _contextMenuItems.Add(deleteRowsToolStripMenuItem.Name, deleteRowsToolStripMenuItem);

            var selectColumnToolStripMenuItem = CreateToolStripMenuItem(GlobalConstants.menuItemSelectColumn, GlobalConstants.menuItemSelectColumn, "", "");
            _contextMenuItems.Add(selectColumnToolStripMenuItem.Name, selectColumnToolStripMenuItem);

            var filterBySelectedDataToolStripMenuItem = CreateToolStripMenuItem(GlobalConstants.menuItemFilterBySelectedData, GlobalConstants.menuItemFilterBySelectedData, "", "");
            _contextMenuItems.Add(filterBySelectedDataToolStripMenuItem.Name, filterBySelectedDataToolStripMenuItem);

            var distinctValuesToolStripMenuItem = CreateToolStripMenuItem(GlobalConstants.menuItemDistinctValues, GlobalConstants.menuItemDistinctValues, "", "");
            _contextMenuItems.Add(distinctValuesToolStripMenuItem.Name, distinctValuesToolStripMenuItem);

            var removeFilterToolStripMenuItem2 = CreateToolStripMenuItem(GlobalConstants.menuItemRemoveFilter, GlobalConstants.menuItemRemoveFilter, "", "");
            _contextMenuItems.Add(removeFilterToolStripMenuItem2.Name, removeFilterToolStripMenuItem2);

            var sortToolStripMenuItem = CreateToolStripMenuItem(GlobalConstants.menuItemSort, GlobalConstants.menuItemSort, "", "");
            _contextMenuItems.Add(sortToolStripMenuItem.Name, sortToolStripMenuItem);

            var copyToClipboardToolStripMenuItem = CreateToolStripMenuItem(GlobalConstants.menuItemCopyToClipboard, GlobalConstants.menuItemCopyToClipboard, "", "");
            _contextMenuItems.Add(copyToClipboardToolStripMenuItem.Name, copyToClipboardToolStripMenuItem);
        }

        /// <summary>
        /// Only tidies separators; the checks skip a strip that is null or has no items, so calling
        /// this before the menus exist does nothing.
        /// </summary>
        public override void HideCommands()
        {
            if ((menuStrip != null) && (menuStrip.Items != null) && (menuStrip.Items.Count > 0))
            {
                HideRedundantSeparators(menuStrip.Items);
            }

            if ((contextMenuStrip != null) && (contextMenuStrip.Items != null) && (contextMenuStrip.Items.Count > 0))
            {
                HideRedundantSeparators(contextMenuStrip.Items);
            }
        }

        /// <summary>
        /// The base logic runs first and this override then sets the opening-specific items; with
        /// no selected rows nothing here changes, so those items keep whatever state they had
        /// before.
        /// </summary>
        protected override void EnableCommandsWhichRequireElementFromActiveDocument(List<DataGridViewRow> selectedRows, List<DataGridViewColumn> selectedColumns)
        {
            base.EnableCommandsWhichRequireElementFromActiveDocument(selectedRows, selectedColumns);

            if (!Utilities.CollectionUtils.IsNullOrEmpty(selectedRows))
            {
                // Rows can be selected yet resolve to no element infos; the else branch below then
                // disables all five opening commands.
                var gridViewRowsElementInfos = BidDataUtils.GetGridViewRowsElementInfos(selectedRows);
                if (!Utilities.CollectionUtils.IsNullOrEmpty(gridViewRowsElementInfos))
                {
                    // Deletion needs at least one selected row whose element is in the Generic
                    // Model category; rows showing other elements alone leave it disabled.
                    var hasFamilyInstance = gridViewRowsElementInfos.Any(x => ((x != null) && (x.Element != null) && (x.Element.Category != null) && x.Element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel));

                    EnableCommand(GlobalConstants.menuItemDeleteRows, hasFamilyInstance);

                    try
                    {
                        // If AdditionalData holds something other than an ElementPair, the cast
                        // yields null, reading PairStateType throws, and the catch disables both
                        // accept and undo.
                        var pairStateTypeIsNotNone = gridViewRowsElementInfos.Any(x => ((x != null) && (x.AdditionalData != null) && ((x.AdditionalData as ElementPair).PairStateType != ElementChangeType.None)));
                        EnableCommand(GlobalConstants.menuItemAgreeWithChanges4TreeView, pairStateTypeIsNotNone);

                        // Undo needs a state that is neither None nor Add and for which
                        // IsUndoAvailable is true; for example, a selection holding only Add rows
                        // enables accept but not undo.
                        pairStateTypeIsNotNone = gridViewRowsElementInfos.Any(x => ((x != null) && (x.AdditionalData != null) && ((x.AdditionalData as ElementPair).PairStateType != ElementChangeType.None) && ((x.AdditionalData as ElementPair).PairStateType != ElementChangeType.Add) && ElementChangeTypeUtils.IsUndoAvailable((x.AdditionalData as ElementPair).PairStateType)));
                        EnableCommand(GlobalConstants.menuItemUndoChanges4TreeView, pairStateTypeIsNotNone);
                    }
                    catch
                    {
                        EnableCommand(GlobalConstants.menuItemAgreeWithChanges4TreeView, false);
                        EnableCommand(GlobalConstants.menuItemUndoChanges4TreeView, false);
                    }

                    // Join and unjoin look at the cutting-element rows of every pair touched by
                    // the selection, found through the distinct pair GUIDs, not only at the rows
                    // the user clicked.
                    var selectedPairGuids = selectedRows.GetDistinctPairGuids();
                    var selectedOpeningCuttingInfos = BidDataUtils.GetGridViewRowsElementInfos(bidDataCO.CollectCuttingElementRowsByPairGuids(selectedPairGuids));

                    // Both flags start false, so any exception in the block below leaves join and
                    // unjoin disabled.
                    var joinEnabled = false;
                    var unjoinEnabled = false;
                    try
                    {
                        // Keeps only infos that have an element, have AdditionalData and are in
                        // the Generic Model category; infos with a null element are removed
                        // through the final return true.
                        selectedOpeningCuttingInfos.RemoveAll(x =>
                        {
                            if (x.Element != null)
                            {
                                return (x.Element == null) || (x.AdditionalData == null) || (x.Element != null && x.Element.Category.Id.IntegerValue != (int)BuiltInCategory.OST_GenericModel);
                            }
                            return true;
                        });
                        if (!Utilities.CollectionUtils.IsNullOrEmpty(selectedOpeningCuttingInfos))
                        {
                            // Unjoin is offered when at least one remaining opening counts as
                            // joined, even if the others are not.
                            unjoinEnabled = selectedOpeningCuttingInfos.Any(x => ElementPairUtils.IsOpeningJoined(x.AdditionalData as ElementPair));

                            // The first opening's host UniqueId is the reference; join needs two
                            // or more openings that all share it, so openings on wall A, wall A
                            // and wall B leave join disabled.
                            var hostGuid = (selectedOpeningCuttingInfos[0].AdditionalData as ElementPair).HostElement?.oElement?.UniqueId;
                            if ((selectedOpeningCuttingInfos.Count > 1) && (!string.IsNullOrWhiteSpace(hostGuid)))
                            {
                                joinEnabled = selectedOpeningCuttingInfos.All(x => (x.AdditionalData as ElementPair).HostElement.oElement.UniqueId == hostGuid);
                            }
                        }
                    }
                    catch { }

                    // Enable/disable join/unjoin menu item
                    EnableCommand(GlobalParametersOpenings.menuItemJoinOpenings, joinEnabled);
                    // A selection can enable both join and unjoin at once, for example two joined
                    // openings on the same host.
                    EnableCommand(GlobalParametersOpenings.menuItemUnjoinOpenings, unjoinEnabled);
                }
                else
                {
                    // Reached when the selected rows carry no element infos, so no command that
                    // depends on an element or a pair can apply.
                    EnableCommand(GlobalConstants.menuItemDeleteRows, false);
                    EnableCommand(GlobalConstants.menuItemAgreeWithChanges4TreeView, false);
                    EnableCommand(GlobalConstants.menuItemUndoChanges4TreeView, false);

                    EnableCommand(GlobalParametersOpenings.menuItemJoinOpenings, false);
                    EnableCommand(GlobalParametersOpenings.menuItemUnjoinOpenings, false);
                }
            }
        }
    }
}
