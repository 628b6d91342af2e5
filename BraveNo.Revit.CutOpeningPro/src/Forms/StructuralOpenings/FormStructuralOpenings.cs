/*
 * Lets the user insert, update, unjoin, join and recheck structural openings for the element pairs
 * listed in a hosted UcBidDataCO grid. Button handlers collect grid rows, turn them into
 * ElementPair objects and hand the work to TaskExecutor.ExecuteTaskModalOrModless under the
 * modeless domain name. When FormDialogType is Modal, the form opens and closes its own Revit
 * transactions and transaction group around each step; in any other mode it makes no transaction
 * calls itself. After each model change the pairs are checked for validity, pushed back into the
 * grid and saved to the document. Static fields keep window position, size and splitter distance
 * between form instances.
 */
#region

using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils.StorageClasses;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.FailureHandling;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.OpeningUtils;
using BraveNo.Revit.CutOpeningPro.Services;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Revit.Extentions.Common.Controls.Modify2.SideBar;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Geometry;
using System;
using Ac.Mui;
using ProgressUtilities = BraveNo.Revit.Extentions.Utilities.ProgressUtilities;
using ConfigAppDomain = BraveNo.Utilities.AppDomainUtils.ConfigAppDomain;

#endregion

namespace BraveNo.Revit.CutOpeningPro.Forms.StructuralOpenings
{
    /// <summary>
    /// Form that drives structural opening work through the bidData control and answers F1 through
    /// OpenHelp.
    /// </summary>
    public class FormStructuralOpenings : Form, F1Help
    {
        #region Fields

        /// <summary>
        /// Shared by every instance of the form. A value of 0 means no position has been saved yet,
        /// and both SetPosition and InitializeColorLegendControl treat it as a first open.
        /// </summary>
        private static int locationX;

        /// <summary>
        /// Saved top edge; SetPosition restores it only when locationX is non-zero.
        /// </summary>
        private static int locationY;
        /// <summary>
        /// Saved form height and width, written by SavePosition on close and applied by SetPosition
        /// on the next load.
        /// </summary>
        public static int height;
        public static int width;

        /// <summary>
        /// Saved splitter position between the tree and the grid inside bidData.
        /// </summary>
        private static int splitterDistance;


        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Grid and tree control whose COData supplies the document manager, the insertion config
        /// and the InsertedPairs list; nearly every method here reads or changes state through it.
        /// </summary>
        public BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.UC.UcBidDataCO bidData;

