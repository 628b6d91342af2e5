/*
 * Connects the dampers insert/modify form's grid to the shared bid-data command framework. It
 * registers click handlers, builds the context menu, tidies menu separators and turns two commands
 * on or off from the selected rows. AddCommandsToCommandManager maps each menu-item constant to a
 * handler on the form, on its dampers control or on the base BidData control, and
 * CreateContextMenuItems builds context-menu entries for the same nine constants. When the
 * selection changes, EnableCommandsWhichRequireElementFromActiveDocument runs the base enabling
 * first and then decides delete and agree itself. bidDataDampers reads and writes through
 * formInsertModifyOpenings, so that form must be set before the property or the command
 * registration is used.
 */
using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
using BraveNo.Revit.CutOpeningPro.Forms.DamperUI;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.BIDGUI.CommandManager;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Utilities;
using System.Linq;
using System.Windows.Forms;
using GlobalConstants = BraveNo.Revit.Extentions.BIDGUI.GlobalConstants;

namespace BraveNo.Revit.CutOpeningPro.Forms.MenuControllers
{
    public class BidDataMenuCommands_InserModifyDampers : BidDataCommandsController_Elements
    {
        /// <summary>
        /// Form that owns the dampers grid and the agree-and-proceed handler; the constructor that
        /// takes a form stores it here.
        /// </summary>
        public FormInsertModifyDampers formInsertModifyOpenings { get; set; }
        /// <summary>
        /// Pass-through to the form's bidData control; reading or writing it while
        /// formInsertModifyOpenings is null throws a NullReferenceException.
        /// </summary>
        public UcBidDataDampers bidDataDampers
        {
            get
            {
                return formInsertModifyOpenings.bidData;
            }
            set
            {
                formInsertModifyOpenings.bidData = value;
            }
        }

        /// <summary>
        /// Leaves formInsertModifyOpenings unset, so it must be assigned before bidDataDampers or
        /// AddCommandsToCommandManager is used.
        /// </summary>
        public BidDataMenuCommands_InserModifyDampers()
        {
        }

        /// <summary>
        /// The base controller gets the same grid control that bidDataDampers exposes, seen as
        /// UcBidData; a null form throws here before the field is assigned.
        /// </summary>
        public BidDataMenuCommands_InserModifyDampers(FormInsertModifyDampers formInsertModifyOpenings) : base(formInsertModifyOpenings.bidData as UcBidData)
        {
            this.formInsertModifyOpenings = formInsertModifyOpenings;
        }

