/*
 * Builds and shows a Revit form listing element pairs read from an HTML interference report,
 * together with pairs already inserted in the open document. The constructor picks a modal or
 * modeless dialog from the configuration. InitFormData has the analyzer read and filter the HTML,
 * shows logged exclusions and configures the form. ShowReadHtmlForm then either calls ShowDialog
 * or subscribes to Revit's Idling event, which shows the form. A static action queue lets other
 * code run work on Revit's idle callback, one queued action per idle tick, while a manager's
 * handler is subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using Ac.Mui;

using BraveNo.ElementUtils;
using BraveNo.Global;
using BraveNo.Utilities;

using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
using BraveNo.Revit.CutOpeningPro.Forms.MenuControllers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Revit.CutOpeningPro.Persistance;
using BraveNo.Revit.CutOpeningPro.Services.Logging;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;

using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.Extentions.Common;
using BraveNo.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;
using BraveNo.Revit.Extentions.Utilities;
using AppDomainUtils = BraveNo.Utilities.AppDomainUtils;

namespace BraveNo.Revit.CutOpeningPro.Forms.OpeningInterferenceReader
{
    public class ReaderShowManger
    {
        /// <summary>
        /// Created by IntializeReaderForm and set to null by the Idling handler after the form is
        /// disposed, so one of the InitFormData overloads must build it before ShowReadHtmlForm is
        /// called.
        /// </summary>
        public FormHtmlReader formHtmlReader;

        private UIApplication revitApp;

        /// <summary>
        /// Overwritten by the constructor, so this default only matters before construction
        /// completes.
        /// </summary>
        public FormDialogType FormDialogType = FormDialogType.Modeless;

        /// <summary>
        /// Set to true only on the modeless path of ShowReadHtmlForm; the Idling handler shows the
        /// form only while it is true.
        /// </summary>
        protected bool CanShowForm;

        protected CutDocumentManager _docHolder;


        /// <summary>
        /// The constructor sets it to a reader menu controller, and IntializeReaderForm binds it to
        /// the form's bidData before handing it to InitializeCommandsManager.
        /// </summary>
        public BidDataCommandsController PredefinedCommandsController;

        private ConfigurationVM _config;
        private string _initialHtmlPath;
        /// <summary>
        /// The same value is handed to the analyzer, the bidData control and the dynamic section
        /// box.
        /// </summary>
        public static string ModelessDomainName = "BF58CF81-189D-4162-ACD0-05170CD61D38";

        public static Queue<Action> Tasks
        {
            get { return _tasks; }
            set { _tasks = value; }
        }

        /// <summary>
        /// Static, so every manager instance shares one queue. EnqueueTask and ProceedTasks both
        /// lock on this queue object.
        /// </summary>
        private static Queue<Action> _tasks = new Queue<Action>();

        /// <summary>
        /// Only adds the action. It runs later, on an Idling tick handled by ProceedTasks, one
        /// action per tick.
        /// </summary>
        public static void EnqueueTask(Action task)
        {
            lock (_tasks)
            {
                _tasks.Enqueue(task);
            }
        }

        /// <summary>
        /// Copied into the table holder by AssignMainDataForBidDataControl, so it must be set
        /// before InitFormData is called to take effect.
        /// </summary>
        public HashSet<int> PredefinedCategories { get; set; }

        public ReaderShowManger(UIApplication uiApp, ConfigurationVM config, string initialHtmlPath)
        {
            _docHolder = new CutDocumentManager(uiApp, false);

            _config = config;
            _initialHtmlPath = initialHtmlPath;


            // A null config yields Modal, as does a config whose main settings turn modeless
            // dialogs off.
            FormDialogType = config != null && config.MainSettings.UseModelessDialogs
                ? FormDialogType.Modeless
                : FormDialogType.Modal;

            PredefinedCommandsController = new BidDataMenuCommands_Reader();
        }

        /// <summary>
        /// Returns true only when the form was built. Reading the HTML comes first; existing
        /// document pairs are then extracted and read pairs already inserted are filtered out,
        /// before analysis.
        /// </summary>
        public bool InitFormData(string libraryLocation)
        {
            var modelDataOld = new ModelDataAnalyzerOld(_docHolder);
            modelDataOld.ModelessDomainName = ModelessDomainName;
            if (modelDataOld.ReadHtmlAndExtractElementPairs(this._initialHtmlPath))
            {
                modelDataOld.ExtractExistingPairsFromDocument();
                modelDataOld.FilterReadPairsByAlreadyInsertedForHtmRead();

                // A failed analysis with logged entries shows the log but aborts only when both
                // pair lists are empty. A failed analysis with no log entries continues as if it
                // had succeeded.
                if (!modelDataOld.AnalyzeHtmlData() &&
                    Logger.HasEntries() == true)
                {
                    CutOpeningLogUtility.ShowLogger(null, Localization.GetString("messageExcludedElemenetsFoundReport"),
                        AppDomainUtils.ConfigAppDomain.GetComponentName());
                    if (modelDataOld.ReadPairs.IsNullOrEmpty() && modelDataOld.InsertedPairs.IsNullOrEmpty())
                    {
                        // если оба списка пар пусты
                        return false;
                    }
                }

                //insert cuttoptions to app data
                if (this._config != null)
                {
                    // Read pairs are passed to the configuration only when there are any and a
                    // config was given.
                    if (!modelDataOld.ReadPairs.IsNullOrEmpty())
                    {
                        _config.ProceedCutElements(modelDataOld.ReadPairs);
                    }
                }

                // Shows the log for any entries present at this point, after analysis and the
                // configuration step.
                if (Logger.HasEntries() == true)
                {
                    CutOpeningLogUtility.ShowLogger(null, Localization.GetString("messageExcludedElemenetsFoundReport"),
                        AppDomainUtils.ConfigAppDomain.GetComponentName());
                }
                IntializeReaderForm(libraryLocation, modelDataOld);
                return true;
            }
            else if (modelDataOld != null)
            {
                // Reached when the HTML read fails. The message is shown only if no read pairs
                // were collected; either way the method returns false.
                if (modelDataOld.ReadPairs.IsNullOrEmptyIList())
                {
                    MessageBoxUtilities.ShowMessage1(Localization.GetString("messageAllHtmlElementsMissing"));
                }
            }
            return false;
        }

        /// <summary>
        /// Skips HTML reading entirely and builds the form from an analyzer prepared elsewhere.
        /// </summary>
        public bool InitFormData(ModelDataAnalyzerOld modelData, string libraryLocation)
        {
            IntializeReaderForm(libraryLocation, modelData);
            return true;
        }

        /// <summary>
        /// The order of steps matters: the tree controller, column settings and element lists are
        /// all set before the commands manager is initialized and the table and tree are built at
        /// the end.
        /// </summary>
        private void IntializeReaderForm(string libraryLocation, ModelDataAnalyzerOld modelData)
        {
            
            formHtmlReader = new FormHtmlReader();

            formHtmlReader.bidData.ModelessDomainName = ModelessDomainName;
            formHtmlReader.bidData.COData = modelData;
            formHtmlReader.bidData.TreeViewMenu = new TreeViewContexMenu(formHtmlReader.bidData);
            formHtmlReader.bidData.TreeViewMenu.AddReverseTreeMenuItemForTreeView();
            formHtmlReader.bidData.TreeViewMenu.AssignHandlersForReaderTreeView();
           
            AssignInitialTreeViewControllerBySettings();

            formHtmlReader.Name = GlobalParametersOpenings.FormName_ReadElementsModless;
            formHtmlReader.bidData.ButtonSelectCategories.Visible = false;
            formHtmlReader.Text = Localization.GetString("ReadElementsForm");
            formHtmlReader.bidData.ButtonOK.Text = Localization.GetString("buttonSaveActiveView");
            
            AssignMainDataForBidDataControl(libraryLocation);

            formHtmlReader.InitializeHtmlFileBrowseAndColorLegendControls(_initialHtmlPath);
            formHtmlReader.bidData.BidDataHolder.AddAdditionalDataForTable = TableBuilderExtensions.AddReadHtmlMainOpeningsData;
            formHtmlReader.bidData.BidDataHolder.CollectedParametersFiltering = TableBuilderExtensions.FilterOutParameterForReadForm;

            if (!modelData.InsertedPairs.IsNullOrEmpty())
            {
                // Elements for the inserted pairs are collected before the pairs are converted
                // into table rows.
                modelData.CollectElementsForElementPairs(modelData.InsertedPairs);

                formHtmlReader.bidData.BidDataHolder.AllElements =
                    ElementPairUtils.ConvertElementPairsToElementInfoCSList(modelData.InsertedPairs,_docHolder.CurrentProjectDocument);
            }
            if (!modelData.ReadPairs.IsNullOrEmpty())
            {
                // Read pairs are appended to the rows for inserted pairs, so both appear in one
                // table.
                formHtmlReader.bidData.BidDataHolder.AllElements.AddRange(ElementPairUtils.ConvertElementPairsToElementInfoCSList(modelData.ReadPairs,_docHolder.CurrentProjectDocument));

                // Replaces the general HTML columns only when every read pair shares one size
                // type. For example, three ByOffset pairs and one DefinedSize pair match neither
                // branch, so the general columns set in AssignMainDataForBidDataControl stay.
                if (modelData.ReadPairs.All(x => x.OpeningDimensionsType == OpeningSizeType.ByOffset))
                {
                    formHtmlReader.bidData.BidDataHolder.AdditionalVisibleColumns = GlobalParametersOpenings.AdditionalHtmlOpeningColumnsByOffset();
                }
                else if (modelData.ReadPairs.All(x => x.OpeningDimensionsType == OpeningSizeType.DefinedSize))
                {
                    formHtmlReader.bidData.BidDataHolder.AdditionalVisibleColumns = GlobalParametersOpenings.AdditionalHtmlOpeningColumnsDefinedSize();
                }
            }
            //--------------
            //FINISH FORM INITIALIZE
            //--------------

            if (PredefinedCommandsController != null)
            {
                // The controller must point at this form's bidData before it is passed to
                // InitializeCommandsManager.
                PredefinedCommandsController.BidData = this.formHtmlReader.bidData;
            }
            formHtmlReader.bidData.InitializeCommandsManager(PredefinedCommandsController);

           // Selection is cleared before the content controllers start; the table is then built
           // before the tree is updated from it.
           _docHolder.ActiveUiDocument.ClearSelection();
            formHtmlReader.bidData.InitializeContentControllers(false, false, true);
            formHtmlReader.bidData.BidDataHolder.BuildTable(useBallonDefinitionFromWorksheet:false);
            formHtmlReader.bidData.UpdateTree();
            formHtmlReader.bidData.InitializeDynamicSectionBox(ModelessDomainName);

            formHtmlReader.bidData.CreateShowOpeningHostCheckBox();
        }

        /// <summary>
        /// Uses the last saved reader tree setting: reversed groups openings under host elements,
        /// otherwise under cutting elements.
        /// </summary>
        private void AssignInitialTreeViewControllerBySettings()
        {
            if (ReadElementsLastTreeViewController.GetLastSettings().Reversed)
            {
                formHtmlReader.bidData.ITreeViewController = new TreeViewControllerOpeningsByHostElement(formHtmlReader.bidData);
            }
            else
            {
                formHtmlReader.bidData.ITreeViewController = new TreeViewControllerOpeningsByCuttingElement(formHtmlReader.bidData);
            }
        }

        protected void AssignMainDataForBidDataControl(string libraryLocation)
        {
            formHtmlReader.bidData.LibraryLocation = libraryLocation;
            formHtmlReader.bidData.AllowMultiCategory = true;
            formHtmlReader.bidData.DocumentHolder = _docHolder;
            // The pair GUID column and "COPseudoUID" stay in the table data but are hidden from
            // the user.
            formHtmlReader.bidData.BidDataHolder.HiddenColumns = new List<string> { GlobalParametersOpenings.ColumnName_PairGuid, "COPseudoUID" };
            formHtmlReader.bidData.BidDataHolder.AdditionalVisibleColumns = GlobalParametersOpenings.AdditionalHtmlOpeningColumns();
            formHtmlReader.bidData.BidDataHolder.ReadOnlyColumnsColumns = GlobalParametersOpenings.ReadOnlyModelOpeningColumns();
            // Copies the value assigned a few lines above, so bidData.DocumentHolder must be set
            // first.
            formHtmlReader.bidData.BidDataHolder.DocumentHolder = formHtmlReader.bidData.DocumentHolder;

            formHtmlReader.bidData.BidDataHolder.PredefinedCategories = PredefinedCategories;

            formHtmlReader.bidData.BidDataHolder.FormDefaultGrouping = GlobalParametersOpenings.DefaultInitialGrouping();
            formHtmlReader.bidData.BidDataHolder.FormDefaultParameters =  GlobalParametersOpenings.DefaultInitialOpeningsParameters();
            } 
        

        /// <summary>
        /// The modal path returns Succeeded only when the dialog closes with OK. On the modeless
        /// path the result stays Failed, and an exception on either path also leaves it Failed.
        /// </summary>
        public Result ShowReadHtmlForm()
        {
            Result result = Result.Failed;
            try
            {
                formHtmlReader.FormDialogType = FormDialogType;
                formHtmlReader.bidData.OKClick += formHtmlReader.buttonSaveXML_Click;
                formHtmlReader.bidData.ButtonOK.Text = Localization.GetString("buttonSaveActiveView");

                if (FormDialogType == FormDialogType.Modal)
                {
                    if (formHtmlReader.ShowDialog() == DialogResult.OK)
                    {
                        result = Result.Succeeded;
                    }
                }
                else
                {
                    // If a form named "FormReader" is already open, it is brought to the front and
                    // nothing is subscribed, so no second form is shown.
                    if (FormDialogType == FormDialogType.Modeless && !FormUtilities.CheckIfFormIsAlreadyOpenAndBringToFron("FormReader"))
                    {
                        formHtmlReader.bidData.ButtonCancel.Text = Localization.GetString("buttonClose");
                          // The form is not shown here. The Idling handler shows it on the next
                          // idle tick with a FormWrapper owner.
                          _docHolder.UiApp.Idling += revitApp_Idling;
                        CanShowForm = true;
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// While the form is alive, any tick finding it not visible shows it again if CanShowForm
        /// is true, then runs one queued action. Once the form is disposed, one more action runs,
        /// the form reference is dropped and the handler unsubscribes, so any actions still queued
        /// wait for another subscribed manager.
        /// </summary>
        protected void revitApp_Idling(object sender, IdlingEventArgs e)
        {
            if (formHtmlReader.IsDisposed)
            {
                // The sender is the UIApplication that raised Idling, so the handler is removed
                // from the same object it was added to.
                var revitApp = (UIApplication)sender;
                
                ProceedTasks();
                formHtmlReader = null;
                revitApp.Idling -= revitApp_Idling;
            }
            else
            {
                if (formHtmlReader != null)
                {
                    if (!formHtmlReader.Visible && CanShowForm)
                    {
                        formHtmlReader.Show(new FormWrapper());
                    }
                    ProceedTasks();
                }
            }
        }

        /// <summary>
        /// Runs at most one action per call, while still holding the lock. Because the action is
        /// dequeued before it runs, a throwing action is dropped, and its exception is swallowed so
        /// the idle loop keeps going.
        /// </summary>
        private void ProceedTasks()
        {
            try
            {
                lock (_tasks)
                {
                    if (_tasks.Count > 0)
                    {
                        _tasks.Dequeue().Invoke();
                    }
                }
            }
            catch { }
        }

        private void RegisterUpdaterForManageBidDataModlessForm()
        {
        }

        protected void formBidData_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
    }
}
