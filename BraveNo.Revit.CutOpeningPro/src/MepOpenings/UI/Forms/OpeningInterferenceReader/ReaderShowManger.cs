/*
 * Builds a reader window for parsed opening pairs and shows it either as a blocking dialog or as a
 * modeless window driven by Revit's Idling event. Callers construct the manager, call InitFormData
 * to fill the embedded data control, then call ShowReadHtmlForm. InitFormData sets the table rows,
 * column sets, tree controller and commands. In modeless mode the window appears on the first idle
 * pass after the call. Each idle pass then runs at most one action from a static queue shared by
 * all instances, so other code can hand work to this loop through EnqueueTask. Once the window is
 * disposed, the next idle pass runs one last action and unhooks the handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BraveNo.Common.UI;
using BraveNo.Global;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
using BraveNo.Revit.CutOpeningPro.Forms.MenuControllers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Persistance;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Ac.Mui;
using BraveNo.Revit.Extentions.BIDGUI.Interfaces;
using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using BraveNo.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.OpeningInterferenceReader
{
    public class ReaderShowManger
    {
        /// <summary>
        /// Null until InitFormData runs, and set back to null by the Idling handler once a modeless
        /// window has been disposed.
        /// </summary>
        public FormHtmlReader formHtmlReader;
        private UIApplication revitApp;
        protected bool CanShowForm;
        /// <summary>
        /// Supplies the project document for converting pairs, the UI document whose selection is
        /// cleared, and the UIApplication whose Idling event drives the modeless window.
        /// </summary>
        protected CutDocumentManager _docHolder;
        public BidDataCommandsController PredefinedCommandsController;
        private ConfigurationVM _config;
        private string _initialHtmlPath;
        public FormDialogType FormDialogType = FormDialogType.Modeless;
        /// <summary>
        /// Static, so every reader window passes the same key to its data control and to its
        /// dynamic section box.
        /// </summary>
        public static string ModelessDomainName = "BF58CF81-189D-4162-ACD0-05170CD61D38";

        /// <summary>
        /// Read once, when InitFormData copies it into the table holder; assigning a different set
        /// afterwards is not passed on.
        /// </summary>
        public HashSet<int> PredefinedCategories { get; set; }

        /// <summary>
        /// Shared by all instances and guarded by locking on the queue itself.
        /// </summary>
        private static Queue<Action> _tasks = new Queue<Action>();

        public ReaderShowManger(UIApplication uiApp, ConfigurationVM config, string initialHtmlPath)
        {
            _docHolder = new CutDocumentManager(uiApp, false);
            _config = config;
            _initialHtmlPath = initialHtmlPath;
            // With no config the window falls back to Modal, even though the field initializer
            // says Modeless.
            FormDialogType = config != null && config.MainSettings.UseModelessDialogs
                ? FormDialogType.Modeless
                : FormDialogType.Modal;
            // Always set here, but the field is public, so it can be replaced or nulled before
            // InitFormData hands it to the commands manager.
            PredefinedCommandsController = new BidDataMenuCommands_Reader();
        }

        /// <summary>
        /// Always returns true; any failure comes out as an exception from IntializeReaderForm.
        /// </summary>
        public bool InitFormData(ModelDataAnalyzer modelData, string libraryLocation)
        {
            IntializeReaderForm(libraryLocation, modelData);
            return true;
        }

        /// <summary>
        /// Fills bidData in order: tree menu and controller, general settings and columns, rows
        /// from the pairs, pair-specific columns, commands. The table and tree are built last,
        /// after all of these are in place.
        /// </summary>
        private void IntializeReaderForm(string libraryLocation, ModelDataAnalyzer modelData)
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

            formHtmlReader.bidData.BidDataHolder.CollectedParametersFiltering =
                TableBuilderExtensions.FilterOutParameterForReadForm;

            //Initialize elements on the Main pairs List

            if (!modelData.InsertedPairs.IsNullOrEmpty())
            {
                // Only InsertedPairs go through CollectElementsForElementPairs; ReadPairs below
                // are converted as they are.
                modelData.CollectElementsForElementPairs(modelData.InsertedPairs);
                // Assignment replaces whatever AllElements held, whereas ReadPairs are appended to
                // it with AddRange.
                formHtmlReader.bidData.BidDataHolder.AllElements =
                    ElementPairUtils.ConvertElementPairsToElementInfoCSList(modelData.InsertedPairs, _docHolder.CurrentProjectDocument);
            }

            if (!modelData.ReadPairs.IsNullOrEmpty())
            {
                formHtmlReader.bidData.BidDataHolder.AllElements.AddRange(
                    ElementPairUtils.ConvertElementPairsToElementInfoCSList(modelData.ReadPairs, _docHolder.CurrentProjectDocument));

                // Overrides the general column set from AssignMainDataForBidDataControl only when
                // every read pair has the same size type. For example, with two ByOffset pairs and
                // one DefinedSize pair neither All holds, and the general columns stay.
                if (modelData.ReadPairs.All(x => x.OpeningDimensionsType == Enums.OpeningSizeType.ByOffset))
                {
                    formHtmlReader.bidData.BidDataHolder.AdditionalVisibleColumns =
                        GlobalParametersOpenings.AdditionalHtmlOpeningColumnsByOffset();
                }
                else if (modelData.ReadPairs.All(x => x.OpeningDimensionsType == Enums.OpeningSizeType.DefinedSize))
                {
                    formHtmlReader.bidData.BidDataHolder.AdditionalVisibleColumns =
                        GlobalParametersOpenings.AdditionalHtmlOpeningColumnsDefinedSize();
                }
            }

            if (PredefinedCommandsController != null)
            {
                // Hands the controller the same bidData before InitializeCommandsManager receives
                // it, so commands act on this window's data.
                PredefinedCommandsController.BidData = formHtmlReader.bidData;
            }

            formHtmlReader.bidData.InitializeCommandsManager(PredefinedCommandsController);

            SelectionUtils.ClearSelection(_docHolder.ActiveUiDocument);


            formHtmlReader.bidData.InitializeContentControllers(false, false, true, "", "", "");

            // Runs after AllElements, hidden, visible and read-only columns and the filtering
            // delegate have all been set, so the first table reflects them.
            formHtmlReader.bidData.BidDataHolder.BuildTable(false, false);
            formHtmlReader.bidData.UpdateTree();
            formHtmlReader.bidData.InitializeDynamicSectionBox(ModelessDomainName, false);
            formHtmlReader.bidData.CreateShowOpeningHostCheckBox();
        }

        private void AssignInitialTreeViewControllerBySettings()
        {
            // A reversed last setting groups openings by host element; otherwise they are grouped
            // by cutting element.
            var lastSettings = ReadElementsLastTreeViewController.GetLastSettings();
            if (lastSettings.Reversed)
            {
                formHtmlReader.bidData.ITreeViewController =
                    new TreeViewControllerOpeningsByHostElement(formHtmlReader.bidData);
            }
            else
            {
                formHtmlReader.bidData.ITreeViewController =
                    new TreeViewControllerOpeningsByCuttingElement(formHtmlReader.bidData);
            }
        }

        protected void AssignMainDataForBidDataControl(string libraryLocation)
        {
            formHtmlReader.bidData.LibraryLocation = libraryLocation;
            formHtmlReader.bidData.AllowMultiCategory = true;
            formHtmlReader.bidData.DocumentHolder = _docHolder;
            // The pair GUID and "COPseudoUID" columns stay in the table data but are hidden from
            // view.
            formHtmlReader.bidData.BidDataHolder.HiddenColumns = new List<string>
                { GlobalParametersOpenings.ColumnName_PairGuid, "COPseudoUID" };
            formHtmlReader.bidData.BidDataHolder.AdditionalVisibleColumns = GlobalParametersOpenings.AdditionalHtmlOpeningColumns();
             formHtmlReader.bidData.BidDataHolder.ReadOnlyColumnsColumns = GlobalParametersOpenings.ReadOnlyModelOpeningColumns();
            formHtmlReader.bidData.BidDataHolder.DocumentHolder = formHtmlReader.bidData.DocumentHolder;
            formHtmlReader.bidData.BidDataHolder.PredefinedCategories = PredefinedCategories;
           
            formHtmlReader.bidData.BidDataHolder.FormDefaultGrouping =
                GlobalParametersOpenings.DefaultInitialGrouping();
            formHtmlReader.bidData.BidDataHolder.FormDefaultParameters =
                GlobalParametersOpenings.DefaultInitialOpeningsParameters();
        }

        /// <summary>
        /// Must follow InitFormData; if formHtmlReader is still null, the exception is caught and
        /// Cancelled is returned.
        /// </summary>
        public Result ShowReadHtmlForm()
        {
            var result = Result.Cancelled;
            try
            {
                formHtmlReader.FormDialogType = FormDialogType;
                formHtmlReader.bidData.OKClick += formHtmlReader.buttonSaveXML_Click;
                formHtmlReader.bidData.ButtonOK.Text = Localization.GetString("buttonSaveActiveView");

                if (FormDialogType == FormDialogType.Modal)
                {
                    // Succeeded only when the dialog closes with OK; any other result leaves
                    // Cancelled.
                    if (formHtmlReader.ShowDialog() == DialogResult.OK)
                    {
                        result = Result.Succeeded;
                    }
                }
                else if (FormDialogType == FormDialogType.Modeless)
                {
                    // If a "FormReader" form is already open it is brought to the front, and
                    // nothing else happens.
                    if (!FormUtilities.CheckIfFormIsAlreadyOpenAndBringToFron("FormReader"))
                    {
                        formHtmlReader.bidData.ButtonCancel.Text = Localization.GetString("buttonClose");
                        // The form is not shown here but on the next Idling pass, and the modeless
                        // path returns Cancelled.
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
        /// Drives the modeless window from Revit's idle loop: it shows the window, runs queued
        /// actions one per pass, and detaches itself after the window is disposed.
        /// </summary>
        protected void revitApp_Idling(object sender, IdlingEventArgs e)
        {
            if (formHtmlReader.IsDisposed)
            {
                var uiApp = (UIApplication)sender;
                // Runs one last queued action before the handler is removed; anything still queued
                // waits for another instance's handler.
                ProceedTasks();

                formHtmlReader = null;
                uiApp.Idling -= revitApp_Idling;
            }
            else
            {
                if (formHtmlReader != null)
                {
                    // CanShowForm stays true, so a window that is hidden but not disposed is shown
                    // again on the next idle pass.
                    if (!formHtmlReader.Visible && CanShowForm)
                    {
                        formHtmlReader.Show(new FormWrapper());
                    }

                    ProceedTasks();
                }
            }
        }

        /// <summary>
        /// Can be called from any thread. The action runs later, on an Idling pass of some manager
        /// whose handler is attached.
        /// </summary>
        public static void EnqueueTask(Action task)
        {
            lock (_tasks)
            {
                _tasks.Enqueue(task);
            }
        }

        public static Queue<Action> Tasks
        {
            get => _tasks;
            // Assigning a new queue leaves any actions still in the old one unrun by ProceedTasks.
            set => _tasks = value;
        }

        /// <summary>
        /// Dequeues and runs at most one action per call, so three queued actions take three idle
        /// passes. The action runs while the lock is held, and Monitor lets it enqueue more on the
        /// same thread. A throwing action has already been dequeued, so it is dropped and the
        /// exception is swallowed.
        /// </summary>
        private void ProceedTasks()
        {
            try
            {
                lock (_tasks)
                {
                    if (_tasks.Count > 0)
                    {
                        var task = _tasks.Dequeue();
                        task.Invoke();
                    }
                }
            }
            catch
            {
            }
        }
    }
}
