/*
 * Prepares and shows the structural openings form, either as a modal dialog or as a modeless
 * window driven by Revit's Idling event. InitFormData must run first. It builds the form, its
 * commands controller and a data analyzer, then extracts structural element pairs. Only when pairs
 * exist does it fill the grid and tree and carry selected Revit windows and doors over as
 * preselected rows. ShowInsertModifyStructuralOpeningsForm then opens the form; in modeless mode
 * the Idling handler shows it and runs actions that other code posts with EnqueueTask, one per
 * Idling call.
 */
namespace BraveNo.Revit.CutOpeningPro.Forms.StructuralOpenings
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Events;
    using BraveNo.ElementExtentions;
    using BraveNo.ElementUtils;
    using BraveNo.Global;
    using BraveNo.Geometry;
    using BraveNo.GeometryAnalyzer;
    using BraveNo.MepUtils;
    using BraveNo.Revit.CutOpeningPro.Forms;
    using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
    using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
    using BraveNo.Revit.CutOpeningPro.Models;
    using BraveNo.Revit.CutOpeningPro.Models.Pair;
    using BraveNo.Revit.CutOpeningPro.Persistance;
    using BraveNo.Revit.CutOpeningPro.Services;
    using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
    using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
    using BraveNo.Revit.Extentions;
    using BraveNo.Revit.Extentions.Utilities;
    using BraveNo.Utilities;
    using Ac.Mui;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using WINFORMS = System.Windows.Forms;

    public class StructuralOpeningsShowManger
    {
        public FormStructuralOpenings formInserModify;
        /// <summary>
        /// Shared identifier string handed to the grid control, the data analyzer and the dynamic
        /// section box, so all three use the same value.
        /// </summary>
        public static string ModelessDomainName = "DD6A1804-35D0-461C-9C08-367B1757CD69";
        private UIApplication revitApp;
        /// <summary>
        /// Set only when the modeless path subscribes to Idling; the Idling handler shows the form
        /// only while this is true.
        /// </summary>
        protected bool CanShowForm;
        protected CutDocumentManager _docHolder;

        public Extentions.BIDGUI.CommandsController.BidDataCommandsController PredefinedCommandsController;
        private ConfigurationVM _config;
        /// <summary>
        /// Static, so queued actions outlive any one instance. EnqueueTask and ProceedTasks lock
        /// the queue object, and replacing it through the setter gives those locks a new object.
        /// </summary>
        private static Queue<Action> _tasks = new Queue<Action>();
        public static Queue<Action> Tasks
        {
            get
            {
                return _tasks;
            }

            set
            {
                _tasks = value;
            }
        }

        /// <summary>
        /// Queued actions run only from ProceedTasks, which is reached from the Idling handler.
        /// </summary>
        public static void EnqueueTask(Action task)
        {
            lock (_tasks)
            {
                _tasks.Enqueue(task);
            }
        }

        public HashSet<int> PredefinedCategories { get; set; }

        public FormDialogType FormDialogType = FormDialogType.Modeless;

        /// <summary>
        /// Modeless is chosen only when config is non-null and UseModelessDialogs is on; a null
        /// config gives a modal dialog.
        /// </summary>
        public StructuralOpeningsShowManger(UIApplication uiApp, ConfigurationVM config)
        {
            this._docHolder = new CutDocumentManager(uiApp,true);
            this._config = config;
            FormDialogType = (config != null && config.MainSettings.UseModelessDialogs) ? FormDialogType.Modeless : FormDialogType.Modal;
        }
        /// <summary>
        /// Init Form Date SettingS
        /// </summary>
        /// <returns></returns>
        public bool InitFormData(string libraryLocation)
        {
            // Returns true when structural pairs were found and the form is ready, and false after
            // telling the user none exist. In this method the progress window is hidden only on
            // the false path.
            BraveNo.Revit.Extentions.Utilities.ProgressUtilities.Show(Ac.Mui.Localization.GetString("messageInitialisingFormTitle"), true);
            BraveNo.Revit.Extentions.Utilities.ProgressUtilities.SetStatus(Ac.Mui.Localization.GetString("messageProcesingFormTitle"));

            this.formInserModify = new FormStructuralOpenings();
           
            // The commands controller must exist before InitializeCommandsManager receives it
            // further down.
            this.PredefinedCommandsController = new Forms.MenuControllers.BidDataMenuCommands_StructuralOpenings(this.formInserModify);
          

            this.formInserModify.bidData.ModelessDomainName = ModelessDomainName;

            this.formInserModify.bidData.CONFIG = this._config;


            this.formInserModify.bidData.COData = new ModelDataAnalyzerOld(this._docHolder);
              // Insertion settings are loaded from their repository and set before
              // ExtractStructuralPairs runs.
              formInserModify.bidData.COData.StructuralOpeningsInsertionConfig =     Persistance.StructuralOpeningsConfig.StructuralOpeningsSettings.ConstructRepository().Load();
              formInserModify.bidData.COData.ModelessDomainName = ModelessDomainName;
          
            // On failure the else branch hides progress, shows a not-found message and returns
            // false.
            if (formInserModify.bidData.COData.ExtractStructuralPairs())
            {
                //if its not when inserting new config then propagate values to table to equalize data - update openings 
            
                if (!formInserModify.bidData.COData.InsertedPairs.IsNullOrEmpty())
                {
                // Runs only when inserted pairs exist, and before the table is built from those
                // same pairs below.
                formInserModify.bidData.COData.DefineStructuralOpeningsElementChanges(formInserModify.bidData.COData.InsertedPairs);
                }

                formInserModify.bidData.TreeViewMenu = new TreeViewContexMenu(formInserModify.bidData);
                formInserModify.bidData.TreeViewMenu.AddReverseTreeMenuItemForTreeView();
                formInserModify.bidData.TreeViewMenu.AssignHandlersForStructuralOpeningsTreeView();
                AssignInitialTreeViewControllerBySettings();   

                this.formInserModify.Name = GlobalParametersOpenings.FormName_InsertModifyStructuralOpenings;
                this.formInserModify.bidData.ButtonSelectCategories.Visible = false;// if its not then shows red crosses -> all elements are shows because of category specification
                this.formInserModify.Text = Ac.Mui.Localization.GetString("commandInsertUpdateStructuralOpenings");

                AssignMainDataForBidDataControl(libraryLocation);
                this.formInserModify.bidData.BidDataHolder.AddAdditionalDataForTable = TableBuilderExtensions.AddStructuralOpeningsData;

                this.formInserModify.bidData.InitializeCommandsManager(this.PredefinedCommandsController);

                this.formInserModify.bidData.InitializeContentControllers(false, false, false,
                    GlobalParametersOpenings.File_sp_StructuralOpenings,
                    GlobalParametersOpenings.File_grouping_StructuralOpenings ,""); // init columns visibility based on Settings


                if (!formInserModify.bidData.COData.InsertedPairs.IsNullOrEmpty())
                {
                    // Rows are built from the inserted pairs against the current project document.
                    // Only rows whose AdditionalData is an ElementPair can match the selection
                    // below.
                    formInserModify.bidData.BidDataHolder.AllElements = formInserModify.bidData.COData.InsertedPairs.ConvertElementPairsToElementInfoCSList(this._docHolder.CurrentProjectDocument);
                    // Reads the current Revit selection, limited to the window and door categories
                    // by their integer ids.
                    List<Element> selectedOpenings = _docHolder.ActiveUiDocument.GetElementsFromSelection(new List<int>() { BuiltInCategory.OST_Windows.IntValue(), BuiltInCategory.OST_Doors.IntValue() });

                    if (!selectedOpenings.IsNullOrEmpty())
                    {
                        // A row is preselected when its pair GUID equals a selected element's
                        // UniqueId, compared after lowering both. So an upper-case pair GUID still
                        // matches the same id in lower case.
                        var selOpeningsCS = from x in formInserModify.bidData.BidDataHolder.AllElements
                                            where x.AdditionalData != null && x.AdditionalData is ElementPair &&
                                              selectedOpenings.Any(selected => { return (x.AdditionalData as ElementPair).GUID.ToLower() == selected.UniqueId.ToLower(); })
                                            select x;
                        // Rows are preselected and the Revit selection cleared only when at least
                        // one row matched; otherwise the Revit selection is left as it was.
                        if (selOpeningsCS != null && selOpeningsCS.Count() > 0)
                        {
                            formInserModify.bidData.BidDataHolder.SelectedElements = selOpeningsCS.ToList();
                            _docHolder.ActiveUiDocument.ClearSelection();
                        }
                    }

                    // With no inserted pairs, AllElements is not assigned and the table and tree
                    // are not rebuilt.
                    formInserModify.bidData.BidDataHolder.BuildTable(false, false);
                    formInserModify.bidData.UpdateTree();
                }

                formInserModify.InitializeColorLegendControl();
                formInserModify.bidData.InitializeDynamicSectionBox(ModelessDomainName, false);
                formInserModify.bidData.CreateShowOpeningHostCheckBox();
                return true;
            }
            else
            {
                ProgressUtilities.Hide();
                MessageBoxUtilities.ShowMessage("messageStructuralOpeningsNotFound", WINFORMS.MessageBoxIcon.Information);
                ProgressUtilities.Hide();
                return false;
            }
        }


        private void AssignInitialTreeViewControllerBySettings()
        {
            // Uses the last saved tree view setting: Reversed groups openings by host element,
            // otherwise by cutting element.
            if (InsertStructuralLastTreeViewController.GetLastSettings().Reversed)
            {
                formInserModify.bidData.ITreeViewController = new TreeViewControllerOpeningsByHostElement(formInserModify.bidData);
            }
            else
            {
                formInserModify.bidData.ITreeViewController = new TreeViewControllerOpeningsByCuttingElement(formInserModify.bidData);
            }
        }




        protected void formBidData_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        protected void AssignMainDataForBidDataControl(string libraryLocation)
        {
        
            this.formInserModify.bidData.LibraryLocation = libraryLocation;
            this.formInserModify.bidData.AllowMultiCategory = true;
            this.formInserModify.bidData.DocumentHolder = _docHolder;

            // Hides the pair GUID and COPseudoUID columns from the grid.
            this.formInserModify.bidData.BidDataHolder.HiddenColumns = new List<string> { GlobalParametersOpenings.ColumnName_PairGuid, "COPseudoUID" };
            this.formInserModify.bidData.BidDataHolder.DocumentHolder = this.formInserModify.bidData.DocumentHolder;

            // Passed as it is, so it is null unless a caller set PredefinedCategories before
            // InitFormData.
            this.formInserModify.bidData.BidDataHolder.PredefinedCategories = this.PredefinedCategories;
            // The grid holder is given FilterOutElementsForDelete as its delete filter.
            this.formInserModify.bidData.BidDataHolder.FilterElementsForDelete = this.FilterOutElementsForDelete;

            this.formInserModify.bidData.BidDataHolder.FormDefaultGrouping = GlobalParametersOpenings.DefaultInitialGrouping();
            this.formInserModify.bidData.BidDataHolder.FormDefaultParameters = GlobalParametersOpenings.DefaultInitialStructuralOpeningsParameters();



        }








     

        /// <summary>
        /// Show Insert Modify Structural Openings Form
        /// </summary>
        /// <returns></returns>
        public Result ShowInsertModifyStructuralOpeningsForm()
        {
            // Starts as Cancelled and only the modal path changes it, so the modeless path and any
            // exception both return Cancelled.
            Result result = Result.Cancelled;
            try
            {
                formInserModify.FormDialogType = FormDialogType;
                // Routes the grid's OK click to the form's proceed handler before the form is
                // shown in either mode.
                formInserModify.bidData.OKClick += this.formInserModify.buttonProceed_Click;
                if (FormDialogType == FormDialogType.Modal)
                {
                    // The form closes only through Cancel; what it did is kept by its own
                    // transactions, so the command's group keeps it too.
                    formInserModify.ShowDialog();
                    result = Result.Succeeded;
                }
                else if (FormDialogType == FormDialogType.Modeless)
                {
                    // When the helper reports that a form named FormReader is already open,
                    // nothing is subscribed and this form is not shown.
                    if (!BraveNo.Utilities.FormUtilities.CheckIfFormIsAlreadyOpenAndBringToFron("FormReader"))
                    {
                        formInserModify.bidData.ButtonCancel.Text = Ac.Mui.Localization.GetString("buttonClose");

                        // The form is not shown here; the Idling handler shows it on the next idle
                        // call.
                        this._docHolder.UiApp.Idling += revitApp_Idling;
                        this.CanShowForm = true;
                    }
                }
            }
            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// Runs on each Revit idle call while subscribed. Once the form is disposed, it runs one
        /// last queued action, drops the form and unsubscribes itself. Otherwise it shows the form
        /// if it is hidden and CanShowForm is set, then runs one queued action.
        /// </summary>
        protected void revitApp_Idling(object sender, IdlingEventArgs e)
        {
            if (this.formInserModify.IsDisposed)
            {
                UIApplication app = sender as UIApplication;
                ProceedTasks();
                this.formInserModify = null;
                app.Idling -= revitApp_Idling;
            }
            else
            {
                if (this.formInserModify != null)
                {
                    if (!this.formInserModify.Visible && this.CanShowForm)
                    {
                        // Shown with a FormWrapper as owner. Because this check repeats on every
                        // idle call, a form that becomes hidden without being disposed is shown
                        // again.
                        this.formInserModify.Show(new BraveNo.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls.FormWrapper());
                    }
                    ProceedTasks();
                }
            }


        }

        /// <summary>
        /// Runs at most one queued action per call, under the queue lock, so ten queued actions
        /// take ten Idling calls to drain. An action that throws has already been dequeued, so it
        /// is dropped and the exception is swallowed.
        /// </summary>
        private void ProceedTasks()
        {
            try
            {
                lock (Tasks)
                {
                    if (Tasks.Count > 0)
                    {
                        {
                            Tasks.Dequeue().Invoke();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        private void RegisterUpdaterForManageBidDataModlessForm()
        {
        }

        /// <summary>
        /// Filter For Document Elements For Collect
        /// </summary>
        /// <returns></returns>
        public ElementSet FilterOutElementsForDelete(ElementSet elementsForDelete)
        {
            // Builds a new set instead of changing the input, so a null input gives an empty set.
            // Elements that are null, have no category or are not Generic Models are left out. If
            // an exception occurs, the elements collected before it are still returned.
            ElementSet resultElementSet = new ElementSet();

            try
            {
                if (elementsForDelete != null)
                {
                    foreach (Element e in elementsForDelete)
                    {
                        if (e != null && e.Category != null && e.Category.Id.IntegerValue == BuiltInCategory.OST_GenericModel.IntValue())
                        {
                            resultElementSet.Insert(e);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return resultElementSet;
        }

    }

}