        public override void AddCommandsToCommandManager()
        {
            // Agree goes to the form and delete rows to the dampers control; the other seven
            // commands use the base BidData control's own handlers.
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemAgreeWithChanges4TreeView, formInsertModifyOpenings.buttonAgreeAndProceed_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemDeleteRows, bidDataDampers.menuItemDeleteOpeningRows_Click));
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
            // The dictionary is rebuilt on each call and keyed by each item's Name, so adding a
            // second item with the same name would throw from Dictionary.Add.
            _contextMenuItems = new System.Collections.Generic.Dictionary<string, ToolStripItem>();
            var toolStripMenu = CreateToolStripMenuItem(GlobalConstants.menuItemAgreeWithChanges4TreeView, GlobalConstants.menuItemAgreeWithChanges4TreeView);
            _contextMenuItems.Add(toolStripMenu.Name, toolStripMenu);
            toolStripMenu = CreateToolStripMenuItem(GlobalConstants.menuItemChangeValue, GlobalConstants.menuItemChangeValue);
            _contextMenuItems.Add(toolStripMenu.Name, toolStripMenu);
            toolStripMenu = CreateToolStripMenuItem(GlobalConstants.menuItemDeleteRows, GlobalConstants.menuItemDeleteRows);
            _contextMenuItems.Add(toolStripMenu.Name, toolStripMenu);
            toolStripMenu = CreateToolStripMenuItem(GlobalConstants.menuItemSelectColumn, GlobalConstants.menuItemSelectColumn);
            _contextMenuItems.Add(toolStripMenu.Name, toolStripMenu);
            toolStripMenu = CreateToolStripMenuItem(GlobalConstants.menuItemFilterBySelectedData, GlobalConstants.menuItemFilterBySelectedData);
            _contextMenuItems.Add(toolStripMenu.Name, toolStripMenu);
            toolStripMenu = CreateToolStripMenuItem(GlobalConstants.menuItemDistinctValues, GlobalConstants.menuItemDistinctValues);
            _contextMenuItems.Add(toolStripMenu.Name, toolStripMenu);
            toolStripMenu = CreateToolStripMenuItem(GlobalConstants.menuItemRemoveFilter, GlobalConstants.menuItemRemoveFilter);
            _contextMenuItems.Add(toolStripMenu.Name, toolStripMenu);
            toolStripMenu = CreateToolStripMenuItem(GlobalConstants.menuItemSort, GlobalConstants.menuItemSort);
            _contextMenuItems.Add(toolStripMenu.Name, toolStripMenu);
            toolStripMenu = CreateToolStripMenuItem(GlobalConstants.menuItemCopyToClipboard, GlobalConstants.menuItemCopyToClipboard);
            _contextMenuItems.Add(toolStripMenu.Name, toolStripMenu);
        }

        public override void HideCommands()
        {
            // Only separator cleanup happens here; the null and count checks skip menus that are
            // missing or empty.
            if (menuStrip != null && menuStrip.Items != null && menuStrip.Items.Count > 0)
            {
                base.HideRedundantSeparators(menuStrip.Items);
            }

            if (contextMenuStrip != null && contextMenuStrip.Items != null && contextMenuStrip.Items.Count > 0)
            {
                base.HideRedundantSeparators(contextMenuStrip.Items);
            }
        }

        /// <summary>
        /// The base enabling runs first; when selectedRows is null or empty nothing after it runs,
        /// so delete and agree keep whatever state the base left.
        /// </summary>
        protected override void EnableCommandsWhichRequireElementFromActiveDocument(System.Collections.Generic.List<DataGridViewRow> selectedRows,
            System.Collections.Generic.List<DataGridViewColumn> selectedColumns)
        {
            base.EnableCommandsWhichRequireElementFromActiveDocument(selectedRows, selectedColumns);

            if (!CollectionUtils.IsNullOrEmpty(selectedRows))
            {
                var elementInfos = BidDataUtils.GetGridViewRowsElementInfos(selectedRows);

                if (!CollectionUtils.IsNullOrEmpty(elementInfos))
                {
                    // True when any selected row's element is in the Generic Model category, for
                    // example one such row among three selected rows enables delete.
                    var containsNotOpeningElements = elementInfos.Any(x => x != null && x.Element != null && x.Element.Category != null
                        && x.Element.Category.Id.IntegerValue == (int)Autodesk.Revit.DB.BuiltInCategory.OST_GenericModel);
                    EnableCommand(GlobalConstants.menuItemDeleteRows, containsNotOpeningElements);

                    try
                    {
                        // AdditionalData is cast with as, so a value that is not an ElementPair
                        // makes PairStateType throw; the catch then disables agree. Otherwise
                        // agree is enabled when any pair's state is not None.
                        var containsANewlyCreatedElement = elementInfos.Any(x => x != null && x.AdditionalData != null && 
                        (x.AdditionalData as ElementPair).PairStateType != Enums.ElementChangeType.None);
                        EnableCommand(GlobalConstants.menuItemAgreeWithChanges4TreeView, containsANewlyCreatedElement);
                    }
                    catch
                    {
                        EnableCommand(GlobalConstants.menuItemAgreeWithChanges4TreeView, false);
                    }
                }
                else
                {
                    // Rows are selected but none resolved to element infos, so both commands are
                    // disabled.
                    EnableCommand(GlobalConstants.menuItemDeleteRows, false);
                    EnableCommand(GlobalConstants.menuItemAgreeWithChanges4TreeView, false);
                }
            }
        }
    }
}
