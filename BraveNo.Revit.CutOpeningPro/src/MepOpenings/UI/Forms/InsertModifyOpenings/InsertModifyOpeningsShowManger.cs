using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.Global;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.MainChangeProviders;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Revit.CutOpeningPro.MepOpenings.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Persistance;
using BraveNo.Revit.CutOpeningPro.Persistance.MepOpeningFamilies;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;
using BraveNo.Utilities;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Ac.Mui;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.InsertModifyOpenings
{
    /// <summary>
    /// Builds the insert/modify (or revision) form over the stored pairs and the pairs of a report
    /// XML file, with the inserter, updaters and join/unjoin chains, and shows it modal or
    /// modeless.
    /// </summary>
    public class InsertModifyOpeningsShowManger
    {
        public FormInsertModifyOpenings formInsertModify;
        protected bool CanShowForm;
        protected CutDocumentManager _docHolder;
        public BidDataCommandsController PredefinedCommandsController;
        private ConfigurationVM _config;
        private string _initialXmlPath;
        public FormDialogType FormDialogType = FormDialogType.Modeless;
        public static string ModelessDomainName = "6C0D7B3E-5A0F-4F47-9C55-2F6B1D3A8E41";

        /// <summary>
        /// Shared by every instance; tasks run one per Idling call.
        /// </summary>
        private static Queue<Action> _tasks = new Queue<Action>();

        public InsertModifyOpeningsShowManger(UIApplication uiApp, ConfigurationVM config, string initialXmlPath)
        {
            _docHolder = new CutDocumentManager(uiApp, false);
            _config = config;
            _initialXmlPath = initialXmlPath;
            // Modeless also when Core set up the modeless queue but passes no configuration (not PRO).
            FormDialogType = config != null && config.MainSettings.UseModelessDialogs
                || TaskExecutor.GetModellesTaskExecutor(ModelessDomainName) == (Action<Action>)EnqueueTask
                ? FormDialogType.Modeless
                : FormDialogType.Modal;
        }

        /// <summary>
        /// Reads the stored pairs and their changes, then (not in revision) the pairs of the XML
        /// file. False when there is nothing to show.
        /// </summary>
        public bool InitFormData(SelectedOpeningFamilyNames familyNames, string libraryLocation, bool revision)
        {
            var modelData = new ModelDataAnalyzer(_docHolder);
            modelData.ModelessDomainName = ModelessDomainName;
            modelData.Mode = revision ? WorkMode.Revision : WorkMode.Insert;
            modelData.ExtractExistingPairsFromDocument();
            if (!modelData.InsertedPairs.IsNullOrEmpty())
            {
                modelData.CollectElementsForElementPairs(modelData.InsertedPairs);
                modelData.DefineElementChanges(_config, modelData.InsertedPairs);
            }
            else if (revision)
            {
                MessageBox.Show(Localization.GetString("messageNoInsertedOpenings"), CurrentComponent.InstalledComponent.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            var openingInserter = new OpeningInserterFactory().Construct(_docHolder);
            var openingsUnjoiner = new OpeningUnjoinChainFactory(new RecalculatedPairProvider(_docHolder, new PairInfoFillerProvider(_docHolder)), openingInserter).Construct(_docHolder);
            var changesProvider = new MepOpeningChangesProviderFactory(_config).Construct(_docHolder);
            formInsertModify = new FormInsertModifyOpenings(openingInserter,
                new OpeningAutoJoinChainFactoryByOffset().Construct(_docHolder),
                new OpeningJoinChainFactory().Construct(_docHolder),
                openingsUnjoiner,
                new OpeningUpdaterFactory(_docHolder, changesProvider, new MainChangeByPriorityProvider()));

            PredefinedCommandsController = revision
                ? (BidDataCommandsController)new BidDataMenuCommands_MepRevision(formInsertModify)
                : new BidDataMenuCommands_InserModify(formInsertModify);

            var bidData = formInsertModify.bidData;
            bidData.ModelessDomainName = ModelessDomainName;
            bidData.COData = modelData;
            bidData.CONFIG = _config;
            bidData.TreeViewMenu = new TreeViewContexMenu(bidData);
            bidData.TreeViewMenu.AddReverseTreeMenuItemForTreeView();
            bidData.TreeViewMenu.AssignHandlersForInsertModifyTreeView();
            bidData.ITreeViewController = InsertElementsLastTreeViewController.GetLastSettings().Reversed
                ? new TreeViewControllerOpeningsByHostElement(bidData)
                : new TreeViewControllerOpeningsByCuttingElement(bidData);

            formInsertModify.Name = GlobalParametersOpenings.FormName_InsertModifyOpenings;
            formInsertModify.Text = Localization.GetString(revision ? "commandMepOpeningsRevision" : "commandInsertModifyOpenings");
            bidData.ButtonSelectCategories.Visible = false;

            bidData.LibraryLocation = libraryLocation;
            bidData.AllowMultiCategory = true;
            bidData.DocumentHolder = _docHolder;
            bidData.BidDataHolder.HiddenColumns = new List<string> { GlobalParametersOpenings.ColumnName_PairGuid, "COPseudoUID" };
            bidData.BidDataHolder.AdditionalVisibleColumns = revision
                ? GlobalParametersOpenings.AdditionalRevisionOpeningColumns()
                : GlobalParametersOpenings.AdditionalModelOpeningColumns();
            bidData.BidDataHolder.ReadOnlyColumnsColumns = GlobalParametersOpenings.ReadOnlyModelOpeningColumns();
            bidData.BidDataHolder.DocumentHolder = _docHolder;
            bidData.BidDataHolder.FormDefaultGrouping = GlobalParametersOpenings.DefaultInitialGrouping();
            bidData.BidDataHolder.FormDefaultParameters = GlobalParametersOpenings.DefaultInitialOpeningsParameters();
            bidData.BidDataHolder.AddAdditionalDataForTable = TableBuilderExtensions.AddReadHtmlMainOpeningsData;

            formInsertModify.InitializeXMLFileBrowseControl(familyNames, !revision, _initialXmlPath);

            PredefinedCommandsController.BidData = bidData;
            bidData.InitializeCommandsManager(PredefinedCommandsController);
            bidData.InitializeContentControllers(false, false, true, GlobalParametersOpenings.File_sp_ParameterInsertModifyOpenings, GlobalParametersOpenings.File_grouping_InsertModifyOpenings, "");

            if (!revision)
            {
                // Builds the table and tree from the stored pairs and those of the file.
                bidData.AnalyzeXMLData(_initialXmlPath, false);
            }
            else
            {
                bidData.BidDataHolder.AllElements = ElementPairUtils.ConvertElementPairsToElementInfoCSList(modelData.InsertedPairs, _docHolder.CurrentProjectDocument);
                bidData.BidDataHolder.BuildTable(false, false);
                bidData.UpdateTree();
            }

            if (modelData.ReadPairs.IsNullOrEmptyIList() && modelData.InsertedPairs.IsNullOrEmptyIList())
            {
                return false;
            }

            bidData.InitializeDynamicSectionBox(ModelessDomainName, true);
            bidData.CreateShowOpeningHostCheckBox();
            return true;
        }

        /// <summary>
        /// Modal: Succeeded when the form closes with OK. Modeless: the form is shown from the
        /// Idling handler.
        /// </summary>
        public Result ShowInsertModifyOpeningsForm(bool revision)
        {
            var result = Result.Cancelled;
            try
            {
                formInsertModify.bidData.OKClick += formInsertModify.buttonAgreeAndProceed_Click;
                if (FormDialogType == FormDialogType.Modal)
                {
                    if (formInsertModify.ShowDialog() == DialogResult.OK)
                    {
                        result = Result.Succeeded;
                    }
                }
                else if (!FormUtilities.CheckIfFormIsAlreadyOpenAndBringToFron(GlobalParametersOpenings.FormName_InsertModifyOpenings))
                {
                    result = Result.Succeeded;
                    formInsertModify.bidData.ButtonCancel.Text = Localization.GetString("buttonClose");
                    _docHolder.UiApp.Idling += revitApp_Idling;
                    CanShowForm = true;
                }
            }
            catch
            {
            }
            return result;
        }

        protected void revitApp_Idling(object sender, IdlingEventArgs e)
        {
            if (formInsertModify.IsDisposed)
            {
                ProceedTasks();
                formInsertModify = null;
                ((UIApplication)sender).Idling -= revitApp_Idling;
            }
            else
            {
                if (!formInsertModify.Visible && CanShowForm)
                {
                    formInsertModify.Show(new FormWrapper());
                }
                ProceedTasks();
            }
        }

        public static void EnqueueTask(Action task)
        {
            lock (_tasks)
            {
                _tasks.Enqueue(task);
            }
        }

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
            catch
            {
            }
        }
    }
}
