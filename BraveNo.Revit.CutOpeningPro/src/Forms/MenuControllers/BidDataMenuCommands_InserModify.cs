/*
 * Sets up commands for the grid inside FormInsertModifyOpenings. Besides the seven generic grid
 * actions bound to BidData, it adds an agree command wired to the form's own button handler. It
 * builds a context-menu item for each of the eight names. The form reference is kept in a
 * property, and both the base grid and bidDataCO come from the form's bidData. The enabling
 * override runs the base checks first, then inspects the element infos of the selected rows. It
 * uses them to switch delete-rows on for generic models and to switch the agree command on for
 * rows whose element pair shows a change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BraveNo.ElementExtentions;
using BraveNo.Revit.CutOpeningPro.Forms.OpeningInterferenceReader;
using BraveNo.Revit.Extentions.BIDGUI.CommandManager;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using Autodesk.Revit.DB;
using static BraveNo.Revit.Extentions.BIDGUI.GlobalConstants;

namespace BraveNo.Revit.CutOpeningPro.Forms.MenuControllers
{
    /// <summary>
    /// Differs from the dampers controller by the extra agree command and by the selection-based
    /// enabling of delete-rows and agree.
    /// </summary>
    public class BidDataMenuCommands_InserModify : BidDataCommandsController_Elements
    {
        /// <summary>
        /// Supplies both the grid and the agree handler. It must be set before
        /// AddCommandsToCommandManager, which reads buttonAgreeAndProceed_Click from it.
        /// </summary>
        public FormInsertModifyOpenings formInsertModifyOpenings { get; set; }
        /// <summary>
        /// Reads and writes pass straight through to the form's bidData. Both accessors therefore
        /// throw NullReferenceException while formInsertModifyOpenings is null, as it is after the
        /// parameterless constructor.
        /// </summary>
        public MepOpenings.UI.Forms.UC.UcBidDataCO bidDataCO { get => formInsertModifyOpenings.bidData; set => formInsertModifyOpenings.bidData = value; } 

        /// <summary>
        /// Leaves formInsertModifyOpenings null, so it has to be assigned before commands are
        /// registered or bidDataCO is touched.
        /// </summary>
        public BidDataMenuCommands_InserModify() { }

        /// <summary>
        /// The base receives the grid the form holds at this moment. A later assignment through
        /// bidDataCO changes the form's field, not this argument.
        /// </summary>
        public BidDataMenuCommands_InserModify(FormInsertModifyOpenings formInsertModifyOpenings) :base(formInsertModifyOpenings.bidData)
        {
            this.formInsertModifyOpenings = formInsertModifyOpenings;
        }


        /// <summary>
        /// The agree command is registered first and bound to the form's
        /// buttonAgreeAndProceed_Click, so the menu entry and the form button run the same handler.
        /// The other seven match the generic grid commands.
        /// </summary>
        public override void AddCommandsToCommandManager()
        {
            _commandManager.Commands.Add(
                new
               Command(
                     menuItemAgreeWithChanges4TreeView
                   , formInsertModifyOpenings.buttonAgreeAndProceed_Click
                   , null
               ));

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
            // Replaced on each call rather than extended, so eight items result every time. A
            // repeated Name would make Add throw ArgumentException.
            _contextMenuItems = new Dictionary<string, ToolStripItem>();

            var menuItemAgreeWithChanges4TreeView___ =
                CreateToolStripMenuItem
                (
                    menuItemAgreeWithChanges4TreeView
                  , menuItemAgreeWithChanges4TreeView
                  , ""
                  , ""
                );
            _contextMenuItems.Add(menuItemAgreeWithChanges4TreeView___.Name, menuItemAgreeWithChanges4TreeView___);

            var menuItemChangeValue___ =
                CreateToolStripMenuItem
                (
                    menuItemChangeValue
                  , menuItemChangeValue
                  , ""
                  , ""
                );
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
        /// Same separator handling as the dampers controller: the main strip first, then the
        /// context strip, each skipped when it is null or empty.
        /// </summary>
        public override void HideCommands()
        {
            if
            (
                      menuStrip            != null
                   && menuStrip.Items      != null
                   && menuStrip.Items.Count > 0
            )
            {
                this.HideRedundantSeparators(menuStrip.Items);
            }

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

        /// <summary>
        /// Runs the base enabling first, then overrides only the delete-rows and agree states. With
        /// a null or empty selection nothing here runs, so whatever the base decided stands.
        /// </summary>
        protected override void EnableCommandsWhichRequireElementFromActiveDocument(
List<DataGridViewRow> selectedRows, List<DataGridViewColumn> selectedColumns)
        {
            base.EnableCommandsWhichRequireElementFromActiveDocument(selectedRows, selectedColumns);

            if
            (
                !Utilities.CollectionUtils.IsNullOrEmpty(selectedRows)
            )
            {
                // Element infos are read from the selected rows. If none come back, only the agree
                // command is disabled, and delete-rows keeps the state the base gave it.
                List<ElementInfoCS> elementInfos = BidDataUtils.GetGridViewRowsElementInfos(selectedRows);

                if
                (
                    !Utilities.CollectionUtils.IsNullOrEmpty(elementInfos)
                )
                {
                    // True when at least one info has an element whose category id equals the
                    // Generic Model built-in category. A null info, element or category counts as
                    // no match. Example: selecting a generic model and a duct enables delete-rows,
                    // while two ducts disable it.
                    bool hasGenericModelToDelete = 
                        elementInfos.Any
                        (
                            x =>
                                x                            != null  &&
                                x.Element                    != null  &&
                                x.Element.Category           != null  &&
                                x.Element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel
                        );
                    EnableCommand(menuItemDeleteRows, hasGenericModelToDelete);

                    // AdditionalData is cast with as. When it is not an ElementPair the cast
                    // yields null and reading PairStateType throws, which lands in the catch
                    // below.
                    try
                    {
                        // Enables agree when any row's pair state is other than None. For example,
                        // states None and Add give true, while all None gives false.
                        bool hasElementsToUndoChanges =
                        elementInfos.Any
                        (
                            x =>
                                x                           != null              &&
                                x.AdditionalData            != null              &&
                                (x.AdditionalData as Models.Pair.ElementPair).PairStateType != Enums.ElementChangeType.None
                        );

                        EnableCommand(menuItemAgreeWithChanges4TreeView, hasElementsToUndoChanges);


                        hasElementsToUndoChanges =
                        elementInfos.Any
                        (
                            x =>
                                x                           != null              &&
                                x.AdditionalData            != null              &&
                                (x.AdditionalData as Models.Pair.ElementPair).PairStateType != Enums.ElementChangeType.None &&
                                (x.AdditionalData as Models.Pair.ElementPair).PairStateType != Enums.ElementChangeType.Add
                        );
                    }
                    catch
                    {
                        // Any exception from the checks above leaves the agree command disabled.
                        // Delete-rows, already set before the try, keeps its state.
                        EnableCommand(menuItemAgreeWithChanges4TreeView, false); 
                    }

                }
                else
                {
                    // No element infos for the selection means there are no changes to agree with,
                    // so the agree command is turned off.
                    EnableCommand(menuItemAgreeWithChanges4TreeView, false);
                }
            }


        }

    }
}
