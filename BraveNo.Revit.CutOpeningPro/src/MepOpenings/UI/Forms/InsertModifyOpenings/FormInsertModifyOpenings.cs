/*
 * Shows a grid of cutting-element and opening pairs and uses it to insert, update, delete, join,
 * unjoin and export openings in the current Revit document. Button handlers collect grid rows,
 * turn them into ElementPair objects and run the work through TaskExecutor under the modeless
 * domain name. InsertModifyOpening handles each pair inside one transaction group: a first
 * transaction changes geometry, a second writes parameters and saves the pairs, and then
 * AutoJoinOpenings adds its own transactions before the group is committed. The join and unjoin
 * tasks run processor chains in a transaction, then add the valid results to the grid and the
 * stored pair list. Static fields keep the window position, size and splitter distance for the
 * next instance of the form in the same app domain.
 */
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.FailureHandling;
using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.UC;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.OpeningUtils;
using BraveNo.Revit.CutOpeningPro.Persistance.MepOpeningFamilies;
using BraveNo.Revit.CutOpeningPro.Services;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Revit.Extentions.Common.Controls.Modify2.SideBar;
using BraveNo.Revit.Extentions.Common.Forms;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Utilities;
using AppDomainUtils = BraveNo.Utilities.AppDomainUtils;
using BraveNo.Utilities.Extensions;
using Ac.ProgressBar;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
namespace BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.InsertModifyOpenings
{ 

    public partial class FormInsertModifyOpenings : Form, F1Help
    {
        /// <summary>
        /// File picker, created only when InitializeXMLFileBrowseControl runs with initializeBrowse
        /// true; its AfterSelect event reloads the grid from the chosen XML file, so it stays null
        /// otherwise.
        /// </summary>
        private UCSelectedFile _ucFileSelection;
        /// <summary>
        /// Opening family selector, created next to the file picker; when present,
        /// InsertModifyOpening writes its configuration to global constants and saves it before any
        /// pair is processed.
        /// </summary>
        private UCSelectedFamily _ucFamilySelectionSelection;
        /// <summary>
        /// Produces the new opening instance and its dimensions for pairs in the Add state.
        /// </summary>
        private IValueProvider<ElementPair, OpeningCreationResult> _openingInserter;
        /// <summary>
        /// Builds the updater with the undo flag of the current run, so the same form can both
        /// apply and undo changes.
        /// </summary>
        private IFactory<IValueProvider<ElementPair, IOpeningUpdateResult>, bool> _openingsUpdaterFactory;
        /// <summary>
        /// Rebuilt by the factory at the start of every InsertModifyOpening call; it handles pairs
        /// that are neither Unjoin, Add nor marked for removal.
        /// </summary>
        private IValueProvider<ElementPair, IOpeningUpdateResult> _openingsUpdater;
        /// <summary>
        /// Runs after insertion on inserted pairs whose joinery settings ask for auto-join.
        /// </summary>
        private IOpeningProcessorChain _autoOpeningJoiner;
        /// <summary>
        /// Used by JoinOpenings_Task on the pairs the user selected.
        /// </summary>
        private IOpeningProcessorChain _openingsJoiner;
        /// <summary>
        /// Used both for Unjoin pairs during insertion and by UnjoinOpenings_Task.
        /// </summary>
        private IOpeningProcessorChain _openingsUnjoiner;
        /// <summary>
        /// A value of 0 means no position has been saved yet; SetPosition and the legend width
        /// check in InitializeXMLFileBrowseControl both test for it.
        /// </summary>
        private static int locationX;
        private static int locationY;
        /// <summary>
        /// Public and static, so the last closed size can also be read outside the form.
        /// </summary>
        public static int height;
        public static int width;
        /// <summary>
        /// Splitter position of the tree and grid split container, kept between instances.
        /// </summary>
        private static int splitterDistance;
        /// <summary>
        /// The grid control created in InitializeComponent; it holds COData, the document manager
        /// and the configuration used by every operation in this form.
        /// </summary>
        public UcBidDataCO bidData;

        /// <summary>
        /// Stores the injected services without checking them; the inserter, the auto-joiner and
        /// the unjoiner are used through null checks or null-conditional calls, while the openings
        /// joiner and the updater factory are called directly.
        /// </summary>
        public FormInsertModifyOpenings
        (
            IValueProvider<ElementPair, 
            OpeningCreationResult> openingInserter, 
            IOpeningProcessorChain autoOpeningJoiner, 
            IOpeningProcessorChain openingsJoiner, 
            IOpeningProcessorChain openingsUnjoiner,
            IFactory<IValueProvider<ElementPair, 
            IOpeningUpdateResult>, bool> openingsUpdaterFactory)
        {
            // Must come first, because bidData is created there and is used on the next lines.
            this.InitializeComponent();

            // The cancel handler is attached only at run time, not in the designer.
            if(!this.DesignMode)
            {
                this.bidData.CancelClick += this.bidData_CancelClick;
            }

            this._openingInserter = openingInserter;
            this._autoOpeningJoiner = autoOpeningJoiner;
            this._openingsJoiner = openingsJoiner;
            this._openingsUnjoiner = openingsUnjoiner;
            this._openingsUpdaterFactory = openingsUpdaterFactory;
        }

        #region InsertModifyOpenings

        /// <summary>
        /// A click from a menu item (ToolStripDropDownItem) processes only the selected
        /// cutting-element rows; any other sender, including null, processes every cutting-element
        /// row in the grid. An empty result runs nothing.
        /// </summary>
        public virtual void buttonAgreeAndProceed_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rowsToProceed = null;

            if (sender != null && sender is ToolStripDropDownItem)
            {
                rowsToProceed = this.bidData.CollectSelectedCuttingElementRows();
            }
            else
            {
                rowsToProceed = this.bidData.CollectCuttingElementRows();
            }

            if (!rowsToProceed.IsNullOrEmpty())
            {
                // The work runs through TaskExecutor with the modeless domain name, with undo
                // false.
                TaskExecutor.ExecuteTaskModalOrModless(() =>
                {
                    this.InsertModifyOpening(rowsToProceed, false);
                }, InsertModifyOpeningsShowManger.ModelessDomainName);
            }
        }