        /// <summary>
        /// Decides whether this form wraps its work in its own transactions. Every Start/Commit
        /// call below is guarded by a check for Modal.
        /// </summary>
        public BraveNo.Global.FormDialogType FormDialogType = BraveNo.Global.FormDialogType.Modal;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Builds the designer controls first, because bidData does not exist until
        /// InitializeComponent has run.
        /// </summary>
        public FormStructuralOpenings()
        {
            // Initialize the components of the form. Very important!
            InitializeComponent();

            // The cancel handler is wired only at run time, not inside the designer.
            if (!DesignMode)
            {
                // Attach click event handler to Cancel button
                bidData.CancelClick += bidData_CancelClick;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Runs the insert/update/unjoin pipeline. A click from a ToolStripDropDownItem (a menu
        /// entry) processes only the selected cutting-element rows. A click from any other sender,
        /// including a null sender, processes every cutting-element row.
        /// </summary>
        public virtual void buttonProceed_Click(object sender, System.EventArgs e)
        {
            List<DataGridViewRow> rowsToProceed = null;
            // The `is` test already fails on null, so a null sender falls through to the all-rows
            // branch.
            if (sender != null && sender is ToolStripDropDownItem)
            {
                rowsToProceed = bidData.CollectSelectedCuttingElementRows();
            }
            else
            {
                rowsToProceed = bidData.CollectCuttingElementRows();
            }

            // If no rows are found, no task is started and the model is left unchanged.
            if (!rowsToProceed.IsNullOrEmpty())
            {

                // The lambda captures rowsToProceed, so the executor sees the rows that were
                // collected at click time.
                TaskExecutor.ExecuteTaskModalOrModless(() =>
                    {
                        InsertModifyOpening(rowsToProceed, false);
                    },
                    StructuralOpeningsShowManger.ModelessDomainName);
            }
        }

        /// <summary>
        /// Main pipeline. It opens a group and a transaction, loads families, extracts pairs and
        /// applies each pair's change. It then regenerates, commits, validates, updates the grid,
        /// saves the pairs, optionally auto-joins and reports counts. The second parameter is not
        /// read in this method.
        /// </summary>
        private void InsertModifyOpening(List<DataGridViewRow> rowsToProceed, bool p)
        {
            if (!rowsToProceed.IsNullOrEmpty())
            {

                // The transaction group is started before the transaction. Every exit path below
                // closes them in reverse order: transaction first, then group.
                if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                {
                    bidData.COData.DocManager.StartTransactionGroup(ConfigAppDomain.GetComponentDisplayName());
                    bidData.COData.DocManager.StartTransaction(Text,
                        new FailureHandlingPreprocessor(bidData.COData.DocManager.UiApp), null);
                }

                // If the window/door opening families cannot be loaded, the open transaction and
                // group are closed with the same arguments used on the other early exits, and the
                // progress window is hidden.
                if (!CutDocumentManager.LoadWindowDoorOpeningFamilies(bidData.COData.DocManager.CurrentProjectDocument
                    ))
                {
                    if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                    {
                        bidData.COData.DocManager.CommitTransaction(true, false);
                    }
                    if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                    {
                        bidData.COData.DocManager.CommitTransactionGroup(true);
                    }
                    BraveNo.Revit.Extentions.Utilities.ProgressUtilities.Hide();
                    return;
                }


                // These counts are taken before commit. The result message pairs some of them with
                // counts taken after the post-commit validity check.
                int insertedCount = 0;
                int updatedCount = 0;
                int unjoinedCount = 0;
                int unjoinedWithoutPairCount = 0;

                // create element pairs:
                List<ElementPair> pairs =
                    Services.TableBuilderHelper.TableBuilderExtensions.ExtractElementPairs(rowsToProceed);

                // No pairs could be built from the rows, so the transaction and group are closed
                // in Modal mode and the method returns.
                if (pairs.IsNullOrEmptyIList())
                {
                    if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                    {
                        bidData.COData.DocManager.CommitTransaction(true, false);
                        bidData.COData.DocManager.CommitTransactionGroup(true);
                    }
                    ProgressUtilities.Hide();
                    return;
                }

                // The family symbol is asked for only when at least one pair needs an Add. In a
                // run with only updates and unjoins it stays null and is still passed to
                // InsertUpdateStructuralOpening.
                FamilySymbol cuttingElementFamilySymbolWindow = null;
                if (pairs.Any(x => x.PairStateType == ElementChangeType.Add))
                {
                    cuttingElementFamilySymbolWindow =
                        ModelDataAnalyzerOld.PromptToSelectFamilySymbolForStructuralOpening(
                            bidData.COData.DocManager.UiApp);

                    // The user gave no symbol, so the transaction and group are closed and nothing
                    // is inserted.
                    if (cuttingElementFamilySymbolWindow == null)
                    {
                        if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                        {
                            bidData.COData.DocManager.CommitTransaction(true, false);
                            bidData.COData.DocManager.CommitTransactionGroup(true);
                        }
                        return;
                    }
                }

                // Gathers every pair that produced a change: pairs inserted or updated directly,
                // plus all pairs returned by an unjoin.
                List<ElementPair> allPairsIncludingMullions = new List<ElementPair>(); // result pairs
                // Holds only newly created pairs, including unjoin results that are not in Delete
                // state. The count of this list after the validity check is shown against
                // insertedCount.
                List<ElementPair> insertedPairsIncludingMullions = new List<ElementPair>(); // result pairs
                // Holds updated pairs and the Delete-state results of unjoins.
                List<ElementPair> itemsToColor2 = new List<ElementPair>();

                ProgressUtilities.Show(Localization.GetString("messageProcesingFormTitle"), true);

                // The counter is sized from the row count, and the status text below shows i + 1
                // out of that same count.
                ProgressUtilities.InitCounter(rowsToProceed.Count, false);

                for (int i = 0; i < pairs.Count; i++)
                {
                    ProgressUtilities.SetStatus(string.Format(
                        Localization.GetString("messageProcessingElements"),
                        i + 1, rowsToProceed.Count));

                    // A null pair is skipped but still moves the progress bar forward.
                    if (pairs[i] == null)
                    {
                        ProgressUtilities.IncrementProgressCounter(false);
                        continue;
                    }


                    // Unjoin pairs are handled completely in this branch and never reach
                    // InsertUpdateStructuralOpening.
                    if (pairs[i].PairStateType == ElementChangeType.Unjoin)
                    {
                        unjoinedCount++;
                        List<ElementPair> unjointedStructuralPairs =
                            JoineryUtils.UnjoinStructuralOpening(bidData.COData, pairs[i]);
                        if (!unjointedStructuralPairs.IsNullOrEmptyIList())
                        {
                            // An unjoin whose pair has no oElement is counted separately. That
                            // count is the first number in the unjoin line of the result message.
                            if (pairs[i].oElement == null)
                            {
                                unjoinedWithoutPairCount++;
                            }
                            // keep in mind that id of unjoined field element id is not the same after creation of new cutting end element
                            allPairsIncludingMullions.AddRange(unjointedStructuralPairs);
                            // Each unjoin result is sorted by its state. Delete-state items only
                            // go to the coloring list. Every other item counts as an insertion.
                            foreach (ElementPair item in unjointedStructuralPairs)
                            {
                                // for immediate coloring
                                if (item.PairStateType == ElementChangeType.Delete)
                                {
                                    itemsToColor2.Add(item);
                                }
                                else
                                {
                                    insertedCount++;
                                    insertedPairsIncludingMullions.Add(item);
                                }
                            }
                        }

                        ProgressUtilities.IncrementProgressCounter(false);
                        continue;
                    }


                    // Starts as None; InsertUpdateStructuralOpening reports through the ref
                    // argument whether it inserted or updated.
                    ElementChangeTypeResult structuralOpeningChanges =
                        ElementChangeTypeResult.None;

                    // otherwise update or insert => insert new element pair
                    bool insertedUpdatedFlag = pairs[i].InsertUpdateStructuralOpening(
                        bidData.COData,
                        cuttingElementFamilySymbolWindow, ref structuralOpeningChanges);


                    // Only a true return adds the pair to the results. A result other than
                    // Inserted or Updated adds it to allPairsIncludingMullions without raising any
                    // count.
                    if (insertedUpdatedFlag)
                    {
                        // save pair in list to hold result pair list
                        allPairsIncludingMullions.Add(pairs[i]);
                        switch (structuralOpeningChanges)
                        {
                            case ElementChangeTypeResult.Inserted:
                                insertedCount++;
                                insertedPairsIncludingMullions.Add(pairs[i]);
                                break;
                            case ElementChangeTypeResult.Updated:
                                updatedCount++;
                                // for immediate coloring
                                itemsToColor2.Add(pairs[i]);
                                break;
                        }
                    }

                    ProgressUtilities.IncrementProgressCounter(false);
                }

                // for immediate coloring
                if (!itemsToColor2.IsNullOrEmptyIList() || !insertedPairsIncludingMullions.IsNullOrEmptyIList())
                {
                    // update materialaized element:
                    bidData.COData.DocManager.RegenerateWithRefreshActiveView();

                    // check created elements after regenerate

                    if (bidData.COData?.StructuralOpeningsInsertionConfig?.ExpansionSettings?.ExtendOpeningToStructuralWallsBase ?? false)
                    {
                        // Runs only when every link of the config chain exists and
                        // ExtendOpeningToStructuralWallsBase is true; a missing link counts as
                        // false. It runs after the regenerate call above.
                        allPairsIncludingMullions.ForEach(x =>
                            x.CalculateAndSetBottomOffset(x.oElement));
                    }

                    // The first transaction is committed here so that the validity checks below
                    // run against committed model state.
                    if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                    {
                        bidData.COData.DocManager.CommitTransaction(false);
                    }


                    // results after generation:
                    List<ElementPair> itemsToColorAfterRegenerateAll =
                        ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(
                            allPairsIncludingMullions, false);
                    // The number of inserted pairs still valid after commit becomes
                    // insertedCountAfter. For example, 4 inserted with 3 still valid formats the
                    // insert line with (3, 4).
                    List<ElementPair> itemsToColorAfterRegenerateInserted =
                        ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(
                            insertedPairsIncludingMullions, false);
                    // Stays 0 when nothing was inserted.
                    int insertedCountAfter = 0;
                    if (!insertedPairsIncludingMullions.IsNullOrEmptyIList())
                    {
                        insertedCountAfter = itemsToColorAfterRegenerateInserted.Count;
                    }


                    // The returned list is not used; updatedCountAfter below is taken from the
                    // size of itemsToColor2 itself.
                    ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(itemsToColor2, false);

                    // This count includes the Delete-state unjoin results as well as the updated
                    // pairs.
                    int updatedCountAfter = 0;
                    if (!itemsToColor2.IsNullOrEmptyIList())
                    {
                        updatedCountAfter = itemsToColor2.Count;
                    }

                    // Change detection, grid update and saving happen only for pairs that passed
                    // the post-commit check.
                    if (!itemsToColorAfterRegenerateAll.IsNullOrEmpty())
                    {
                        // check all valid pairs for change
                        try
                        {
                            // List.ForEach stops at the first exception, and the empty catch then
                            // lets the grid update go ahead with whatever changes were found
                            // before that point.
                            itemsToColorAfterRegenerateAll.ForEach(x => x.FindStructuralChanges(
                                bidData.COData.DocManager));
                        }
                        catch
                        {
                        }

                        bidData.UpdateDataTableAfterInsert(itemsToColorAfterRegenerateAll);

                        // A second transaction is needed because the first one was committed
                        // above, and saving pair data writes to the document.
                        if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                        {
                            bidData.COData.DocManager.StartTransaction(Text,
                                new FailureHandlingPreprocessor(bidData.COData.DocManager.UiApp), null);
                        }
                        // Only pairs whose state is None after change detection are saved through
                        // StructuralElementPairCollection.
                        if (itemsToColorAfterRegenerateAll.Any(x =>
                                x.PairStateType == ElementChangeType.None))
                        {
                            StructuralElementPairCollection.SaveElementPairs(
                                bidData.COData.DocManager.CurrentProjectDocument,
                                itemsToColorAfterRegenerateAll.FindAll(x =>
                                    x.PairStateType == ElementChangeType.None));
                        }

                        // Runs before AutoJoinOpenings, which reads COData.InsertedPairs to choose
                        // the openings to join.
                        bidData.COData.UpdateInsertedElementPairs(itemsToColorAfterRegenerateAll);

                        if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                        {
                            bidData.COData.DocManager.CommitTransaction(false, false);
                        }
                    }


                    int joinedOpeningsCount = 0;
                    // Auto-join runs only when the whole config chain exists and
                    // AutoJoinStructuralOpenings is true. Otherwise joinedOpeningsCount stays 0
                    // and no joined line appears in the message.
                    if (bidData.COData?.StructuralOpeningsInsertionConfig?.JoinerySettings?.AutoJoinStructuralOpenings ?? false)
                    {
                        // Mixing allowed means windows and doors are joined in one pass. Otherwise
                        // windows and doors are joined in two separate passes, and the two counts
                        // are added, for example 2 + 1 = 3.
                        if (bidData.COData.StructuralOpeningsInsertionConfig.JoinerySettings
                            .AllowJoinBetweenDoorAndWindowOpenings)
                        {
                            joinedOpeningsCount = AutoJoinOpenings(new List<int>()
                                {
                                    (int) BuiltInCategory.OST_Windows,
                                    (int) BuiltInCategory.OST_Doors
                                });
                        }
                        else
                        {
                            joinedOpeningsCount =
                                AutoJoinOpenings(new List<int>() {(int) BuiltInCategory.OST_Windows});
                            joinedOpeningsCount +=
                                AutoJoinOpenings(new List<int>() {(int) BuiltInCategory.OST_Doors});
                        }
                    }

                    // The group is closed with false here, unlike the early exits, which pass
                    // true.
                    if (FormDialogType == Global.FormDialogType.Modal)
                    {
                        bidData.COData.DocManager.CommitTransactionGroup(false);
                    }

                    // The progress window is hidden before the message box so that it does not sit
                    // over the dialog.
                    BraveNo.Revit.Extentions.Utilities.ProgressUtilities.Hide();

                    // create result message: 
                    string resultMessage = "";

                    // Each non-zero count adds one localized line, and lines after the first are
                    // preceded by "\n". For example, 2 updates and 1 insertion give two lines and
                    // no unjoin or join line.
                    if (updatedCount != 0)
                    {
                        resultMessage += string.Format(
                            Localization.GetString("messageUpdatedOpenings"),
                            updatedCountAfter, updatedCount);
                        ;
                    }
                    if (insertedCount != 0)
                    {
                        // The separator is added only when earlier text exists, so the message
                        // never starts with a blank line.
                        if (!string.IsNullOrWhiteSpace(resultMessage))
                        {
                            resultMessage += "\n";
                        }

                        resultMessage +=
                            string.Format(Localization.GetString("messageInsertOpenings"), insertedCountAfter,
                                insertedCount);
                    }

                    if (unjoinedCount != 0)
                    {
                        if (!string.IsNullOrWhiteSpace(resultMessage))
                        {
                            resultMessage += "\n";
                        }

                        resultMessage +=
                            string.Format(Localization.GetString("messageUnjoinedOpenings"),
                                unjoinedWithoutPairCount, unjoinedCount);
                        ;
                    }

                    if (joinedOpeningsCount != 0)
                    {
                        if (!string.IsNullOrWhiteSpace(resultMessage))
                        {
                            resultMessage += "\n";
                        }

                        resultMessage +=
                            string.Format(Localization.GetString("messageJoinedOpenings"), joinedOpeningsCount);
                    }

                    // When no count was non-zero, the "no openings were updated" text is shown
                    // through the shared message helper instead of MessageBox.
                    if (string.IsNullOrWhiteSpace(resultMessage))
                    {
                        resultMessage = Localization.GetString("messageNoOpeningWereUpdated");
                        MessageBoxUtilities.ShowMessage1(resultMessage, MessageBoxIcon.Asterisk, true, false);
                    }
                    else
                    {
                        // The caption is the component name from ConfigAppDomain.
                        MessageBox.Show(resultMessage,
                            ConfigAppDomain.GetComponentName(),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                    }
                }
                else
                {
                    // No pair needed coloring and nothing was inserted, so the transaction and
                    // group are closed the same way as on the early exits, and no result message
                    // is shown.
                    if (FormDialogType == Global.FormDialogType.Modal)
                    {
                        bidData.COData.DocManager.CommitTransaction(true, false);
                    }
                    if (FormDialogType == Global.FormDialogType.Modal)
                    {
                        bidData.COData.DocManager.CommitTransactionGroup(true);
                    }
                }

                // Hides the progress window on the paths that reach the end of the method.
                ProgressUtilities.Hide();
            }
        }

        /// <summary>
        /// Joins inserted openings whose category is in the given list and returns how many joined
        /// pairs passed the post-commit check in this pass. First each matching pair gets width and
        /// height vectors and joinery settings. Then they are joined in host groups, validated,
        /// written to the grid and saved. The method calls itself again while
        /// CheckIfAdditionalJoinLoopIsNeeded asks for another pass. Any exception closes the
        /// transaction in Modal mode and returns the count reached so far.
        /// </summary>
        int AutoJoinOpenings(List<int> autoJoinOpeneingCategories)
        {
            int autoJoinedOpenings = 0;
            try
            {
                if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                {
                    bidData.COData.DocManager.StartTransaction(Text,
                        new FailureHandlingPreprocessor(bidData.COData.DocManager.UiApp), null);
                }

                // If bidData.COData.InsertedPairs is null, the foreach throws. The catch below
                // then closes the transaction and the method returns 0.
                foreach (ElementPair elementPair in bidData?.COData?.InsertedPairs)
                {
                    // A pair is prepared only if the document manager finds a window or door for
                    // it and its element's category id is one of the requested categories.
                    if (bidData.COData.DocManager.GetWindowDoor(elementPair) != null && autoJoinOpeneingCategories.Any(x => x == elementPair.oElement.Category.Id.IntegerValue))
                    {
                        // The width direction is the instance's hand orientation.
                        elementPair.WidthVector = new XYZPoint((elementPair.oElement as FamilyInstance)?.HandOrientation);
                        // The height direction is the cross product of hand and facing
                        // orientation, which is perpendicular to both.
                        elementPair.HeightVector = new XYZPoint(VectorUtils.GetCrossProduct((elementPair.oElement as FamilyInstance)?.HandOrientation, (elementPair.oElement as FamilyInstance)?.FacingOrientation));

                        // The distance and the auto-join flag come from the insertion config. The
                        // first argument is always 0 here.
                        elementPair.JoinerySettings = new JoineryData(0, bidData.COData.StructuralOpeningsInsertionConfig.JoinerySettings.AutoJoinDistance, bidData.COData.StructuralOpeningsInsertionConfig.JoinerySettings.AutoJoinStructuralOpenings);

                        // Sub-pairs get their own copy of the same joinery settings so that
                        // joining treats them the same way as their parent.
                        if (!elementPair.SubElementPairs.IsNullOrEmpty())
                        {
                            foreach (ElementPair subPair in elementPair.SubElementPairs)
                            {
                                subPair.JoinerySettings = new JoineryData(0, bidData.COData.StructuralOpeningsInsertionConfig.JoinerySettings.AutoJoinDistance, bidData.COData.StructuralOpeningsInsertionConfig.JoinerySettings.AutoJoinStructuralOpenings);
                            }
                        }
                    }
                }

                // This uses the same filter as the loop above, so only the pairs prepared there
                // are passed to the grouping join.
                var joinedPairs = JoineryUtilsByConfig.AutoJointOpeningsWithGroupingByHost(JoineryType.AutoStruct, bidData.COData.DocManager,
                    bidData.COData.InsertedPairs.FindAll(x => bidData.COData.DocManager.GetWindowDoor(x) != null && autoJoinOpeneingCategories.Any(catId => catId == x.oElement.Category.Id.IntegerValue)
                    ));

                // If nothing was joined, the else branch below closes the open transaction with
                // true, as on the other non-result paths.
                if (!joinedPairs.IsNullOrEmpty())
                {
                    if (bidData.COData?.StructuralOpeningsInsertionConfig?.ExpansionSettings?.ExtendOpeningToStructuralWallsBase ?? false)
                    {
                        joinedPairs.ForEach(x => x.CalculateAndSetBottomOffset(x.oElement));
                    }

                    if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                    {
                        bidData.COData.DocManager.CommitTransaction(false);
                    }

                    // Commit first, then validate. Only pairs that are still valid after commit go
                    // into the grid, are saved and are counted.
                    List<ElementPair> itemsToColorAfterRegenerateInserted = ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(joinedPairs, false);

                    // check all valid pairs for change
                    if (!itemsToColorAfterRegenerateInserted.IsNullOrEmpty())
                    {
                        // The bottom offset is applied a second time to the pairs that passed
                        // validation.
                        if (bidData.COData?.StructuralOpeningsInsertionConfig?.ExpansionSettings?.ExtendOpeningToStructuralWallsBase ?? false)
                        {
                            itemsToColorAfterRegenerateInserted.ForEach(x => x.CalculateAndSetBottomOffset(x.oElement));
                        }

                        // A new transaction is opened because the earlier one was committed and
                        // saving writes to the document.
                        if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                        {
                            bidData.COData.DocManager.StartTransaction(Text,
                            new FailureHandlingPreprocessor(bidData.COData.DocManager.UiApp), null);
                        }

                        bidData.UpdateDataTableAfterInsert(itemsToColorAfterRegenerateInserted);
                        StructuralElementPairCollection.SaveElementPairs(
                            bidData.COData.DocManager.CurrentProjectDocument,
                            itemsToColorAfterRegenerateInserted);

                        bidData.COData.UpdateInsertedElementPairs(itemsToColorAfterRegenerateInserted);
                        // This pass's result is the number of valid joined pairs.
                        autoJoinedOpenings = itemsToColorAfterRegenerateInserted.Count;
                        if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                        {
                            bidData.COData.DocManager.CommitTransaction(false, false);
                        }

                        // The check is made on a fresh filter of InsertedPairs after it has been
                        // updated, so each further pass sees the joins made by earlier passes.
                        if (JoineryUtilsByConfig.CheckIfAdditionalJoinLoopIsNeeded(bidData.COData.InsertedPairs.FindAll(x => bidData.COData.DocManager.GetWindowDoor(x) != null && autoJoinOpeneingCategories.Any(catId => catId == x.oElement.Category.Id.IntegerValue)
                        )))
                        {
                            // The return value of this recursive call is not added to
                            // autoJoinedOpenings.
                            this.AutoJoinOpenings(autoJoinOpeneingCategories);
                        }
                    }
                }
                else if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                {
                    bidData.COData.DocManager.CommitTransaction(true, false);
                }
            }
            catch
            {
                // Any exception in the steps above ends here. The open transaction is closed with
                // true, and work already committed stays in place.
                if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                {
                    bidData.COData.DocManager.CommitTransaction(true, false);
                }
            }
            return autoJoinedOpenings;
        }

        /// <summary>
        /// Rebuilds the grid from the model. InsertedPairs is cleared first and then extracted
        /// again from the document. If extraction returns false, the grid and tree keep their
        /// current content.
        /// </summary>
        public virtual void buttonRecheck_Click(object sender, System.EventArgs e)
        {
            bidData.COData.InsertedPairs = null;
            // correct available pairs for new data:
            if (bidData.COData.ExtractStructuralPairs())
            {
                if (!bidData.COData.InsertedPairs.IsNullOrEmpty())
                {
                    // Change states are worked out for the freshly extracted pairs before they are
                    // turned into table rows.
                    bidData.COData.DefineStructuralOpeningsElementChanges(bidData.COData.InsertedPairs);
                }


                if (!bidData.COData.InsertedPairs.IsNullOrEmptyIList())
                {
                    // The pairs are converted to ElementInfoCS rows, and then the table and tree
                    // are rebuilt from them.
                    bidData.BidDataHolder.AllElements =
                        ElementPairUtils.ConvertElementPairsToElementInfoCSList(bidData.COData.InsertedPairs,
                            bidData.COData.DocManager.CurrentProjectDocument);
                    bidData.BidDataHolder.BuildTable(false, false);
                    bidData.UpdateTree();
                }
            }
        }



        /// <summary>
        /// Sets Cancel as the dialog result before closing so that a modal caller can see that the
        /// user cancelled.
        /// </summary>
        public void bidData_CancelClick(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Restores the saved position when the form loads; SetPosition explains the first-open
        /// case.
        /// </summary>
        private void FormInsertModifyOpenings_Load(object sender, System.EventArgs e)
        {
            SetPosition();
        }

        /// <summary>
        /// Saves position and size on every close, including a cancel.
        /// </summary>
        private void FormInsertModifyOpenings_FormClosing(object sender, FormClosingEventArgs e)
        {
            SavePosition();
        }

       
        /// <summary>
        /// Joins the openings behind the selected rows. The selection is widened to every row that
        /// shares a pair GUID with a selected row, so a whole group is processed even when only
        /// part of it was selected. Only window or door rows that carry an ElementPair in
        /// AdditionalData are joined. Any exception hides the progress window.
        /// </summary>
        public void JoinOpenings_Click(object sender, System.EventArgs e)
        {
            try
            {
                // get all selected rows:
                List<DataGridViewRow> rows = DgvUtils.GetSelectedRows(bidData.dataGridView);

                if (!rows.IsNullOrEmpty())
                {
                    // get group guids for selected structural elements:
                    List<string> guids =
                        BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper.TableBuilderExtensions
                            .GetDistinctPairGuids(rows);
                    // get all row from group guids:
                    rows = bidData.CollectCuttingElementRowsByPairGuids(guids);

                    if (!rows.IsNullOrEmpty())
                    {
                        List<ElementInfoCS> infos =
                            BidDataUtils.GetGridViewRowsElementInfos(rows);

                        if (!rows.IsNullOrEmpty())
                        {
                            // create ElementPair elements:
                            List<ElementPair> pairs = infos
                                .FindAll(x => x.AdditionalData != null &&
                                              (x.Element?.Category?.Id.IntegerValue == (int) BuiltInCategory.OST_Windows ||
                                               x.Element?.Category?.Id.IntegerValue == (int) BuiltInCategory.OST_Doors))
                                .Select(x => x.AdditionalData).Cast<ElementPair>().ToList();

                            if (!pairs.IsNullOrEmpty())
                            {

                                TaskExecutor.ExecuteTaskModalOrModless(() =>
                                    {
                                        JoinOpenings_Task(pairs);
                                    },
                                    StructuralOpeningsShowManger.ModelessDomainName);
                            }
                        }
                    }
                }
            }
            catch
            {
                BraveNo.Revit.Extentions.Utilities.ProgressUtilities.Hide();
            }
        }

        /// <summary>
        /// Joins the given pairs into one joined pair inside a transaction that has no failure
        /// preprocessor. After regenerating and committing, it updates the grid and saves only if
        /// the joined pair has a real element id. Errors after the commit are swallowed so that the
        /// progress window is still hidden.
        /// </summary>
        void JoinOpenings_Task(List<ElementPair> pairs)
        {
            if (!pairs.IsNullOrEmpty())
            {
                ProgressUtilities.Show(Localization.GetString("messageProcesingFormTitle"), true);

                if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                {
                    bidData.COData.DocManager.StartTransaction(this.Text, null, null);
                }

                ElementPair joinedPair =
                    JoineryUtils.JoinWindowDoorOpenings(bidData.COData.DocManager, pairs);

                // if joined create join element pair
                // rows have changed - because new joinery connector field element also have been created!

                // return result:
                bidData.COData.DocManager.RegenerateWithRefreshActiveView();

                if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                {
                    bidData.COData.DocManager.CommitTransaction(false);
                }

                try
                {
                    // InvalidElementId means no joined element was created, so nothing is written
                    // back.
                    if (joinedPair.oElement != null && joinedPair.oElement.Id != ElementId.InvalidElementId)
                    {
                        List<ElementPair> updatedRows = new List<ElementPair>() {joinedPair};
                bidData.COData.UpdateInsertedElementPairs(updatedRows);
                        bidData.UpdateDataTableAfterInsert(updatedRows);
                        if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                        {
                            bidData.COData.DocManager.StartTransaction(this.Text, null, null);
                        }
                        StructuralElementPairCollection.SaveElementPairs(
                            bidData.COData.DocManager.CurrentProjectDocument, updatedRows);

                        if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                        {
                            bidData.COData.DocManager.CommitTransaction(false);
                        }
                    }
                }
                catch
                {
                }

                ProgressUtilities.Hide();
            }
        }

        /// <summary>
        /// Unjoins the openings behind the selected rows, widened to their whole pair-GUID groups
        /// like JoinOpenings_Click does. Only pairs with a non-empty SubElementPairs list are
        /// passed on. A row whose AdditionalData is not an ElementPair makes the cast throw, which
        /// the catch turns into hiding the progress window.
        /// </summary>
        public void UnjointOpenings_Click(object sender, System.EventArgs e)
        {
            try
            {

                // get all selected rows:
                List<DataGridViewRow> rows = DgvUtils.GetSelectedRows(bidData.dataGridView);

                if (!rows.IsNullOrEmpty())
                {
                    // get group guids for selected structural elements:
                    List<string> guids =
                        BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper.TableBuilderExtensions
                            .GetDistinctPairGuids(rows);
                    // get all row from group guids:
                    rows = bidData.CollectCuttingElementRowsByPairGuids(guids);

                    if (!rows.IsNullOrEmpty())
                    {

                        List<ElementInfoCS> infos =
                            BidDataUtils.GetGridViewRowsElementInfos(rows);

                        if (!rows.IsNullOrEmpty())
                        {
                            // create ElementPair elements:
                            List<ElementPair> pairs = infos
                                .Where(x => x.AdditionalData != null && !((ElementPair) x.AdditionalData).SubElementPairs.IsNullOrEmptyIList()).Select(x => x.AdditionalData).Cast<ElementPair>().ToList();

                            if (!pairs.IsNullOrEmpty())
                            {
                                TaskExecutor.ExecuteTaskModalOrModless(() =>
                                    {
                                        UnjoinOpenings_Task(pairs);
                                    },
                                    StructuralOpeningsShowManger.ModelessDomainName);
                            }
                        }
                    }
                }
            }
            catch
            {
                BraveNo.Revit.Extentions.Utilities.ProgressUtilities.Hide();
            }
        }

        /// <summary>
        /// Unjoins the pairs in one transaction, regenerates and commits. Only the results that
        /// pass the post-commit validity check update the inserted pairs and the grid, and those
        /// are then saved in a new transaction. Errors after the commit are swallowed so that the
        /// progress window is still hidden.
        /// </summary>
        void UnjoinOpenings_Task(List<ElementPair> pairs)
        {
            if (!pairs.IsNullOrEmpty())
            {
                ProgressUtilities.Show(Localization.GetString("messageProcesingFormTitle"), true);

                if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                {
                    bidData.COData.DocManager.StartTransaction(this.Text, null, null);
                }

                List<ElementPair> joinedPairs =
                    JoineryUtils.UnjoinStructuralOpenings(bidData.COData, pairs);

                // return result:
                bidData.COData.DocManager.RegenerateWithRefreshActiveView();

                if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                {
                    bidData.COData.DocManager.CommitTransaction(false);
                }

                try
                {
                    List<ElementPair> itemsTocolor =
                        ModelDataAnalyzerOld.CheckPairsForInvalidAfterTransactionCommit(joinedPairs, false);

                    if (!itemsTocolor.IsNullOrEmpty())
                    {
                        bidData.COData.UpdateInsertedElementPairs(itemsTocolor);

                        bidData.UpdateDataTableAfterInsert(itemsTocolor);

                        if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                        {
                            bidData.COData.DocManager.StartTransaction(this.Text, null, null);
                        }
                        StructuralElementPairCollection.SaveElementPairs(
                            bidData.COData.DocManager.CurrentProjectDocument, itemsTocolor);

                        if (FormDialogType == BraveNo.Global.FormDialogType.Modal)
                        {
                            bidData.COData.DocManager.CommitTransaction(false);
                        }
                    }
                }
                catch
                {
                }

                ProgressUtilities.Hide();
            }
        }

        /// <summary>
        /// Copies the current bounds into the static fields so that the next instance opens in the
        /// same place and at the same size.
        /// </summary>
        private void SavePosition()
        {
            locationX = Location.X;
            locationY = Location.Y;
            height = Height;
            width = Width;

            // Any exception while reading the splitter distance is ignored, and the previously
            // saved value stays.
            try
            {
                splitterDistance = bidData.splitContainerTreeAndDataGridView.SplitterDistance;
            }
            catch
            {
            }
        }

        /// <summary>
        /// When locationX is 0, the form goes to (100,100) with its designer size and the splitter
        /// is left as it is. A form saved with its left edge at X = 0 is therefore also treated as
        /// a first open.
        /// </summary>
        private void SetPosition()
        {
            if (locationX == 0)
            {
                Location = new System.Drawing.Point(100, 100);

                return;
            }

            Location = new System.Drawing.Point(locationX, locationY);

            Size = new System.Drawing.Size(width, height);

            // WinForms rejects a splitter distance outside the container's allowed range. Such an
            // error is ignored here, and the control keeps its current distance.
            try
            {
                bidData.splitContainerTreeAndDataGridView.SplitterDistance = splitterDistance;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The F1 help entry point opens the component's help through ConfigAppDomain.
        /// </summary>
        public void OpenHelp(object sender, HelpEventArgs hlpevent)
        {
            ConfigAppDomain.ShowHelp();
        }

        #endregion

        #region Methods

        /// <summary>
        /// When the form is first shown, it turns off the control's commands and calls
        /// SelectElementsInProject with false. Each of these is wrapped in its own try so that a
        /// failure in one does not skip the other. Cell coloring runs after both and has no guard.
        /// </summary>
        protected virtual void FormHtmlReader_Shown(object sender, System.EventArgs e)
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

        /// <summary>
        /// Puts a color legend into cell (0,0) of the control's main table layout panel, with the
        /// default colors plus the opening-specific values. On a first open it widens the form when
        /// the legend items need more room. Each item counts its width plus 6: three items 80 wide
        /// need 258, so a 200-wide panel makes the form 58 wider. Any exception leaves the form
        /// without the legend change.
        /// </summary>
        internal void InitializeColorLegendControl()
        {
            try
            {
                TableLayoutPanel tableLayoutPanelMainControl =
                    bidData.GetControlByName("tableLayoutPanelMainControl") as TableLayoutPanel;
                if (tableLayoutPanelMainControl != null)
                {
                    var legend = new ColorsLegendBase
                    {
                        Dock = DockStyle.Fill
                    };
                    legend.InitializeDefaultColors();
                    legend.InitializeAdditionalColors(GlobalParametersOpenings.LegendColorValues());

                    tableLayoutPanelMainControl.Controls.Add(legend, 0, 0);

                    if (locationX == 0)
                    {
                        if (legend.flowLayoutPanelColorValues.Controls.Count > 0)
                        {
                            //resize main form if needed
                            int oldControlWidth = legend.flowLayoutPanelColorValues.Width;

                            int legendControlWidthResultToBeWith = 0;
                            for (int i = 0; i < legend.flowLayoutPanelColorValues.Controls.Count; i++)
                            {
                                legendControlWidthResultToBeWith +=
                                    legend.flowLayoutPanelColorValues.Controls[i].Width + 6;
                            }

                            if (legendControlWidthResultToBeWith > oldControlWidth)
                            {
                                // remove old width
                                this.Width = this.Width - oldControlWidth + legendControlWidthResultToBeWith;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Releases the designer component container before the base Form cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing &&
                (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup for the form. StartPosition Manual makes the Location and the SetPosition
        /// values take effect. The Text set here is also the transaction name passed to
        /// StartTransaction, and the Load, FormClosing and Shown handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormStructuralOpenings));
            this.bidData = new BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.UC.UcBidDataCO();
            this.SuspendLayout();
            // 
            // bidData
            // 
            this.bidData.AllowMultiCategory = true;
            this.bidData.COData = null;
            this.bidData.CONFIG = null;
            this.bidData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bidData.DocumentHolder = null;
            this.bidData.GroupFields = null;
            this.bidData.ITreeViewController = null;
            this.bidData.Location = new System.Drawing.Point(6, 6);
            this.bidData.Margin = new System.Windows.Forms.Padding(15);
            this.bidData.Name = "bidData";
            this.bidData.Size = new System.Drawing.Size(919, 340);
            this.bidData.TabIndex = 0;
            this.bidData.TreeRows = null;
            this.bidData.TreeViewRootName = null;
            // 
            // FormStructuralOpenings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(931, 352);
            this.Controls.Add(this.bidData);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(100, 100);
            this.MinimumSize = new System.Drawing.Size(603, 184);
            this.Name = "FormStructuralOpenings";
            this.Padding = new System.Windows.Forms.Padding(6);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Insert/Modify Openings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormInsertModifyOpenings_FormClosing);
            this.Load += new System.EventHandler(this.FormInsertModifyOpenings_Load);
            this.Shown += new System.EventHandler(this.FormHtmlReader_Shown);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
