/*
 * Connects the structural-openings form to the shared grid command framework. Menu-item name
 * constants are bound to handlers on the form, on its bid-data control and on the inherited grid,
 * and context-menu items are built under the same constants. Command enablement is then recomputed
 * from the selected grid rows. The form is the shared state, and the bid-data property reads and
 * writes through it, so a form must be set before any member that touches it runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using BraveNo.ElementExtentions;
using BraveNo.Utilities;
using BraveNo.Revit.Extentions.BIDGUI;
using BraveNo.Revit.Extentions.BIDGUI.CommandManager;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.Extentions.BIDGUI.Utils;

using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
using BraveNo.Revit.CutOpeningPro.Forms.StructuralOpenings;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.UC;

namespace BraveNo.Revit.CutOpeningPro.Forms.MenuControllers
{
    public class BidDataMenuCommands_StructuralOpenings : BidDataCommandsController_Elements
    {
        #region Properties

        /// <summary>
        /// Supplies the handlers for Insert/Update, Recheck, Join and Unjoin, and holds the
        /// bid-data control that bidDataCO exposes.
        /// </summary>
        public FormStructuralOpenings formInsertModifyOpenings { get; set; }

        /// <summary>
        /// Has no backing field of its own: both accessors go straight to the form, so they throw
        /// NullReferenceException while formInsertModifyOpenings is null.
        /// </summary>
        public UcBidDataCO bidDataCO 
        {
            get { return formInsertModifyOpenings.bidData; }
            set { formInsertModifyOpenings.bidData = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves the form null, so formInsertModifyOpenings must be assigned before
        /// AddCommandsToCommandManager or bidDataCO is used.
        /// </summary>
        public BidDataMenuCommands_StructuralOpenings() { }
        /// <summary>
        /// The base receives the form's bid-data control at construction, so a null form throws
        /// here before the property is set.
        /// </summary>
        public BidDataMenuCommands_StructuralOpenings(FormStructuralOpenings formInsertModifyOpenings)
            : base(formInsertModifyOpenings.bidData)
        {
            this.formInsertModifyOpenings = formInsertModifyOpenings;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The four opening commands call methods on the form. Delete calls the structural-opening
        /// handler on bidDataCO rather than a handler on the inherited BidData. The remaining six
        /// grid commands call BidData handlers and pass an explicit null third argument.
        /// </summary>
        public override void AddCommandsToCommandManager()
        {
            _commandManager.Commands.Add(new Command(GlobalParametersOpenings.menuItemInsertUpdate, new Command.ExecuteHandler(formInsertModifyOpenings.buttonProceed_Click)));
            _commandManager.Commands.Add(new Command(GlobalParametersOpenings.menuItemRecheckChanges, new Command.ExecuteHandler(formInsertModifyOpenings.buttonRecheck_Click)));
            _commandManager.Commands.Add(new Command(GlobalParametersOpenings.menuItemJoinOpenings, new Command.ExecuteHandler(formInsertModifyOpenings.JoinOpenings_Click)));
            _commandManager.Commands.Add(new Command(GlobalParametersOpenings.menuItemUnjoinOpenings, new Command.ExecuteHandler(formInsertModifyOpenings.UnjointOpenings_Click)));

            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemDeleteRows, new Command.ExecuteHandler(bidDataCO.menuItemDeleteStructuralOpeningRows_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemChangeValue, new Command.ExecuteHandler(BidData.menuItemChangeValue_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemSelectColumn, new Command.ExecuteHandler(BidData.menuItemSelectColumn_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemFilterBySelectedData, new Command.ExecuteHandler(BidData.menuItemFilterBySelectedData_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemDistinctValues, new Command.ExecuteHandler(BidData.menuItemDistinctValues_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemRemoveFilter, new Command.ExecuteHandler(BidData.menuItemRemoveFilter_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemSort, new Command.ExecuteHandler(BidData.menuItemSort_Click), null));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemCopyToClipboard, new Command.ExecuteHandler(BidData.menuItemCopyToClipboard_Click), null));
        }
        public override void CreateContextMenuItems()
        {
            // Replaces any earlier dictionary, so each call rebuilds the item set from scratch.
            // Items are keyed by Name, so Add throws ArgumentException if two constants share a
            // value.
            _contextMenuItems = new Dictionary<string, ToolStripItem>();
            // Only Join and Unjoin get display text, looked up from localized resources by their
            // own name constant; every other item passes an empty string in that position.
            ToolStripMenuItem wall = BidDataCommandsController.CreateToolStripMenuItem(GlobalParametersOpenings.menuItemJoinOpenings, GlobalParametersOpenings.menuItemJoinOpenings, "", Ac.Mui.Localization.GetString(GlobalParametersOpenings.menuItemJoinOpenings));
            _contextMenuItems.Add(wall.Name, wall);
            ToolStripMenuItem floor = BidDataCommandsController.CreateToolStripMenuItem(GlobalParametersOpenings.menuItemUnjoinOpenings, GlobalParametersOpenings.menuItemUnjoinOpenings, "", Ac.Mui.Localization.GetString(GlobalParametersOpenings.menuItemUnjoinOpenings));
            _contextMenuItems.Add(floor.Name, floor);


            ToolStripMenuItem proccessTree = BidDataCommandsController.CreateToolStripMenuItem(GlobalParametersOpenings.menuItemInsertUpdate, GlobalParametersOpenings.menuItemInsertUpdate, "menuItemProccessTree", "");
            _contextMenuItems.Add(proccessTree.Name, proccessTree);
            ToolStripMenuItem refreshChanges = BidDataCommandsController.CreateToolStripMenuItem(GlobalParametersOpenings.menuItemRecheckChanges, GlobalParametersOpenings.menuItemRecheckChanges, "menuItemRefreshChanges", "");
            _contextMenuItems.Add(refreshChanges.Name, refreshChanges);
            ToolStripMenuItem changeValue = BidDataCommandsController.CreateToolStripMenuItem(GlobalConstants.menuItemChangeValue, GlobalConstants.menuItemChangeValue, "", "");
            _contextMenuItems.Add(changeValue.Name, changeValue);
            ToolStripMenuItem deleteRows = BidDataCommandsController.CreateToolStripMenuItem(GlobalConstants.menuItemDeleteRows, GlobalConstants.menuItemDeleteRows, "", "");
            _contextMenuItems.Add(deleteRows.Name, deleteRows);
            ToolStripMenuItem selectAcrCol = BidDataCommandsController.CreateToolStripMenuItem(GlobalConstants.menuItemSelectColumn, GlobalConstants.menuItemSelectColumn, "", "");
            _contextMenuItems.Add(selectAcrCol.Name, selectAcrCol);
            ToolStripMenuItem selectFiltered = BidDataCommandsController.CreateToolStripMenuItem(GlobalConstants.menuItemFilterBySelectedData, GlobalConstants.menuItemFilterBySelectedData, "", "");
            _contextMenuItems.Add(selectFiltered.Name, selectFiltered);
            ToolStripMenuItem distinctValue = BidDataCommandsController.CreateToolStripMenuItem(GlobalConstants.menuItemDistinctValues, GlobalConstants.menuItemDistinctValues, "", "");
            _contextMenuItems.Add(distinctValue.Name, distinctValue);
            ToolStripMenuItem removeFilter = BidDataCommandsController.CreateToolStripMenuItem(GlobalConstants.menuItemRemoveFilter, GlobalConstants.menuItemRemoveFilter, "", "");
            _contextMenuItems.Add(removeFilter.Name, removeFilter);
            ToolStripMenuItem sortOrder = BidDataCommandsController.CreateToolStripMenuItem(GlobalConstants.menuItemSort, GlobalConstants.menuItemSort, "", "");
            _contextMenuItems.Add(sortOrder.Name, sortOrder);
            ToolStripMenuItem copy = BidDataCommandsController.CreateToolStripMenuItem(GlobalConstants.menuItemCopyToClipboard, GlobalConstants.menuItemCopyToClipboard, "", "");
            _contextMenuItems.Add(copy.Name, copy);
        }

        /// <summary>
        /// Disables no command; it only tidies separators. Each strip is skipped when it is null or
        /// has no items.
        /// </summary>
        public override void HideCommands()
        {
            if (menuStrip != null)
            {
                if (menuStrip.Items != null && menuStrip.Items.Count > 0)
                {
                    HideRedundantSeparators(menuStrip.Items);
                }
            }

            if (contextMenuStrip != null)
            {
                if (contextMenuStrip.Items != null && contextMenuStrip.Items.Count > 0)
                {
                    HideRedundantSeparators(contextMenuStrip.Items);
                }
            }
        }

        /// <summary>
        /// Runs the base enablement first and then overrides Delete, Insert/Update, Join and Unjoin
        /// from the selected rows. Recheck is always switched on at the end.
        /// </summary>
        protected override void EnableCommandsWhichRequireElementFromActiveDocument(List<DataGridViewRow> selectedRows, List<DataGridViewColumn> selectedColumns)
        {
            base.EnableCommandsWhichRequireElementFromActiveDocument(selectedRows, selectedColumns);
            
            // With a null or empty selection the whole block is skipped, so Delete, Insert/Update,
            // Join and Unjoin keep whatever state the base call left.
            if (!selectedRows.IsNullOrEmpty())
            {
                List<ElementInfoCS> selectedElementsInfoCS = BidDataUtils.GetGridViewRowsElementInfos(selectedRows);
                if (!selectedElementsInfoCS.IsNullOrEmpty())
                {
                    // Delete is enabled when any selected row carries an ElementPair with an
                    // oElement. A non-pair AdditionalData is treated as having no oElement,
                    // since this line sits outside the try.
                    bool deleteEnabled = selectedElementsInfoCS
                        .Any(x => x != null
                            && x.Element != null
                            && x.AdditionalData != null
                            && (x.AdditionalData as ElementPair)?.oElement != null);
                    EnableCommand(GlobalConstants.menuItemDeleteRows, deleteEnabled);

                    bool joinEnabled = false;
                    bool unjoinEnabled = false;

                    try
                    {
                        // Insert/Update turns on when any row holds a pair whose state is not
                        // None. If AdditionalData is non-null but not an ElementPair, the cast
                        // yields null and the property access throws, which lands in the catch
                        // below.
                        bool proccessGeometryEnabled = selectedElementsInfoCS
                            .Any(x => x != null &&
                            x.AdditionalData != null && (x.AdditionalData as ElementPair).PairStateType != ElementChangeType.None);

                        EnableCommand(GlobalParametersOpenings.menuItemInsertUpdate, proccessGeometryEnabled);

                        // Removes highlight regions and analytical links from the local list, so
                        // the Join and Unjoin checks and the host comparison only see opening
                        // rows.
                        selectedElementsInfoCS.RemoveAll(x => x.Element?.Category?.Id.IntegerValue == (int)Autodesk.Revit.DB.BuiltInCategory.OST_PlanHighlightRegion ||
                                                            x.Element?.Category?.Id.IntegerValue == (int)Autodesk.Revit.DB.BuiltInCategory.OST_AnalyticalLinks); //leave only oepnings;

                        // works only if only rectangular structural openings are selected
                        if (!selectedElementsInfoCS.IsNullOrEmpty())
                        {
                            // Keeps only pairs whose state is None, so Join and Unjoin are offered
                            // only for openings with no pending change.
                            selectedElementsInfoCS.RemoveAll(x => x.AdditionalData == null ||
                                                            (x.AdditionalData as ElementPair).PairStateType != ElementChangeType.None);
                            if (!selectedElementsInfoCS.IsNullOrEmptyIList())
                            {
                                // Unjoin needs just one remaining opening that ElementPairUtils
                                // reports as joined, even when the others are not joined.
                                unjoinEnabled = selectedElementsInfoCS
                                            .Any(x => ElementPairUtils.IsOpeningJoined((x.AdditionalData as ElementPair)));
                                // The first remaining opening's host UniqueId is the reference for
                                // the Join check. Example: the selection holds a highlight region
                                // with null AdditionalData, two unchanged openings in wall W1 and
                                // a changed opening in W2. Insert/Update turns on, the region and
                                // the changed opening are removed, and two W1 openings remain, so
                                // Join turns on.
                                string hostGuid = (selectedElementsInfoCS[0].AdditionalData as ElementPair).HostElement.oElement.UniqueId;
                                // these are structural rectangular openings, but hey may be in more than one host
                                if (selectedElementsInfoCS.Count > 1)
                                {
                                    // Join is enabled only when two or more unchanged openings
                                    // all share this host. A single opening, or openings in
                                    // different hosts, leaves Join off.
                                    joinEnabled = selectedElementsInfoCS.All(x => (x.AdditionalData as ElementPair).HostElement.oElement.UniqueId == hostGuid);
                                }
                            }
                        }

                    }
                    catch
                    {
                        // structural openings and arch openings are not mixed, this happens only in this case
                        EnableCommand(GlobalParametersOpenings.menuItemInsertUpdate, false);
                    }
                    // Join and Unjoin are applied after the try, so a throw leaves each at false
                    // unless it was set before the throw. For example, Unjoin keeps true if the
                    // host lookup throws after it was computed.
                    EnableCommand(GlobalParametersOpenings.menuItemJoinOpenings, joinEnabled);
                    EnableCommand(GlobalParametersOpenings.menuItemUnjoinOpenings, unjoinEnabled);
                }
                else
                {
                    // Reached when the selected rows yield no element info. Every
                    // selection-dependent command is turned off, but Recheck is still enabled
                    // below.
                    EnableCommand(GlobalConstants.menuItemDeleteRows, false);
                    EnableCommand(GlobalParametersOpenings.menuItemInsertUpdate, false);
                    EnableCommand(GlobalParametersOpenings.menuItemJoinOpenings, false);
                    EnableCommand(GlobalParametersOpenings.menuItemUnjoinOpenings, false);

                }
            }
            // Set unconditionally and last, so a re-check stays available with no selection and
            // after any exception above.
            EnableCommand(GlobalParametersOpenings.menuItemRecheckChanges, true);


        }
        #endregion
    }
}