        /// <summary>
        /// Always uses only the selected rows and runs InsertModifyOpening with undo true, so the
        /// factory builds an updater for the undo case.
        /// </summary>
        public virtual void buttonUndoAndProceed_Click(object sender, EventArgs e)
        {
            var rowsToProceed = this.bidData.CollectSelectedCuttingElementRows();

            if (!rowsToProceed.IsNullOrEmpty())
            {
                TaskExecutor.ExecuteTaskModalOrModless(() =>
                {
                    this.InsertModifyOpening(rowsToProceed, true);

                }, InsertModifyOpeningsShowManger.ModelessDomainName);
            }
        }

        /// <summary>
        /// For each row it reads the pair, skips linked elements and then unjoins, deletes, inserts
        /// or updates the opening according to PairStateType, while counting each kind. The first
        /// transaction is then committed and the surviving pairs get their parameters and are saved
        /// in a second one. Auto-join runs next, the group is committed, and a summary message is
        /// shown. If the opening families cannot be loaded, the transaction and the group are
        /// closed with the true flag and no row is processed.
        /// </summary>
        private void InsertModifyOpening(List<DataGridViewRow> rowsToProceed, bool undo)
        {
            if (!rowsToProceed.IsNullOrEmpty())
            {
                // Built on every call, so a run without undo after a run with undo gets an updater
                // with the matching flag.
                this._openingsUpdater = this._openingsUpdaterFactory.Construct(undo);

                if (this._ucFamilySelectionSelection != null)
                {
                    // The family choice is saved before processing so that insertion uses the
                    // selected families.
                    this._ucFamilySelectionSelection.OpeningsFamilyConfig.AssignGlobalConstants();
                    this._ucFamilySelectionSelection.OpeningsFamilyConfig.SaveConfig();
                }

                var successCounter = 0;

                // These counters feed the summary message: inserted counts Add pairs and the
                // non-Delete results of unjoins, updated counts every other pair outside the
                // Unjoin path, and linked counts rows that were skipped.
                var insertedOpenings = 0;
                var updatedOpenings = 0;
                var unjoinedOpenings = 0;
                var unjoinedNewOpenings = 0;
                var linkedOpenings = 0;
                
                // The group holds the first transaction, the parameter transaction and all
                // auto-join transactions, so the whole run is closed as one group at the end.
                this.bidData.COData.DocManager.StartTransactionGroup(BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentDisplayName());

                // The FailureHandlingPreprocessor is given to the transaction so that Revit
                // failures raised while openings are changed are handled during commit.
                this.bidData.COData.DocManager.StartTransaction(this.Text, new FailureHandlingPreprocessor(this.bidData.COData.DocManager.UiApp), null);

                // Families must be loaded in the project before the inserter can place instances.
                if(CutDocumentManager.LoadOpeningFamilies(this.bidData.COData.DocManager.CurrentProjectDocument))
                {
                    // The progress window gets a cancel button, and its counter is set to the row
                    // count, one step per row.
                    ProgressUtilities.Show(Ac.Mui.Localization.GetString("messageProcesingFormTitle"), true);
                    Progress.ShowCancelButton();
                    ProgressUtilities.InitCounter(rowsToProceed.Count);

                    // openingsToSave collects every pair whose data must be written after commit,
                    // openingsToSaveAdd the newly created openings whose surviving count goes into
                    // the message, and openingsToDelete the removed or updated pairs whose count
                    // goes into the updated message.
                    var openingsToSave = new List<ElementPair>();
                    var openingsToSaveAdd = new List<ElementPair>();
                    var openingsToDelete = new List<ElementPair>();
                
                    for (int i = 0; i < rowsToProceed.Count; i++)
                    {
                        // Cancellation is checked before each row and again after the counter
                        // step, so a cancel stops the loop without handling the next row.
                        if (ProgressUtilities.WasTerminatedByUser())
                        {
                            break;
                        }

                        // The status shows the row number starting at one, for example "3" of "10"
                        // when i is 2 with ten rows.
                        ProgressUtilities.SetStatus(string.Format(Ac.Mui.Localization.GetString("messageProcessingElements"), i + 1, rowsToProceed.Count));

                        try
                        {
                            // The pair is stored in the AdditionalData of the row's element info;
                            // rows without an ElementPair are skipped but still advance the
                            // progress counter.
                            var elementInfoRO = rowsToProceed[i].GetElementInfoFromDataGridRow(null, false);

                            if (elementInfoRO != null && elementInfoRO.AdditionalData != null && elementInfoRO.AdditionalData is ElementPair)
                            {
                                var pair = elementInfoRO.AdditionalData as ElementPair;

                                // Outside Revision mode, the values the user edited in the row are
                                // copied back into the pair; a null result keeps the pair as read.
                                if (elementInfoRO != null && elementInfoRO.AdditionalData != null && this.bidData.COData.Mode != Enums.WorkMode.Revision)
                                {
                                    var pair1 = this.bidData.RefillElementPairValuesByDataGridRow(rowsToProceed[i], elementInfoRO);

                                    if(pair1 != null)
                                    {
                                        pair = pair1;
                                    }
                                }

                                if (pair != null)
                                {
                                    // Openings that belong to a linked document are only counted;
                                    // continue also skips the progress step and the second cancel
                                    // check for this row.
                                    if (pair.oElement != null && this.bidData.COData.DocManager.IsElementLinked(pair.oElement))
                                    {
                                        linkedOpenings++;
                                        continue;
                                    }

                                    // Fills opening data the pair lacks from the configuration,
                                    // when a configuration is present.
                                    this.bidData.CONFIG?.AssignMissingOpeningsData(pair);

                                    // Unjoin pairs are split into their parts by the unjoiner;
                                    // when the unjoiner is null the result is null and nothing is
                                    // saved for the pair.
                                    if (pair.PairStateType == Enums.ElementChangeType.Unjoin)
                                    {
                                        unjoinedOpenings++;

                                        var unjoinedPairs = this._openingsUnjoiner?.ProcessOpenings(new List<ElementPair> { pair }, null);

                                        if (!unjoinedPairs.IsNullOrEmptyIList())
                                        {
                                            // A pair with no opening element yet counts as a new
                                            // unjoined opening in the message.
                                            if (pair.oElement == null)
                                            {
                                                unjoinedNewOpenings++;
                                            }

                                            // Both the resulting parts and the original pair are
                                            // saved, so the stored data reflects the split.
                                            openingsToSave.AddRange(unjoinedPairs);
                                            openingsToSave.Add(pair);

                                            // Parts not marked Delete are counted as inserted and
                                            // kept for the surviving count; parts marked Delete
                                            // only go to the deletion list.
                                            foreach (var unlinedPair in unjoinedPairs)
                                            {
                                                if (unlinedPair.PairStateType != Enums.ElementChangeType.Delete)
                                                {
                                                    insertedOpenings++;
                                                    openingsToSaveAdd.Add(unlinedPair);
                                                }
                                                else
                                                {
                                                    openingsToDelete.Add(unlinedPair);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Only Add counts as an insertion; Delete,
                                            // NotFoundStructuralHost and every other state,
                                            // CuttingElementNotFound included, count as updates.
                                            switch (pair.PairStateType)
                                            {
                                                case Enums.ElementChangeType.Add:
                                                    insertedOpenings++;
                                                    break;
                                                case Enums.ElementChangeType.Delete:
                                                case Enums.ElementChangeType.NotFoundStructuralHost:
                                                    updatedOpenings++;
                                                    break;
                                                default:
                                                    updatedOpenings++;
                                                    break;
                                            }
                                        }
                                        catch
                                        {

                                        }

                                        // The three removal states are all turned into Delete, so
                                        // the stored pair records a removal whatever the cause
                                        // was, and then the opening element is deleted.
                                        if (pair.PairStateType == Enums.ElementChangeType.Delete ||
                                            pair.PairStateType == Enums.ElementChangeType.NotFoundStructuralHost ||
                                            pair.PairStateType == Enums.ElementChangeType.CuttingElementNotFound)
                                        {
                                            pair.PairStateType = Enums.ElementChangeType.Delete;
                                            pair.oElement.DeleteElement();
                                            openingsToSave.Add(pair);
                                            openingsToDelete.Add(pair);
                                        }
                                        else if (pair.PairStateType == Enums.ElementChangeType.Add && this._openingInserter != null)
                                        {
                                            // The result must pass IsValid before anything is
                                            // written to the pair; otherwise the pair is neither
                                            // saved nor counted as surviving.
                                            var cutResult = this._openingInserter?.Provide(pair);

                                            if (cutResult != null && cutResult.IsValid())
                                            {
                                                // InsertedDimentions is created on first use, so
                                                // existing dimension data is overwritten, not
                                                // replaced.
                                                if (cutResult.DimAndShape != null)
                                                {
                                                    if (pair.InsertedDimentions == null)
                                                    {
                                                        pair.InsertedDimentions = new DimensionsInfo();
                                                    }

                                                    // For round openings the larger side becomes Dim1
                                                    // and the diameter, and the smaller side becomes
                                                    // Dim2; for example H 0.5 and W 0.6 give Dim1 0.6,
                                                    // Dim2 0.5 and DimOD 0.6.
                                                    if (cutResult.DimAndShape.Shape == Enums.OpeningShape.Round)
                                                    {
                                                        var insertedDims = new List<double> { cutResult.DimAndShape.H, cutResult.DimAndShape.W };

                                                        pair.InsertedDimentions.Dim1 = insertedDims.Max(x => x);
                                                        pair.InsertedDimentions.Dim2 = insertedDims.Min(x => x);

                                                        pair.InsertedDimentions.DimOD = insertedDims.Max(x => x);
                                                    }
                                                    else
                                                    {
                                                        // Rectangular openings keep height and width in the
                                                        // order the inserter returned them.
                                                        pair.InsertedDimentions.Dim1 = cutResult.DimAndShape.H;
                                                        pair.InsertedDimentions.Dim2 = cutResult.DimAndShape.W;
                                                    }
                                                }

                                                // The depth and the new instance are stored before
                                                // AssignOpeningInfoAfterInsertion, which reads the
                                                // opening data back through the document manager.
                                                pair.Depth = cutResult.DimAndShape.Depth;
                                                pair.oElement = cutResult.Instance;

                                                pair.AssignOpeningInfoAfterInsertion(this.bidData.COData.DocManager);

                                                // The pair goes into both lists: one for saving, and
                                                // one for counting the new openings that still exist
                                                // after commit.
                                                openingsToSaveAdd.Add(pair);
                                                openingsToSave.Add(pair);
                                            }
                                        }
                                        else
                                        {
                                            // Existing openings are changed by the updater built
                                            // for this run; a null result leaves the pair unsaved.
                                            var openingCutResult = this._openingsUpdater.Provide(pair);

                                            if (openingCutResult != null)
                                            {
                                                // The state is checked again after Provide, so a
                                                // pair the updater marks for removal is deleted here
                                                // like in the branch above.
                                                if (pair.PairStateType == Enums.ElementChangeType.Delete ||
                                                pair.PairStateType == Enums.ElementChangeType.NotFoundStructuralHost ||
                                                pair.PairStateType == Enums.ElementChangeType.CuttingElementNotFound)
                                                {
                                                    pair.PairStateType = Enums.ElementChangeType.Delete;
                                                    pair.oElement.DeleteElement();
                                                    openingsToSave.Add(pair);
                                                    openingsToDelete.Add(pair);
                                                }
                                                else
                                                {
                                                    // The updater may return a different pair object, so
                                                    // that one is saved; it is also put in
                                                    // openingsToDelete, whose count becomes the first
                                                    // number of the updated message.
                                                    pair = openingCutResult.Pair;
                                                    openingsToSave.Add(pair);
                                                    openingsToDelete.Add(pair);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }

                        // One counter step per handled row, including rows that threw, which are
                        // caught just above.
                        ProgressUtilities.IncrementProgressCounter(false);

                        if (ProgressUtilities.WasTerminatedByUser())
                        {
                            break;
                        }
                    }

                    // Regeneration and commit come before the validity checks, because the new and
                    // deleted elements are final in the document only after commit.
                    this.bidData.COData.DocManager.RegenerateWithRefreshActiveView();
                    this.bidData.COData.DocManager.CommitTransaction(false);

                    // Pairs whose elements did not survive the commit, for example because failure
                    // handling removed them, are left out of the lists used below.
                    var checkedSavedPairs = openingsToSave.CheckPairsForInvalidAfterTransactionCommit(true);
                    var checkedSavedPairsAdd = openingsToSaveAdd.CheckPairsForInvalidAfterTransactionCommit(true);

                    int insertedOpenings2 = 0;

                    if (!openingsToSaveAdd.IsNullOrEmptyIList())
                    {
                        // Surviving new openings; with 5 attempted and 4 left after commit, the
                        // insert message gets 4 and 5.
                        insertedOpenings2 = checkedSavedPairsAdd.Count;
                    }

                    // The count below is taken from openingsToDelete itself.
                    openingsToDelete.CheckPairsForInvalidAfterTransactionCommit(false);

                    int unjoinedOpeningsCount = 0;

                    if (!openingsToDelete.IsNullOrEmptyIList())
                    {
                        unjoinedOpeningsCount = openingsToDelete.Count;
                    }

                    if (!checkedSavedPairs.IsNullOrEmpty())
                    {
                        // A second transaction, because parameter values are written to elements
                        // that exist only after the first commit.
                        this.bidData.COData.DocManager.StartTransaction(this.Text, new FailureHandlingPreprocessor(this.bidData.COData.DocManager.UiApp), null);

                        foreach (var pair in checkedSavedPairs)
                        {
                            try
                            {
                                // Each pair is handled in its own try block, so a failure on one
                                // pair does not stop the rest; pairs without a valid element id
                                // get no parameter values.
                                if (pair != null && pair.oElement != null && pair.oElement.Id != ElementId.InvalidElementId)
                                {
                                    var messageElev = string.Empty;
                                    pair.CalculateElevation(this.bidData.COData.DocManager.UiApp, out messageElev);
                                    pair.AssignDateCreated(this.bidData.COData.DocManager.UiApp);
                                    pair.AssignUserName(this.bidData.COData.DocManager.UiApp);
                                    pair.AssignShapeValue(this.bidData.COData.DocManager.UiApp);
                                    pair.ResetAprovalParameters(this.bidData.COData.DocManager.UiApp);
                                }
                            }
                            catch
                            {

                            }
                        }

                        // The grid, the pairs stored in the document and the inserted pairs in
                        // COData are updated with the same checked list; the document save runs
                        // inside the open transaction.
                        this.bidData.UpdateDataTableAfterInsert(checkedSavedPairs);
                        ElementPairCollection.SaveElementPairsWithUpdateExisting(this.bidData.COData.DocManager.CurrentProjectDocument, checkedSavedPairs);
                        this.bidData.COData.UpdateInsertedElementPairs(checkedSavedPairs);

                        this.bidData.COData.DocManager.CommitTransaction(false);
                    }

                    // The cancel button is removed before auto-join, which has no per-step cancel
                    // check.
                    ProgressUtilities.HideCancel();
                    
                    // Runs after the pairs are saved, because it reads COData.InsertedPairs, which
                    // was updated just above.
                    var autoJoinedOpeningsCount = this.AutoJoinOpenings();

                    // Closed only after auto-join, so its transactions belong to the same group.
                    this.bidData.COData.DocManager.CommitTransactionGroup(false);

                    // In Insert mode, the handled pairs are removed from the read data and their
                    // rows from the grid.
                    if (this.bidData.COData.Mode == Enums.WorkMode.Insert)
                    {
                        this.bidData.COData.FilterReadPairsByAlreadyInsertedForXMLRead();
                        this.bidData.DeleletePairsFromDataTableAfterInsert(checkedSavedPairs);
                    }

                    ProgressUtilities.Hide();

                    // Only counters that are not zero add a line, each later line after a newline;
                    // for example 3 updates and 2 inserts give two lines, and all zero gives the
                    // "no openings updated" text.
                    var messageInfo = "";

                    if (updatedOpenings != 0)
                    {
                        messageInfo += string.Format(Ac.Mui.Localization.GetString("messageUpdatedOpenings"), unjoinedOpeningsCount, updatedOpenings);
                    }

                    if (insertedOpenings != 0)
                    {
                        if (!string.IsNullOrWhiteSpace(messageInfo))
                        {
                            messageInfo += "\n";
                        }

                        messageInfo += string.Format(Ac.Mui.Localization.GetString("messageInsertOpenings"), insertedOpenings2, insertedOpenings);
                    }

                    if (unjoinedOpenings != 0)
                    {
                        if (!string.IsNullOrWhiteSpace(messageInfo))
                        {
                            messageInfo += "\n";
                        }

                        messageInfo += string.Format(Ac.Mui.Localization.GetString("messageUnjoinedOpenings"), unjoinedNewOpenings, unjoinedOpenings);
                    }

                    if (autoJoinedOpeningsCount != 0)
                    {
                        if (!string.IsNullOrWhiteSpace(messageInfo))
                        {
                            messageInfo += "\n";
                        }

                        messageInfo += string.Format(Ac.Mui.Localization.GetString("messageJoinedOpenings"), autoJoinedOpeningsCount);
                    }

                    if (linkedOpenings != 0)
                    {
                        if (!string.IsNullOrWhiteSpace(messageInfo))
                        {
                            messageInfo += "\n";
                        }

                        messageInfo += string.Format(Ac.Mui.Localization.GetString("messageLinkedPairsFound"), linkedOpenings);
                    }

                    if (string.IsNullOrWhiteSpace(messageInfo))
                    {
                        messageInfo = Ac.Mui.Localization.GetString("messageNoOpeningWereUpdated");
                        MessageBoxUtilities.ShowMessage1(messageInfo, MessageBoxIcon.Information, true);
                    }
                    else
                    {
                        MessageBoxUtilities.ShowMessage1(messageInfo, MessageBoxIcon.Information, true);
                    }


                    // When the grid has no rows left, or no table at all, the user is asked to
                    // pick a new file; Cancel closes the form and OK keeps it open.
                    if (this.bidData.BidDataHolder != null && ((this.bidData.BidDataHolder.DT != null && this.bidData.BidDataHolder.DT.Rows.Count == 0) || this.bidData.BidDataHolder.DT == null))
                    {
                        if (MessageBox.Show(Ac.Mui.Localization.GetString("messageNoNewOpeningsPleaseSelectNewFile"), CurrentComponent.InstalledComponent.DisplayName, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                        {

                        }
                        else
                        {
                            this.Close();
                        }
                    }

                }
                else
                {
                    this.bidData.COData.DocManager.CommitTransaction(true);
                    this.bidData.COData.DocManager.CommitTransactionGroup(true);
                }
            }
        }

        /// <summary>
        /// Builds the joinery data for every inserted pair, selects those with AutoJoin set and
        /// passes them with the full inserted list to the auto-joiner in one transaction. The
        /// surviving results get their elevation and are saved in a second transaction. The method
        /// calls itself again while CheckIfAdditionalJoinLoopIsNeeded returns true, and returns the
        /// number of pairs saved in its own pass. Nothing runs when CONFIG is null.
        /// </summary>
        private int AutoJoinOpenings()
        {
            int openingCount = 0;
            
            try
            {
                if (this.bidData.CONFIG != null)
                {
                    // JoinerySettings must be filled for every pair before the AutoJoin filter on
                    // the next line reads it.
                    this.bidData?.COData?.InsertedPairs?.ForEach(x=>
                    {
                        this.bidData.CONFIG.CollectJoineryDataForElementPair(x);
                    });

                    var joinList = this.bidData?.COData?.InsertedPairs?.FindAll(x => x.JoinerySettings != null && x.JoinerySettings.AutoJoin);

                    if(!joinList.IsNullOrEmptyIList())
                    {
                        this.bidData.COData.DocManager.StartTransaction(this.Text, new FailureHandlingPreprocessor(this.bidData.COData.DocManager.UiApp), null);
                        ProgressUtilities.SetStatus(Ac.Mui.Localization.GetString("messageAutoJoiningOpenings"));
                        // The whole inserted list is passed as well, so the joiner can see
                        // openings outside joinList.
                        var checkedSavedPairs = this._autoOpeningJoiner?.ProcessOpenings(joinList, this.bidData?.COData?.InsertedPairs);

                        if(!checkedSavedPairs.IsNullOrEmpty())
                        {
                            // A non-empty result is committed with false; an empty or null result
                            // closes the transaction with true in the else branch.
                            this.bidData.COData.DocManager.CommitTransaction(false);

                            var checkedSavedPairsWithValidId = checkedSavedPairs.CheckPairsForInvalidAfterTransactionCommit(false);

                            if (!checkedSavedPairsWithValidId.IsNullOrEmpty())
                            {
                                // Elevation is computed after the joined openings are committed,
                                // in its own transaction.
                                this.bidData.COData.DocManager.StartTransaction(this.Text, new FailureHandlingPreprocessor(this.bidData.COData.DocManager.UiApp), null);

                                checkedSavedPairsWithValidId.ForEach(x => 
                                {
                                    x.CalculateElevation(this.bidData.COData.DocManager.UiApp);
                                });

                                this.bidData.UpdateDataTableAfterInsert(checkedSavedPairsWithValidId);
                                ElementPairCollection.SaveElementPairsWithUpdateExisting(this.bidData.COData.DocManager.CurrentProjectDocument, checkedSavedPairsWithValidId);
                                this.bidData.COData.UpdateInsertedElementPairs(checkedSavedPairsWithValidId);
                                openingCount = checkedSavedPairsWithValidId.Count;
                                this.bidData.COData.DocManager.CommitTransaction(false);

                                // New joined openings can lead to further joins, so another pass
                                // runs on the updated inserted list.
                                if (JoineryUtilsByConfig.CheckIfAdditionalJoinLoopIsNeeded(this.bidData.COData.InsertedPairs))
                                {
                                    this.AutoJoinOpenings();
                                }
                            }
                        }
                        else
                        {
                            this.bidData.COData.DocManager.CommitTransaction(true);
                        }
                    }
                }
            }
            catch
            {
                // Any exception closes the open transaction with the true flag and returns the
                // count reached so far.
                this.bidData.COData.DocManager.CommitTransaction(true);
            }

            return openingCount;
        }

        #endregion

        #region JoinUnjoinOpenings

        /// <summary>
        /// The selected rows are widened to all cutting-element rows that share their pair GUIDs,
        /// so selecting any row of a pair takes in the whole pair. Only pairs whose opening element
        /// is a Generic Model are passed to the join task.
        /// </summary>
        public void JoinOpenings_Click(object sender, EventArgs e)
        {
            try
            {
                var rowsToProceed = this.bidData.dataGridView.GetSelectedRows();

                if (!rowsToProceed.IsNullOrEmpty())
                {
                    var uniquePairGuids = rowsToProceed.GetDistinctPairGuids();

                    rowsToProceed = this.bidData.CollectCuttingElementRowsByPairGuids(uniquePairGuids);
                }

                if (!rowsToProceed.IsNullOrEmpty())
                {

                    var infoSelected = rowsToProceed.GetGridViewRowsElementInfos();

                    if (!rowsToProceed.IsNullOrEmpty())
                    {
                        var pairs = infoSelected?
                                .Where(x => x.AdditionalData != null && (x.AdditionalData as ElementPair)?.oElement != null && (x.AdditionalData as ElementPair)?.oElement.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)?
                                .Select(x => x.AdditionalData).Cast<ElementPair>().ToList();

                        if (!pairs.IsNullOrEmpty())
                        {
                            // The join runs through TaskExecutor with the modeless domain name;
                            // any exception while the rows are gathered only hides the progress
                            // window.
                            TaskExecutor.ExecuteTaskModalOrModless(() =>
                            {
                                JoinOpenings_Task(pairs);
                            }, InsertModifyOpeningsShowManger.ModelessDomainName);
                        }
                    }
                }

            }
            catch
            {
                ProgressUtilities.Hide();
            }
        }

        /// <summary>
        /// Runs the joiner in one transaction and commits it. The valid results are added to
        /// COData.InsertedPairs and to the grid, the grid rows of source pairs that lost their
        /// element are removed, and then the whole inserted list is saved in a transaction without
        /// a failure preprocessor.
        /// </summary>
        private void JoinOpenings_Task(List<ElementPair> pairs)
        {
            if (!pairs.IsNullOrEmpty())
            {
                ProgressUtilities.Show(Ac.Mui.Localization.GetString("messageProcesingFormTitle"), true);

                this.bidData.COData.DocManager.StartTransaction(this.Text, new FailureHandlingPreprocessor(this.bidData.COData.DocManager.UiApp), null);

                var checkedSavedPairs = this._openingsJoiner.ProcessOpenings(pairs, bidData.COData.InsertedPairs);

                this.bidData.COData.DocManager.RegenerateWithRefreshActiveView();
                this.bidData.COData.DocManager.CommitTransaction(false);

                try
                {
                    var checkedSavedPairsWithValidId = checkedSavedPairs.CheckPairsForInvalidAfterTransactionCommit(false);

                    if (!checkedSavedPairsWithValidId.IsNullOrEmpty())
                    {
                        // Source pairs whose oElement is null after the join had their opening
                        // taken over by a joined one, so their rows are removed.
                        var missingSavedOpenings = pairs.FindAll(x => x.oElement == null);

                        if (!missingSavedOpenings.IsNullOrEmptyIList())
                        {
                            this.bidData.DeleletePairsFromDataTableAfterInsert(missingSavedOpenings);
                        }

                        this.bidData.COData.InsertedPairs.AddRange(checkedSavedPairsWithValidId);

                        this.bidData.AddNewElementPairsRowsForDataTable(checkedSavedPairsWithValidId);

                        this.bidData.COData.DocManager.StartTransaction(this.Text, null, null);
                        // Saves every inserted pair, not only the new ones, so the stored list
                        // matches COData.
                        ElementPairCollection.SavePairs(this.bidData.COData.DocManager.CurrentProjectDocument, this.bidData.COData.InsertedPairs);
                        this.bidData.COData.DocManager.CommitTransaction(false);
                    }
                }
                catch
                {

                }

                ProgressUtilities.Hide();
            }
        }

        /// <summary>
        /// Picks only pairs that have sub-pairs, that is joined openings, from the widened row
        /// selection. The finally block hides the progress window when the handler ends, whether it
        /// ended normally or threw.
        /// </summary>
        public void UnjointOpenings_Click(object sender, EventArgs e)
        {
            try
            {
                var rowsToProceed = this.bidData.dataGridView.GetSelectedRows();

                if (!rowsToProceed.IsNullOrEmpty())
                {
                    var uniquePairGuids = rowsToProceed.GetDistinctPairGuids();

                    rowsToProceed = this.bidData.CollectCuttingElementRowsByPairGuids(uniquePairGuids);
                }

                if (!rowsToProceed.IsNullOrEmpty())
                {
                    var infoSelected = rowsToProceed.GetGridViewRowsElementInfos();

                    if (!rowsToProceed.IsNullOrEmpty())
                    {
                        var pairs = infoSelected?
                                .Where(x => x.AdditionalData != null && !(x.AdditionalData as ElementPair)?.SubElementPairs.IsNullOrEmpty() == true)?
                                .Select(x => x.AdditionalData).Cast<ElementPair>().ToList();

                        if (!pairs.IsNullOrEmpty())
                        {
                            TaskExecutor.ExecuteTaskModalOrModless(() =>
                            {
                                UnjoinOpenings_Task(pairs);

                            }, InsertModifyOpeningsShowManger.ModelessDomainName);
                        }
                    }
                }

            }
            finally
            {
                ProgressUtilities.Hide();
            }
        }

        /// <summary>
        /// Same steps as JoinOpenings_Task, with an early exit and an extra elevation step. An
        /// empty or null unjoin result closes the transaction with true and hides the progress
        /// window without changing the grid.
        /// </summary>
        private void UnjoinOpenings_Task(List<ElementPair> pairs)
        {
            if (!pairs.IsNullOrEmpty())
            {
                ProgressUtilities.Show(Ac.Mui.Localization.GetString("messageProcesingFormTitle"), true);

                this.bidData.COData.DocManager.StartTransaction(this.Text, new FailureHandlingPreprocessor(this.bidData.COData.DocManager.UiApp), null);

                var checkedSavedPairs = this._openingsUnjoiner?.ProcessOpenings(pairs, bidData.COData.InsertedPairs);

                if (checkedSavedPairs.IsNullOrEmptyIList())
                {
                    this.bidData.COData.DocManager.CommitTransaction(true);
                    ProgressUtilities.Hide();

                    return;
                }

                this.bidData.COData.DocManager.RegenerateWithRefreshActiveView();
                this.bidData.COData.DocManager.CommitTransaction(false);

                try
                {
                    var checkedSavedPairsWithValidId = checkedSavedPairs.CheckPairsForInvalidAfterTransactionCommit(false);

                    if (!checkedSavedPairsWithValidId.IsNullOrEmpty())
                    {
                        // Elevation is written after the first commit, because the split openings
                        // are final only then.
                        this.bidData.COData.DocManager.StartTransaction(this.Text, null, null);

                        checkedSavedPairsWithValidId.ForEach(x =>
                        {
                            x.CalculateElevation(this.bidData.COData.DocManager.UiApp);
                        });

                        this.bidData.COData.DocManager.CommitTransaction(false);

                        // Joined pairs left without an element after the split have their rows
                        // removed from the grid before the new parts are added.
                        var missingSavedOpenings = pairs.FindAll(x => x.oElement == null);

                        if (!missingSavedOpenings.IsNullOrEmptyIList())
                        {
                            this.bidData.DeleletePairsFromDataTableAfterInsert(missingSavedOpenings);
                        }


                        this.bidData.COData.InsertedPairs.AddRange(checkedSavedPairsWithValidId);

                        this.bidData.AddNewElementPairsRowsForDataTable(checkedSavedPairsWithValidId);

                        this.bidData.COData.DocManager.StartTransaction(this.Text, null, null);
                        // The whole inserted list is saved so that the stored data matches what
                        // the grid now shows.
                        ElementPairCollection.SavePairs(this.bidData.COData.DocManager.CurrentProjectDocument, this.bidData.COData.InsertedPairs);
                        this.bidData.COData.DocManager.CommitTransaction(false);
                    }
                }
                catch(Exception ex)
                {

                }

                ProgressUtilities.Hide();
            }
        }

        #endregion

        /// <summary>
        /// Sets DialogResult to Cancel before closing, so the caller can tell a cancel apart from
        /// other closes.
        /// </summary>
        public void bidData_CancelClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Restores the last saved position and size.
        /// </summary>
        private void FormInsertModifyOpenings_Load(object sender, EventArgs e)
        {
            this.SetPosition();
        }

        /// <summary>
        /// Saves the position on every close, including a cancel.
        /// </summary>
        private void FormInsertModifyOpenings_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.SavePosition();
        }

        /// <summary>
        /// Finds "tableLayoutPanelMainControl" inside bidData and adds a colour legend. With
        /// browsing turned on, it places a nested 2x2 layout there: the file picker at the top
        /// left, the family selector below it, and the legend spanning both rows on the right.
        /// Errors, including a missing panel, leave the form without these controls.
        /// </summary>
        public void InitializeXMLFileBrowseControl(SelectedOpeningFamilyNames openingsFamilyConfig, bool initializeBrowse, string initialPath = "")
        {
            try
            {  
                var tlp = this.bidData.GetControlByName("tableLayoutPanelMainControl") as System.Windows.Forms.TableLayoutPanel;

                if (tlp != null)
                {
                    ColorsLegendBase colorsLegendControl = new ColorsLegendBase();
                    colorsLegendControl.Dock = DockStyle.Fill;
                    colorsLegendControl.InitializeDefaultColors();
                    // The legend gets the default colours plus the opening colours from
                    // GlobalParametersOpenings.
                    colorsLegendControl.InitializeAdditionalColors(GlobalParametersOpenings.LegendColorValues());

                    if (initializeBrowse)
                    {
                        System.Windows.Forms.TableLayoutPanel tlpNew = new TableLayoutPanel();

                        tlpNew.Name = "tableLayoutBrowseAndLegend";

                        tlpNew.ColumnCount = 2;
                        tlpNew.ColumnStyles.Add(new ColumnStyle());
                        tlpNew.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

                        tlpNew.RowCount = 2;
                        tlpNew.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
                        tlpNew.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

                        tlpNew.Dock = DockStyle.Fill;

                        _ucFileSelection = new UCSelectedFile();
                        // Choosing a file calls buttonSelectNewFile_Click, which reloads the grid
                        // from that path.
                        _ucFileSelection.AfterSelect += buttonSelectNewFile_Click;
                        _ucFileSelection.Filter = "XML files (*.xml)|*.xml";
                        _ucFileSelection.SetInitialPath(initialPath);
                        _ucFileSelection.buttonSelectNewFile.Text = Ac.Mui.Localization.GetString("buttonBrowse");

                        _ucFamilySelectionSelection = new UCSelectedFamily(openingsFamilyConfig);
                        // The combo boxes are filled before the control is added to the layout.
                        _ucFamilySelectionSelection.FillComboboxesWithFamilies();

                        tlpNew.Controls.Add(_ucFileSelection, 0, 0);
                        tlpNew.Controls.Add(_ucFamilySelectionSelection, 0, 1);

                        tlpNew.Controls.Add(colorsLegendControl, 1, 0);
                        tlpNew.SetRowSpan(colorsLegendControl, 2);

                        tlp.Controls.Add(tlpNew, 0, 0);
                    }
                    else
                    {
                        tlp.Controls.Add(colorsLegendControl, 0, 0);
                    }

                    // Widening happens only when no position was saved before, so a size the user
                    // chose is not overridden later.
                    if (initializeBrowse && locationX == 0)
                    {
                        if (colorsLegendControl.flowLayoutPanelColorValues.Controls.Count > 0)
                        {
                            var flowPanelSizeWidth = colorsLegendControl.flowLayoutPanelColorValues.Width;

                            var colorLegendControlWidth = 0;

                            // Adds the width of each of the first three legend items plus 6; the
                            // loop stops after index 2.
                            for (int i = 0; i < colorsLegendControl.flowLayoutPanelColorValues.Controls.Count; i++)
                            {
                                colorLegendControlWidth += colorsLegendControl.flowLayoutPanelColorValues.Controls[i].Width + 6;

                                if (initializeBrowse)
                                {
                                    if (i == 2)
                                    {
                                        break;
                                    }
                                }
                            }

                            // For example, with a panel width of 200 and items of 80, 90 and 70,
                            // the total is 258, so the form grows by 58.
                            if (colorLegendControlWidth > flowPanelSizeWidth)
                            {
                                this.Width = this.Width - flowPanelSizeWidth + colorLegendControlWidth;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads the XML file the picker chose into the grid; when it yields no pairs the user is
        /// asked to choose again, and Cancel closes the form.
        /// </summary>
        public void buttonSelectNewFile_Click(object sender, EventArgs e)
        {
            this.bidData.AnalyzeXMLData(this._ucFileSelection.SelectedPath, false);

            if (this.bidData.COData.ReadPairs.IsNullOrEmptyIList())
            {
                if (MessageBox.Show(Ac.Mui.Localization.GetString("messageNoNewOpeningsPleaseSelectNewFile"), CurrentComponent.InstalledComponent.DisplayName, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                {

                }
                else
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Export runs only when at least one inserted pair is in the None state; otherwise the
        /// message adds a hint for pairs still waiting to be inserted and for pairs that need an
        /// update.
        /// </summary>
        public virtual void buttonExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (!this.bidData.COData.InsertedPairs.IsNullOrEmptyIList() && this.bidData.COData.InsertedPairs.Any(x => x.PairStateType == Enums.ElementChangeType.None))
                {
                    this.ExportExistingPairs();
                }
                else
                {
                    string message = Ac.Mui.Localization.GetString("messageNoValidOpeningsFound");

                    if (this.bidData.COData.InsertedPairs.Any(x => x.PairStateType == Enums.ElementChangeType.Add))
                    {
                        message += "\n" + Ac.Mui.Localization.GetString("messagePleaseInsertNewOpening");
                    }

                    if (this.bidData.COData.InsertedPairs.Any(x => x.UpdateRequiredForOpening))
                    {
                        message += "\n" + Ac.Mui.Localization.GetString("messagePleaseFixExistingOpening");
                    }

                    MessageBox.Show(message, CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds one export pair from the cutting-element row of each distinct pair GUID in the
        /// grid, keeping only pairs in the None state. Each such pair is marked Add and Exported
        /// for writing, serialized to the chosen XML file, and then given back its saved state and
        /// status. Cancelling the save dialog does nothing.
        /// </summary>
        private void ExportExistingPairs()
        {
            try
            {
                var saveFileDialog1 = new SaveFileDialog();

                saveFileDialog1.DefaultExt = "xml";
                saveFileDialog1.Filter = "XML files (*.xml)|*.xml";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    ProgressUtilities.Show(this.Text, true);
                    ProgressUtilities.SetStatus(Ac.Mui.Localization.GetString("messageProcesingFormTitle"));

                    // Each GUID is handled once, even when a pair fills several rows.
                    var distinctPairGuids = this.bidData.DGV.GetDistinctPairGuids();

                    var exportPairs = new List<ElementPair>();
                    var pairExportInfo = new Dictionary<string, Tuple<Enums.ElementChangeType, Enums.OpeningType>>();

                    if (!distinctPairGuids.IsNullOrEmpty())
                    {
                        ProgressUtilities.InitCounter(distinctPairGuids.Count);

                        foreach (var pairGuid in distinctPairGuids)
                        {
                            var rows = this.bidData.BidDataHolder.DT.FindRowsByColumnsAndValue(GlobalParametersOpenings.ColumnName_PairGuid, pairGuid);

                            if (!rows.IsNullOrEmpty())
                            {

                                var cuttingElementRow = rows.GetInterferenceElementRow(typeof(CutOpeningPro.Models.CuttingElements.CuttingElement));

                                if (cuttingElementRow != null)
                                {
                                    var elementInfoCs = cuttingElementRow.GetElementInfoFromDataGridRow(null, false);

                                    if (elementInfoCs != null && elementInfoCs.AdditionalData != null && (elementInfoCs.AdditionalData as ElementPair).PairStateType == Enums.ElementChangeType.None)
                                    {
                                        // Takes the values edited in the grid into the pair before
                                        // it is written out.
                                        var pair = this.bidData.RefillElementPairValuesByDataGridRow(cuttingElementRow, elementInfoCs);

                                        if (pair != null)
                                        {
                                            // Keys cannot repeat, because the GUIDs come from a
                                            // distinct list; the stored tuple lets the in-memory
                                            // pair get its old state back after writing.
                                            pairExportInfo.Add(pair.PairGuid, new Tuple<Enums.ElementChangeType, Enums.OpeningType>(pair.PairStateType, pair.OpeningStatus));

                                            // The file records these pairs as openings to add with
                                            // status Exported, which differs from their state in
                                            // the model.
                                            pair.PairStateType = Enums.ElementChangeType.Add;
                                            pair.OpeningStatus = Enums.OpeningType.Exported;

                                            exportPairs.Add(pair);
                                        }
                                    }
                                }
                            }

                            ProgressUtilities.IncrementProgressCounter(false);
                        }
                    }

                    ProgressUtilities.Hide();

                    if (!exportPairs.IsNullOrEmpty())
                    {
                        try
                        {
                            AppDomainUtils.ApplicationData.SerializeXml(new ElementPairCollection(exportPairs), saveFileDialog1.FileName);

                            try
                            {
                                foreach (var pair in exportPairs)
                                {
                                    // Only pairs recorded above get their values back; the lookup
                                    // is by PairGuid.
                                    if (pairExportInfo.ContainsKey(pair.PairGuid))
                                    {
                                        pair.PairStateType = pairExportInfo[pair.PairGuid].Item1;
                                        pair.OpeningStatus = pairExportInfo[pair.PairGuid].Item2;
                                    }
                                }
                            }
                            catch
                            {

                            }

                            this.MaximizeBox = true;

                            MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageSaveSuccessful"), saveFileDialog1.FileName.ToString()), AppDomainUtils.ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        catch (Exception ex)
                        {
                            // A write error hides the progress window and shows the error text to
                            // the user.
                            Progress.Hide();

                            MessageBox.Show(ex.Message, AppDomainUtils.ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    // Gives focus back to the form after the dialogs have closed.
                    this.Focus();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Stored in static fields so that the next instance of the form opens in the same place; a
        /// splitter that cannot be read leaves the old value in place.
        /// </summary>
        private void SavePosition()
        {
            locationX = Location.X;
            locationY = Location.Y;
            height = Height;
            width = Width;

            try
            {
                splitterDistance = bidData.splitContainerTreeAndDataGridView.SplitterDistance;
            }
            catch
            {

            }
        }

        /// <summary>
        /// A saved X of 0 counts as no saved position, so the form opens at 100,100 with its
        /// designer size.
        /// </summary>
        private void SetPosition()
        {
            if (locationX != 0)
            {
                Location = new System.Drawing.Point(locationX, locationY);
                Size = new System.Drawing.Size(width, height);

                try
                {
                    // Restoring the splitter can throw when the value does not fit the current
                    // size; the error is ignored and the default is kept.
                    bidData.splitContainerTreeAndDataGridView.SplitterDistance = splitterDistance;
                }
                catch
                {

                }
            }
            else
            {
                Location = new System.Drawing.Point(100, 100);
            }
        }
        
        /// <summary>
        /// F1 help opens the component help through the app-domain configuration.
        /// </summary>
        public void OpenHelp(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            AppDomainUtils.ConfigAppDomain.ShowHelp();
        }

        /// <summary>
        /// When the form is first shown, all commands of the controller are disabled, element
        /// selection in the project is turned off, and the grid cells are coloured; the first two
        /// steps are guarded, so either can fail without blocking the colouring.
        /// </summary>
        protected virtual void FormHtmlReader_Shown(object sender, EventArgs e)
        {
            try
            {
                if (this.bidData.CommandsController != null)
                {
                    this.bidData.CommandsController.EnableAllCommands(false);
                }
            }
            catch
            {

            }

            try
            {
                if(this.bidData._elementViewControl != null)
                {
                    this.bidData._elementViewControl.SelectElementsInProject(false);
                }
            }
            catch
            {

            }

            this.bidData.ColorCells();
        }
    }
}
