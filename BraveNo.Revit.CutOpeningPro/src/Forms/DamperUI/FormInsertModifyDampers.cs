/*
 * Implements a Revit dialog around one UcBidDataDampers control. The user loads an HTML
 * interference report, reviews the resulting element pairs in a tree and grid, then inserts,
 * updates or deletes damper family instances for the chosen rows. buttonSelectNewFile_Click fills
 * bidData.COData, bidData.MappingConfig and the table from the report. buttonAgreeAndProceed_Click
 * picks rows and passes them through TaskExecutor to InsertModifyDamper, which makes all model
 * edits inside one transaction group, with a second transaction when the post-commit checks return
 * pairs. Window position, size and splitter distance are kept in static fields, so the next
 * instance reopens where the last one closed.
 */
using BraveNo.Common;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.ElementUtils.StorageClasses;
using BraveNo.Geometry;
using BraveNo.MepUtils.StorageClasses;
using BraveNo.Revit.CutOpeningPro.Commands;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.FailureHandling;
using BraveNo.Revit.CutOpeningPro.Forms.BrowseForFile;
using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.Revit.Extentions.BIDGUI.Interfaces;
using BraveNo.Revit.Extentions.Common;
using BraveNo.Revit.Extentions.MEP.DuctAccesories;
using BraveNo.Revit.Extentions.Sketchs;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AppDomainUtils = BraveNo.Utilities.AppDomainUtils;

namespace BraveNo.Revit.CutOpeningPro.Forms.DamperUI
{
    /// <summary>
    /// OpenHelp serves the F1Help interface by forwarding to the app domain's ShowHelp.
    /// </summary>
    public class FormInsertModifyDampers : Form, Revit.Extentions.Utilities.F1Help
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The only child control, created in InitializeComponent with COData, MappingConfig and
        /// DocumentHolder all null. The caller must set DocumentHolder before the browse handler
        /// runs. The proceed path needs COData, which is set from a loaded report.
        /// </summary>
        public UcBidDataDampers bidData;

        public Global.FormDialogType FormDialogType = Global.FormDialogType.Modal;
        #region _ucFileSelection

        /// <summary>
        /// Null until InitializeHTMLFileBrowseControl finds its target panel;
        /// buttonSelectNewFile_Click writes to its text box, so it depends on that method having
        /// added the picker.
        /// </summary>
        private Revit.Extentions.Common.Forms.UCSelectedFile _ucFileSelection;
        #endregion

        #region Constructor

        public FormInsertModifyDampers()
        {
            InitializeComponent();
            if (!DesignMode)
            {
                // Routes the control's cancel button to bidData_CancelClick, which closes this
                // form.
                bidData.CancelClick += bidData_CancelClick;
            }
        }

        #endregion Constructor

        #region Event On Form Closing

