/*
 * Extends the shared bid data grid control for opening pairs. Each pair appears as a host element
 * row and a cutting element row in the main table BidDataHolder.DT, and the two rows are tied
 * together by the pair GUID column. Grid events send opening columns (shape, dimension type,
 * offsets, sizes, elevation settings, marking) to selection dialogs or to tasks run through
 * TaskExecutor inside a transaction. Those tasks write onto ElementPair objects, save them with
 * ElementPairCollection and pass them to COData; other columns fall back to the base behaviour.
 * Table methods add, refresh or remove pair rows after inserts, XML reads or deletes and then
 * rebuild the tree with UpdateTree. ColorCells decides per cell whether it is editable and which
 * color it shows, so it must run again whenever a value such as the opening shape changes which
 * cells may be edited.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ac.Mui;
using BraveNo.Common.Excecutors;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.ElementExtentions;
using BraveNo.ElementExtentions.StorageClasses;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.Models;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Services;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.HostElements;
using BraveNo.Revit.CutOpeningPro.Utils;
using BraveNo.Revit.Extentions;
using BraveNo.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using BraveNo.Revit.Extentions.BIDGUI.BidDataTableBuilder;
using BraveNo.Revit.Extentions.BIDGUI.ElementViewController;
using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Revit.Extentions.Common.Controls;
using BraveNo.Revit.Extentions.Common.Enums;
using BraveNo.Revit.Extentions.Common.Models;
using BraveNo.Revit.Extentions.Migrate2013.Schedules;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Repository;
using BraveNo.Revit.UnitUtilities;
using BraveNo.Utilities;
using BraveNo.ElementUtils;
using DataTable = System.Data.DataTable;
using BraveNo.Revit.Extentions.BIDGUI.CommandManager;
using BraveNo.Revit.WPFStyles.Forms;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.CutOpeningPro.Forms.MenuControllers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.UC
{
    /// <summary>
    /// Grid control which shows the opening pairs with their host and cutting elements.
    /// </summary>
    public class UcBidDataCO : UcBidData
    {
        /// <summary>
        /// Created only by CreateShowOpeningHostCheckBox. While it is null, ViewGridRows behaves as
        /// if it were checked and lets the base class show host rows as well.
        /// </summary>
        public CheckBox checkBoxShowHost;
        public TreeViewContexMenu TreeViewMenu;

        /// <summary>
        /// Analyzer holding the read pairs, the inserted pairs and the document manager. The edit,
        /// insert and export paths below use it without a null check, so it has to be assigned
        /// before those paths run. AnalyzeXMLData is the exception and does nothing while it is
        /// null.
        /// </summary>
        private ModelDataAnalyzer _coData;
        public ModelDataAnalyzer COData
        {
            get { return _coData; }
            set { _coData = value; }
        }

        /// <summary>
        /// Optional configuration. AnalyzeXMLData uses it only when it is set, to fill missing
        /// opening data on freshly read pairs.
        /// </summary>
        private ConfigurationVM _config;
        public ConfigurationVM CONFIG
        {
            get { return this._config; }
            set { this._config = value; }
        }
        /// <summary>
        /// Initializes a new instance of the UcBidDataCO class.
        /// </summary>
        public UcBidDataCO()
        {
            // The custom node sorter is attached only when DesignMode reports run time, so the
            // designer keeps the tree's default ordering.
            if (!DesignMode)
            {
                this.treeView.TreeViewNodeSorter = new NodeSorter();
            }
        }

        /// <summary>
        /// Defines, which Bid data commands shall be performed in the UI.
        /// Furthermore Menu strip items are associated to the command managers command items.
        /// </summary>
        public override void InitializeCommandsManager(BidDataCommandsController predefinedCommandsController)
        {
            // Without a passed controller, a default element commands controller bound to this
            // control is created. A passed controller is used as it is, and its type also chooses
            // the menu strip order further down.
            if (predefinedCommandsController == null)
            {
                this.CommandsController = new BidDataCommandsController_Elements(this);
            }
            else
            {
                this.CommandsController = predefinedCommandsController;

            }
            // The calls below depend on their order. The side menu placeholder and context menu
            // must exist before executors and commands are registered, and context menu items must
            // exist before they can be linked to command UI instances or copied into the menu
            // strip.
            this.CommandsController.CreateSideMenuPlaceHolder();
            this.CommandsController.CreateContextMenu();
            this.CommandsController.RegisterExecutors(new List<CommandExecutor>(new CommandExecutor[]
            {
                new ToolStripMenuItemCommandExecutor()
            }));
            this.CommandsController.AddCommandsToCommandManager();
            this.CommandsController.CreateContextMenuItems();
            // The element view controller is created after the context menu items and before menu
            // strip items are linked. It receives the AGAElementHid column name, which is the
            // column this control reads each row's ElementInfoCS from.
            _elementViewControl = new ElementViewControl(this, "AGAElementHid", DocumentHolder);
            _elementViewControl.InitializeConroller();
            this.CommandsController.AssignMenuStripItemInstancesToCommandUiInstances();

            // The context menu is filled in the global main element command order, and the menu
            // strip items are then built from those context menu items, so both menus offer the
            // same commands.
            this.CommandsController.InsertToolStripItemsToContextMenu(this.CommandsController.contextMenuStrip,
                BraveNo.Revit.Extentions.BIDGUI.GlobalConstants.GetMainElementContextMenuCommandsOrder(true));
            this.CommandsController.CreateMenuStripItemsFromContexMenuItems();

            this.CommandsController.AssignMenuStripInstancesToCommandUiInstances();

            // Only a structural openings controller gets the structural openings order for the
            // menu strip. Every other controller, including the default one created above, gets
            // the general openings order.
            if (predefinedCommandsController != null && predefinedCommandsController is BidDataMenuCommands_StructuralOpenings)
            {
                this.CommandsController.InsertMenuStripItemsToMenuStripControl(
                    GlobalParametersOpenings.GetMainElementCommandsOrderForStructuralOpeningsWithElementViewControl());
            }
            else
            {
                this.CommandsController.InsertMenuStripItemsToMenuStripControl(
                    GlobalParametersOpenings.GetMainElementCommandsOrderWithElementViewControl());
            }

            // Runs last so that commands the controller hides stay hidden after all menus have
            // been filled.
            this.CommandsController.HideCommands();
        }
        
        /// <summary>
        /// After the base captions are set, each opening column that the grid currently contains
        /// gets its header from Localization, with the column name as the key. Absent columns are
        /// skipped, and any exception is swallowed, which leaves the remaining headers with their
        /// base captions.
        /// </summary>
        public override void SetGridMultiLanguage()
        {
            base.SetGridMultiLanguage();

            try
            {
                if (dataGridView.Columns.Contains("globalCaptionOpeningShape"))
                {
                    dataGridView.Columns["globalCaptionOpeningShape"].HeaderText = Localization.GetString("globalCaptionOpeningShape");
                }
                if (dataGridView.Columns.Contains("globalCaptionCutOffset"))
                {
                    dataGridView.Columns["globalCaptionCutOffset"].HeaderText = Localization.GetString("globalCaptionCutOffset");
                }
                if (dataGridView.Columns.Contains("globalCaptionDepthOffset"))
                {
                    dataGridView.Columns["globalCaptionDepthOffset"].HeaderText = Localization.GetString("globalCaptionDepthOffset");
                }
                if (dataGridView.Columns.Contains("globalCaptionAdditionalTopCutOffset"))
                {
                    dataGridView.Columns["globalCaptionAdditionalTopCutOffset"].HeaderText = Localization.GetString("globalCaptionAdditionalTopCutOffset");
                }
                if (dataGridView.Columns.Contains("globalCaptionAdditionalBottomCutOffset"))
                {
                    dataGridView.Columns["globalCaptionAdditionalBottomCutOffset"].HeaderText = Localization.GetString("globalCaptionAdditionalBottomCutOffset");
                }
                if (dataGridView.Columns.Contains("globalCalculatedElevation"))
                {
                    dataGridView.Columns["globalCalculatedElevation"].HeaderText = Localization.GetString("globalCalculatedElevation");
                }
                if (dataGridView.Columns.Contains("globalCaptionOpeningLevel"))
                {
                    dataGridView.Columns["globalCaptionOpeningLevel"].HeaderText = Localization.GetString("globalCaptionOpeningLevel");
                }
                if (dataGridView.Columns.Contains("globalCaptionMarking"))
                {
                    dataGridView.Columns["globalCaptionMarking"].HeaderText = Localization.GetString("globalCaptionMarking");
                }
                if (dataGridView.Columns.Contains("globalElevationCalculationType"))
                {
                    dataGridView.Columns["globalElevationCalculationType"].HeaderText = Localization.GetString("globalElevationCalculationType");
                }
                if (dataGridView.Columns.Contains("globalElevationCalculationPosition"))
                {
                    dataGridView.Columns["globalElevationCalculationPosition"].HeaderText = Localization.GetString("globalElevationCalculationPosition");
                }

                // The size related captions follow. These columns appear only when the visible
                // column set chosen for the current dimension types includes them.
                if (dataGridView.Columns.Contains("globalCaptionOpeningDimensionsType"))
                {
                    dataGridView.Columns["globalCaptionOpeningDimensionsType"].HeaderText = Localization.GetString("globalCaptionOpeningDimensionsType");
                }
                if (dataGridView.Columns.Contains("globalCaptionDiameterConstant"))
                {
                    dataGridView.Columns["globalCaptionDiameterConstant"].HeaderText = Localization.GetString("globalCaptionDiameterConstant");
                }
                if (dataGridView.Columns.Contains("globalCaptionOpeningWidth"))
                {
                    dataGridView.Columns["globalCaptionOpeningWidth"].HeaderText = Localization.GetString("globalCaptionOpeningWidth");
                }
                if (dataGridView.Columns.Contains("globalCaptionOpeningHeight"))
                {
                    dataGridView.Columns["globalCaptionOpeningHeight"].HeaderText = Localization.GetString("globalCaptionOpeningHeight");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Colors all cells with no value
        /// </summary>
        public override void ColorCells()
        {
            // Nothing is colored unless performColoring is set, and a grid without rows or without
            // columns is left untouched.
            if (performColoring)
            {
                if (this.dataGridView.Rows != null && this.dataGridView.Rows.Count > 0 && this.dataGridView.Columns != null && this.dataGridView.Columns.Count > 0)
                {
                    // Each row is colored inside its own try block, so an error in one row, such
                    // as a missing column, leaves that row partly colored and the loop continues
                    // with the next row.
                    foreach (DataGridViewRow dataGridRow in this.dataGridView.Rows)
                    {
                        try
                        {
                            // The ParameterInfoList cell holds the parameters read for the row's
                            // element. A missing list is treated as empty, which sends every
                            // visible non grouping column of that row into the branch for columns
                            // without a parameter.
                            List<ParameterInfo> rowParamInfos =
                               dataGridRow.Cells["ParameterInfoList"].Value as List<ParameterInfo>;

                            if (rowParamInfos == null)
                            {
                                rowParamInfos = new List<ParameterInfo>();
                            }
                            // Rows whose AGAElementHid cell holds no ElementInfoCS are skipped
                            // entirely and keep their previous styling.
                            ElementInfoCS cs = dataGridRow.Cells["AGAElementHid"].Value as ElementInfoCS;
                            if (rowParamInfos != null && cs != null)
                            {
                                foreach (DataGridViewColumn dgvColumn in dataGridView.Columns)
                                {
                                    // Every visited column, hidden and grouping ones included, is
                                    // set to programmatic sorting, so clicking a header no longer
                                    // sorts the grid on its own.
                                    dgvColumn.SortMode = DataGridViewColumnSortMode.Programmatic;

                                    // Visible non grouping columns are handled here, split by
                                    // whether the row has a parameter of that name. Hidden and
                                    // grouping columns go to the else branch near the end of the
                                    // loop.
                                    if (!this.BidDataHolder.HiddenColumns.Any(hC => hC == dgvColumn.Name) &&
                                        !this.GroupFields.Any(gF => gF == dgvColumn.Name))
                                    {
                                        // No parameter of this name on the row: the column is
                                        // either an opening column of a cutting element row or a
                                        // bid data column this row has no value for.
                                        if (!rowParamInfos.Any(pI => pI.Name == dgvColumn.Name))
                                        {
                                            // A column counts as an opening column when it is not
                                            // among the selected parameters and the row's
                                            // additional element is a CuttingElement. Rows with
                                            // any other additional element go to the read only
                                            // branch below.
                                            if (!this.BidDataHolder.SelectedParameters.Any(pI => pI.Name == dgvColumn.Name) &&
                                                cs.AdditionalElement is BraveNo.Revit.CutOpeningPro.Models.CuttingElements.CuttingElement)
                                            {
                                                //open up for data input for cutting elements values
                                                if (this.BidDataHolder.ReadOnlyColumnsColumns.Any(rC => rC == dgvColumn.Name))
                                                {
                                                    // Columns listed as read only by the holder are
                                                    // locked first. The column specific rules that
                                                    // follow set ReadOnly again, so they can reopen
                                                    // depth offset and size cells even when these are
                                                    // listed here.
                                                    dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_readOnlyValue;
                                                    dataGridRow.Cells[dgvColumn.Name].ReadOnly = true;
                                                }

                                                try
                                                {
                                                    // Depth offset can be edited only for cutting
                                                    // elements of the Beams category. For any other
                                                    // category the cell gets the no parameter color and
                                                    // is locked.
                                                    if (dgvColumn.Name == "globalCaptionDepthOffset")
                                                    {
                                                        if ((cs.AdditionalElement as CuttingElement).ElementCategory == ElementCategory.Beams)
                                                        {
                                                            dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_instanceParameter;
                                                            dataGridRow.Cells[dgvColumn.Name].ReadOnly = false;
                                                        }
                                                        else
                                                        {
                                                            dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_noParameter;
                                                            dataGridRow.Cells[dgvColumn.Name].ReadOnly = true;
                                                        }
                                                    }
                                                    else if (
                                                       dgvColumn.Name == "globalCaptionAdditionalTopCutOffset"
                                                       || dgvColumn.Name == "globalCaptionAdditionalBottomCutOffset"
                                                       || dgvColumn.Name == "globalCaptionOpeningWidth"
                                                       || dgvColumn.Name == "globalCaptionOpeningHeight"
                                                       || dgvColumn.Name == "globalCaptionDiameterConstant")
                                                    {
                                                        ///first we need to get the right row, so that we could read the opening shape
                                                        ///we do this by getting the data row and reading the opening shape from it
                                                        OpeningShape openingShape = (cs.AdditionalData as ElementPair).CurrentElementForm;

                                                        // The pair's current form is only a fallback. The
                                                        // shape text in the bound data row is used when
                                                        // Enum.TryParse accepts it, so a shape just chosen
                                                        // in the grid decides the editable cells before the
                                                        // pair is updated. Example: the pair holds Rectangle
                                                        // and the row text reads Round, so width and height
                                                        // are cleared and locked while the diameter opens.
                                                        try
                                                        {
                                                            DataRowView drv = dataGridRow.DataBoundItem as DataRowView;
                                                            if (drv != null && drv.Row != null && drv.Row["globalCaptionOpeningShape"] != null
                                                                && !String.IsNullOrWhiteSpace(drv.Row["globalCaptionOpeningShape"].ToString()))
                                                            {
                                                                OpeningShape extractedOpeningShape = OpeningShape.Rectangle;
                                                                if (Enum.TryParse<OpeningShape>(drv.Row["globalCaptionOpeningShape"].ToString(),
                                                                    out extractedOpeningShape))
                                                                {
                                                                    openingShape = extractedOpeningShape;
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        // Round openings are sized only by their diameter:
                                                        // that cell is editable, while additional top and
                                                        // bottom offsets, width and height are set to an
                                                        // empty string and locked.
                                                        if (openingShape == OpeningShape.Round)
                                                        {
                                                            if (dgvColumn.Name == "globalCaptionDiameterConstant")
                                                            {
                                                                dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_instanceParameter;
                                                                dataGridRow.Cells[dgvColumn.Name].ReadOnly = false;
                                                            }
                                                            else
                                                            {
                                                                dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_noParameter;
                                                                dataGridRow.Cells[dgvColumn.Name].Value = "";
                                                                dataGridRow.Cells[dgvColumn.Name].ReadOnly = true;
                                                            }
                                                        }
                                                        else if (openingShape == OpeningShape.Rectangle)
                                                        {
                                                            // Rectangles get the opposite rule: the diameter is
                                                            // cleared and locked, and the two additional offsets
                                                            // plus width and height are opened for input. Any
                                                            // other shape value leaves these cells as the read
                                                            // only check above left them.
                                                            if (dgvColumn.Name == "globalCaptionDiameterConstant")
                                                            {
                                                                dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_noParameter;
                                                                dataGridRow.Cells[dgvColumn.Name].Value = "";
                                                                dataGridRow.Cells[dgvColumn.Name].ReadOnly = true;
                                                            }
                                                            else
                                                            {
                                                                dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_instanceParameter;
                                                                dataGridRow.Cells[dgvColumn.Name].ReadOnly = false;
                                                            }
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            else
                                            {
                                                // ALL UNIMPLEMENTED COLUMNS FROM BID DATA CLASS WILL BE READ ONLY TYPE

                                                if (GlobalConstantsBid.BidGroupingParameters.Contains(dgvColumn.Name))
                                                {
                                                    // Bid grouping parameter columns keep the read only
                                                    // color, and all other columns without a value get
                                                    // the no parameter color. Either way the cell is
                                                    // locked.
                                                    dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_readOnlyValue;
                                                    dataGridRow.Cells[dgvColumn.Name].ReadOnly = true;
                                                }
                                                else
                                                {
                                                    dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_noParameter;
                                                    dataGridRow.Cells[dgvColumn.Name].ReadOnly = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The row has a parameter for this column. A read only
                                            // element info locks the whole row with the read only
                                            // color, whatever the flags of the parameter itself
                                            // say.
                                            if (cs.ReadOnly)
                                            {
                                                dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_readOnlyValue;
                                                dataGridRow.Cells[dgvColumn.Name].ReadOnly = true;
                                            }
                                            else
                                            {
                                                // Otherwise the parameter's flags decide. Read only
                                                // or virtual parameters, the type caption and the
                                                // family and type name parameter are locked. Shared
                                                // and type parameters only receive a color and keep
                                                // the ReadOnly state the cell already had.
                                                ParameterInfo paramInfo = rowParamInfos.Where(pIQ => pIQ.Name == dgvColumn.Name).FirstOrDefault();

                                                if (paramInfo != null)
                                                {
                                                    if (paramInfo.IsReadOnly || paramInfo.Virtual ||
                                                        paramInfo.mlCode == "globalCaptionType" || paramInfo.BuiltinParam == BuiltInParameter.SYMBOL_FAMILY_AND_TYPE_NAMES_PARAM)
                                                    {
                                                        dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_readOnlyValue;
                                                        dataGridRow.Cells[dgvColumn.Name].ReadOnly = true; ;
                                                    }
                                                    else if (paramInfo.IsShared)
                                                    {
                                                        dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_sharedParameter;
                                                    }
                                                    else if (!paramInfo.Instance)
                                                    {
                                                        dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_typeParameter;
                                                    }
                                                    // With schedulable field coloring switched on
                                                    // globally, a parameter whose id matches no
                                                    // schedulable field gets the not schedulable color,
                                                    // replacing the color chosen just above.
                                                    if (this.BidDataHolder.ScheduleColorController != null
                                                        && SchedulableFieldColorController._isChecked
                                                        && this.BidDataHolder.ScheduleColorController.SchedulableFields != null
                                                        && !this.BidDataHolder.ScheduleColorController.SchedulableFields.Any(x => x.ParameterId != ElementId.InvalidElementId && x.ParameterId.IntegerValue == paramInfo.ParameterId))
                                                    {
                                                        dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_NotSchedulableField;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Hidden or grouping columns. With schedule coloring on, a
                                        // grouping column is looked up among the predefined bid
                                        // grouping parameters, which are built on first use and
                                        // then kept in the holder for later calls.
                                        if (this.BidDataHolder.ScheduleColorController != null
                                            && SchedulableFieldColorController._isChecked
                                            && this.BidDataHolder.ScheduleColorController.SchedulableFields != null
                                            && this.GroupFields.Any(gF => gF == dgvColumn.Name))
                                        {
                                            if (this.BidDataHolder.BidDataPredefinedParameters == null)
                                            {
                                                this.BidDataHolder.BidDataPredefinedParameters =
                                                    BidDataBidGroupingConstants.GetBidGroupingParameterInfos(this.BidDataHolder.AddBidGoupingParameters);
                                            }
                                            ParameterInfo paramInfo = this.BidDataHolder.BidDataPredefinedParameters.
                                                        Where(pIQ => pIQ.Name == dgvColumn.Name).FirstOrDefault();
                                            if (paramInfo != null)
                                            {
                                                // Not being schedulable takes priority. A
                                                // schedulable field whose id is in the no filter
                                                // list gets its own color, and any other schedulable
                                                // grouping cell keeps its current color.
                                                if (!this.BidDataHolder.ScheduleColorController.SchedulableFields.
                                                    Any(x => x.ParameterId != ElementId.InvalidElementId && x.ParameterId.IntegerValue == paramInfo.ParameterId))

                                                {
                                                    dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_NotSchedulableField;
                                                }
                                                else
                                                {
                                                    if (GlobalConstantsBid.ScheduleNoFiltersparameters.Contains(paramInfo.ParameterId))
                                                    {
                                                        dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.NotFilterableSchedulaleFieldColor;
                                                    }
                                                }
                                            }
                                        }

                                        else if (GroupFields.Any(gF => gF == dgvColumn.Name))
                                        {
                                            // Without schedule coloring, grouping cells of cutting
                                            // element rows get a color derived from the pair's
                                            // state type, so these columns reflect the pair's
                                            // state. Other rows get the plain grouping color.
                                            // Hidden columns that are not grouping columns are not
                                            // colored.
                                            if (cs != null && cs.AdditionalElement != null && cs.AdditionalElement is CuttingElement)
                                            {
                                                dataGridRow.Cells[dgvColumn.Name].Style.BackColor =
                                    ElementChangeTypeUtils.GetDataGridViewGroupingColor(
                                    (cs.AdditionalData as ElementPair).PairStateType);
                                            }
                                            else
                                            {
                                                dataGridRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.GroupingParameter;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds additional check box for showing the host data
        /// </summary>
        public void CreateShowOpeningHostCheckBox()
        {
            // Looks up the dynamic layout panel by its name. If the panel is absent, no check box
            // is created and checkBoxShowHost stays null, which ViewGridRows treats as showing
            // host rows.
            try
            {
                TableLayoutPanel tLP = GuiControlUtils.GetControlByName(this, "tableLayoutPanelDynamic") as TableLayoutPanel;

                if (tLP != null)
                {
                    // Layout is suspended while a new column is appended, the check box is placed
                    // in that last column of the first row, and layout is then resumed and
                    // performed once.
                    tLP.SuspendLayout();
                    tLP.ColumnCount += 1;
                    tLP.ColumnStyles.Add(new ColumnStyle());

                    checkBoxShowHost = new CheckBox();
                    checkBoxShowHost.Name = "checkBoxShowHost";
                    checkBoxShowHost.Text = Localization.GetString("checkBoxShowHost");

                    checkBoxShowHost.AutoSize = true;
                    checkBoxShowHost.Anchor = AnchorStyles.Left;
                    checkBoxShowHost.BringToFront();
                    // Starts checked so the first view includes host rows. The handler is attached
                    // only after Checked is set, so this initial value does not trigger a tree
                    // refresh.
                    checkBoxShowHost.Checked = true;
                    checkBoxShowHost.CheckedChanged += checkBoxShowHost_CheckedChanged;

                    tLP.Controls.Add(checkBoxShowHost, tLP.ColumnCount - 1, 0);

                    tLP.ResumeLayout();
                    tLP.PerformLayout();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Updates the tree if the checkbox chenges
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxShowHost_CheckedChanged(object sender, EventArgs e)
        {
            // Re-runs the tree selection handler for the currently selected node, which rebuilds
            // the grid rows with or without host rows according to the new state.
            treeView_AfterSelect(null, new TreeViewEventArgs(treeView.SelectedNode));
        }

        /// <summary>
        /// Denotes the currently displayed rows to a datatable and a collection of processing specific data (to be overrided)
        /// </summary>
        /// <param name="t"></param>
        /// <param name="node"></param>
        /// 
        public override void ViewGridRows(DataTable t, TreeNode node, List<ElementInfoCS> viewOnlyElements)
        {
            // With the check box missing or checked, the base class fills the table and host rows
            // are included.
            if (checkBoxShowHost == null || (checkBoxShowHost != null && checkBoxShowHost.Checked))
            {
                base.ViewGridRows(t, node, viewOnlyElements);
            }
            else
            {
                // Otherwise child nodes are visited first, recursively, so rows from deeper nodes
                // are added to the table before the rows of this node.
                foreach (TreeNode n in node.Nodes)
                {
                    ViewGridRows(t, n, viewOnlyElements);
                }
                // TreeRows maps a tree node to its source data rows. Deleted and detached rows are
                // skipped because their current values can no longer be read.
                if (this.TreeRows.ContainsKey(node))
                {
                    foreach (DataRow row in this.TreeRows[node])
                    {
                        if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                        {
                            ElementInfoCS cs = BidDataUtils.GetElementInfoFromDataGridRow(row, null, false);
                            if (cs != null)
                            {
                                // Only rows with no additional element or with a CuttingElement
                                // are kept. Rows with any other additional element, such as host
                                // element rows, are what the unchecked box hides.
                                if (cs.AdditionalElement == null || cs.AdditionalElement is CuttingElement)
                                {
                                    // An empty or null filter list keeps every row. Otherwise rows
                                    // whose pair matches no element in viewOnlyElements are left
                                    // out.
                                    if (viewOnlyElements.IsNullOrEmpty() || !this.CheckIfRowShouldBeOmmited(row, viewOnlyElements))
                                    {
                                        // Every column of the target table is copied by name from
                                        // the source row, so the source row must contain all of
                                        // them.
                                        var newRow = t.NewRow();
                                        foreach (DataColumn TreeRowColumn in t.Columns)
                                        {
                                            newRow[TreeRowColumn.ColumnName] = row[TreeRowColumn.ColumnName];
                                        }
                                        // _newOldRows links each displayed copy to its source row.
                                        // The delete handlers use this map to delete the source
                                        // row together with the displayed copy, and value updates
                                        // receive it by reference.
                                        _newOldRows.Add(newRow, row);
                                        t.Rows.Add(newRow);
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the element pair of the row is not among the seen elements
        /// </summary>
        /// <param name="row"></param>
        /// <param name="viewOnlyElements"></param>
        /// <returns></returns>
        protected override bool CheckIfRowShouldBeOmmited(DataRow row, List<ElementInfoCS> viewOnlyElements)
        {
            try
            {
                // Compares the row's pair with the pair of each listed element through
                // ElementPairUtils.IsEqual. Any exception, for example when the AGAElementHid
                // value is not an ElementInfoCS, leads to false, so such a row is kept.
                if (!viewOnlyElements.Any(x => ElementPairUtils.IsEqual(
                                                 x.AdditionalData as ElementPair,
                                                 (row["AGAElementHid"] as ElementInfoCS).AdditionalData as
                                                     ElementPair)))
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        #region DataGridEvents

        /// <summary>
        /// Cancels editing of opening columns unless exactly one editable, not linked element is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // With no selected cells, nothing is checked here and the edit continues unless it was
            // already cancelled.
            if (this.dataGridView.SelectedCells.Count > 0)
            {
                string columnName = this.dataGridView.Columns[e.ColumnIndex].Name;

                // Opening columns follow their own rule. Exactly one selected element is required,
                // and the edit is also cancelled when the column is listed as read only or that
                // element comes from a linked document. No element or two elements cancel the
                // edit.
                if (GlobalParametersOpenings.AdditionalHtmlOpeningColumns().ToList().Any(c => c == columnName))
                {
                    List<Element> elements = BidDataUtils.GetSelectedElements(this.dataGridView);

                    if (elements != null && elements.Count == 1)
                    {
                        if (this.BidDataHolder.ReadOnlyColumnsColumns.Any(rC => rC == columnName)
                            || elements.Any(x => x.IsElementLinked(DocumentHolder.CurrentProjectDocument)))
                        {
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    // Any other column uses the base start of edit rules.
                    base.dataGridView_CellBeginEdit(sender, e);
                }
            }
            // AllowCellValueChanged opens the gate checked by dataGridView_CellValueChanged, so
            // only an edit that passed this start check is written to the model.
            if (!e.Cancel)
            {
                this.AllowCellValueChanged = true;
            }
        }

        /// <summary>
        /// Checks before the end of editing whether the new value of a length column is valid and cancels otherwise.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void dataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Among the opening columns, only the length columns are validated. Marking and the
            // enum columns pass unchecked, and columns that are not opening columns use the base
            // validation.
            string columnName = this.dataGridView.Columns[e.ColumnIndex].Name;

            if (GlobalParametersOpenings.AdditionalHtmlOpeningColumns().ToList().Any(c => c == columnName))
            {
                if (columnName == "globalCaptionCutOffset" 
                    || columnName == "globalCaptionDepthOffset"
                    || columnName == "globalCaptionAdditionalTopCutOffset"
                    || columnName == "globalCaptionAdditionalBottomCutOffset"
                    || columnName == "globalCaptionDiameterConstant"
                    || columnName == "globalCaptionOpeningWidth"
                    || columnName == "globalCaptionOpeningHeight")
                {
                    bool valueIsValid = true;

                    // A null formatted value is validated as "0". The converted number itself is
                    // discarded; only the validity flag set by the converter counts, and a false
                    // flag keeps the user in the cell.
                    string s = "0";
                    if (e.FormattedValue != null)
                    {
                        s = e.FormattedValue.ToString();
                    }
                    //UNIT CONVERSION TO API HERE
                    MyUnit.ConvertToApiFromVisibleStringValue(s, this.BidDataHolder.DocumentHolder.CurrentProjectDocument,
                        UnitType.UT_Length, ref valueIsValid);

                    e.Cancel = !valueIsValid;
                }
            }
            else
            {
                base.dataGridView_CellValidating(sender, e);
            }
        }

        /// <summary>
        /// Opens the value selection or change value dialog for the opening columns.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            //CutOffset
            //DepthOffset
            //MarkingValue
            //AdditionalTopCutOffset
            //AdditionalBottomCutOffset
            //ElementForm or ElementFormOnly- this is the shape of the opening (round or rectangle- same as revit families)
            //OpeningDimensionsType
            //OpeningWidthConst
            //OpeningHeightConst
            //OpeningDiameterConst
            //ElevationType
            //CalcualteElevationRelativeToZero

            string columnName = dataGridView.SelectedCells[0].OwningColumn.Name;

            // The column is taken from the first selected cell rather than from e, because
            // menuItemChangeValue_ClickTask calls this handler with null event arguments for the
            // shape and elevation columns.
            switch (columnName)
            {
                // For the shape column, a row for which CommonOpening.IsOpening returns true ends
                // the handler without a dialog. Only cutting element rows continue, and a pair
                // with a locked shape or a joined pair shows a message instead of the dialog.
                case "globalCaptionOpeningShape":
                    ElementInfoCS elFormInfo = BidDataUtils.GetElementInfoFromDataGridRow(dataGridView.SelectedCells[0].OwningRow, null, false);

                    if (CommonOpening.IsOpening(elFormInfo))
                    {
                        return;
                    }

                    if (elFormInfo != null && elFormInfo.AdditionalElement != null &&
                        elFormInfo.AdditionalElement is CuttingElement)
                    {
                        if ((elFormInfo.AdditionalData as ElementPair).LockOpeningShape
                            || (elFormInfo.AdditionalData as ElementPair).IsJoined)
                        {
                            MessageBoxUtilities.ShowMessage1(Localization.GetString("messageFormShapeIsLocked"),
                                MessageBoxIcon.Asterisk);
                            return;
                        }
                        else
                        {
                            // After the dialog the edit is ended and the grid recolored, because
                            // the shape decides which size and offset cells are editable and which
                            // are cleared.
                            this.InvokeChangeValueForOpeningShape(elFormInfo, dataGridView.SelectedCells[0].Value.ToString());
                            dataGridView.EndEdit();
                            ColorCells();
                        }
                    }
                    break;

                // Dimension type follows the same route as the shape: rows for which IsOpening is
                // true return early, only cutting element rows open the dialog, and the grid is
                // recolored afterwards.
                case "globalCaptionOpeningDimensionsType":
                    ElementInfoCS elDimInfo = BidDataUtils.GetElementInfoFromDataGridRow(dataGridView.SelectedCells[0].OwningRow, null, false);

                    if (CommonOpening.IsOpening(elDimInfo))
                    {
                        return;
                    }

                    if (elDimInfo != null && elDimInfo.AdditionalElement != null &&
                        elDimInfo.AdditionalElement is CuttingElement)
                    {
                        this.InvokeChangeValueForOpeningDimensionType(elDimInfo, dataGridView.SelectedCells[0].Value.ToString());
                        dataGridView.EndEdit();
                        ColorCells();
                    }
                    break;

                // Elevation type and position need a cutting element row but have no opening check
                // and no recolor. Their dialogs queue the elevation recalculation themselves for
                // rows whose pair element is an opening.
                case "globalElevationCalculationType":
                    ElementInfoCS eCSInfo = BidDataUtils.GetElementInfoFromDataGridRow(dataGridView.SelectedCells[0].OwningRow, null, false);
                    if (eCSInfo != null && eCSInfo.AdditionalElement != null &&
                        eCSInfo.AdditionalElement is CuttingElement)
                    {
                        this.InvokeChangeValueForOpeningElevationSystem(eCSInfo, dataGridView.SelectedCells[0].Value.ToString());
                        dataGridView.EndEdit();
                    }
                    break;

                case "globalElevationCalculationPosition":
                    ElementInfoCS eCPInfo = BidDataUtils.GetElementInfoFromDataGridRow(dataGridView.SelectedCells[0].OwningRow, null, false);
                    if (eCPInfo != null && eCPInfo.AdditionalElement != null &&
                        eCPInfo.AdditionalElement is CuttingElement)
                    {
                        this.InvokeChangeValueForOpeningElevationPosition(eCPInfo, dataGridView.SelectedCells[0].Value.ToString());
                        dataGridView.EndEdit();
                    }
                    break;
                // The context menu item is passed as sender. Its text, which does not contain
                // "datagrid", names the transaction in menuItemChangeValue_ClickTask and makes it
                // take the dialog's return value rather than the selected cell's value.
                case "globalCaptionMarking":
                case "globalCaptionCutOffset":
                case "globalCaptionDepthOffset":
                case "globalCaptionAdditionalTopCutOffset":
                case "globalCaptionAdditionalBottomCutOffset":
                    // Read only cells are left alone. Editable ones open the change value dialog,
                    // as its menu item does, so the value typed there is written.
                    if (!this.dataGridView.SelectedCells[0].ReadOnly)
                    {
                        this.menuItemChangeValue_Click(CommandsController.contextMenuStrip.Items[BraveNo.Revit.Extentions.BIDGUI.GlobalConstants.menuItemChangeValue], e);
                    }
                    break;

                default:
                    base.dataGridView_CellDoubleClick(sender, e);
                    break;
            }
        }

        /// <summary>
        /// Writes a changed opening or dimension value of a cell back to the model and the data table.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Events with a negative row or column index, such as header events, are ignored.
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                {
                    string columnName = dataGridView.Columns[e.ColumnIndex].Name;
                    bool isCuttingElement = false;
                    // For the three size parameter columns named in GlobalParametersOpenings, the
                    // row counts as a cutting element row when its pair has an oElement. Any error
                    // while checking leaves the flag false.
                    if (GlobalParametersOpenings.b_ParameterName == columnName
                       || GlobalParametersOpenings.D_ParameterName == columnName
                       || GlobalParametersOpenings.h_ParameterName == columnName
                    )
                    {
                        try
                        {
                            ElementInfoCS elInfo = dataGridView.Rows[e.RowIndex].Cells["AGAElementHid"].Value as ElementInfoCS;
                            if (elInfo != null && elInfo.AdditionalData != null && elInfo.AdditionalData is ElementPair)
                            {
                                isCuttingElement = (elInfo.AdditionalData as ElementPair).oElement != null;
                            }
                        }
                        catch
                        {
                        }
                    }
                    // Opening columns are written only while the gate opened in CellBeginEdit is
                    // open. For a cutting element row the base handler runs first.
                    if (GlobalParametersOpenings.AdditionalHtmlOpeningColumns().ToList().Any(c => c == columnName))
                    {
                        if (this.AllowCellValueChanged)
                        {
                            if (isCuttingElement)
                            {
                                base.dataGridView_CellValueChanged(sender, e);
                            }

                            // The value is read before the task is queued. The model write runs
                            // through TaskExecutor in the modeless domain, while the data table
                            // and tree rows are updated right away with the same value.
                            object value = this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;

                            TaskExecutor.ExecuteTaskModalOrModless(() =>
                            {
                                this.CellValueChangedTask(this.dataGridView.Rows[e.RowIndex], columnName, value);
                            }, ModelessDomainName);

                            BidDataUtils.UpdateValueInDataTableAndTreeRowsCollection(
                                                 this.BidDataHolder.DT,
                                                 this.dataGridView.Rows[e.RowIndex],
                                                 columnName,
                                                 value,
                                               ref this._newOldRows);

                            // Closing the gate means later value changes raised by code, rather
                            // than by a user edit, do not write to the model again.
                            this.AllowCellValueChanged = false;
                        }
                    }
                    else if (isCuttingElement)
                    {
                        // Size parameters of a cutting element are handled only for one selected
                        // element with read parameters. Its parameter list is narrowed to the
                        // double parameter named by the column before the task is queued.
                        if (this.AllowCellValueChanged)
                        {
                            try
                            {
                                if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                                {
                                    List<ElementAndParameterInfoList> elementsAndParameters =
                                        BidDataUtils.GetSelectedElementsAndReadParameters(this.dataGridView);

                                    if (elementsAndParameters != null && elementsAndParameters.Count == 1 &&
                                        elementsAndParameters[0].ParameterInfoList != null &&
                                        elementsAndParameters[0].ParameterInfoList.Count > 0)
                                    {
                                        string columnNameSizeDimension = dataGridView.Columns[e.ColumnIndex].Name;
                                        ParameterInfo currentPi = elementsAndParameters[0].GetParameterFromList(
                                            columnNameSizeDimension, StorageType.Double);
                                        {
                                            if (currentPi != null)
                                            {
                                                elementsAndParameters[0].ParameterInfoList =
                                                    new List<ParameterInfo>() { currentPi };
                                                TaskExecutor.ExecuteTaskModalOrModless(() =>
                                                {
                                                    this.dataGridView_DimmensionCellValueChanged_Task(elementsAndParameters, e);
                                                }, ModelessDomainName);
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }

                            // The gate closes even when no task was queued, for example when
                            // several elements were selected.
                            this.AllowCellValueChanged = false;
                        }
                    }
                    else
                    {
                        // Other columns on rows that are not cutting element rows use the base
                        // handler.
                        base.dataGridView_CellValueChanged(sender, e);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs as a modeless task. It writes the cell value into the single parameter prepared by
        /// dataGridView_CellValueChanged, regenerates and refreshes the active view, marks the pair
        /// as ChangeDimension and lets it insert or update itself. Only an Updated result puts the
        /// pair into the table, saves it and passes it to COData; any other result restores the
        /// previous state type. EndTransaction(false) is reached only when setting the value
        /// succeeded, and the finally block calls EndTransaction(true) on every path.
        /// </summary>
        private void dataGridView_DimmensionCellValueChanged_Task(List<ElementAndParameterInfoList> elementsAndParameters, DataGridViewCellEventArgs e)
        {
            try
            {
                if (elementsAndParameters != null && elementsAndParameters.Count == 1 &&
                    elementsAndParameters[0].ParameterInfoList != null &&
                    elementsAndParameters[0].ParameterInfoList.Count == 1)
                {
                    ParameterInfo parameterInfo = elementsAndParameters[0].ParameterInfoList[0];

                    //begin transaction, but not refetch rows- gets to previous state
                    if (parameterInfo != null)
                    {
                        // The transaction starts before the parameter is set, so the parameter
                        // write, the regeneration and the pair update all happen inside it.
                        this.StartTransaction(Localization.GetString("menuItemChangeValue"));
                        if (ParameterUtils.SetParameterValueNonApi(this.DocumentHolder.CurrentProjectDocument,
                            parameterInfo.P, this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value))
                        {
                            DocumentRefreshUtils.RegenerateWithRefreshActiveView(DocumentHolder.ActiveUiDocument);
                            var ec = dataGridView.Rows[e.RowIndex].Cells["AGAElementHid"].Value as ElementInfoCS;
                            if (ec != null && ec.AdditionalData != null && ec.AdditionalData is ElementPair)
                            {
                                ElementPair currPair = ec.AdditionalData as ElementPair;
                                ElementChangeType prevType = currPair.PairStateType;
                                currPair.PairStateType = ElementChangeType.ChangeDimension;
                                ElementChangeTypeResult updatedResult = ElementChangeTypeResult.None;
                                // InsertUpdatePair reports its outcome through updatedResult, and
                                // that outcome decides whether the pair is saved or its state type
                                // restored.
                                currPair.InsertUpdatePair(COData.DocManager, false, ref updatedResult, false);
                                if (updatedResult == ElementChangeTypeResult.Updated)
                                {
                                    this.UpdateDataTableAfterInsert(new List<ElementPair>() { currPair });
                                    ElementPairCollection.SaveElementPairsWithUpdateExisting(COData.DocManager.CurrentProjectDocument, new List<ElementPair>() { currPair });
                                    COData.UpdateInsertedElementPairs(new List<ElementPair>() { currPair });
                                }
                                else
                                {
                                    currPair.PairStateType = prevType;
                                }
                            }

                            this.EndTransaction(false);
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                this.EndTransaction(true);
            }
        }

        /// <summary>
        /// Writes one opening column value into the row's pair inside a transaction named with the
        /// change value caption. Pairs that actually changed are passed to COData and saved to the
        /// document. An exception ends the transaction with true instead of false.
        /// </summary>
        private void CellValueChangedTask(DataGridViewRow dgvRow, string columnName, object value)
        {
            this.StartTransaction(Localization.GetString("ChangeValueForm"));
            try
            {
                List<ElementPair> updatedPairs = new List<ElementPair>();
                this.SetOpeningValueByDgvRownAndColumnName(dgvRow, columnName, value, ref updatedPairs);

                if (!updatedPairs.IsNullOrEmpty())
                {
                    COData.UpdateInsertedElementPairs(updatedPairs);
                    ElementPairCollection.SaveElementPairsWithUpdateExisting(
                                this.BidDataHolder.DocumentHolder.CurrentProjectDocument, updatedPairs);
                }

                this.EndTransaction(false);
            }
            catch
            {
                this.EndTransaction(true);
            }
        }

        /// <summary>
        /// Shows a combo box dialog with the shapes allowed for the pair's cutting element category
        /// and writes the choice to every selected cell and to the main table, where each row is
        /// found by its COPseudoUID. Each entry uses the description text as both key and display
        /// value, so the selected key and the written cell text are the same string.
        /// </summary>
        private void InvokeChangeValueForOpeningShape(ElementInfoCS elementInfo, string currentValue = "")
        {
            FormGetValueComboBox changeValueForm = new FormGetValueComboBox(Ac.Mui.Localization.GetString("ChangeValueForm"),
                                                                    typeof(string));
            DataTable dtValues = new DataTable();
            dtValues.Columns.Add("Key", typeof(string));
            dtValues.Columns.Add("Value", typeof(string));
            // The "by element" entry is offered, in first place, only when the category allows
            // more than one shape. Example: a category with Round and Rectangle gives three
            // entries, while a category with a single shape gives only that one entry.
            List<OpeningShape> availableShapes = GlobalParametersOpenings.GetAvailableShapesForElementCategory((elementInfo.AdditionalData as ElementPair).CuttingElement.ElementCategory);
            //add by element first
            if (availableShapes.Count > 1)
            {
                dtValues.Rows.Add(new object[]
                    {
                        Localization.GetString("globalCaptionByElement"),
                        Localization.GetString("globalCaptionByElement")
                    });
            }
            foreach (OpeningShape shape in availableShapes)
            {
                dtValues.Rows.Add(new object[]
                    {
                        shape.GetDescription(),
                        shape.GetDescription()
                    });
            }

            changeValueForm.comboBoxValues.DataSource = dtValues.DefaultView;
            changeValueForm.comboBoxValues.DisplayMember = "Value";
            changeValueForm.comboBoxValues.ValueMember = "Key";

            // An empty current value preselects the Rectangle description; otherwise the cell's
            // current text is preselected.
            if (String.IsNullOrEmpty(currentValue))
            {
                changeValueForm.comboBoxValues.SelectedValue = OpeningShape.Rectangle.GetDescription();
            }
            else
            {
                changeValueForm.comboBoxValues.SelectedValue = currentValue;
            }

            // The dialog is reduced to its combo box: the text box, its label and the check box
            // are hidden, and the height becomes 280 minus 157, which is 123 pixels.
            changeValueForm.Width = 250;
            changeValueForm.FormBorderStyle = FormBorderStyle.FixedSingle;
            changeValueForm.labelValue.Text = "Value";
            changeValueForm.labelValueSelectComboBox.Text = Ac.Mui.Localization.GetString("labelShapeType");
            changeValueForm.labelValue.Visible = false;
            changeValueForm.tbValue.Visible = false;
            changeValueForm.checkBoxValue.Visible = false;
            changeValueForm.Height = 280 - 157;

            // The dialog is modal. Only an OK result writes anything; cancelling leaves cells and
            // table unchanged.
            changeValueForm.ShowDialog();

            try
            {
                if (changeValueForm.DialogResult == DialogResult.OK)
                {
                    // A concrete shape is written to every selected cell. "By element" instead
                    // takes, for each selected cell, the shape stored on that row's pair
                    // (ElementForm) and writes it to the cell.
                    if (!changeValueForm.comboBoxValues.Text.Equals(Localization.GetString("globalCaptionByElement")))
                    {
                        string currentValueOfAllSelected = changeValueForm.comboBoxValues.Text;

                        foreach (DataGridViewCell cell in this.dataGridView.SelectedCells)
                        {
                            try
                            {
                                cell.Value = currentValueOfAllSelected;
                                BidDataUtils.UpdateValueInMainTableByRowGuid(
                                    this.BidDataHolder.DT, cell.OwningColumn.Name, currentValueOfAllSelected,
                                    cell.OwningRow.Cells["COPseudoUID"].Value.ToString());
                                // Switching a row to Round also clears its additional top and
                                // bottom offsets in the table and the grid, in line with
                                // ColorCells, which clears and locks those cells for round shapes.
                                if (cell.Value.ToString()
                                    == EnumHelper.GetDescription(OpeningShape.Round))
                                {
                                    ResetAdditionalOffsets(cell);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        foreach (DataGridViewCell cell in dataGridView.SelectedCells)
                        {
                            try
                            {
                                string prevValue = cell.Value.ToString();
                                ElementPair cellPair = BidDataUtils.GetElementInfoFromDataGridRow(cell.OwningRow, null, false).AdditionalData as ElementPair;
                                cell.Value =
                                    EnumHelper.GetDescription(cellPair.ElementForm);
                                BidDataUtils.UpdateValueInMainTableByRowGuid(
                                    this.BidDataHolder.DT, cell.OwningColumn.Name, cell.Value,
                                    cell.OwningRow.Cells["COPseudoUID"].Value.ToString());
                                // In the by element branch, offsets are reset only when the row
                                // changes from Rectangle text to a Round stored form. A row that
                                // already showed Round keeps its current offsets.
                                if (cellPair.ElementForm == OpeningShape.Round
                                    && prevValue == EnumHelper.GetDescription(OpeningShape.Rectangle))
                                {
                                    ResetAdditionalOffsets(cell);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lets the user choose an OpeningSizeType for the selected cells, writes its description
        /// to the cells and the main table, then sets the type on the selected pairs and adjusts
        /// which opening columns are visible.
        /// </summary>
        private void InvokeChangeValueForOpeningDimensionType(ElementInfoCS elementInfo, string currentValue = "")
        {
            FormGetValueComboBox changeValueForm = new FormGetValueComboBox(Ac.Mui.Localization.GetString("ChangeValueForm"),
                                                                    typeof(string));
            DataTable dtValues = new DataTable();
            dtValues.Columns.Add("Key");
            dtValues.Columns.Add("Value");

            ElementPair pair = elementInfo.AdditionalData as ElementPair;

            // Every OpeningSizeType value is offered under its description. ByOffset is
            // preselected when the cell is empty.
            foreach (OpeningSizeType openingSizeType in Enum.GetValues(typeof(OpeningSizeType)))
            {
                dtValues.Rows.Add(new object[]
                    {
                        EnumHelper.GetDescription(openingSizeType),
                        EnumHelper.GetDescription(openingSizeType)
                    });
            }

            changeValueForm.comboBoxValues.DataSource = dtValues.DefaultView;
            changeValueForm.comboBoxValues.DisplayMember = "Value";
            changeValueForm.comboBoxValues.ValueMember = "Key";

            if (String.IsNullOrEmpty(currentValue))
            {
                changeValueForm.comboBoxValues.SelectedValue = OpeningSizeType.ByOffset.GetDescription();
            }
            else
            {
                changeValueForm.comboBoxValues.SelectedValue = currentValue;
            }

            changeValueForm.Width = 250;
            changeValueForm.FormBorderStyle = FormBorderStyle.FixedSingle;
            changeValueForm.labelValue.Text = "Value";
            changeValueForm.labelValueSelectComboBox.Text = Ac.Mui.Localization.GetString("globalElevationCalculationType");
            changeValueForm.labelValue.Visible = false;
            changeValueForm.tbValue.Visible = false;
            changeValueForm.checkBoxValue.Visible = false;
            changeValueForm.Height = 280 - 157;

            changeValueForm.ShowDialog();

            // Only an OK result continues. The chosen text is first written to every selected cell
            // and its table row, found by COPseudoUID.
            if (changeValueForm.DialogResult == DialogResult.OK)
            {
                string currentValueOfAllSelected = changeValueForm.comboBoxValues.Text;

                foreach (DataGridViewCell cell in this.dataGridView.SelectedCells)
                {
                    try
                    {
                        cell.Value = currentValueOfAllSelected;
                        BidDataUtils.UpdateValueInMainTableByRowGuid(
                            this.BidDataHolder.DT, cell.OwningColumn.Name, currentValueOfAllSelected,
                            cell.OwningRow.Cells["COPseudoUID"].Value.ToString());
                    }
                    catch
                    {
                    }
                }

                //hier noch eigenschaft in element pair setzen sowie columns koorigieren
                if (!this.COData.ReadPairs.IsNullOrEmptyIList())
                {
                    // The pairs are changed only when COData holds read pairs and
                    // GlobalParametersOpenings.EnumTryParse accepts the chosen text. Otherwise
                    // only the grid and the table show the new text.
                    OpeningSizeType currType = pair.OpeningDimensionsType;
                    if (GlobalParametersOpenings.EnumTryParse<OpeningSizeType>(currentValueOfAllSelected, out currType))
                    {
                        // Pairs come from the row of every selected cell, and rows without a pair
                        // are skipped. A row with several selected cells yields its pair once per
                        // cell, which only repeats the same assignment.
                        List<ElementPair> selectedPairs = this.dataGridView.SelectedCells.Cast<DataGridViewCell>().Select(c => BidDataUtils.GetElementInfoFromDataGridRow(c.OwningRow, null, false)?.AdditionalData as ElementPair).Where(x => x != null).ToList();
                        selectedPairs.ForEach(x => x.OpeningDimensionsType = currType);
                        List<ElementPair> allPairs = this.COData.ReadPairs;
                        // The changed pairs are merged into the read pairs list, and the merged
                        // list then decides which column set is visible.
                        ElementPairUtils.UpdateElementPairEntries(selectedPairs, ref allPairs);
                        int columnBefore = this.BidDataHolder.AdditionalVisibleColumns.Count;
                        // If every pair is ByOffset, the offset columns are shown; if every pair
                        // is DefinedSize, the defined size columns are shown; a mix shows the full
                        // opening column set. Example: two ByOffset pairs and one DefinedSize pair
                        // give the full set.
                        if (allPairs.All(x => x.OpeningDimensionsType == OpeningSizeType.ByOffset))
                        {
                            this.BidDataHolder.AdditionalVisibleColumns = GlobalParametersOpenings.AdditionalHtmlOpeningColumnsByOffset();
                        }
                        else if (allPairs.All(x => x.OpeningDimensionsType == OpeningSizeType.DefinedSize))
                        {
                            this.BidDataHolder.AdditionalVisibleColumns =
                                GlobalParametersOpenings.AdditionalHtmlOpeningColumnsDefinedSize();
                        }
                        else
                        {
                            this.BidDataHolder.AdditionalVisibleColumns =
                                GlobalParametersOpenings.AdditionalHtmlOpeningColumns();
                        }
                        // The tree is rebuilt only when the number of visible opening columns
                        // differs from the number before the change.
                        if (columnBefore != BidDataHolder.AdditionalVisibleColumns.Count)
                        {
                            this.UpdateTree();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the additional top and bottom offsets of the cell's row, first in the main table
        /// by COPseudoUID and then in the grid cells where those columns exist. The first exception
        /// silently stops the remaining steps.
        /// </summary>
        private void ResetAdditionalOffsets(DataGridViewCell cell)
        {
            try
            {
                BidDataUtils.UpdateValueInMainTableByRowGuid(
                    this.BidDataHolder.DT, "globalCaptionAdditionalTopCutOffset", String.Empty,
                    cell.OwningRow.Cells["COPseudoUID"].Value.ToString());
                BidDataUtils.UpdateValueInMainTableByRowGuid(
                    this.BidDataHolder.DT, "globalCaptionAdditionalBottomCutOffset", String.Empty,
                    cell.OwningRow.Cells["COPseudoUID"].Value.ToString());
                if (dataGridView.Columns.Contains("globalCaptionAdditionalTopCutOffset"))
                {
                    cell.OwningRow.Cells["globalCaptionAdditionalTopCutOffset"].Value = String.Empty;
                }
                if (dataGridView.Columns.Contains("globalCaptionAdditionalBottomCutOffset"))
                {
                    cell.OwningRow.Cells["globalCaptionAdditionalBottomCutOffset"].Value = String.Empty;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Offers every CalculationSystem, preselecting Project for an empty cell, and writes the
        /// choice to each selected cell and its table row. For each row whose pair element is an
        /// opening, a modeless task then recalculates that row's elevation and level from the new
        /// settings.
        /// </summary>
        private void InvokeChangeValueForOpeningElevationSystem(ElementInfoCS elementInfo, string currentValue = "")
        {
            FormGetValueComboBox changeValueForm = new FormGetValueComboBox(Ac.Mui.Localization.GetString("ChangeValueForm"),
                                                                    typeof(string));
            DataTable dtValues = new DataTable();
            dtValues.Columns.Add("Key");
            dtValues.Columns.Add("Value");
            ElementPair pair = elementInfo.AdditionalData as ElementPair;

            foreach (CalculationSystem calculationSystem in Enum.GetValues(typeof(CalculationSystem)))
            {
                dtValues.Rows.Add(new object[]
                    {
                        EnumHelper.GetDescription(calculationSystem),
                        EnumHelper.GetDescription(calculationSystem)
                    });
            }

            changeValueForm.comboBoxValues.DataSource = dtValues.DefaultView;
            changeValueForm.comboBoxValues.DisplayMember = "Value";
            changeValueForm.comboBoxValues.ValueMember = "Key";

            // An empty current value preselects the Project description; otherwise the cell's
            // current text is preselected.
            if (String.IsNullOrEmpty(currentValue))
            {
                changeValueForm.comboBoxValues.SelectedValue = CalculationSystem.Project.GetDescription();
            }
            else
            {
                changeValueForm.comboBoxValues.SelectedValue = currentValue;
            }

            changeValueForm.Width = 250;
            changeValueForm.FormBorderStyle = FormBorderStyle.FixedSingle;
            changeValueForm.labelValue.Text = "Value";
            changeValueForm.labelValueSelectComboBox.Text = Ac.Mui.Localization.GetString("globalElevationCalculationType");
            changeValueForm.labelValue.Visible = false;
            changeValueForm.tbValue.Visible = false;
            changeValueForm.checkBoxValue.Visible = false;
            changeValueForm.Height = 280 - 157;

            changeValueForm.ShowDialog();

            if (changeValueForm.DialogResult == DialogResult.OK)
            {
                string currentValueOfAllSelected = changeValueForm.comboBoxValues.Text;

                foreach (DataGridViewCell cell in this.dataGridView.SelectedCells)
                {
                    try
                    {
                        cell.Value = currentValueOfAllSelected;
                        BidDataUtils.UpdateValueInMainTableByRowGuid(
                            this.BidDataHolder.DT, cell.OwningColumn.Name, currentValueOfAllSelected,
                            cell.OwningRow.Cells["COPseudoUID"].Value.ToString());
                        //here we need to recalculate and display value
                        ElementPair cellPair = BidDataUtils.GetElementInfoFromDataGridRow(cell.OwningRow, null, false).AdditionalData as ElementPair;
                        if (CommonOpening.IsOpening(cellPair.oElement))
                        {
                            // Each selected cell queues its own task, and the recalculation uses
                            // the pair of that cell's row.
                            TaskExecutor.ExecuteTaskModalOrModless(() =>
                            {
                                this.RecalcualteElevation(cell.OwningRow, cellPair);
                            }, ModelessDomainName);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the elevation system dialog, applied to CalculationType, with Bottom
        /// preselected when the cell is empty. Each opening row again gets its own recalculation
        /// task.
        /// </summary>
        private void InvokeChangeValueForOpeningElevationPosition(ElementInfoCS elementInfo, string currentValue = "")
        {
            FormGetValueComboBox changeValueForm = new FormGetValueComboBox(Ac.Mui.Localization.GetString("ChangeValueForm"),
                                                                    typeof(string));
            DataTable dtValues = new DataTable();
            dtValues.Columns.Add("Key");
            dtValues.Columns.Add("Value");
            ElementPair pair = elementInfo.AdditionalData as ElementPair;
            foreach (CalculationType calculationType in Enum.GetValues(typeof(CalculationType)))
            {
                dtValues.Rows.Add(new object[]
                    {
                        EnumHelper.GetDescription(calculationType),
                        EnumHelper.GetDescription(calculationType)
                    });
            }

            changeValueForm.comboBoxValues.DataSource = dtValues.DefaultView;
            changeValueForm.comboBoxValues.DisplayMember = "Value";
            changeValueForm.comboBoxValues.ValueMember = "Key";

            if (String.IsNullOrEmpty(currentValue))
            {
                changeValueForm.comboBoxValues.SelectedValue = CalculationType.Bottom.GetDescription();
            }
            else
            {
                changeValueForm.comboBoxValues.SelectedValue = currentValue;
            }

            changeValueForm.Width = 250;
            changeValueForm.FormBorderStyle = FormBorderStyle.FixedSingle;
            changeValueForm.labelValue.Text = "Value";
            changeValueForm.labelValueSelectComboBox.Text = Ac.Mui.Localization.GetString("globalElevationCalculationPosition");
            changeValueForm.labelValue.Visible = false;
            changeValueForm.tbValue.Visible = false;
            changeValueForm.checkBoxValue.Visible = false;
            changeValueForm.Height = 280 - 157;

            changeValueForm.ShowDialog();

            if (changeValueForm.DialogResult == DialogResult.OK)
            {
                string currentValueOfAllSelected = changeValueForm.comboBoxValues.Text;

                foreach (DataGridViewCell cell in this.dataGridView.SelectedCells)
                {
                    try
                    {
                        cell.Value = currentValueOfAllSelected;
                        BidDataUtils.UpdateValueInMainTableByRowGuid(
                            this.BidDataHolder.DT, cell.OwningColumn.Name, currentValueOfAllSelected,
                            cell.OwningRow.Cells["COPseudoUID"].Value.ToString());

                        //here we need to recalculate and display value
                        ElementPair cellPair = BidDataUtils.GetElementInfoFromDataGridRow(cell.OwningRow, null, false).AdditionalData as ElementPair;
                        if (CommonOpening.IsOpening(cellPair.oElement))
                        {
                            TaskExecutor.ExecuteTaskModalOrModless(() =>
                            {
                                this.RecalcualteElevation(cell.OwningRow, cellPair);
                            }, ModelessDomainName);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Runs as a task. It reads the elevation type and position back from the row, computes
        /// elevation and level, writes both to the grid and the main table, then passes the pair to
        /// COData and saves it. Nothing happens unless the calculated elevation column is shown.
        /// </summary>
        private void RecalcualteElevation(DataGridViewRow row, ElementPair pair)
        {
            try
            {
                if (this.dataGridView.Columns.Contains("globalCalculatedElevation"))
                {
                    this.StartTransaction(Localization.GetString("messageUpdatingElevation"));

                    if (this.dataGridView.Columns.Contains("globalElevationCalculationType"))
                    {
                        CalculationSystem calcSystem = pair.ElevationSystem;
                        // The pair's current value is kept when the column is absent or
                        // Enum.TryParse does not accept the row text, so the text must match a
                        // member name or number to take effect.
                        if (Enum.TryParse(row.GetRowValue<string>("globalElevationCalculationType"), out calcSystem))
                        {
                            pair.ElevationSystem = calcSystem;
                        }
                    }
                    if (this.dataGridView.Columns.Contains("globalElevationCalculationPosition"))
                    {
                        CalculationType calcType = pair.ElevationPosition;
                        if (Enum.TryParse(row.GetRowValue<string>("globalElevationCalculationPosition"), out calcType))
                        {
                            pair.ElevationPosition = calcType;
                        }
                    }
                    string currLevelName = String.Empty;
                    // CalculateElevation returns the elevation in API units and the level name
                    // through the out parameter. The elevation is converted to the document's
                    // visible length text before it is shown and stored.
                    double currElev = pair.CalculateElevation(this.BidDataHolder.DocumentHolder.UiApp, out currLevelName);

                    //UNIT CONVERSION FROM API HERE
                    row.Cells["globalCalculatedElevation"].Value = UnitUtilities.MyUnit.ConvertFromApiToVisibleStringValue(currElev, BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);

                    BidDataUtils.UpdateValueInMainTableByRowGuid(this.BidDataHolder.DT, "globalCalculatedElevation",
                        row.Cells["globalCalculatedElevation"].Value, row.Cells["COPseudoUID"].Value.ToString());

                    // The level name from CalculateElevation is written the same way: first to the
                    // grid cell, then to the main table row found by COPseudoUID.
                    row.Cells["globalCaptionOpeningLevel"].Value = currLevelName;
                    BidDataUtils.UpdateValueInMainTableByRowGuid(this.BidDataHolder.DT, "globalCaptionOpeningLevel",
                        row.Cells["globalCaptionOpeningLevel"].Value, row.Cells["COPseudoUID"].Value.ToString());
                    this.COData.UpdateInsertedElementPairs(new List<ElementPair>() { pair });
                    ElementPairCollection.SaveElementPairsWithUpdateExisting(this.BidDataHolder.DocumentHolder.CurrentProjectDocument, new List<ElementPair>() { pair });
                    this.EndTransaction(false);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.EndTransaction(true);
            }
        }
        #endregion

        /// <summary>
        /// Loads pairs from an XML file into COData and turns them into table rows. With justRead
        /// set, AllElements is not replaced, the table is not rebuilt and the tree is not updated,
        /// yet model interferences and exported parameter columns are still added. Nothing happens
        /// when COData is null or the file does not exist, and a file that yields no pairs shows a
        /// warning.
        /// </summary>
        internal void AnalyzeXMLData(string xmlFile, bool justRead)
        {
            if (this.COData != null && InputOutputUtilities.FileExists(xmlFile))
            {
                List<ElementPair> allFormPairs = ElementPairCollection.OpenXmlFile(xmlFile);
                if (!allFormPairs.IsNullOrEmpty())
                {
                    this.COData.ReadPairs = allFormPairs;
                    // Pairs already inserted in the model are filtered out of the read list before
                    // analysis.
                    this.COData.FilterReadPairsByAlreadyInsertedForXMLRead();

                    if (!this.COData.ReadPairs.IsNullOrEmptyIList())
                    {
                        // Read pairs that remain get missing opening data from the configuration,
                        // when one is assigned.
                        if (this._config != null)
                        {
                            this._config.AssignMissingOpeningsData(this.COData.ReadPairs);
                        }
                    }
                    else
                    {
                        //No pair in xml file
                        if (this.COData.Mode == WorkMode.Revision)
                        {
                            // In revision mode a file whose pairs were all filtered away ends
                            // here. In other modes the analysis continues with an empty read list.
                            return;
                        }
                    }
                    List<ParameterInfo> exportableBidParameters = new List<ParameterInfo>();
                    // The analysis returns element infos for interferences found in the model and
                    // fills exportableBidParameters with parameters that came from the file.
                    List<ElementInfoCS> revitModelInterferences =
                        COData.AnalyzeReadPairsFromXML(ref exportableBidParameters);

                    if (!justRead && !COData.InsertedPairs.IsNullOrEmpty())
                    {
                        // Inserted pairs replace AllElements, and the interferences are appended
                        // after them, so the table built next holds both.
                        this.BidDataHolder.AllElements =
                            ElementPairUtils.ConvertElementPairsToElementInfoCSList(COData.InsertedPairs,
                            COData.DocManager.CurrentProjectDocument);
                    }

                    if (!revitModelInterferences.IsNullOrEmpty())
                    {
                        this.BidDataHolder.AllElements.AddRange(revitModelInterferences);
                    }
                    if (!justRead)
                    {
                        // The table is built before the exported parameter columns are added,
                        // because AddExportedParametersColumns adds its columns and values to
                        // whatever DT holds at that point.
                        this.BidDataHolder.BuildTable();
                    }
                    if (!exportableBidParameters.IsNullOrEmpty())
                    {
                        AddExportedParametersColumns(exportableBidParameters);
                    }
                    if (!justRead)
                    {
                        this.UpdateTree();
                    }
                }
                else
                {
                    MessageBoxUtilities.ShowMessage1(Localization.GetString("messageCouldNotOpenXmlFile"),
                            MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Adds exported parameters to AllParameters, skipping bid grouping parameters and any
        /// already present by IsEqual. It then creates their table columns and fills each row from
        /// that row's own parameter list.
        /// </summary>
        private void AddExportedParametersColumns(List<ParameterInfo> exportedParameters)
        {
            if (!exportedParameters.IsNullOrEmpty())
            {
                foreach (ParameterInfo exportedPI in exportedParameters)
                {
                    if (!GlobalConstantsBid.BidGroupingParameters.Contains(exportedPI.Name)
                    && !this.BidDataHolder.AllParameters.Any(pI => pI.IsEqual(exportedPI)))
                    {
                        this.BidDataHolder.AllParameters.Add(exportedPI);
                    }
                }

                if (BidDataHolder.DT != null)
                {
                    TableBuilder.CreateTableColumns(exportedParameters, BidDataHolder.DT);
                    foreach (DataRow row in BidDataHolder.DT.Rows)
                    {
                        try
                        {
                            List<ParameterInfo> parameterInfos =
                                row["ParameterInfoList"] as List<ParameterInfo>;
                            // Rows without a parameter list get no values, and an error in one row
                            // does not stop the others.
                            if (!parameterInfos.IsNullOrEmpty())
                            {
                                foreach (ParameterInfo pI in exportedParameters)
                                {
                                    if (pI != null && !GlobalConstantsBid.BidGroupingParameters
                                                  .Contains(pI.Name))
                                    {
                                        ParameterInfo rowParam =
                                            parameterInfos.Find(x => x.Name == pI.Name);
                                        if (rowParam != null)
                                        {
                                            // Doubles with a known unit type are converted from
                                            // API units to the document's visible text; every
                                            // other value is copied as it is stored.
                                            if (rowParam.StorageType == StorageType.Double
                                                && rowParam.UnitType != UnitType.UT_Undefined)
                                            {
                                                string currValue =
                                                    UnitUtilities.MyUnit.ConvertFromApiToVisibleStringValue(rowParam.ApiValueDouble,
                                                    BidDataHolder.DocumentHolder.CurrentProjectDocument,
                                                    rowParam.UnitType, true);
                                                TableBuilder.AddValue(row, pI.Name, currValue);
                                            }
                                            else
                                            {
                                                TableBuilder.AddValue(row, pI.Name, rowParam.Value);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cutting element rows for every pair shown in the grid, one per distinct pair
        /// GUID, or null if collecting them throws.
        /// </summary>
        public List<DataGridViewRow> CollectCuttingElementRows()
        {
            try
            {
                List<string> allPairsGuids = this.dataGridView.GetDistinctPairGuids();
                return CollectCuttingElementRowsByPairGuids(allPairsGuids);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Same as CollectCuttingElementRows, limited to the pairs of the selected rows. It returns
        /// an empty list, not null, when nothing is selected or collecting throws.
        /// </summary>
        public List<DataGridViewRow> CollectSelectedCuttingElementRows()
        {
            List<DataGridViewRow> cuttingElementRows = new List<DataGridViewRow>();
            try
            {
                List<DataGridViewRow> currentSelectedDataGridRows = this.dataGridView.GetSelectedRows();
                if(!currentSelectedDataGridRows.IsNullOrEmpty())
                {
                    List<string> allPairsGuids = currentSelectedDataGridRows.GetDistinctPairGuids();
                    return CollectCuttingElementRowsByPairGuids(allPairsGuids);
                }
            }
            catch
            {
            }
            return cuttingElementRows;
        }

        /// <summary>
        /// For each GUID, the grid rows sharing it in the pair GUID column are found and the one
        /// whose element info is a CuttingElement is kept. Pairs without such a row add nothing.
        /// Example: three GUIDs, one of whose pairs shows only a host row, give two rows.
        /// </summary>
        public List<DataGridViewRow> CollectCuttingElementRowsByPairGuids(List<string> pairGuids)
        {
            List<DataGridViewRow> cuttingElementRows = new List<DataGridViewRow>();
            if (!pairGuids.IsNullOrEmpty())
            {
                foreach (string pairGuid in pairGuids)
                {
                    List<DataGridViewRow> allElementDataGridRows =
                       this.dataGridView.FindRowsByColumnsAndValue(GlobalParametersOpenings.ColumnName_PairGuid, pairGuid);

                    if (!allElementDataGridRows.IsNullOrEmpty())
                    {
                        DataGridViewRow cuttingElementRow = allElementDataGridRows.GetInterferenceElementRow(typeof(CuttingElement));
                        if (cuttingElementRow != null)
                        {
                            cuttingElementRows.Add(cuttingElementRow);
                        }
                    }
                }
            }
            return cuttingElementRows;
        }

        #region AddPairs+Refresh GUI

        #region "add pairs"
        /// <summary>
        /// Brings the main table in line with pairs that were inserted, changed or deleted, then
        /// accepts the changes and rebuilds the tree once for the whole list. A null or empty list
        /// does nothing, not even a tree update.
        /// </summary>
        internal void UpdateDataTableAfterInsert(List<ElementPair> updatedPairs)
        {
            if (!updatedPairs.IsNullOrEmpty())
            {
                for (int i = 0; i < updatedPairs.Count; i++)
                {
                    // Rows are found by the pair GUID column, which both the host row and the
                    // cutting element row of a pair carry.
                    List<DataRow> allPairRows = this.BidDataHolder.DT.FindRowsByColumnsAndValue(
                    GlobalParametersOpenings.ColumnName_PairGuid, updatedPairs[i].PairGuid);

                    //update if already in Data Source
                    if (!allPairRows.IsNullOrEmpty())
                    {
                        // Pairs in the Delete or DeletedLinkedWindow state lose all of their rows;
                        // any other state refreshes the existing rows in place.
                        if (updatedPairs[i].PairStateType == ElementChangeType.Delete
                            || updatedPairs[i].PairStateType == ElementChangeType.DeletedLinkedWindow)
                        {
                            foreach (DataRow dataRow in allPairRows)
                            {
                                try
                                {
                                    this.BidDataHolder.DT.Rows.Remove(dataRow);
                                }
                                catch
                                {
                                }
                            }

                        }
                        else
                        {
                            UpdatePairDataTableRows(updatedPairs[i], allPairRows);
                        }
                    }
                    else if (!updatedPairs[i].SubElementPairs.IsNullOrEmpty())
                    {
                        //search if is not single pair, but element in subelemtns has changed
                        //remove old ones
                        foreach (ElementPair subPair in updatedPairs[i].SubElementPairs)
                        {
                            // A pair without rows of its own but with sub pairs first loses the
                            // rows of each sub pair and then gets new rows. A pair with neither
                            // rows nor sub pairs is added as new rows unless its state is Delete.
                            List<DataRow> allElementPairRows = this.BidDataHolder.DT.FindRowsByColumnsAndValue(
                             GlobalParametersOpenings.ColumnName_PairGuid, subPair.PairGuid);

                            if (!allElementPairRows.IsNullOrEmpty())
                            {
                                foreach (DataRow dataRow in allElementPairRows)
                                {
                                    try
                                    {
                                        this.BidDataHolder.DT.Rows.Remove(dataRow);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }

                        if (!allPairRows.IsNullOrEmpty())
                        {
                            UpdatePairDataTableRows(updatedPairs[i], allPairRows);
                        }
                        else
                        {
                            AddNewElementPairRowsForDataTable(updatedPairs[i]);
                        }
                    }
                    else if (updatedPairs[i].PairStateType != ElementChangeType.Delete)
                    {
                        //INSERT
                        AddNewElementPairRowsForDataTable(updatedPairs[i]);
                    }
                }
                // AcceptChanges commits the added rows so no row remains pending before the tree
                // is rebuilt from the table.
                this.BidDataHolder.DT.AcceptChanges();
                this.UpdateTree();
            }
        }

        /// <summary>
        /// After Insert or Update openings got to cache
        /// This one creates host and cutting element grid data rows
        /// and adds them to the data table which is used in UI and SEL feature
        /// </summary>
        /// <param name="elementPairs"></param>
        public void AddNewElementPairsRowsForDataTable(List<ElementPair> elementPairs)
        {
            // Adds rows for each pair, then accepts the changes and rebuilds the tree once. A null
            // list adds nothing but still accepts and rebuilds.
            elementPairs?.ForEach(this.AddNewElementPairRowsForDataTable);
            this.BidDataHolder.DT.AcceptChanges();
            UpdateTree();
        }

        /// <summary>
        /// Creates the host and cutting element rows of the pair and adds them to the data table
        /// </summary>
        /// <param name="elementPair"></param>
        public void AddNewElementPairRowsForDataTable(ElementPair elementPair)
        {
            // The host row comes first. Each new row gets a fresh COPseudoUID, which the value
            // update helpers use to find it, plus the pair GUID that ties host and cutting element
            // rows together. Either row is skipped when the pair returns no element info for it.
            ElementInfoCS hostElementInfo = elementPair.GetPairsHostElementInfo();
            if (hostElementInfo != null)
            {
                DataRow newHostDataRow =
                    this.BidDataHolder.DT.NewRow();

                newHostDataRow["COPseudoUID"] = Guid.NewGuid().ToString();
                newHostDataRow[GlobalParametersOpenings.ColumnName_PairGuid] = elementPair.PairGuid;
                // Grouping values come from the element info, and AddMissingValues then fills the
                // row for the selected parameters before the element info is stored in
                // AGAElementHid.
                TableBuilder.AddBidGroupingValuesToRow(hostElementInfo, ref newHostDataRow);
                TableBuilder.AddMissingValues(this.BidDataHolder.SelectedParameters, newHostDataRow);
                newHostDataRow["AGAElementHid"] = hostElementInfo;
                this.BidDataHolder.DT.Rows.Add(newHostDataRow);
            }

            ElementInfoCS cuttingElementInfo = elementPair.GetPairsCuttingElementInfo();
            if (cuttingElementInfo != null)
            {
                DataRow newCuttingElementDataRow =
                       this.BidDataHolder.DT.NewRow();

                newCuttingElementDataRow["COPseudoUID"] = Guid.NewGuid().ToString();
                newCuttingElementDataRow[GlobalParametersOpenings.ColumnName_PairGuid] = elementPair.PairGuid;
                TableBuilder.AddBidGroupingValuesToRow(cuttingElementInfo, ref newCuttingElementDataRow);
                TableBuilder.AddMissingValues(this.BidDataHolder.SelectedParameters, newCuttingElementDataRow);
                // Opening data is filled only for cutting elements that are not windows or doors
                // and are openings or structural openings. General and modify data come from the
                // document first, and the row is then refilled from the pair.
                if (!ElementPair.IsWindowDoor(cuttingElementInfo.Element))
                {
                    if (cuttingElementInfo.Element.IsOpening() ||
                        cuttingElementInfo.Element.IsStructuralOpening())
                    {
                        this.COData.DocManager.CurrentProjectDocument.FillGeneralOpeningsData(newCuttingElementDataRow, elementPair);
                        this.COData.DocManager.CurrentProjectDocument.FillModifyOpeningData(newCuttingElementDataRow, elementPair);
                        newCuttingElementDataRow.RefillModifyOpeningsDataByOpening(elementPair);
                    }
                }
                newCuttingElementDataRow["AGAElementHid"] = cuttingElementInfo;
                this.BidDataHolder.DT.Rows.Add(newCuttingElementDataRow);
            }
        }

        /// <summary>
        /// Refreshes the existing host and cutting element rows of a pair, and only when both rows
        /// are found. The host row keeps its element info but points it at the updated pair. The
        /// cutting element row gets a new element info built from the pair's oElement, refreshed
        /// grouping values, re-read default opening parameters and opening data taken from the
        /// pair.
        /// </summary>
        private static void UpdatePairDataTableRows(ElementPair updatedPair, List<DataRow> pairRows)
        {
            if (updatedPair.PairStateType != ElementChangeType.Delete ||
                updatedPair.PairStateType != ElementChangeType.DeletedLinkedWindow)
            {
                DataRow rowOfCuttingElement = pairRows.GetInterferenceElementRow(typeof(CuttingElement));
                DataRow rowOfHostElement = pairRows.GetInterferenceElementRow(typeof(HostElement));

                if (rowOfCuttingElement != null && rowOfHostElement != null)
                {
                    ElementInfoCS el = rowOfHostElement.GetElementInfo();
                    el.AdditionalData = updatedPair;
                    rowOfHostElement["AGAElementHid"] = el;

                    ElementInfoCS updatedElementInfo = new ElementInfoCS(updatedPair.oElement, true);
                    updatedElementInfo.AdditionalData = updatedPair;
                    updatedElementInfo.AdditionalElement = updatedPair.CuttingElement;
                    TableBuilder.AddBidGroupingValuesToRow(updatedElementInfo, ref rowOfCuttingElement);

                    TableBuilder.RefillReadParametersForDataRow(rowOfCuttingElement, updatedElementInfo, GlobalParametersOpenings.DefaultInitialOpeningsParameters());

                    rowOfCuttingElement.RefillModifyOpeningsDataByOpening(updatedPair);
                    rowOfCuttingElement["AGAElementHid"] = updatedElementInfo;
                }
            }
        }

        #endregion
        /// <summary>
        /// Rebuilds the tree while keeping the filter and sort state. Visible elements and UI data
        /// are stored, missing values are added to the table and the tree is rebuilt, and then the
        /// seen elements and the UI data are restored.
        /// </summary>
        private void RefreshTreeWithUIPersistance()
        {
            //ref stores all seen directly from xml or Revit Model insertions,
            //until now no filters were applied
            this.FilterAndSortControl.TemporaryStoreVisibleElements();
            this.FilterAndSortControl.CollectUiData();

            this.BidDataHolder.AddMissingValues();
            this.UpdateTree();

            this.FilterAndSortControl.TemporaryRestoreSeenElements();
            this.FilterAndSortControl.SetUiData();
        }

        #endregion

        #region Refill Element Pair DataRow

        /// <summary>
        /// Takes the pair from the element info, copies the row's opening values onto it and
        /// collects its export parameters. Returns the pair, or null when there is no pair or any
        /// step throws.
        /// </summary>
        public ElementPair RefillElementPairValuesByDataGridRow(DataGridViewRow cuttingElementRow, ElementInfoCS elementInfo)
        {
            try
            {
                ElementPair pairInfo = elementInfo.AdditionalData as ElementPair;
                if (pairInfo != null)
                {
                    RefillElementPairValuesByDataGridRow(cuttingElementRow, pairInfo);
                    this.CollectExportParameters(cuttingElementRow, elementInfo, pairInfo);
                    return pairInfo;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Collects what is exported with the cutting element: additional, approval and grouping
        /// parameters, then the row's matches for the selected parameters, then the grouping field
        /// values. ExportParameters is replaced by a new list only when parameters are selected;
        /// otherwise grouping fields are appended to the existing list, which is created if it is
        /// null.
        /// </summary>
        private void CollectExportParameters(DataGridViewRow cuttingElementRow, ElementInfoCS elementInfo, ElementPair pair)
        {
            if (cuttingElementRow != null && elementInfo != null)
            {
                pair.CuttingElement.CollectAdditionalParametersWhichStartWith();
                pair.CollectApprovalParameters();
                pair.CuttingElement.CollectBidGroupingParameters(elementInfo);
                if (!this.BidDataHolder.SelectedParameters.IsNullOrEmpty())
                {
                    pair.CuttingElement.ExportParameters = new List<ParameterInfo>();
                    List<ParameterInfo> rowParameterInfos = cuttingElementRow.Cells["ParameterInfoList"].Value as List<ParameterInfo>;
                    foreach (ParameterInfo pI in this.BidDataHolder.SelectedParameters)
                    {
                        // Each selected parameter is matched on the row by IsEqual. The match is
                        // the object held in the row's own list, so setting Virtual on it also
                        // makes ColorCells treat that cell as read only from then on. Doubles get
                        // their API value re-read from the element first.
                        ParameterInfo rowParameterInfo = rowParameterInfos.Find(p => pI.IsEqual(p));

                        if (rowParameterInfo != null)
                        {
                            if (rowParameterInfo.StorageType == StorageType.Double)
                            {
                                Parameter parameter = ParameterInfo.GetParameter(pair.CuttingElement.oElement, rowParameterInfo);
                                if (parameter != null)
                                {
                                    rowParameterInfo.ApiValueDouble = parameter.GetParameterValueAsDoubleNotNullable();
                                }
                            }
                            rowParameterInfo.Virtual = true;
                            pair.CuttingElement.ExportParameters.Add(rowParameterInfo);
                        }
                    }
                }
                if (!this.GroupFields.IsNullOrEmpty())
                {
                    if (pair.CuttingElement.ExportParameters == null)
                    {
                        pair.CuttingElement.ExportParameters = new List<ParameterInfo>();
                    }
                    // Predefined grouping parameters are built on first use. For each group field
                    // found there, Value becomes the row's value as text, or an empty string for
                    // DBNull or on error, and the parameter is added to the export list.
                    if (this.BidDataHolder.BidDataPredefinedParameters.IsNullOrEmpty())
                    {
                        this.BidDataHolder.BidDataPredefinedParameters =
                            BidDataBidGroupingConstants.GetBidGroupingParameterInfos(this.BidDataHolder.AddBidGoupingParameters);
                    }
                    foreach (string groupField in this.GroupFields)
                    {
                        ParameterInfo compPi = this.BidDataHolder.BidDataPredefinedParameters.
                            Find(pI => pI.Name == groupField);
                        if (compPi != null)
                        {
                            compPi.Value = "";
                            try
                            {
                                if (!(cuttingElementRow.Cells[groupField].Value is DBNull))
                                {
                                    compPi.Value = cuttingElementRow.Cells[groupField].Value.ToString();
                                }
                            }
                            catch
                            {
                            }
                            pair.CuttingElement.ExportParameters.Add(compPi);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies opening values from a grid row onto the pair, only for columns the grid contains.
        /// Length texts are converted from the document's visible units to API units. Enum columns
        /// change the pair only when the text parses, so unreadable text keeps the pair's value.
        /// The first exception skips the remaining columns.
        /// </summary>
        public void RefillElementPairValuesByDataGridRow(DataGridViewRow cuttingElementRow, ElementPair pair)
        {
            try
            {
                if (pair != null)
                {
                    if (this.dataGridView.Columns.Contains("globalCaptionCutOffset"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.CutOffset =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionCutOffset"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionDepthOffset"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.DepthOffset =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionDepthOffset"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionAdditionalTopCutOffset"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.AdditionalTopCutOffset =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionAdditionalTopCutOffset"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionAdditionalBottomCutOffset"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.AdditionalBottomCutOffset =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionAdditionalBottomCutOffset"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionMarking"))
                    {
                        pair.MarkingValue = cuttingElementRow.GetRowValue<string>("globalCaptionMarking");
                    }
                    // The shape goes to CurrentElementForm, the same property ColorCells falls
                    // back on when a row has no shape text.
                    if (this.dataGridView.Columns.Contains("globalCaptionOpeningShape"))
                    {
                        OpeningShape formAndFormOnly = pair.CurrentElementForm;
                        if (GlobalParametersOpenings.EnumTryParse<OpeningShape>(
                             cuttingElementRow.GetRowValue<string>("globalCaptionOpeningShape"), out formAndFormOnly))
                        {
                            pair.CurrentElementForm = formAndFormOnly;
                        }
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionOpeningDimensionsType"))
                    {
                        OpeningSizeType sizeType = pair.OpeningDimensionsType;
                        if (GlobalParametersOpenings.EnumTryParse<OpeningSizeType>(
                             cuttingElementRow.GetRowValue<string>("globalCaptionOpeningDimensionsType"), out sizeType))
                        {
                            pair.OpeningDimensionsType = sizeType;
                        }
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionDiameterConstant"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.OpeningDiameterConst =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionDiameterConstant"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionOpeningWidth"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.OpeningWidthConst =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionOpeningWidth"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionOpeningHeight"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.OpeningHeightConst =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionOpeningHeight"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalElevationCalculationType"))
                    {
                        CalculationSystem calcSystem = pair.ElevationSystem;
                        if (GlobalParametersOpenings.EnumTryParse<CalculationSystem>(cuttingElementRow.GetRowValue<string>("globalElevationCalculationType"), out calcSystem))
                        {
                            pair.ElevationSystem = calcSystem;
                        }
                    }
                    if (this.dataGridView.Columns.Contains("globalElevationCalculationPosition"))
                    {
                        CalculationType calcType = pair.ElevationPosition;
                        if (GlobalParametersOpenings.EnumTryParse<CalculationType>(cuttingElementRow.GetRowValue<string>("globalElevationCalculationPosition"), out calcType))
                        {
                            pair.ElevationPosition = calcType;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as the grid row overload, but reads from a DataRow and uses the DataRow versions of
        /// the refill and export methods.
        /// </summary>
        public ElementPair RefillElementPairValuesByDataGridRow(DataRow cuttingElementRow, ElementInfoCS elementInfo)
        {
            try
            {
                ElementPair pairInfo = elementInfo.AdditionalData as ElementPair;
                if (pairInfo != null)
                {
                    RefillElementPairValuesByDataGridRow(cuttingElementRow, pairInfo);
                    this.CollectExportParameters(cuttingElementRow, elementInfo, pairInfo);
                    return pairInfo;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Same per column rules as the grid row version. Values are read from the DataRow, but
        /// column presence is checked on the grid, so a table column the grid does not show is not
        /// copied.
        /// </summary>
        public void RefillElementPairValuesByDataGridRow(DataRow cuttingElementRow, ElementPair pair)
        {
            try
            {
                if (pair != null)
                {
                    if (this.dataGridView.Columns.Contains("globalCaptionCutOffset"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.CutOffset =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionCutOffset"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionDepthOffset"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.DepthOffset =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionDepthOffset"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionAdditionalTopCutOffset"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.AdditionalTopCutOffset =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionAdditionalTopCutOffset"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionAdditionalBottomCutOffset"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.AdditionalBottomCutOffset =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionAdditionalBottomCutOffset"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionMarking"))
                    {
                        pair.MarkingValue = cuttingElementRow.GetRowValue<string>("globalCaptionMarking");
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionOpeningShape"))
                    {
                        OpeningShape formAndFormOnly = pair.CurrentElementForm;
                        if (GlobalParametersOpenings.EnumTryParse<OpeningShape>(
                             cuttingElementRow.GetRowValue<string>("globalCaptionOpeningShape"), out formAndFormOnly))
                        {
                            pair.CurrentElementForm = formAndFormOnly;
                        }
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionOpeningDimensionsType"))
                    {
                        OpeningSizeType sizeType = pair.OpeningDimensionsType;
                        if (GlobalParametersOpenings.EnumTryParse<OpeningSizeType>(
                             cuttingElementRow.GetRowValue<string>("globalCaptionOpeningDimensionsType"), out sizeType))
                        {
                            pair.OpeningDimensionsType = sizeType;
                        }
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionDiameterConstant"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.OpeningDiameterConst =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionDiameterConstant"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionOpeningWidth"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.OpeningWidthConst =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionOpeningWidth"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalCaptionOpeningHeight"))
                    {
                        //UNIT CONVERSION TO API HERE
                        pair.OpeningHeightConst =
UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue(cuttingElementRow.GetRowValue<string>("globalCaptionOpeningHeight"), BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
                    }
                    if (this.dataGridView.Columns.Contains("globalElevationCalculationType"))
                    {
                        CalculationSystem calcSystem = pair.ElevationSystem;
                        if (GlobalParametersOpenings.EnumTryParse<CalculationSystem>(cuttingElementRow.GetRowValue<string>("globalElevationCalculationType"), out calcSystem))
                        {
                            pair.ElevationSystem = calcSystem;
                        }
                    }
                    if (this.dataGridView.Columns.Contains("globalElevationCalculationPosition"))
                    {
                        CalculationType calcType = pair.ElevationPosition;
                        if (GlobalParametersOpenings.EnumTryParse<CalculationType>(cuttingElementRow.GetRowValue<string>("globalElevationCalculationPosition"), out calcType))
                        {
                            pair.ElevationPosition = calcType;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// DataRow version of the export collection, with the same steps and the same shared
        /// Virtual marking. When no parameters are selected, grouping fields are appended to
        /// ExportParameters as it stands, so that list must already be set.
        /// </summary>
        private void CollectExportParameters(DataRow cuttingElementRow, ElementInfoCS elementInfo, ElementPair pair)
        {
            if (cuttingElementRow != null && elementInfo != null)
            {
                pair.CuttingElement.CollectAdditionalParametersWhichStartWith();
                pair.CollectApprovalParameters();
                pair.CuttingElement.CollectBidGroupingParameters(elementInfo);
                if (!this.BidDataHolder.SelectedParameters.IsNullOrEmpty())
                {
                    pair.CuttingElement.ExportParameters = new List<ParameterInfo>();
                    List<ParameterInfo> rowParameterInfos = cuttingElementRow["ParameterInfoList"] as List<ParameterInfo>;
                    foreach (ParameterInfo pI in this.BidDataHolder.SelectedParameters)
                    {
                        ParameterInfo rowParameterInfo = rowParameterInfos.Find(p => pI.IsEqual(p));

                        if (rowParameterInfo != null)
                        {
                            if (rowParameterInfo.StorageType == StorageType.Double)
                            {
                                Parameter parameter = ParameterInfo.GetParameter(pair.CuttingElement.oElement, rowParameterInfo);
                                if (parameter != null)
                                {
                                    rowParameterInfo.ApiValueDouble = parameter.GetParameterValueAsDoubleNotNullable();
                                }
                            }
                            rowParameterInfo.Virtual = true;
                            pair.CuttingElement.ExportParameters.Add(rowParameterInfo);
                        }
                    }
                }
                if (!this.GroupFields.IsNullOrEmpty())
                {
                    if (this.BidDataHolder.BidDataPredefinedParameters.IsNullOrEmpty())
                    {
                        this.BidDataHolder.BidDataPredefinedParameters =
                            BidDataBidGroupingConstants.GetBidGroupingParameterInfos(this.BidDataHolder.AddBidGoupingParameters);
                    }
                    foreach (string groupField in this.GroupFields)
                    {
                        ParameterInfo compPi = this.BidDataHolder.BidDataPredefinedParameters.
                            Find(pI => pI.Name == groupField);
                        if (compPi != null)
                        {
                            compPi.Value = "";
                            try
                            {
                                if (!(cuttingElementRow[groupField] is DBNull))
                                {
                                    compPi.Value = cuttingElementRow[groupField].ToString();
                                }
                            }
                            catch
                            {
                            }
                            pair.CuttingElement.ExportParameters.Add(compPi);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Opens Form for configuring bid parameters for grouping purposes
        /// </summary>
        /// <param name="sender">Button sender</param>
        /// <param name="e">eventargs</param>
        public override void buttonConfigureGrouping_Click(object sender, EventArgs e)
        {
            // Visible opening columns that the grid contains are offered to the grouping dialog as
            // fields in a "Selected Parameters" group. When there are none, null is passed instead
            // of a list.
            List<Field> currFields = null;
            if (this.BidDataHolder != null && !this.BidDataHolder.AdditionalVisibleColumns.IsNullOrEmptyIList())
            {
                currFields = new List<Field>();
                foreach (String coulmnName in BidDataHolder.AdditionalVisibleColumns)
                {
                    if (dataGridView.Columns.Contains(coulmnName))
                    {
                        Field basicLoopBidParameters = new Field();
                        basicLoopBidParameters.Caption = Localization.GetString(coulmnName);
                        basicLoopBidParameters.Name = coulmnName;
                        basicLoopBidParameters.mlCode = coulmnName;

                        basicLoopBidParameters.GroupCollection = new List<string>();
                        basicLoopBidParameters.GroupCollection.Add("Selected Parameters");
                        currFields.Add(basicLoopBidParameters);
                    }
                }
            }
            // When the dialog returns true, UI data is collected, the visible elements are stored,
            // the tree is rebuilt and the seen elements restored. AfterConfigure is raised before
            // the UI data is set back.
            if (FormContentController.InvokeGroupingSelection(((Button)sender).Text, currFields, false) == true)
            {
                this.FilterAndSortControl.CollectUiData();
                //ref stores all seen directly from xml or Revit Model insertions,
                //until now no filters were applied
                this.FilterAndSortControl.TemporaryStoreVisibleElements();
                this.UpdateTree();
                this.FilterAndSortControl.TemporaryRestoreSeenElements();
                if (this.AfterConfigure != null)
                {
                    this.AfterConfigure(sender, e);
                }

                this.FilterAndSortControl.SetUiData();
            }
        }

        #region DeleteElementsFromGUI
        /// <summary>
        /// Removes every table row of the given pairs, found by pair GUID. The table is committed
        /// and the tree rebuilt only if at least one row was removed.
        /// </summary>
        internal void DeleletePairsFromDataTableAfterInsert(List<ElementPair> inserted)
        {
            if (!inserted.IsNullOrEmpty())
            {
                bool deleted = false;
                for (int i = 0; i < inserted.Count; i++)
                {
                    List<DataRow> allPairRows = this.BidDataHolder.DT.FindRowsByColumnsAndValue(
                        GlobalParametersOpenings.ColumnName_PairGuid, inserted[i].PairGuid);
                    if (!allPairRows.IsNullOrEmpty())
                    {
                        foreach (DataRow dataRow in allPairRows)
                        {
                            try
                            {
                                this.BidDataHolder.DT.Rows.Remove(dataRow);
                                deleted = true;
                            }
                            catch
                            {
                            }
                        }

                    }
                }
                if (deleted)
                {
                    this.BidDataHolder.DT.AcceptChanges();
                    this.UpdateTree();
                }
            }
        }

        /// <summary>
        /// Queues the delete as a task in the modeless domain, as the other model changes of this
        /// control are.
        /// </summary>
        public void menuItemDeleteOpeningRows_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() =>
            {
                this.menuItemDeleteOpeningRows_ClickTask(sender, e);
            }, ModelessDomainName);
        }

        /// <summary>
        /// Deletes the selected grid rows and their model elements in one transaction. Only fully
        /// selected rows count; with selected cells alone nothing is deleted.
        /// </summary>
        private void menuItemDeleteOpeningRows_ClickTask(object sender, EventArgs e)
        {
            if (this.dataGridView.SelectedRows.Count > 0)
            {
                try
                {
                    this.StartTransaction(sender.ToString());
                    if (this.BeforeDelete != null)
                    {
                        ///in this case commands manager is saving changes before delete
                        ///and execute method is invoked after all delete operations, so the call is not needed
                        this.BeforeDelete(sender, e);
                    }
                    // Each selected grid row yields its bound DataRow, which is the displayed
                    // copy, and adds its element to the delete set when the grid has the
                    // AGAElementHid column.
                    List<DataRow> rowsToDelete = new List<DataRow>(this.dataGridView.SelectedRows.Count);
                    ElementSet allElementsToDelete = new ElementSet();

                    foreach (DataGridViewRow row in this.dataGridView.SelectedRows)
                    {
                        rowsToDelete.Add(((DataRowView)row.DataBoundItem).Row);

                        if (row.DataGridView.Columns.Contains("AGAElementHid"))
                        {
                            this.ExtractElementForDelete(allElementsToDelete, row);
                        }
                    }

                    DataTable t = (DataTable)this.dataGridView.DataSource;

                    Ac.ProgressBar.Progress.Show(Ac.Mui.Localization.GetString("messageBoxCaptionDeletingElements"), true);

                    Ac.ProgressBar.Progress.ProgressMargue();
                    int allElementsCount = rowsToDelete.Count;
                    int deletedElements = rowsToDelete.Count;
                    for (int i = 0; i < rowsToDelete.Count; i++)
                    {
                        Ac.ProgressBar.Progress.SetComment(String.Format(Ac.Mui.Localization.GetString(
                            "messageDeletingElement"), allElementsCount.ToString(), deletedElements));

                        // The displayed row must be a key in _newOldRows. The source row found
                        // there is deleted along with the displayed copy and the map entry is
                        // removed. A row missing from the map throws and ends in the issue report
                        // below.
                        DataRow currOldRow = this._newOldRows[rowsToDelete[i]];
                        this._newOldRows.Remove(rowsToDelete[i]);

                        //Die den alten Rows zugeh√∂rige neuen DataRow entfernen!!!
                        currOldRow.Delete();
                        rowsToDelete[i].Delete();
                        // AfterDelete is raised once the last row of the selection has been
                        // deleted.
                        if (allElementsCount - 1 == i)//zadnje
                        {
                            if (this.AfterDelete != null && this.AfterDelete != null)
                            {
                                this.AfterDelete(sender, e);
                            }
                        }
                    }
                    // Collected elements pass through the holder's delete filter when one is set,
                    // and only then does DeleteElements remove them from the model.
                    if (allElementsToDelete != null && allElementsToDelete.Size > 0)
                    {
                        if (this.BidDataHolder.FilterElementsForDelete != null)
                        {
                            allElementsToDelete = this.BidDataHolder.FilterElementsForDelete(allElementsToDelete);
                        }

                        this.DeleteElements(allElementsToDelete);
                    }

                    // AfterDeletedAllOfSelected is raised, then the progress bar is hidden and the
                    // tree rebuilt before the transaction is ended.
                    if (this.AfterDeletedAllOfSelected != null)
                    {
                        this.AfterDeletedAllOfSelected(sender, e);
                    }
                    ProgressUtilities.Hide();
                    this.UpdateTree();
                    this.EndTransaction(false);
                }
                catch (Exception ex)
                {
                    // Any error opens a non modal issue report with the exception, the component
                    // name and the application versions. The transaction is still ended in the
                    // finally block.
                    FormReportIssue formRessue = new FormReportIssue(ex, Localization.GetString("messageBoxCaptionDeletingElements"), Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(), this.BidDataHolder.DocumentHolder.CurrentProjectDocument.GetAppVersion(), this.BidDataHolder.DocumentHolder.UiApp.Application.VersionName);
                    formRessue.Show();
                }
                finally
                {
                    this.EndTransaction(true);
                    ///in some cases commands manager is saving changes after delete
                    if (this.AfterDelete != null)
                    {
                        this.AfterDelete(sender, e);
                    }
                }
            }
            // The progress bar is hidden on every path, including an empty selection.
            ProgressUtilities.Hide();
        }
        #endregion

        /// <summary>
        /// Change value command for opening columns, chosen by the first selected column. Shape and
        /// the two elevation columns reuse the double click dialogs. Other opening columns open a
        /// value dialog and write the value to the cutting element row of every selected pair, and
        /// columns that are not opening columns use the base command.
        /// </summary>
        public override void menuItemChangeValue_ClickTask(object sender, EventArgs e)
        {
            List<DataGridViewColumn> columns = this.dataGridView.GetSelectedColumns();
            if (columns != null && columns.Count > 0)
            {
                string columnName = columns[0].Name;

                if (!String.IsNullOrWhiteSpace(columnName) && GlobalParametersOpenings.AdditionalHtmlOpeningColumns().ToList().Contains(columnName))
                {
                    if (columnName == "globalCaptionOpeningShape" 
                        || columnName == "globalElevationCalculationType" 
                        || columnName == "globalElevationCalculationPosition")
                    {
                        // Null event arguments are enough here, because
                        // dataGridView_CellDoubleClick reads the column from the selected cell.
                        this.dataGridView_CellDoubleClick(sender, null);
                        return;
                    }
                    // ExecuteUpdater and AllowCellValueChanged are switched off while pairs are
                    // written and both are set back to true afterwards, so the cell writes below
                    // do not reach the opening branch of dataGridView_CellValueChanged.
                    this.ExecuteUpdater = false;

                    try
                    {
                        // Targets are the cutting element rows of the selected rows' pairs, so
                        // selecting a host row still changes the opening of its pair.
                        List<DataGridViewRow> allElementDataGridRows = this.CollectSelectedCuttingElementRows();
                        if (!allElementDataGridRows.IsNullOrEmpty())
                        {
                            // Marking is edited as a string without a unit; every other column is
                            // edited as a length in the document's units.
                            FormGetValue changeValueForm = new FormGetValue("ChangeValue", this.dataGridView.SelectedCells[0],
                                    columnName == "globalCaptionMarking" ?
                                    StorageType.String : StorageType.Double,
                                    this.DocumentHolder.CurrentProjectDocument.GetUnits(),
                                    columnName == "globalCaptionMarking" ? UnitType.UT_Undefined : UnitType.UT_Length);

                            if (changeValueForm.ShowDialog() == DialogResult.OK)
                            {
                                this.AllowCellValueChanged = false;
                                // The sender text names the transaction unless it contains
                                // "datagrid". In that case the change value caption is used and
                                // the value is taken from the selected cell instead of the dialog.
                                this.StartTransaction((!sender.ToString().ToLower().Contains("datagrid"))
                                                    ? sender.ToString() : Localization.GetString("ChangeValueForm"));

                                List<ElementPair> updatedPairs = new List<ElementPair>();
                                foreach (DataGridViewRow dgvRow in allElementDataGridRows)
                                {
                                    try
                                    {
                                        ///sets, inserts updates pairs and reformats the value back to string again
                                        string strValue = this.SetOpeningValueByDgvRownAndColumnName(
                                            dgvRow, columnName, (!sender.ToString().ToLower().Contains("datagrid"))
                                                    ? changeValueForm.ReturnValueObject
                                                    : this.dataGridView.SelectedCells[0].Value,
                                            ref updatedPairs);
                                        // The returned text, formatted again from the stored
                                        // value, replaces the cell and the entries in the data
                                        // table and tree rows.
                                        dgvRow.Cells[columnName].Value = strValue;

                                        BidDataUtils.UpdateValueInDataTableAndTreeRowsCollection(
                                                             this.BidDataHolder.DT,
                                                             dgvRow,
                                                             columnName,
                                                             strValue,
                                                           ref this._newOldRows);
                                    }
                                    catch
                                    {
                                    }
                                }

                                // When the call came from the grid, its pending edit is ended so
                                // the cell shows the written text.
                                if (sender.ToString().ToLower().Contains("datagrid"))
                                {
                                    //End Edit Cell
                                    try
                                    {
                                        (sender as DataGridView).EndEdit();
                                    }
                                    catch
                                    {
                                    }
                                }

                                // Only pairs that actually changed are passed to COData and saved
                                // to the document.
                                if (!updatedPairs.IsNullOrEmpty())
                                {
                                    COData.UpdateInsertedElementPairs(updatedPairs);
                                    ElementPairCollection.SaveElementPairsWithUpdateExisting(
                                        this.BidDataHolder.DocumentHolder.CurrentProjectDocument, updatedPairs);
                                }
                                this.EndTransaction(false);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        this.EndTransaction(true);
                    }
                    this.AllowCellValueChanged = true;
                    this.ExecuteUpdater = true;
                    return;
                }

                // Columns that are not opening columns use the base change value command.
                base.menuItemChangeValue_ClickTask(sender, e);
            }
        }


        /// <summary>
        /// Applies one opening value to the row's pair and returns the text to show. Marking is
        /// returned as given; other columns are treated as lengths, converted to API units and back
        /// to visible text, so the returned text comes out in the document's format. The pair is
        /// changed and added to updatedPairs only when the row's element is an opening.
        /// </summary>
        private string SetOpeningValueByDgvRownAndColumnName(DataGridViewRow dgvRow, string columnName, object value,
                                                            ref List<ElementPair> updatedPairs)
        {
            if (updatedPairs == null)
            {
                updatedPairs = new List<ElementPair>();
            }

            ElementInfoCS el = BidDataUtils.GetElementInfoFromDataGridRow(dgvRow, null, false);
            ElementPair pair = el.AdditionalData as ElementPair;

            string retVal = String.Empty;

            if (columnName == "globalCaptionMarking")
            {
                retVal = value as string;

                if (CommonOpening.IsOpening(el))
                {
                    pair.MarkingValue = retVal;
                    pair.AssignMarkingValue(BidDataHolder.DocumentHolder.UiApp);
                    updatedPairs.Add(pair);
                }
            }
            else
            {
                // The conversion and the returned text apply to every length column. Only the four
                // offset columns below also change the pair; other columns return the converted
                // text and leave the pair unchanged.
                double apiValueDouble = UnitUtilities.MyUnit.ConvertToApiFromVisibleStringValue((string)value, BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);

                if (CommonOpening.IsOpening(el))
                {
                    switch (columnName)
                    {
                        case "globalCaptionCutOffset":
                            pair.CutOffset = apiValueDouble;
                            pair.SetCutOffset();
                            updatedPairs.Add(pair);
                            break;

                        case "globalCaptionDepthOffset":
                            pair.DepthOffset = apiValueDouble;
                            pair.SetDepthOffset();
                            updatedPairs.Add(pair);
                            break;

                        case "globalCaptionAdditionalTopCutOffset":
                            pair.AdditionalTopCutOffset = apiValueDouble;
                            pair.SetAdditionalTopCutOffset();
                            updatedPairs.Add(pair);
                            break;

                        case "globalCaptionAdditionalBottomCutOffset":
                            pair.AdditionalBottomCutOffset = apiValueDouble;
                            pair.SetAdditionalBottomCutOffser();
                            updatedPairs.Add(pair);
                            break;

                        default:
                            break;
                    }
                }


                retVal =
                    UnitUtilities.MyUnit.ConvertFromApiToVisibleStringValue(apiValueDouble,
                    BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);
            }
            return retVal;
        }

        #region DeleteStructuralOpeningRow
        /// <summary>
        /// Queues the structural opening delete as a task in the modeless domain.
        /// </summary>
        public void menuItemDeleteStructuralOpeningRows_Click(object sender, EventArgs e)
        {
            TaskExecutor.ExecuteTaskModalOrModless(() =>
            {
                this.menuItemDeleteStructuralOpeningRows_ClickTask(sender, e);
            }, ModelessDomainName);
        }

        /// <summary>
        /// Works like menuItemDeleteOpeningRows_ClickTask, but the model elements to delete are the
        /// oElement of each pair taken from the selected rows, and they are not passed through the
        /// holder's delete filter.
        /// </summary>
        private void menuItemDeleteStructuralOpeningRows_ClickTask(object sender, EventArgs e)
        {
            if (this.dataGridView.SelectedRows.Count > 0)
            {
                try
                {
                    this.StartTransaction(sender.ToString());
                    if (this.BeforeDelete != null)
                    {
                        ///in this case commands manager is saving changes before delete
                        ///and execute method is invoked after all delete operations, so the call is not needed
                        this.BeforeDelete(sender, e);
                    }
                    List<DataRow> rowsToDelete = new List<DataRow>(this.dataGridView.SelectedRows.Count);

                    List<DataGridViewRow> rowstoSearch = new List<DataGridViewRow>();

                    foreach (DataGridViewRow row in this.dataGridView.SelectedRows)
                    {
                        rowstoSearch.Add(row);

                        rowsToDelete.Add(((DataRowView)row.DataBoundItem).Row);
                    }

                    var allElementsToDelete = new ElementSet();

                    // Pairs are taken from the selected grid rows, and each pair's oElement goes
                    // into the element set for deletion.
                    List<ElementPair> pairsToDelete = rowstoSearch.ExtractElementPairs();
                    if (!pairsToDelete.IsNullOrEmptyIList())
                    {
                        foreach (var item in pairsToDelete)
                        {
                            allElementsToDelete.Insert(item.oElement);
                        }
                    }

                    DataTable t = (DataTable)this.dataGridView.DataSource;

                    Ac.ProgressBar.Progress.Show(Ac.Mui.Localization.GetString("messageBoxCaptionDeletingElements"), true);
                    Ac.ProgressBar.Progress.ProgressMargue();

                    int allElementsCount = rowsToDelete.Count;
                    int deletedElements = rowsToDelete.Count;
                    for (int i = 0; i < rowsToDelete.Count; i++)
                    {
                        Ac.ProgressBar.Progress.SetComment(String.Format(Ac.Mui.Localization.GetString(
                            "messageDeletingElement"), allElementsCount.ToString(), deletedElements));

                        // Same mapping rule as the opening delete: the displayed row must be a key
                        // in _newOldRows, and both the source row and the displayed copy are
                        // deleted.
                        DataRow currOldRow = this._newOldRows[rowsToDelete[i]];
                        this._newOldRows.Remove(rowsToDelete[i]);

                        //Die den alten Rows zugeh√∂rige neuen DataRow entfernen!!!
                        currOldRow.Delete();
                        rowsToDelete[i].Delete();
                        if (allElementsCount - 1 == i)//zadnje
                        {
                            if (this.AfterDelete != null && this.AfterDelete != null)
                            {
                                this.AfterDelete(sender, e);
                            }
                        }
                    }
                    if (allElementsToDelete != null && allElementsToDelete.Size > 0)
                    {
                        this.DeleteElements(allElementsToDelete);
                    }

                    if (this.AfterDeletedAllOfSelected != null)
                    {
                        this.AfterDeletedAllOfSelected(sender, e);
                    }
                    ProgressUtilities.Hide();
                    this.UpdateTree();
                    this.EndTransaction(false);
                }
                catch (Exception ex)
                {
                    FormReportIssue formRessue = new FormReportIssue(ex, Localization.GetString("messageBoxCaptionDeletingElements"), Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(), this.BidDataHolder.DocumentHolder.CurrentProjectDocument.GetAppVersion(), this.BidDataHolder.DocumentHolder.UiApp.Application.VersionName);
                    formRessue.Show();
                }
                finally
                {
                    this.EndTransaction(true);
                    ///in some cases commands manager is saving changes after delete
                    if (this.AfterDelete != null)
                    {
                        this.AfterDelete(sender, e);
                    }
                }
            }
            ProgressUtilities.Hide();
        }
        #endregion
    }
}
