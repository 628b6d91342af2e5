/*
 * Prepares and shows a dialog for inserting or modifying duct accessories (dampers) in the current
 * Revit project, driven by a mapping configuration read from the document. InitFormData checks
 * that mapping, analyzes the model for existing damper pairs, builds the form, wires its tree
 * view, commands and table, and preselects pairs that match the user's current duct-accessory
 * selection. ShowInsertModifyOpeningsForm then shows the form modally, or in modeless mode
 * subscribes to the application's Idling event. The form is then shown on a later idle pass. A
 * static, lock-guarded queue shared by all instances holds actions that run one per idle pass
 * inside that Idling handler.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using BraveNo.Global;
using BraveNo.Revit.CutOpeningPro.Persistance.DampersMapping;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Persistance;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
using BraveNo.ElementUtils;
using BraveNo.Utilities;
using BraveNo.Revit.Extentions.BIDGUI.Interfaces;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.ElementExtentions;

namespace BraveNo.Revit.CutOpeningPro.Forms.DamperUI
{
    public class InsertModifyDampersShowManger
    {
        /// <summary>
        /// The same value is given to the analyzer, the form's data control and the dynamic section
        /// box set up in InitFormData.
        /// </summary>
        public static string ModelessDomainName = "F653520D-E90E-4779-BBC4-61E45A2AFCD0";

        public BidDataCommandsController PredefinedCommandsController;

        /// <summary>
        /// Assigning a new queue replaces the object that EnqueueTask and ProceedTasks lock on.
        /// </summary>
        public static Queue<Action> Tasks
        {
            get => InsertModifyDampersShowManger._tasks;
            set => InsertModifyDampersShowManger._tasks = value;
        }

        /// <summary>
        /// Safe to call from another thread; the action does not run here but later in
        /// ProceedTasks, one action per Idling event, and only while an instance is subscribed to
        /// Idling.
        /// </summary>
        public static void EnqueueTask(Action task)
        {
            lock (InsertModifyDampersShowManger._tasks)
            {
                InsertModifyDampersShowManger._tasks.Enqueue(task);
            }
        }

        /// <summary>
        /// Copied into BidDataHolder.PredefinedCategories by AssignMainDataForBidDataControl;
        /// nothing here sets it, so it stays null unless the caller assigns it before InitFormData.
        /// </summary>
        public HashSet<int> PredefinedCategories { get; set; }

        public FormDialogType FormDialogType = FormDialogType.Modeless;

        public FormInsertModifyDampers formInserModify;
        UIApplication revitApp;

        /// <summary>
        /// Set to true only after the Idling subscription in modeless mode; revitApp_Idling shows a
        /// hidden form only while this is true.
        /// </summary>
        protected bool CanShowForm;
        protected CutDocumentManager _docHolder;
        private static Queue<Action> _tasks = new Queue<Action>();

        public InsertModifyDampersShowManger(UIApplication uiApp)
        {
            _docHolder = new CutDocumentManager(uiApp, false);
            this.FormDialogType = FormDialogType.Modeless;
        }

        /// <summary>
        /// Returns false after an information message when the document has no mapping or an empty
        /// mapping list. Otherwise it builds an analyzer limited to the damper cutting categories,
        /// extracts existing dampers, and delegates to the overload.
        /// </summary>
        public bool InitFormData(string libraryLocation)
        {

            var mappingConfig = MappingPersistance.ReadDampertMappingInfoForDocument(this._docHolder.CurrentProjectDocument);
            if (!(mappingConfig != null && !mappingConfig.MappingElementsInfo.IsNullOrEmptyIList()))
            {
                System.Windows.Forms.MessageBox.Show(Ac.Mui.Localization.GetString("messageMappingElementsNotFound"), Ac.Mui.Localization.GetString("commandInsertDuctAccesories"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return false;
            }

            var modelDataAnalyzerOld = new ModelDataAnalyzerOld(_docHolder);
            // Categories and the domain name must be set before
            // ExtractExistingDampersFromDocument, which runs against them.
            modelDataAnalyzerOld.DocManager.CuttingCategories = GlobalParametersOpenings.PredefinedCategoriesCuttingForDampers;
            modelDataAnalyzerOld.ModelessDomainName = InsertModifyDampersShowManger.ModelessDomainName;
            
            modelDataAnalyzerOld.ExtractExistingDampersFromDocument();
            return InitFormData(libraryLocation, modelDataAnalyzerOld, mappingConfig);
        }

        /// <summary>
        /// Repeats the mapping check because this overload can be called directly with an analyzer
        /// built elsewhere; a new form is created on every call.
        /// </summary>
        public bool InitFormData(string libraryLocation, ModelDataAnalyzerOld modelDataAnalyzerOld, MappingInfo mappingConfig, string initialHtmlFile = "")
        {
            if (!(mappingConfig != null && !mappingConfig.MappingElementsInfo.IsNullOrEmptyIList()))
            {
                System.Windows.Forms.MessageBox.Show(Ac.Mui.Localization.GetString("messageMappingElementsNotFound"), Ac.Mui.Localization.GetString("commandInsertDuctAccesories"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return false;
            }

            
            this.formInserModify = new FormInsertModifyDampers();
            // The command controller is bound to the new form before any bidData fields are
            // filled.
            this.PredefinedCommandsController = new MenuControllers.BidDataMenuCommands_InserModifyDampers(this.formInserModify);
            this.formInserModify.bidData.ModelessDomainName = InsertModifyDampersShowManger.ModelessDomainName;
            this.formInserModify.bidData.COData = modelDataAnalyzerOld;
            this.formInserModify.bidData.MappingConfig = mappingConfig;


            // Elements for already inserted pairs are collected first, then each pair is compared
            // against the mapping; DefineDamperChange relies on that collection having run.
            if (!this.formInserModify.bidData.COData.InsertedPairs.IsNullOrEmpty())
            {
                this.formInserModify.bidData.COData.CollectElementsForDamperElementPairs(this.formInserModify.bidData.COData.InsertedPairs);
                this.formInserModify.bidData.COData.InsertedPairs.ForEach(x => x.DefineDamperChange(this.formInserModify.bidData.COData.DocManager, mappingConfig));
            }
            // The context menu and handlers are attached before the tree view controller is chosen
            // by the saved settings.
            this.formInserModify.bidData.TreeViewMenu = new TreeViewContexMenu(this.formInserModify.bidData);
            this.formInserModify.bidData.TreeViewMenu.AddReverseTreeMenuItemForTreeView();
            this.formInserModify.bidData.TreeViewMenu.AssignHandlersForDampersTreeView();
            this.AssignInitialTreeViewControllerBySettings();

          

            this.formInserModify.Name = GlobalParametersOpenings.FormName_InsertModifyOpenings;
            this.formInserModify.bidData.ButtonSelectCategories.Visible = false;
            this.formInserModify.Text = Ac.Mui.Localization.GetString("commandInsertUpdateDuctAccesories");
            // Must run after the form exists because it writes straight into bidData and its table
            // holder.
            this.AssignMainDataForBidDataControl(libraryLocation);
            this.formInserModify.InitializeHTMLFileBrowseControl(initialHtmlFile);
            this.formInserModify.bidData.BidDataHolder.AddAdditionalDataForTable = new Action<DataTable, Autodesk.Revit.DB.Document>(TableBuilderExtensions.AddStructuralOpeningsData);

            // Commands and content controllers are initialized before AllElements is filled, so
            // the table and tree are built on configured controllers.
            this.formInserModify.bidData.InitializeCommandsManager(this.PredefinedCommandsController);
            this.formInserModify.bidData.InitializeContentControllers(false, false, false, GlobalParametersOpenings.File_sp_ParameterInsertModifyDampers, GlobalParametersOpenings.File_grouping_InsertModifyDampers, "");
            if (!this.formInserModify.bidData.COData.InsertedPairs.IsNullOrEmptyIList())
            {
                // Replaces AllElements with entries for inserted pairs; read pairs are appended
                // further down rather than replacing these.
                this.formInserModify.bidData.BidDataHolder.AllElements = formInserModify.bidData.COData.InsertedPairs.ConvertElementPairsToElementInfoCSList(this._docHolder.CurrentProjectDocument);
                // Only the current selection's duct accessories are considered; a pair matches
                // when its GUID equals the element's UniqueId, compared after lowercasing both.
                var selectedDampers = _docHolder.ActiveUiDocument.GetElementsFromSelection(new System.Collections.Generic.List<int>() { (int)BuiltInCategory.OST_DuctAccessory });
                if (!selectedDampers.IsNullOrEmpty())
                {
                    IEnumerable<ElementInfoCS> selected = this.formInserModify.bidData.BidDataHolder.AllElements.Where(x => x.AdditionalData != null && x.AdditionalData is ElementPair && selectedDampers.Any(selectedDamper => (x.AdditionalData as ElementPair).GUID.ToLower() == selectedDamper.UniqueId.ToLower())).Select(x => x);
                    // The Revit selection is cleared only when at least one pair matched; a
                    // selection with no matching pairs is left untouched.
                    if (selected != null && selected.Count() > 0)
                    {
                        this.formInserModify.bidData.BidDataHolder.SelectedElements = selected.ToList();
                        _docHolder.ActiveUiDocument.ClearSelection();
                    }
                }
            }
            if (!this.formInserModify.bidData.COData.ReadPairs.IsNullOrEmptyIList())
            {
                this.formInserModify.bidData.BidDataHolder.AllElements.AddRange(formInserModify.bidData.COData.ReadPairs.ConvertElementPairsToElementInfoCSList(this._docHolder.CurrentProjectDocument));
            }


            // The table and tree are built only when either pair list has entries; the section box
            // and host checkbox below are created in every case.
            if (!this.formInserModify.bidData.COData.InsertedPairs.IsNullOrEmptyIList() || !this.formInserModify.bidData.COData.ReadPairs.IsNullOrEmptyIList())
            {
                this.formInserModify.bidData.BidDataHolder.BuildTable(false, false);
                this.formInserModify.bidData.UpdateTree();
            }

            this.formInserModify.bidData.InitializeDynamicSectionBox(InsertModifyDampersShowManger.ModelessDomainName, true);
            this.formInserModify.bidData.CreateShowOpeningHostCheckBox();
            return true;
        }


        /// <summary>
        /// Reads the last saved tree layout: Reversed groups dampers under their host elements,
        /// otherwise under the cutting elements; both controllers are set to work with dampers.
        /// </summary>
        private void AssignInitialTreeViewControllerBySettings()
        {
            if (InsertDampersLastTreeViewController.GetLastSettings().Reversed)
            {
                var reverse = new TreeViewControllerOpeningsByHostElement(this.formInserModify.bidData);
                reverse.WorkingWith = Revit.CutOpeningPro.Enums.WorkWithCategoryType.Dampers;
                this.formInserModify.bidData.ITreeViewController = reverse;
            }
            else
            {
                var direct = new TreeViewControllerOpeningsByCuttingElement(this.formInserModify.bidData);
                direct.WorkingWith = Revit.CutOpeningPro.Enums.WorkWithCategoryType.Dampers;
                this.formInserModify.bidData.ITreeViewController = direct;
            }
        }

        protected void AssignMainDataForBidDataControl(string libraryLocation)
        {
            this.formInserModify.bidData.LibraryLocation = libraryLocation;
            this.formInserModify.bidData.AllowMultiCategory = true;
            this.formInserModify.bidData.DocumentHolder = this._docHolder;
            // Hides the pair GUID column and the pseudo-UID column from the table.
            this.formInserModify.bidData.BidDataHolder.HiddenColumns = new List<string> { GlobalParametersOpenings.ColumnName_PairGuid, "COPseudoUID" };
            this.formInserModify.bidData.BidDataHolder.DocumentHolder = this.formInserModify.bidData.DocumentHolder;
            this.formInserModify.bidData.BidDataHolder.PredefinedCategories = this.PredefinedCategories;
            // Delete requests from the table pass through FilterOutElementsForDelete, so only duct
            // accessories reach deletion.
            this.formInserModify.bidData.BidDataHolder.FilterElementsForDelete = this.FilterOutElementsForDelete;

            this.formInserModify.bidData.BidDataHolder.FormDefaultGrouping = GlobalParametersOpenings.DefaultInitialGrouping();
            this.formInserModify.bidData.BidDataHolder.FormDefaultParameters = GlobalParametersOpenings.DefaultInitialDampersParameters();
        }

        /// <summary>
        /// Returns Cancelled unless the modal dialog ends with OK or the modeless path subscribes
        /// to Idling; any exception is swallowed and the result reached so far is returned. The
        /// OKClick handler is added on every call.
        /// </summary>
        public Result ShowInsertModifyOpeningsForm()
        {
            Result result = Result.Cancelled;
            try
            {
                this.formInserModify.FormDialogType = this.FormDialogType;
                this.formInserModify.bidData.OKClick += formInserModify.buttonAgreeAndProceed_Click;

                if (this.FormDialogType == FormDialogType.Modal)
                {
                    if (this.formInserModify.ShowDialog() == DialogResult.OK)
                    {
                        result = Result.Succeeded;
                    }
                }
                else if (this.FormDialogType == FormDialogType.Modeless)
                {
                    string nameForm = "FormReader";
                    // When a form named "FormReader" is already open, it is brought to the front
                    // and this call stays Cancelled without subscribing.
                    if (!FormUtilities.CheckIfFormIsAlreadyOpenAndBringToFron(nameForm))
                    {
                        result = Result.Succeeded;
                        this.formInserModify.bidData.ButtonCancel.Text = Ac.Mui.Localization.GetString("buttonClose"); ;
                        // The form is not shown here; the Idling handler shows it on the next idle
                        // pass, where Revit API calls from queued tasks can run.
                        this._docHolder.UiApp.Idling += new EventHandler<IdlingEventArgs>(this.revitApp_Idling);
                        this.CanShowForm = true;
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Runs on every idle pass. Once the form is disposed, it runs one more pending task, drops
        /// the form and unsubscribes. Unsubscribing with a new delegate works because delegates
        /// with the same target and method compare equal. While the form lives, it is re-shown
        /// whenever it is not visible, then one queued task runs.
        /// </summary>
        protected void revitApp_Idling(object sender, IdlingEventArgs e)
        {
            if (this.formInserModify.IsDisposed)
            {
                var application = (UIApplication)sender;
                this.ProceedTasks();
                this.formInserModify = null;
                application.Idling -= new EventHandler<IdlingEventArgs>(this.revitApp_Idling);

            }
            else
            {
                if (this.formInserModify != null)
                {
                    if (!this.formInserModify.Visible && this.CanShowForm)
                    {
                        this.formInserModify.Show(new FormWrapper());
                    }
                    this.ProceedTasks();
                }
            }
        }
            

        /// <summary>
        /// At most one action is dequeued per call, and it runs while the lock is held. Other
        /// threads calling EnqueueTask wait until it finishes. An action that throws is already
        /// removed, so it is not retried.
        /// </summary>
        private void ProceedTasks()
        {
            try
            {
                lock (_tasks)
                {
                    if (_tasks.Count > 0)
                    {
                        var act = _tasks.Dequeue();
                        act();
                    }
                }
            }
            catch
            {
            }
        }

        void RegisterUpdaterForManageBidDataModlessForm()
        {
        }

        protected void formBidData_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Builds a new set holding only non-null elements whose category is duct accessory. Null
        /// input yields an empty set, and an exception during iteration returns whatever was
        /// collected up to that point.
        /// </summary>
        public ElementSet FilterOutElementsForDelete(ElementSet elementsForDelete)
        {
            ElementSet deleteSet = new ElementSet();
            try
            {
                if (elementsForDelete != null)
                {
                    foreach (Element item in elementsForDelete)
                    {
                        if (item != null && item.Category != null && item.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctAccessory)
                        {
                            deleteSet.Insert(item);
                        }
                    }
                }
            }
            catch
            {
            }
            return deleteSet;
        }
    }
}