        public void bidData_CancelClick(object sender, System.EventArgs e)
        {
            // DialogResult is set before Close so that a ShowDialog caller sees Cancel rather than
            // None.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion

        private void FormInsertModifyDampers_Load(object sender, EventArgs e)
        {
            // Load restores the saved geometry and FormClosing stores it, so each close overwrites
            // the static values for the next instance.
            SetPosition();
        }
        private void FormInsertModifyDampers_FormClosing(object sender, FormClosingEventArgs e)
        {
            SavePosition();
        }

        #region Tree From Browse Interferce File

        /// <summary>
        /// Looks up the panel named tableLayoutPanelMainControl inside bidData and places a
        /// two-column layout in its cell (0,0): the file picker in the first column and a colour
        /// legend filling the rest. If no such panel exists, nothing is added and _ucFileSelection
        /// stays null. Any exception is swallowed, so the form still opens without the picker.
        /// initialPath is handed to the picker as its starting location.
        /// </summary>
        public void InitializeHTMLFileBrowseControl(string initialPath = "")
        {
            try
            {
                
                if (BraveNo.Utilities.GuiControlUtils.GetControlByName(bidData, "tableLayoutPanelMainControl") is TableLayoutPanel tableLayoutPanel)
                {
                    var ColorsLegendBase = new Revit.Extentions.Common.Controls.Modify2.SideBar.ColorsLegendBase();
                    ColorsLegendBase.Dock = DockStyle.Fill;
                    ColorsLegendBase.InitializeDefaultColors();
                    // The legend shows its default colours plus the opening legend values from
                    // GlobalParametersOpenings.
                    ColorsLegendBase.InitializeAdditionalColors(GlobalParametersOpenings.LegendColorValues());

                    TableLayoutPanel tableLayout = new TableLayoutPanel();
                    tableLayout.Name = "tableLayoutBrowseAndLegend";
                    tableLayout.ColumnCount = 2;
                    // The first column uses the default ColumnStyle (AutoSize), so it fits the
                    // picker; the second takes 100 percent of the remaining width.
                    tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
                    tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
                    tableLayout.RowCount = 1;
                    tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
                    tableLayout.Dock = DockStyle.Fill;

                    _ucFileSelection = new Revit.Extentions.Common.Forms.UCSelectedFile();
                    // The picker's browse button raises SelectNewFileExternalEvent, which runs
                    // buttonSelectNewFile_Click below.
                    _ucFileSelection.SelectNewFileExternalEvent += buttonSelectNewFile_Click;
                    _ucFileSelection.Filter = "HTML|*.html";
                    _ucFileSelection.SetInitialPath(initialPath);
                    _ucFileSelection.buttonSelectNewFile.Text = Ac.Mui.Localization.GetString("buttonBrowse");

                    tableLayout.Controls.Add(_ucFileSelection, 0, 0);
                    tableLayout.Controls.Add(ColorsLegendBase, 1, 0);

                    tableLayoutPanel.Controls.Add(tableLayout, 0, 0);

                    // Widening happens only when no position has been saved yet (locationX is 0)
                    // and the legend has entries. The loop adds the width of at most the first
                    // three legend items plus 6 each. For items 80, 90 and 70 wide, NewWidth is 86
                    // + 96 + 76 = 258; if the flow panel is 200 wide, the form grows by 58.
                    if (locationX == 0 && ColorsLegendBase.flowLayoutPanelColorValues.Controls.Count > 0)
                    {
                        int currentWidth = ColorsLegendBase.flowLayoutPanelColorValues.Width;
                        int NewWidth = 0;
                        for (int i = 0; i < ColorsLegendBase.flowLayoutPanelColorValues.Controls.Count; i++)
                        {
                            NewWidth = NewWidth + ColorsLegendBase.flowLayoutPanelColorValues.Controls[i].Width + 6;
                            if (i == 2)
                            {
                                break;
                            }
                        }
                        if (NewWidth > currentWidth)
                        {
                            this.Width = this.Width - currentWidth + NewWidth;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Opens the interference-file browser configured with the current mapping, help URL and
        /// modeless domain name. Only a true result changes anything; cancel or a null result
        /// leaves the path, data and table as they were.
        /// </summary>
        public void buttonSelectNewFile_Click(Object sender, System.EventArgs e)
        {

            BrowseInterferenceFileWithReportDampers fBIF = new BrowseInterferenceFileWithReportDampers();
            // Lets the browse dialog open the damper mapping editor through
            // Core.ConfigureDampersByMappingTypes.
            fBIF.EditConfigFunction = Core.ConfigureDampersByMappingTypes;
            fBIF.HelpUrl = EHelpWeb.GetHelpURL();
            fBIF.InitModelDataAnalyzer(bidData.DocumentHolder.UiApp, bidData.MappingConfig, InsertModifyDampersShowManger.ModelessDomainName);
            bool? result = fBIF.ShowDialog();
            if (result.HasValue && result.HasValue && result.Value)
            {
                _ucFileSelection.textBoxFilePath.Text = fBIF.HtmlFilePath;
                // AllElements is reset first so rows from a previous report never mix with the new
                // one. It also gives the AddRange at 162 a list when there are no inserted pairs.
                bidData.BidDataHolder.AllElements = new List<ElementInfoCS>();
                bidData.COData = fBIF.ModelData;
                bidData.MappingConfig = fBIF.MappingConfiguration;
                if (!CollectionUtils.IsNullOrEmpty(bidData.COData.InsertedPairs))
                {
                    // Elements are collected and DefineDamperChange is run on every inserted pair
                    // before the conversion at 157, so the rows are built from pairs that have
                    // already been through it.
                    bidData.COData.CollectElementsForDamperElementPairs(bidData.COData.InsertedPairs);
                    bidData.COData.InsertedPairs.ForEach(x => { x.DefineDamperChange(bidData.COData.DocManager, fBIF.MappingConfiguration); });
                }
                if (!CollectionUtils.IsNullOrEmptyIList(bidData.COData.InsertedPairs))
                {
                    // Inserted pairs replace the list, and read pairs are appended after them, so
                    // inserted rows come first in the table.
                    bidData.BidDataHolder.AllElements =
                        ElementPairUtils.ConvertElementPairsToElementInfoCSList(bidData.COData.InsertedPairs, bidData.DocumentHolder.CurrentProjectDocument);
                }
                if (!CollectionUtils.IsNullOrEmptyIList(bidData.COData.ReadPairs))
                {
                    bidData.BidDataHolder.AllElements.AddRange(ElementPairUtils.ConvertElementPairsToElementInfoCSList(bidData.COData.ReadPairs, bidData.DocumentHolder.CurrentProjectDocument));
                }
                // The table and tree are rebuilt only when at least one list has pairs; if both
                // are empty, the earlier display is left untouched.
                if (!CollectionUtils.IsNullOrEmptyIList(bidData.COData.InsertedPairs) || !CollectionUtils.IsNullOrEmptyIList(bidData.COData.ReadPairs))
                {
                    bidData.BidDataHolder.BuildTable(false, false);
                    bidData.UpdateTree();
                }
                fBIF = null;
            }
        }
        #endregion Tree From Browse Interferce File


        /// <summary>
        /// Proceeds only when a mapping config with mapping elements exists; otherwise it shows an
        /// informational message and does nothing else.
        /// </summary>
        public void buttonAgreeAndProceed_Click(object sender, EventArgs e)
        {

            if (bidData.MappingConfig != null && !CollectionUtils.IsNullOrEmptyIList(bidData.MappingConfig.MappingElementsInfo))
            {
                var rowsToProceed = new List<DataGridViewRow>();

                // A ToolStripDropDownItem sender (a menu entry) takes only the selected rows; any
                // other sender, including null, takes every cutting-element row.
                if (sender != null && sender is ToolStripDropDownItem)
                {
                    rowsToProceed = bidData.CollectSelectedCuttingElementRows();
                }
                else
                {
                    rowsToProceed = bidData.CollectCuttingElementRows();
                }
                // An empty row list ends the handler silently, without a message.
                if (!CollectionUtils.IsNullOrEmpty(rowsToProceed))
                {
                    // The closure captures rowsToProceed; TaskExecutor runs it either directly or
                    // on the modeless queue named by ModelessDomainName.
                    TaskExecutor.ExecuteTaskModalOrModless(() =>
                    {
                        InsertModifyDamper(rowsToProceed);
                    }, InsertModifyDampersShowManger.ModelessDomainName);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(Ac.Mui.Localization.GetString("messageMappingElementsNotFound"), Ac.Mui.Localization.GetString("commandInsertDuctAccesories"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }


        /// <summary>
        /// Turns the rows into element pairs and applies each pair's pending change to the model.
        /// An Add marker means insert a damper. Any of the five invalid, delete or not-found
        /// markers means delete the instance. Otherwise, for an existing instance, the method
        /// resizes, moves or retypes it. Add is tested first, so a pair carrying both Add and a
        /// delete marker is inserted. The counters and lists built in the loop drive the
        /// post-commit check, the stored data and the summary message.
        /// </summary>
        public void InsertModifyDamper(List<DataGridViewRow> rowsToProceed)
        {
            if (!CollectionUtils.IsNullOrEmpty(rowsToProceed))
            {
                List<ElementPair> pairs = TableBuilderExtensions.ExtractElementPairs(rowsToProceed);
                if (!CollectionUtils.IsNullOrEmptyIList(pairs))
                {
                    // The group and transaction are opened here whether the dialog is modal or
                    // modeless: the modeless queue runs this at an idle moment, with none open.
                    {
                        bidData.COData.DocManager.StartTransactionGroup(AppDomainUtils.ConfigAppDomain.GetComponentDisplayName());
                    }
                    {
                        // The transaction takes its name from the form caption (Text) and uses a
                        // FailureHandlingPreprocessor bound to the same UiApp.
                        bidData.COData.DocManager.StartTransaction(Text, new FailureHandlingPreprocessor(bidData.COData.DocManager.UiApp), null); ;
                    }
                    // Built once from the ducts as they are before any split, and shared by
                    // reference across all insertions. When it is null or empty, the else branch
                    // at 411 closes the transaction and group with the same true arguments as the
                    // error path.
                    MepCurvesAndLocationSplidDataDictionary splitedMepCurvesInfoDictionary = CollectInitalMEPCurvesBeforSplit(pairs);
                    if (splitedMepCurvesInfoDictionary != null && !BraveNo.Utilities.CollectionUtils.IsEmpty(splitedMepCurvesInfoDictionary.SplitedMepCurvesInfo))
                    {
                        ProgressUtilities.Show(Ac.Mui.Localization.GetString("messageProcesingFormTitle"), true);
                        // The counter is sized by the pair count, while the status text at 234
                        // shows the 1-based pair index against the number of rows.
                        ProgressUtilities.InitCounter(pairs.Count, false);
                        int newDampers = 0;
                        int updatedFireDampers = 0;
                        var allPairsForDamperModel = new List<ElementPair>();
                        var newInsertedPairs = new List<ElementPair>();
                        var updatedPairs = new List<ElementPair>();
                        try
                        {
                        for (int i = 0; i < pairs.Count; i++)
                        {
                            ProgressUtilities.SetStatus(String.Format(Ac.Mui.Localization.GetString("messageProcessingElements"), i + 1, rowsToProceed.Count));
                            ElementPair pair = pairs[i];
                            if (pair != null)
                            {
                                if (pair.ChangeTypes.Any(x => x == ElementChangeType.Add))
                                {
                                    // The dictionary is passed by ref because an insertion can
                                    // split a duct. Later pairs on the same original duct must
                                    // then find the split piece that now holds their point.
                                    bool inserFireDamper = this.InsertDamper(ref splitedMepCurvesInfoDictionary, ref pair);
                                    if (inserFireDamper)
                                    {
                                        newInsertedPairs.Add(pair);
                                        // Only successful insertions are counted, but failed ones
                                        // still join allPairsForDamperModel so the table is
                                        // refreshed for them too.
                                        newDampers++;
                                    }
                                    allPairsForDamperModel.Add(pair);
                                    continue;
                                }
                                else if (pair.ChangeTypes.Any(x => x == ElementChangeType.InvalidChangeType) ||
                                pair.ChangeTypes.Any(x => x == ElementChangeType.Delete) ||
                                pair.ChangeTypes.Any(x => x == ElementChangeType.NotConnected) ||
                                pair.ChangeTypes.Any(x => x == ElementChangeType.NotFoundStructuralHost) ||
                                pair.ChangeTypes.Any(x => x == ElementChangeType.INVALID)
                                )
                                {
                                    // The model instance is deleted when present. The pair is kept
                                    // with a null element and state Delete, so the table and
                                    // stored data record the removal, and it counts as an update.
                                    if (pair.oElement != null)
                                    {
                                        DocumentUtils.DeleteElement(pair.oElement);
                                    }
                                    pair.oElement = null;
                                    pair.PairStateType = ElementChangeType.Delete;
                                    updatedPairs.Add(pair);
                                    allPairsForDamperModel.Add(pair);
                                    updatedFireDampers++;
                                    continue;
                                }

                                // A pair that reaches here with no element is not added to any
                                // list; only the progress counter moves.
                                if (pair.oElement != null)
                                {
                                    // A pair whose change list contains None anywhere is skipped
                                    // entirely: not updated, listed or counted.
                                    if (!pair.ChangeTypes.Any(x => x == ElementChangeType.None))
                                    {
                                        // A dimension-only change is applied before position. When
                                        // the type also changes, sizing is instead done after
                                        // UpdateType at 290, and only if UpdateType did not mark
                                        // the pair InvalidChangeType.
                                        if (pair.ChangeTypes.Contains(ElementChangeType.ChangeDimension) && !pair.ChangeTypes.Contains(ElementChangeType.ChangedType))
                                        {
                                            pair.UpdateDamperSize(bidData.COData.DocManager.CurrentProjectDocument);
                                        }
                                        // Each later step runs only while PairStateType is not
                                        // None, so an update that sets the state to None stops the
                                        // remaining steps.
                                        if (pair.PairStateType != ElementChangeType.None)
                                        {
                                            if (pair.ChangeTypes.Contains(ElementChangeType.ChangePosition))
                                            {
                                                pair.UpdatePosition(bidData.COData.DocManager.UiApp);
                                            }

                                            if (pair.PairStateType != ElementChangeType.None && pair.PairStateType != ElementChangeType.None)
                                            {
                                                if (pair.ChangeTypes.Contains(ElementChangeType.ChangedType))
                                                {
                                                    pair.UpdateType(bidData.MappingConfig);
                                                    if (pair.PairStateType != ElementChangeType.InvalidChangeType)
                                                    {
                                                        pair.UpdateDamperSize(bidData.COData.DocManager.CurrentProjectDocument);
                                                    }
                                                }
                                                if (pair.ChangeTypes.Contains(ElementChangeType.ChangeDimension) && !pair.ChangeTypes.Contains(ElementChangeType.ChangedType))
                                                {
                                                    pair.UpdateDamperSize(bidData.COData.DocManager.CurrentProjectDocument);
                                                }
                                            }
                                        }
                                        // updatedPairs therefore holds deleted pairs and pairs
                                        // that ended with no changes or state None; other updated
                                        // pairs are only in allPairsForDamperModel.
                                        if (CollectionUtils.IsNullOrEmptyIList(pair.ChangeTypes) || pair.PairStateType == ElementChangeType.None)
                                        {
                                            pair.PairStateType = ElementChangeType.None;
                                            updatedPairs.Add(pair);
                                        }
                                        allPairsForDamperModel.Add(pair);
                                        updatedFireDampers++;
                                    }
                                }

                            }
                            ProgressUtilities.IncrementProgressCounter(false);

                        }
                        }
                        catch
                        {
                            // On any exception the progress window is hidden, and the transaction
                            // and group are closed with true arguments before rethrowing. The
                            // exception reaches TaskExecutor with no transaction or group left
                            // open.
                            ProgressUtilities.Hide();
                            bidData.COData.DocManager.CommitTransaction(true, false);
                            bidData.COData.DocManager.CommitTransactionGroup(true);
                            throw;
                        }


                        // Regeneration runs while the first transaction is still open, before it
                        // is committed with false arguments.
                        bidData.COData.DocManager.RegenerateWithRefreshActiveView();

                        {
                            bidData.COData.DocManager.CommitTransaction(false, false);
                        }
                        int newInsertedFireDampers = 0;
                        // Newly inserted pairs are checked after the commit. The size of the
                        // returned list becomes the first number in the insert message.
                        var newInvalidPairs = ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(newInsertedPairs, false);
                        if (!CollectionUtils.IsNullOrEmptyIList(newInvalidPairs))
                        {
                            newInsertedFireDampers = newInvalidPairs.Count;
                        }
                        var updatedInvalidPairs = ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(updatedPairs, false);
                        int updatedInvalidPairsCount = 0;
                        if (!CollectionUtils.IsNullOrEmptyIList(updatedPairs))
                        {
                            updatedInvalidPairsCount = updatedPairs.Count;
                        }
                        // The second phase runs only when either check returns pairs. It refreshes
                        // COData's inserted pairs and cutting elements, saves the returned pairs
                        // into the document in a second transaction within the same group, then
                        // commits the group with false.
                        if (!CollectionUtils.IsNullOrEmptyIList(newInvalidPairs) || !CollectionUtils.IsNullOrEmptyIList(updatedInvalidPairs))
                        {
                            var invalidPairs = new List<ElementPair>();
                            if (!CollectionUtils.IsNullOrEmptyIList(newInvalidPairs))
                            {
                                invalidPairs.AddRange(newInvalidPairs);
                            }
                            if (!CollectionUtils.IsNullOrEmptyIList(updatedInvalidPairs))
                            {
                                invalidPairs.AddRange(updatedInvalidPairs);
                            }
                            bidData.COData.UpdateInsertedElementPairs(allPairsForDamperModel);
                            if (!CollectionUtils.IsNullOrEmptyIList(bidData.COData.InsertedPairs))
                            {
                                bidData.COData.CollectCuttingElementsForInsertedDampers(bidData.COData.InsertedPairs);
                            }
                            {
                                // A new transaction is needed because the one opened at 218 was
                                // committed at 326; the group from 215 is still open.
                                bidData.COData.DocManager.StartTransaction(Text, new FailureHandlingPreprocessor(bidData.COData.DocManager.UiApp), null); ;
                            }
                            
                            DampersCollection.SaveElementPairs(bidData.COData.DocManager.CurrentProjectDocument, invalidPairs);

                            {
                                bidData.COData.DocManager.CommitTransaction(false, false);
                            }
                            {
                               bidData.COData.DocManager.CommitTransactionGroup(false);
                            }
                            bidData.UpdateDataTableAfterInsert(allPairsForDamperModel);

                            // Each part uses a localized format with two numbers (the checked
                            // count, then the total). With 4 updates and 2 insertions, the message
                            // is two lines joined by a newline. With both totals zero, a warning
                            // is shown instead.
                            string message = "";
                            if (updatedFireDampers != 0)
                            {
                                message += string.Format(
                                    Ac.Mui.Localization.GetString("messageUpdatedFireDampers"), updatedInvalidPairsCount, updatedFireDampers);
                            }
                            if (newDampers != 0)
                            {
                                if (!string.IsNullOrWhiteSpace(message))
                                {
                                    message += "\n";
                                }
                                message += string.Format(
                                    Ac.Mui.Localization.GetString("messageInsertFireDampers"), newInsertedFireDampers, newDampers);
                            }
                            if (string.IsNullOrWhiteSpace(message))
                            {
                                MessageBoxUtilities.ShowMessage1(Ac.Mui.Localization.GetString("messageNoFireDampersWereUpdated"), MessageBoxIcon.Warning, canclosingByEditor: true, setForegroundDWG: false);
                            }
                            else
                            {
                                // The progress window is hidden before the message box.
                                ProgressUtilities.Hide();
                                System.Windows.Forms.MessageBox.Show(message, AppDomainUtils.ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }
                        else
                        {
                            // When neither check returns pairs, the table is still refreshed for
                            // every processed pair. Then the transaction and group are closed with
                            // the same true arguments as the error path.
                            if (!CollectionUtils.IsNullOrEmptyIList(allPairsForDamperModel))
                            {
                                bidData.UpdateDataTableAfterInsert(allPairsForDamperModel);
                            }
                            {
                                bidData.COData.DocManager.CommitTransaction(true, false);
                            }
                            {
                                bidData.COData.DocManager.CommitTransactionGroup(true);
                            }
                        }
                    }
                    else
                    {
                        bidData.COData.DocManager.CommitTransaction(true, false);
                        bidData.COData.DocManager.CommitTransactionGroup(true);
                    }
                    // Runs for every non-throwing call that had pairs. It shows the logger, with
                    // selection of the logged elements enabled, and then disposes it.
                    ProgressUtilities.Hide();
                    Logger.ShowLoggerWithElementSelection(Ac.Mui.Localization.GetString("commandInsertDuctAccesories"), Revit.Extentions.Common.EventHandlers.DataGridViewSelectionChangedEvents.LoggerDataGrid_SelectionChanged);
                    Logger.Dispose();

                }
            }
        }

        /// <summary>
        /// Returns true only when a family symbol is found for the host element and profile shape,
        /// the current piece of the original duct containing the insert point is found, and the
        /// accessory instance is created. On false the pair's identity fields are unchanged.
        /// </summary>
        private bool InsertDamper(ref MepCurvesAndLocationSplidDataDictionary splitedMepCurvesInfoDictionary, ref ElementPair pair)
        {
            FamilySymbol damper = bidData.MappingConfig.GetFamilySymbolByConfig(
                bidData.COData.DocManager.CurrentProjectDocument,
                pair.HostElement.oElement,
                pair.CuttingElement.ProfileShape);
            if (damper != null)
            {
                // The piece is looked up by the original duct's GUID plus the insert point,
                // because earlier insertions may already have split that duct.
                MepCurveAndLocation mepCurveLocationPair = splitedMepCurvesInfoDictionary.GetPipeForSplitByOriginalPipeGuidAndPoint
                    (pair.CuttingElement.GUID, pair.CalculatedInsertPoint.GetXYZ());
                if (mepCurveLocationPair != null)
                {
                    MEPCurve newPipePart = null;
                    FamilyInstance fireDamberInstance = Revit.Extentions.MEP.DuctAccesories.Utilities.InsertAccesory(
                        bidData.COData.DocManager.CurrentProjectDocument, damper, pair.CalculatedInsertPoint.GetXYZ(), mepCurveLocationPair.MepCurve, ref newPipePart);
                    // A piece produced by the split is registered under the original GUID, even if
                    // no instance was returned, so later lookups for that duct can find it.
                    if (newPipePart != null)
                    {
                        splitedMepCurvesInfoDictionary.AddNewSplitPartByOriginalGuid(pair.CuttingElement.GUID, newPipePart);
                    }
                    if (fireDamberInstance != null)
                    {
                        // The pair is rebound to the new instance: ChangeTypes is reset to just
                        // None, and the point, UniqueId, family and type name and integer Id are
                        // read back from the instance.
                        pair.oElement = fireDamberInstance;
                        pair.ChangeTypes = new List<ElementChangeType> { ElementChangeType.None };
                        pair.InsertedPoint = new XYZPoint(LocationUtils.GetLocationPointPoint(fireDamberInstance));
                        pair.GUID = fireDamberInstance.UniqueId;
                        pair.FamilyAndType = ElementInfoUtils.GetFamilyAndTypeName(fireDamberInstance, originalType: true);
                        pair.Id = fireDamberInstance.Id.IntegerValue;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Adds one entry for each pair whose cutting element is an MEPCurve, paired with its
        /// location line. Pairs with a null cutting element or a non-MEPCurve cutting element are
        /// skipped. Any exception returns null, which InsertModifyDamper treats as nothing to
        /// process.
        /// </summary>
        private MepCurvesAndLocationSplidDataDictionary CollectInitalMEPCurvesBeforSplit(List<ElementPair> pairs)
        {
            MepCurvesAndLocationSplidDataDictionary splitedMepCurvesInfoDictionary = null;
            try
            {
                var inicialMEPCurves = new List<MepCurveAndLocation>();
                foreach (var item in pairs)
                {
                    if (item != null && item.CuttingElement != null && item.CuttingElement.oElement != null &&
                        item.CuttingElement.oElement is MEPCurve)
                    {
                        MepCurveAndLocation mepCurveAndLocation = new MepCurveAndLocation(
                            item.CuttingElement.oElement as MEPCurve, item.CuttingElement.LocationLine.GetGeometryLine());
                        inicialMEPCurves.Add(mepCurveAndLocation);
                    }
                }
                splitedMepCurvesInfoDictionary = new MepCurvesAndLocationSplidDataDictionary(inicialMEPCurves);
            }
            catch
            {
            }
            return splitedMepCurvesInfoDictionary;
        }

        #region Save and Load Form Position

        /// <summary>
        /// Static, so the values outlive the form instance and are shared by all instances in the
        /// app domain. locationX of 0 means no saved position; a window closed at X = 0 reopens at
        /// (100, 100).
        /// </summary>
        private static int locationX;
        private static int locationY;

        public static int height;
        public static int width;
        private static int splitterDistance;

        private void SavePosition()
        {
            locationX = Location.X;
            locationY = Location.Y;
            height = Height;
            width = Width;
            try
            {
                // Reading the splitter is guarded so that a failure there does not stop the window
                // geometry from being saved.
                splitterDistance = bidData.splitContainerTreeAndDataGridView.SplitterDistance;
            }
            catch { }
        }
        private void SetPosition()
        {
            // Restoring applies both location and size. Without a saved position, only the
            // location is set and the designer size is kept.
            if (locationX != 0)
            {
                Location = new Point(locationX, locationY);
                Size = new Size(width, height);
                try
                {
                    // A stored distance that does not fit the restored size can make
                    // SplitterDistance throw; the exception is ignored and the control keeps its
                    // default split.
                    bidData.splitContainerTreeAndDataGridView.SplitterDistance = splitterDistance;
                }
                catch { }
            }
            else
            {
                Location = new Point(100, 100);
            }
        }
        #endregion 

        public void OpenHelp(object sender, HelpEventArgs hlpevent)
        {
            AppDomainUtils.ConfigAppDomain.ShowHelp();
        }

        /// <summary>
        /// Runs once the form is visible. The command and selection steps each have their own try,
        /// so a failure in one does not skip the other. ColorCells is not guarded.
        /// </summary>
        protected virtual void FormInsertModifyDampers_Shown(object sender, EventArgs e)
        {
            try
            {
                if (bidData.CommandsController != null)
                {
                    bidData.CommandsController.EnableAllCommands(false);
                }
            }
            catch { }
            try
            {
                if (bidData._elementViewControl != null)
                {
                    bidData._elementViewControl.SelectElementsInProject(false);
                }
            }
            catch { }
            bidData.ColorCells();
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so this branch runs only if
            // something else creates it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docks bidData to fill the padded client area with its data properties null.
        /// StartPosition is Manual, which is what makes the Location set by SetPosition take
        /// effect. Text becomes the caption that also names the transactions.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormInsertModifyDampers));
            this.bidData = new UcBidDataDampers();
            this.SuspendLayout();
            // 
            // bidData
            // 
            this.bidData.AllowMultiCategory = true;
            this.bidData.COData = null;
            this.bidData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bidData.DocumentHolder = null;
            this.bidData.GroupFields = null;
            this.bidData.ITreeViewController = null;
            this.bidData.Location = new System.Drawing.Point(6, 6);
            this.bidData.MappingConfig = null;
            this.bidData.Margin = new System.Windows.Forms.Padding(15);
            this.bidData.Name = "bidData";
            this.bidData.Size = new System.Drawing.Size(919, 340);
            this.bidData.TabIndex = 0;
            this.bidData.TreeRows = null;
            this.bidData.TreeViewRootName = null;
            // 
            // FormInsertModifyDampers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(931, 352);
            this.Controls.Add(this.bidData);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(100, 100);
            this.MinimumSize = new System.Drawing.Size(603, 184);
            this.Name = "FormInsertModifyDampers";
            this.Padding = new System.Windows.Forms.Padding(6);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Insert/Modify Openings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormInsertModifyDampers_FormClosing);
            this.Load += new System.EventHandler(this.FormInsertModifyDampers_Load);
            this.Shown += new System.EventHandler(this.FormInsertModifyDampers_Shown);
            this.ResumeLayout(false);
        }
    }
}
