/*
 * Drives the insert/modify openings window built around the bidData grid control, whose rows carry
 * ElementPair objects. InsertModifyOpening applies those pairs to the Revit model inside one
 * transaction group: it first changes elements row by row, then runs follow-up transactions that
 * recompute pair data, store the pairs in the project document and auto-join openings, and finally
 * shows a summary message. The join and unjoin tasks pass pairs to the injected processor chains
 * in the same way, then add the resulting pairs to COData.InsertedPairs and the grid. Export
 * writes pairs in state None to XML. Window position, size and splitter distance are kept in
 * static fields, so they carry over between instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BraveNo.ElementExtentions;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.FailureHandling;
using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
using BraveNo.Revit.CutOpeningPro.Models;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain;
using BraveNo.Revit.CutOpeningPro.OpeningUtils;
using BraveNo.Revit.CutOpeningPro.Persistance.MepOpeningFamilies;
using BraveNo.Revit.CutOpeningPro.Services;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.Revit.Extentions;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Revit.Extentions.Common;
using BraveNo.Revit.Extentions.Common.Controls.Modify2.SideBar;
using BraveNo.Revit.Extentions.Common.Forms;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using Mui = Ac.Mui;
using AppDomainUtils = BraveNo.Utilities.AppDomainUtils;

namespace BraveNo.Revit.CutOpeningPro.Forms.OpeningInterferenceReader
{
    public partial class FormInsertModifyOpenings : Form, F1Help
    {
        /// <summary>
        /// Saved window position, shared by every instance because the fields are static.
        /// SetPosition treats locationX == 0 as nothing saved yet, so a window closed exactly at X
        /// = 0 reopens at the default (100, 100).
        /// </summary>
        private static int locationX = 0;
        private static int locationY = 0;

        /// <summary>
        /// Saved size, written by SavePosition and applied by SetPosition only when a position was
        /// saved.
        /// </summary>
        public static int height = 0;
        public static int width = 0;

        /// <summary>
        /// Saved splitter distance of the tree/grid split container, restored together with the
        /// position.
        /// </summary>
        private static int splitterDistance = 0;

        /// <summary>
        /// Created only by InitializeXMLFileBrowseControl when initializeBrowse is true; otherwise
        /// both stay null, which is why InsertModifyOpening checks the family control before saving
        /// its config.
        /// </summary>
        private UCSelectedFile _ucFileSelection;
        private UCSelectedFamily _ucFamilySelectionSelection;

        /// <summary>
        /// Processor chains supplied by the caller. AutoJoinOpenings and UnjoinOpenings_Task call
        /// theirs through ?. and so accept null, while JoinOpenings_Task calls _openingsJoiner
        /// directly.
        /// </summary>
        private IOpeningProcessorChain _autoOpeningJoiner;
        private IOpeningProcessorChain _openingsJoiner;
        private IOpeningProcessorChain _openingsUnjoiner;

        public FormInsertModifyOpenings(
            IOpeningProcessorChain autoOpeningJoiner,
            IOpeningProcessorChain openingsJoiner,
            IOpeningProcessorChain openingsUnjoiner)
        {
            // The designer layout must be built first, because the CancelClick subscription below
            // needs bidData to exist.
            InitializeComponent();

            // The cancel handler is wired only at run time, not when the form is opened in the
            // designer.
            if (!DesignMode)
            {
                bidData.CancelClick += bidData_CancelClick;
            }

            _autoOpeningJoiner = autoOpeningJoiner;
            _openingsJoiner = openingsJoiner;
            _openingsUnjoiner = openingsUnjoiner;
        }

        /// <summary>
        /// Picks the rows from the sender: a ToolStripDropDownItem (a menu entry) limits the work
        /// to the selected cutting-element rows, while any other sender, including null, takes
        /// every cutting-element row of the grid.
        /// </summary>
        public virtual void buttonAgreeAndProceed_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = null;

            if (sender != null && sender is ToolStripDropDownItem)
            {
                rows = bidData.CollectSelectedCuttingElementRows();
            }
            else
            {
                rows = bidData.CollectCuttingElementRows();
            }

            // No rows means nothing to process.
            if (rows.IsNullOrEmpty())
            {
                return;
            }
        }

        /// <summary>
        /// Undo works only on the selected cutting-element rows, whatever the sender.
        /// </summary>
        public virtual void buttonUndoAndProceed_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> rows = bidData.CollectSelectedCuttingElementRows();
            if (rows.IsNullOrEmpty())
            {
                return;
            }
        }

        /// <summary>
        /// Applies each row's ElementPair to the model. The undo flag goes to InsertUpdatePair;
        /// when it is false, the pair is first refreshed from its grid row. All work sits in one
        /// transaction group: a first transaction changes elements row by row, a second one fills
        /// computed values and stores the pairs, and AutoJoinOpenings adds its own transactions
        /// before the group is committed.
        /// </summary>
        private void InsertModifyOpening(List<DataGridViewRow> rowsToProceed, bool undo)
        {
            // Empty or null input returns before any transaction is opened.
            if (rowsToProceed.IsNullOrEmpty()) { return; }

            // The chosen opening families are applied and saved before the transactions start.
            if (_ucFamilySelectionSelection != null)
            {
                _ucFamilySelectionSelection.OpeningsFamilyConfig.AssignGlobalConstants();
                _ucFamilySelectionSelection.OpeningsFamilyConfig.SaveConfig();
            }

            // Counters for the final message. insertUpdate and delete count rows by requested
            // state, unjoin counts unjoin rows, deletedElements counts unjoin rows whose oElement
            // ends up null, and linkedElements counts rows skipped because they belong to linked
            // models.
            int insertUpdate = 0, delete = 0, unjoin = 0, deletedElements = 0, linkedElements = 0;

            // The group is opened before the first transaction so that the group commit at the end
            // covers every transaction started below, including those of AutoJoinOpenings.
            bidData.COData.DocManager.StartTransactionGroup(AppDomainUtils.ConfigAppDomain.GetComponentDisplayName());

            bidData.COData.DocManager.StartTransaction(
                Text,
                new FailureHandlingPreprocessor(bidData.COData.DocManager.UiApp));

            // Family loading decides the whole path. If it fails, the else branch ends the open
            // transaction and group with the flag value true, the same value AutoJoinOpenings uses
            // when nothing was joined or an exception occurred.
            if (CutDocumentManager.LoadOpeningFamilies(bidData.COData.DocManager.CurrentProjectDocument))
            {
                ProgressUtilities.Show(Mui.Localization.GetString("messageProcesingFormTitle"), true);
                ProgressUtilities.InitCounter(rowsToProceed.Count, false);

                // changedOrNewSucessfulPairs collects every pair changed in this run.
                // insertUpdatePairs and deletedSucessfulPairs split the same pairs for the message
                // counts, and Updated results go to the latter list.
                List<ElementPair> changedOrNewSucessfulPairs = new List<ElementPair>();
                List<ElementPair> insertUpdatePairs = new List<ElementPair>();
                List<ElementPair> deletedSucessfulPairs = new List<ElementPair>();

                for (int index = 0; index < rowsToProceed.Count; index++)
                {
                    // The status shows a one-based position; for example, the first of 5 rows
                    // reads as 1 of 5.
                    ProgressUtilities.SetStatus(string.Format(Mui.Localization.GetString("messageProcessingElements"), index + 1, rowsToProceed.Count));

                    try
                    {
                        // Rows whose stored element info holds no ElementPair are passed over but
                        // still advance the progress counter.
                        ElementInfoCS tableInfo = BidDataUtils.GetElementInfoFromDataGridRow(rowsToProceed[index]);
                        if (tableInfo != null && tableInfo.AdditionalData != null && tableInfo.AdditionalData is ElementPair)
                        {
                            ElementPair elementPair = tableInfo.AdditionalData as ElementPair;
                            if (elementPair != null)
                            {
                                try
                                {
                                    // Pairs whose element sits in a linked model are counted and
                                    // skipped. If the link check throws, the empty catch lets the
                                    // row be processed normally.
                                    if (elementPair.oElement != null && bidData.COData.DocManager.IsElementLinked(elementPair.oElement))
                                    {
                                        linkedElements++;

                                        continue;
                                    }
                                }
                                catch
                                {

                                }

                                // Missing opening data is filled from the configuration before the
                                // pair's state is evaluated.
                                if (bidData.CONFIG != null)
                                {
                                    bidData.CONFIG.AssignMissingOpeningsData(elementPair);
                                }

                                // Unjoin rows go through JoineryUtils.UnjoinOpening, which returns
                                // the resulting pairs. Each returned pair in state Delete counts
                                // as a successful deletion, and every other one adds to
                                // insertUpdate. For example, an unjoin returning one Delete pair
                                // and two new pairs gives insertUpdate += 2 and one entry in
                                // deletedSucessfulPairs.
                                if (elementPair.PairStateType == ElementChangeType.Unjoin)
                                {
                                    #region Unjoin

                                    unjoin++;

                                    List<ElementPair> unjoinedPairs = JoineryUtils.UnjoinOpening(bidData.COData.DocManager, elementPair);
                                    if (!unjoinedPairs.IsNullOrEmptyIList())
                                    {
                                        // A null oElement after the unjoin is counted as a removed
                                        // element for the unjoin message.
                                        if (elementPair.oElement == null)
                                        {
                                            deletedElements++;
                                        }

                                        changedOrNewSucessfulPairs.AddRange(unjoinedPairs);

                                        foreach (ElementPair unjoinedPair in unjoinedPairs)
                                        {
                                            if (unjoinedPair.PairStateType == ElementChangeType.Delete)
                                            {
                                                deletedSucessfulPairs.Add(unjoinedPair);
                                                continue;
                                            }

                                            insertUpdate++;

                                            insertUpdatePairs.Add(unjoinedPair);
                                        }
                                    }

                                    #endregion
                                }
                                else
                                {
                                    // Only a forward run copies edits from the grid row into the
                                    // pair; an undo keeps the pair's own values.
                                    if (!undo)
                                    {
                                        bidData.RefillElementPairValuesByDataGridRow(rowsToProceed[index], elementPair);
                                    }

                                    try
                                    {
                                        // Counts by requested state: Add raises insertUpdate,
                                        // while Delete and every other state raise delete, so an
                                        // update request appears in the delete count that feeds
                                        // the updated-openings message.
                                        switch (elementPair.PairStateType) // group counting
                                        {
                                            case ElementChangeType.Delete:
                                                delete++;
                                                break;

                                            case ElementChangeType.Add:
                                                insertUpdate++;
                                                break;

                                            default:
                                                delete++;
                                                break;
                                        }
                                    }
                                    catch { }

                                    #region undo insert update pair

                                    // InsertUpdatePair reports what it did through the ref
                                    // argument, and its last argument is true only when a single
                                    // row is processed. Inserted pairs go to insertUpdatePairs,
                                    // Updated ones go to deletedSucessfulPairs, and any other
                                    // result stays only in changedOrNewSucessfulPairs.
                                    ElementChangeTypeResult elementChangeTypeResult = ElementChangeTypeResult.None;
                                    if (elementPair.InsertUpdatePair(
                                        bidData.COData.DocManager,
                                        undo, ref elementChangeTypeResult, rowsToProceed.Count == 1))
                                    {
                                        changedOrNewSucessfulPairs.Add(elementPair);
                                        switch (elementChangeTypeResult)
                                        {
                                            case ElementChangeTypeResult.Inserted:
                                                insertUpdatePairs.Add(elementPair);
                                                break;

                                            case ElementChangeTypeResult.Updated:
                                                deletedSucessfulPairs.Add(elementPair);
                                                break;
                                        }
                                    }

                                    #endregion
                                }
                            }
                        }
                    }
                    catch
                    {

                    }

                    // Advanced after each row, including rows whose processing threw, because the
                    // empty catch above lets the loop go on to the next row.
                    ProgressUtilities.IncrementProgressCounter(false);
                }

                // Regeneration and the view refresh happen inside the first transaction, before it
                // is committed.
                bidData.COData.DocManager.RegenerateWithRefreshActiveView();

                // The first transaction must be committed before the checks below, which run on
                // the committed model.
                bidData.COData.DocManager.CommitTransaction(false, false);

                //// return pairs for GUI updating
                List<ElementPair> assembliesDataPairs =
                    ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(
                        changedOrNewSucessfulPairs, true);

                //// get the counted 
                List<ElementPair> insertUpdatePairsAccociatedAssemblies =
                    ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(
                        insertUpdatePairs, true);
                // The inserted count stays 0 when no pair was inserted; otherwise it is the number
                // of pairs the check returned for insertUpdatePairs.
                int insertUpdatePairsAccociatedAssembliesCount = 0;
                if (!insertUpdatePairs.IsNullOrEmptyIList())
                {
                    insertUpdatePairsAccociatedAssembliesCount = insertUpdatePairsAccociatedAssemblies.Count;
                }

                //// remove wrong asigned associated and assemblies celems
                ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(
                    deletedSucessfulPairs, false);
                // The check's return value is discarded here; the count is taken from
                // deletedSucessfulPairs itself after the call.
                int deletedSucessfulPairsCount = 0;
                if (!deletedSucessfulPairs.IsNullOrEmptyIList())
                {
                    deletedSucessfulPairsCount = deletedSucessfulPairs.Count;
                }

                // The pairs returned for all changed pairs get elevation, creation date, user name
                // and shape values in a second transaction, and are then written to the grid,
                // saved into the project document and merged into COData. A pair without a valid
                // element is left untouched, and a failure on one pair does not stop the others.
                if (!assembliesDataPairs.IsNullOrEmpty())
                {
                    bidData.COData.DocManager.StartTransaction(
                        Text,
                        new FailureHandlingPreprocessor(bidData.COData.DocManager.UiApp));

                    foreach (ElementPair assemblyPair in assembliesDataPairs)
                    {
                        try
                        {
                            if (assemblyPair != null && assemblyPair.oElement != null && assemblyPair.oElement.Id != ElementId.InvalidElementId)
                            {
                                string formula = string.Empty;
                                // The formula output is not used further here.
                                assemblyPair.CalculateElevation(bidData.COData.DocManager.UiApp, out formula);
                                assemblyPair.AssignDateCreated(bidData.COData.DocManager.UiApp);
                                assemblyPair.AssignUserName(bidData.COData.DocManager.UiApp);
                                assemblyPair.AssignShapeValue(bidData.COData.DocManager.UiApp);
                            }
                        }
                        catch
                        {

                        }
                    }

                    bidData.UpdateDataTableAfterInsert(assembliesDataPairs); // refresh date after commit

                    ElementPairCollection.SaveElementPairsWithUpdateExisting(
                        bidData.COData.DocManager.CurrentProjectDocument,
                        assembliesDataPairs);

                    bidData.COData.UpdateInsertedElementPairs(assembliesDataPairs);

                    bidData.COData.DocManager.CommitTransaction(false, false);
                }

                // Auto-join runs inside the still-open group, after the pairs above were merged
                // into COData, whose InsertedPairs list it reads.
                int autoJoinedOpeningsCount = AutoJoinOpenings();

                bidData.COData.DocManager.CommitTransactionGroup(false);

                // In XML mode, read pairs that are already inserted are filtered out and their
                // rows removed from the table, so the grid keeps only what still needs inserting.
                if (bidData.COData.Mode == COSettingsMode.XML_BASED)
                {
                    bidData.COData.FilterReadPairsByAlreadyInsertedForXMLRead();

                    bidData.DeleletePairsFromDataTableAfterInsert(assembliesDataPairs);
                }

                #region Show warning messages

                ProgressUtilities.Hide();
                // Each non-zero counter adds one localized line, and a newline is added only when
                // text already exists. For example, delete = 2 and insertUpdate = 3 give two
                // lines, with the updated line first.
                string messageText = "";

                if (delete != 0)
                {
                    messageText += string.Format(
                        Mui.Localization.GetString("messageUpdatedOpenings"), 
                        deletedSucessfulPairsCount, delete);
                }

                if (insertUpdate != 0)
                {
                    if (!string.IsNullOrWhiteSpace(messageText)) { messageText += "\n"; }
                    messageText += string.Format(
                        Mui.Localization.GetString("messageInsertOpenings"), 
                        insertUpdatePairsAccociatedAssembliesCount, insertUpdate);
                }

                if (unjoin != 0)
                {
                    if (!string.IsNullOrWhiteSpace(messageText)) { messageText += "\n"; }
                    messageText += string.Format(
                        Mui.Localization.GetString("messageUnjoinedOpenings"),
                        deletedElements, unjoin);
                }

                if (autoJoinedOpeningsCount != 0)
                {
                    if (!string.IsNullOrWhiteSpace(messageText)) { messageText += "\n"; }

                    messageText += string.Format(
                        Mui.Localization.GetString("messageJoinedOpenings"), 
                        autoJoinedOpeningsCount);
                }

                if (linkedElements != 0)
                {
                    if (!string.IsNullOrWhiteSpace(messageText)) { messageText += "\n"; }
                    messageText += string.Format(Mui.Localization.GetString("messageLinkedPairsFound"), linkedElements);
                }

                // With every counter at zero, the dedicated no-opening-updated message is shown
                // instead.
                if (string.IsNullOrWhiteSpace(messageText))
                {
                    messageText = Mui.Localization.GetString("messageNoOpeningWereUpdated");
                    MessageBoxUtilities.ShowMessage1(messageText, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show(
                        messageText, 
                        AppDomainUtils.ConfigAppDomain.GetComponentName(), 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Asterisk);
                }

                #endregion

                // A missing or empty data table after processing prompts for a new file, and any
                // answer other than OK closes the form.
                if (bidData.BidDataHolder != null &&
                    ((bidData.BidDataHolder.DT != null && bidData.BidDataHolder.DT.Rows.Count == 0) ||
                    bidData.BidDataHolder.DT == null))
                {
                    if (MessageBox.Show(Mui.Localization.GetString("messageNoNewOpeningsPleaseSelectNewFile"),
                            CurrentComponent.InstalledComponent.DisplayName, MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Asterisk) != DialogResult.OK)
                    {
                        Close();

                        return;
                    }
                }
            }
            else
            {
                bidData.COData.DocManager.CommitTransaction(true, false);
                bidData.COData.DocManager.CommitTransactionGroup(true);
            }
        }

        /// <summary>
        /// 4801. Auto join openings
        /// </summary>
        private int AutoJoinOpenings()
        {
            // Returns the number of pairs joined and re-checked in this pass; the recursive call
            // below runs its own pass, and its count is not added. Any exception ends the current
            // transaction with the flag value true and returns what was counted so far.
            int joinedOpenings = 0;
            try
            {
                // Without a configuration no joinery data can be collected, so nothing is joined
                // and 0 is returned.
                if (bidData.CONFIG != null)
                {
                    // fill nulls to update data
                    bidData?.COData?.InsertedPairs?.ForEach(x => bidData.CONFIG.CollectJoineryDataForElementPair(x));

                    // Only pairs whose joinery settings ask for auto-join are handed to the chain,
                    // while the full InsertedPairs list goes along as the context.
                    List<ElementPair> currentPairs = bidData?.COData?.InsertedPairs?.FindAll(x => 
                        x.JoinerySettings != null &&
                        x.JoinerySettings.AutoJoin);

                    if (!currentPairs.IsNullOrEmptyIList())
                    {
                        bidData.COData.DocManager.StartTransaction(
                            Text, 
                            new FailureHandlingPreprocessor(bidData.COData.DocManager.UiApp));

                        ProgressUtilities.SetStatus(Mui.Localization.GetString("messageAutoJoiningOpenings"));

                        // A null chain yields null, which takes the else branch and ends the
                        // transaction with the flag value true.
                        List<ElementPair> autoJoinedPairs =
                            _autoOpeningJoiner?.ProcessOpenings(currentPairs, bidData?.COData?.InsertedPairs);

                        if (!autoJoinedPairs.IsNullOrEmpty())
                        {
                            bidData.COData.DocManager.CommitTransaction(false, false);

                            // Pairs joined in the committed transaction are re-checked, and only
                            // the returned ones get elevation, table, document storage and COData
                            // updates in a second transaction.
                            List<ElementPair> assemblyPair =
                                ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(
                                    autoJoinedPairs, false);

                            if (!assemblyPair.IsNullOrEmpty())
                            {
                                bidData.COData.DocManager.StartTransaction(
                                    Text,
                                    new FailureHandlingPreprocessor(bidData.COData.DocManager.UiApp));

                                assemblyPair.ForEach(x => x.CalculateElevation(bidData.COData.DocManager.UiApp));

                                bidData.UpdateDataTableAfterInsert(assemblyPair); // refresh date after commit

                                ElementPairCollection.SaveElementPairsWithUpdateExisting(
                                    bidData.COData.DocManager.CurrentProjectDocument,
                                    assemblyPair);

                                bidData.COData.UpdateInsertedElementPairs(assemblyPair);

                                // Set before the commit below, so the count is kept even if that
                                // commit throws into the catch.
                                joinedOpenings = assemblyPair.Count; // generate GUI info

                                bidData.COData.DocManager.CommitTransaction(false, false);

                                // Joining can leave pairs that need another round; in that case
                                // the method calls itself and repeats the whole pass on the
                                // updated InsertedPairs.
                                if (JoineryUtilsByConfig.CheckIfAdditionalJoinLoopIsNeeded(bidData.COData.InsertedPairs))
                                {
                                    AutoJoinOpenings();
                                }
                            }
                        }
                        else
                        {
                            bidData.COData.DocManager.CommitTransaction(true, false);
                        }
                    }
                }
            }
            catch
            {
                bidData.COData.DocManager.CommitTransaction(true, false);
            }

            return joinedOpenings;
        }

        /// <summary>
        /// 4802. Join openings
        /// </summary>
        public void JoinOpenings_Click(object sender, EventArgs e)
        {
            // Expands the selection to whole pairs. The distinct pair GUIDs of the selected rows
            // are taken, then every cutting-element row of those pairs is collected, so selecting
            // one row of a pair brings in all of its rows. Only pairs whose element is in the
            // Generic Model category are kept.
            try
            {
                // check if at least one is selected
                // for pairs
                List<DataGridViewRow> selectedRows = bidData.dataGridView.GetSelectedRows();
                if (!selectedRows.IsNullOrEmpty())
                {
                    List<string> pairGuids = selectedRows.GetDistinctPairGuids();

                    // by pairs process all cutting elements
                    selectedRows = bidData.CollectCuttingElementRowsByPairGuids(pairGuids);

                    if (!selectedRows.IsNullOrEmpty())
                    {
                        List<ElementInfoCS> elementsInfo = selectedRows.GetGridViewRowsElementInfos();

                        if (!selectedRows.IsNullOrEmpty())
                        {
                            // The null-conditional chain makes a pair without element or category
                            // compare as null, which fails the equality and drops the pair.
                            List<ElementPair> pairs = elementsInfo
                                .Where(x => x.AdditionalData != null &&
                                    (x.AdditionalData as ElementPair)?.oElement?.Category?.Id.IntegerValue ==
                                    (int)BuiltInCategory.OST_GenericModel)
                                .Select(x => x.AdditionalData)
                                .Cast<ElementPair>()
                                .ToList();

                            if (pairs.IsNullOrEmpty())
                            {
                                return;
                            }
                        }
                    }
                }
            }
            catch
            {
                // An exception hides the progress window in case one was shown.
                ProgressUtilities.Hide();
            }
        }

        /// <summary>
        /// Runs the join chain on the given pairs in one transaction. After the commit, it updates
        /// the grid and stores the full InsertedPairs list in the document in a separate
        /// transaction.
        /// </summary>
        private void JoinOpenings_Task(List<ElementPair> pairs)
        {
            if (!pairs.IsNullOrEmpty())
            {
                ProgressUtilities.Show(Mui.Localization.GetString("messageProcesingFormTitle"), true);

                bidData.COData.DocManager.StartTransaction(
                    Text,
                    new FailureHandlingPreprocessor(bidData.COData.DocManager.UiApp));

                // InsertedPairs is passed as the context of pairs already in the model.
                List<ElementPair> joinedPairs = _openingsJoiner.ProcessOpenings(pairs, bidData.COData.InsertedPairs);

                bidData.COData.DocManager.RegenerateWithRefreshActiveView();

                bidData.COData.DocManager.CommitTransaction(false, false);

                #region Update GUI data

                // Failures while updating GUI data are swallowed; the join transaction is already
                // committed at this point.
                try
                {
                    List<ElementPair> assemblyPair =
                        ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(
                            joinedPairs, false);

                    if (!assemblyPair.IsNullOrEmpty())

                    {
                        // Input pairs whose oElement became null were consumed by the join, so
                        // their rows leave the table before the new pairs are added.
                        List<ElementPair> unjoinedPairs = pairs.FindAll(x => x.oElement == null);
                        if (!unjoinedPairs.IsNullOrEmptyIList())
                        {
                            bidData.DeleletePairsFromDataTableAfterInsert(unjoinedPairs);
                        }

                        bidData.COData.InsertedPairs.AddRange(assemblyPair);

                        bidData.AddNewElementPairsRowsForDataTable(assemblyPair); // this must be after everything here

                        // Saving needs its own transaction because the join transaction was
                        // already committed.
                        bidData.COData.DocManager.StartTransaction(Text);
                        ElementPairCollection.SavePairs(
                            bidData.COData.DocManager.CurrentProjectDocument,
                            bidData.COData.InsertedPairs);
                        bidData.COData.DocManager.CommitTransaction(false, false);
                    }
                }
                catch
                {

                }

                #endregion

                ProgressUtilities.Hide();
            }
        }

        /// <summary>
        /// Uses the same selection expansion as JoinOpenings_Click, but keeps only pairs that have
        /// sub-pairs. The finally block hides the progress window on every exit.
        /// </summary>
        public void UnjointOpenings_Click(object sender, EventArgs e)
        {
            try
            {
                // check if at least one is selected
                // for pairs
                List<DataGridViewRow> selectedRows = bidData.dataGridView.GetSelectedRows();
                if (!selectedRows.IsNullOrEmpty())
                {
                    List<string> pairGuids = selectedRows.GetDistinctPairGuids();

                    // by pairs process all cutting elements
                    selectedRows = bidData.CollectCuttingElementRowsByPairGuids(pairGuids);

                    if (!selectedRows.IsNullOrEmpty())
                    {
                        List<ElementInfoCS> elementsInfo = selectedRows.GetGridViewRowsElementInfos();

                        if (!selectedRows.IsNullOrEmpty())
                        {
                            // A non-ElementPair AdditionalData turns the expression into null, and
                            // null == true is false, so such rows drop out.
                            List<ElementPair> pairs = elementsInfo
                                .Where(x => x.AdditionalData != null &&
                                            !(x.AdditionalData as ElementPair)?.SubElementPairs.IsNullOrEmpty() == true)
                                .Select(x => x.AdditionalData)
                                .Cast<ElementPair>()
                                .ToList();

                            if (pairs.IsNullOrEmpty())
                            {
                                return;
                            }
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
        /// Counterpart of JoinOpenings_Task for the unjoin chain. If the chain is null or returns
        /// nothing, the transaction is ended with the flag value true, the progress window is
        /// hidden and the method leaves early.
        /// </summary>
        private void UnjoinOpenings_Task(List<ElementPair> pairs)
        {
            if (!pairs.IsNullOrEmpty())
            {
                ProgressUtilities.Show(Mui.Localization.GetString("messageProcesingFormTitle"), true);

                bidData.COData.DocManager.StartTransaction(
                    Text,
                    new FailureHandlingPreprocessor(bidData.COData.DocManager.UiApp));

                List<ElementPair> joinedPairs = _openingsUnjoiner?.ProcessOpenings(pairs, bidData.COData.InsertedPairs);

                if (joinedPairs.IsNullOrEmptyIList())
                {
                    bidData.COData.DocManager.CommitTransaction(true, false);

                    ProgressUtilities.Hide();

                    return;
                }

                bidData.COData.DocManager.RegenerateWithRefreshActiveView();

                bidData.COData.DocManager.CommitTransaction(false, false);

                #region Update GUI data

                try
                {
                    List<ElementPair> unjoinedPairs =
                        ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(
                            joinedPairs, false);

                    if (!unjoinedPairs.IsNullOrEmpty())
                    {
                        // Elevation is calculated in its own transaction before the table and
                        // InsertedPairs are changed.
                        bidData.COData.DocManager.StartTransaction(Text);

                        unjoinedPairs.ForEach(x => x.CalculateElevation(bidData.COData.DocManager.UiApp));

                        bidData.COData.DocManager.CommitTransaction(false, false);

                        // Input pairs left without an element were removed by the unjoin, so their
                        // rows are deleted before the new rows are added.
                        List<ElementPair> deletedPairs = pairs.FindAll(x => x.oElement == null);
                        if (!deletedPairs.IsNullOrEmptyIList())
                        {
                            bidData.DeleletePairsFromDataTableAfterInsert(deletedPairs);
                        }

                        bidData.COData.InsertedPairs.AddRange(unjoinedPairs);

                        bidData.AddNewElementPairsRowsForDataTable(unjoinedPairs); // this must be after everything here

                        bidData.COData.DocManager.StartTransaction(Text);
                        ElementPairCollection.SavePairs(
                            bidData.COData.DocManager.CurrentProjectDocument,
                            bidData.COData.InsertedPairs);
                        bidData.COData.DocManager.CommitTransaction(false, false);
                    }
                }
                catch
                {

                }

                #endregion

                ProgressUtilities.Hide();
            }
        }


        /// <summary>
        /// Setting DialogResult to Cancel makes a ShowDialog call on this form return Cancel rather
        /// than None.
        /// </summary>
        public void bidData_CancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Restores the saved layout when the form loads.
        /// </summary>
        private void FormInsertModifyOpenings_Load(object sender, EventArgs e)
        {
            SetPosition();
        }

        /// <summary>
        /// Stores the layout on every close, whatever the reason.
        /// </summary>
        private void FormInsertModifyOpenings_FormClosing(object sender, FormClosingEventArgs e)
        {
            SavePosition();
        }

        /// <summary>
        /// Adds a color legend to the first cell of the grid control's main table layout. With
        /// initializeBrowse false, only the legend goes there. With true, a two-column sub-panel
        /// holds the XML file picker and the family picker on the left, with the legend on the
        /// right spanning both rows. A missing panel or any exception leaves the form unchanged.
        /// </summary>
        public void InitializeXMLFileBrowseControl(SelectedOpeningFamilyNames openingsFamilyConfig, bool initializeBrowse, string initialPath = "")
        {
            #region inssert browse button

            try
            {
                TableLayoutPanel panel = bidData.GetControlByName("tableLayoutPanelMainControl") as TableLayoutPanel;
                if (panel != null)
                {
                    ColorsLegendBase colorLegend = new ColorsLegendBase();
                    colorLegend.Dock = DockStyle.Fill;
                    colorLegend.InitializeDefaultColors();
                    // Opening-specific colors are added after the default ones.
                    colorLegend.InitializeAdditionalColors(GlobalParametersOpenings.LegendColorValues());
                    if (!initializeBrowse)
                    {
                        panel.Controls.Add(colorLegend, 0, 0);
                    }
                    else
                    {
                        TableLayoutPanel subPanel = new TableLayoutPanel();
                        subPanel.Name = "tableLayoutBrowseAndLegend";
                        subPanel.ColumnCount = 2;
                        subPanel.ColumnStyles.Add(new ColumnStyle());
                        subPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                        subPanel.RowCount = 2;
                        subPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                        subPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                        subPanel.Dock = DockStyle.Fill;

                        _ucFileSelection = new UCSelectedFile();
                        // Choosing a file re-reads it through buttonSelectNewFile_Click.
                        _ucFileSelection.AfterSelect += buttonSelectNewFile_Click;
                        _ucFileSelection.Filter = "XML files (*.xml)|*.xml";
                        _ucFileSelection.SetInitialPath(initialPath);
                        _ucFileSelection.buttonSelectNewFile.Text = Mui.Localization.GetString("buttonBrowse");

                        _ucFamilySelectionSelection = new UCSelectedFamily(openingsFamilyConfig);
                        // The family combo boxes are filled from the given configuration before
                        // the control is placed.
                        _ucFamilySelectionSelection.FillComboboxesWithFamilies();

                        subPanel.Controls.Add(_ucFileSelection, 0, 0);
                        subPanel.Controls.Add(_ucFamilySelectionSelection, 0, 1);

                        // this is to display legend better
                        subPanel.Controls.Add(colorLegend, 1, 0);
                        subPanel.SetRowSpan(colorLegend, 2);

                        panel.Controls.Add(subPanel, 0, 0);

                        // this is to display legend better
                        if (locationX == 0 && colorLegend.flowLayoutPanelColorValues.Controls.Count > 0)
                        {
                            // Widens the form only while no position is saved and the legend has
                            // entries. rightSideWidth sums each control's width plus 6 for indices
                            // 0, 1 and 2, then stops, since initializeBrowse is always true in
                            // this branch. For example, widths 80, 90 and 100 give 288, so with a
                            // 200-pixel panel the form grows by 88.
                            int leftSideMinWidth = colorLegend.flowLayoutPanelColorValues.Width;
                            int rightSideWidth = 0;

                            for (int i = 0; i < colorLegend.flowLayoutPanelColorValues.Controls.Count; i++)
                            {
                                rightSideWidth += colorLegend.flowLayoutPanelColorValues.Controls[i].Width + 6;
                                if (initializeBrowse && i == 2) // only 2 in a row are alowed
                                {
                                    break;
                                }
                            }

                            if (rightSideWidth > leftSideMinWidth)
                            {
                                Width = Width - leftSideMinWidth + rightSideWidth;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            #endregion
        }

        /// <summary>
        /// Re-analyzes the newly chosen XML file. If it yields no read pairs, the user is asked to
        /// pick another file, and any answer other than OK closes the form.
        /// </summary>
        public void buttonSelectNewFile_Click(object sender, EventArgs e)
        {
            bidData.AnalyzeXMLData(_ucFileSelection.SelectedPath);
            if (bidData.COData.ReadPairs.IsNullOrEmptyIList())
            {
                if (MessageBox.Show(Mui.Localization.GetString("messageNoNewOpeningsPleaseSelectNewFile"), CurrentComponent.InstalledComponent.DisplayName, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// Export openings
        /// </summary>
        public virtual void buttonExport_Click(object sender, EventArgs e)
        {
            // Export needs at least one inserted pair in state None. Otherwise the message
            // explains why, adding a line when pairs still wait for insertion (state Add) and
            // another when existing openings need an update.
            try
            {
                if (!bidData.COData.InsertedPairs.IsNullOrEmptyIList() &&
                    bidData.COData.InsertedPairs.Any(x => x.PairStateType == ElementChangeType.None))
                {
                    ExportExistingPairs();
                }
                else
                {
                    string messageText = Mui.Localization.GetString("messageNoValidOpeningsFound");

                    if (bidData.COData.InsertedPairs.Any(x => x.PairStateType == ElementChangeType.Add))
                    {
                        messageText += "\n" + Mui.Localization.GetString("messagePleaseInsertNewOpening");
                    }

                    if (bidData.COData.InsertedPairs.Any(x => x.UpdateRequiredForOpening))
                    {
                        messageText += "\n" + Mui.Localization.GetString("messagePleaseFixExistingOpening");
                    }

                    MessageBox.Show(messageText, CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Collects one pair per distinct pair GUID of the data table, taken from that pair's
        /// CuttingElement row and only when its state is None. Each pair is refreshed from the row
        /// and switched to state Add and status Exported for serialization, then set back from the
        /// backup dictionary after the file is written.
        /// </summary>
        private void ExportExistingPairs()
        {
            try
            {
                SaveFileDialog saveFile = new SaveFileDialog();
                saveFile.DefaultExt = "xml";
                saveFile.Filter = "XML files (*.xml)|*.xml";

                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    ProgressUtilities.Show(Text, true);
                    ProgressUtilities.SetStatus(Mui.Localization.GetString("messageProcesingFormTitle"));

                    // The pair GUIDs are distinct, so each pair is considered at most once.
                    List<string> uniqueIds = bidData.BidDataHolder.DT.GetDistinctPairGuids();

                    List<ElementPair> requiredPairs = new List<ElementPair>();

                    #region backup of changed properties

                    // Backup keyed by PairGuid. Dictionary.Add throws on a repeated key, which the
                    // outer catch would turn into a silent end of the export.
                    Dictionary<string, Tuple<ElementChangeType, OpeningType>> changedPairsProDic =
                        new Dictionary<string, Tuple<ElementChangeType, OpeningType>>();

                    #endregion

                    if (!uniqueIds.IsNullOrEmpty())
                    {
                        ProgressUtilities.InitCounter(uniqueIds.Count, false);

                        foreach (string pairGuid in uniqueIds)
                        {
                            List<DataRow> tableRows =
                                bidData.BidDataHolder.DT.FindRowsByColumnsAndValue(
                                    GlobalParametersOpenings.ColumnName_PairGuid,
                                    pairGuid);

                            if (!tableRows.IsNullOrEmpty())
                            {
                                // Only the interference row of type CuttingElement stands for the
                                // pair.
                                DataRow interRow = tableRows.GetInterferenceElementRow(typeof(CuttingElement));
                                if (interRow != null)
                                {
                                    ElementInfoCS info = BidDataUtils.GetElementInfoFromDataGridRow(interRow);
                                    if (info != null && info.AdditionalData != null &&
                                        (info.AdditionalData as ElementPair).PairStateType ==
                                        ElementChangeType.None)
                                    {
                                        ElementPair pair = bidData.RefillElementPairValuesByDataGridRow(interRow, info);
                                        if (pair != null)
                                        {
                                            #region backup/leave new created pairs values/update required pairs

                                            changedPairsProDic.Add(
                                                pair.PairGuid,
                                                new Tuple<ElementChangeType, OpeningType>(pair.PairStateType, pair.OpeningStatus));

                                            // The written file sees these overridden values rather
                                            // than the pair's state in the model.
                                            pair.PairStateType = ElementChangeType.Add;
                                            pair.OpeningStatus = OpeningType.Exported;

                                            requiredPairs.Add(pair);

                                            #endregion
                                        }
                                    }
                                }
                            }

                            ProgressUtilities.IncrementProgressCounter(false);
                        }
                    }

                    ProgressUtilities.Hide();

                    if (!requiredPairs.IsNullOrEmpty())
                    {
                        try
                        {
                            AppDomainUtils.ApplicationData.SerializeXml(
                                new ElementPairCollection(requiredPairs), saveFile.FileName);

                            #region backup of changed properties

                            try
                            {
                                // Restores the backed-up state and status, so the pairs in memory
                                // return to None and their previous opening status.
                                foreach (ElementPair pair in requiredPairs)
                                {
                                    if (changedPairsProDic.ContainsKey(pair.PairGuid))
                                    {
                                        pair.PairStateType = changedPairsProDic[pair.PairGuid].Item1;
                                        pair.OpeningStatus = changedPairsProDic[pair.PairGuid].Item2;
                                    }
                                }
                            }
                            catch
                            {

                            }

                            #endregion

                            MaximizeBox = true;

                            MessageBox.Show(
                                string.Format(Mui.Localization.GetString("messageSaveSuccessful"), saveFile.FileName.ToString()),
                                AppDomainUtils.ConfigAppDomain.GetComponentName(),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                        }
                        catch (Exception ex)
                        {
                            // On a write error, the progress bar is hidden and the exception
                            // message is shown.
                            Ac.ProgressBar.Progress.Hide();
                            MessageBox.Show(
                                ex.Message,
                                AppDomainUtils.ConfigAppDomain.GetComponentName(),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                        }
                    }

                    // Focus returns to the form after the save dialog and the message boxes.
                    Focus();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Copies the current location, size and splitter distance into the static fields. The
        /// splitter read is guarded, so a failure there still keeps the other values.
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
        /// A saved X of 0 counts as no saved layout and puts the form at (100, 100). Otherwise
        /// location, size and splitter distance are restored, and a failed splitter assignment is
        /// ignored.
        /// </summary>
        private void SetPosition()
        {
            if (locationX != 0)
            {
                Location = new System.Drawing.Point(locationX, locationY);
                Size = new System.Drawing.Size(width, height);

                try
                {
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
        /// F1 help opens the component's help.
        /// </summary>
        public void OpenHelp(object sender, HelpEventArgs hlpevent)
        {
            AppDomainUtils.ConfigAppDomain.ShowHelp();
        }

        /// <summary>
        /// After the form is first shown, EnableAllCommands(false) is called, the element view's
        /// project selection is called with false, and the grid cells are colored. The first two
        /// steps are guarded separately, so a failure in one does not skip the other.
        /// </summary>
        protected virtual void FormHtmlReader_Shown(object sender, EventArgs e)
        {
            try
            {
                if (bidData.CommandsController != null)
                {
                    bidData.CommandsController.EnableAllCommands(false);
                }
            }
            catch
            {

            }

            try
            {
                if (bidData._elementViewControl != null)
                {
                    bidData._elementViewControl.SelectElementsInProject(false);
                }
            }
            catch
            {

            }

            bidData.ColorCells();
        }
    }
}
