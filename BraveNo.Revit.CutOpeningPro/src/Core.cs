/*
 * Runs one add-in command, chosen by the action string, inside the active Revit document. Start
 * hands StartProtected to the licensing manager. StartProtected sets up culture, localization and
 * app-domain settings, copies library configuration files, and builds a ConfigurationVM for most
 * actions. It then opens a TransactionGroup and a Transaction and dispatches to one handler.
 * Handlers that show their own forms register a task executor and commit the outer transaction
 * first, because those forms manage their own transactions. The handler's Result then decides
 * whether the transaction is committed and the group assimilated, or both are rolled back. uiApp
 * and action must be set before Start is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ac.Mui;
using BraveNo.CommonControls;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.Commands;
using BraveNo.Revit.CutOpeningPro.DampersUtils;
using BraveNo.Revit.CutOpeningPro.FailureHandling;
using BraveNo.Revit.CutOpeningPro.Forms.BrowseForFile;
using BraveNo.Revit.CutOpeningPro.Forms.DamperUI;
using BraveNo.Revit.CutOpeningPro.Forms.MenuControllers;
using BraveNo.Revit.CutOpeningPro.Forms.StructuralOpenings;
using BraveNo.Revit.CutOpeningPro.Forms.StructuralOpening.Views;
using BraveNo.Revit.CutOpeningPro.Forms.StructuralOpening.ViewModels;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.Chain;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;
using BraveNo.Revit.CutOpeningPro.MepOpenings.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.InsertModifyOpenings;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.OpeningInterferenceReader;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Persistance.DampersMapping;
using BraveNo.Revit.CutOpeningPro.Persistance.MepOpeningFamilies;
using BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig;
using BraveNo.Revit.CutOpeningPro.Services.Providers;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Revit.Extentions.Common.REX;
using BraveNo.Revit.Extentions.Licencing;
using BraveNo.Revit.Extentions.Nlm;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Revit.WPFStyles;
using BraveNo.Utilities;
using BraveNo.MepUtils;
using BraveNo.Revit.CutOpeningPro.Properties;
using Ac.ProgressBar;
using Ac.Mui.Utils;
using BraveNo.ElementExtentions;
using BraveNo.Repository.Common;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;

namespace BraveNo.Revit.CutOpeningPro
{
    /// <summary>
    /// Holds the state of one command run: the caller fills uiApp and action, and Result carries
    /// the outcome once StartProtected returns.
    /// </summary>
    internal class Core
    {
        public Result Result;

        /// <summary>
        /// Source of the active document used by every handler; it must be set before Start.
        /// </summary>
        public UIApplication uiApp;
        public string message;
        public ElementSet elements;

        /// <summary>
        /// Picks the switch case in StartProtected. It is also the localization key whose text
        /// becomes the undo name of the transaction group.
        /// </summary>
        public string action;
        public string actionParam;

        /// <summary>
        /// Outer transaction for the command. A caller may supply one; otherwise StartProtected
        /// creates it and attaches the failure preprocessor. Several handlers commit it early, and
        /// later steps only commit or roll it back if it is still Started.
        /// </summary>
        public Transaction currentTransaction;
        /// <summary>
        /// Wraps every transaction made during the command, so a successful run leaves one undo
        /// entry and a failed run can be undone as a whole.
        /// </summary>
        private TransactionGroup _transactionGroup;

        /// <summary>
        /// Deletes every MEP and structural opening recorded in the document's pair data, after the
        /// user confirms. It returns Succeeded only after the elements and both pair stores are
        /// deleted. Declining, or any exception (which is swallowed), falls through to Cancelled,
        /// so StartProtected rolls back the outer transaction.
        /// </summary>
        private Result DeleteAllOpenings()
        {
            try
            {
                CutDocumentManager cutDocumentManager = new CutDocumentManager(uiApp, false);

                // Both lists can hold real pairs and entries without an opening; only entries
                // whose oElement is set are deleted below.
                List<ElementPair> elementPairsAndNoPairs = ElementPairCollection.ExtractExistingPairsFromDocument(cutDocumentManager);
                List<ElementPair> structuralElementPairsAndNoPairs = StructuralElementPairCollection.ExtractExistingStructuralPairsFromDocument(cutDocumentManager);            

                // The confirmation appears when at least one of the two lists has entries. If both
                // are null or empty, only the "no inserted openings" notice is shown.
                if (elementPairsAndNoPairs != null && elementPairsAndNoPairs.Count > 0
                    || (structuralElementPairsAndNoPairs != null && structuralElementPairsAndNoPairs.Count > 0))
                {
                    if (MessageBox.Show(Localization.GetString("messageAreYouSureYouWantToDeleteAllOpenings"), Localization.GetString("CommandDeleteAllOpenings"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Fills each pair's elements from the document before oElement is read on
                        // the next lines.
                        cutDocumentManager.CollectElementsForOpeningElementPairs(elementPairsAndNoPairs);
                        cutDocumentManager.CollectElementsForStructuralOpeningElementPairs(structuralElementPairsAndNoPairs);
                        List<Element> elementsToDelete = new List<Element>();
                        // A null list becomes null, and a list whose entries all lack oElement
                        // becomes empty. The emptiness check then skips it either way.
                        List<Element> openings = elementPairsAndNoPairs != null ? elementPairsAndNoPairs.FindAll(x => x.oElement != null).Select(x => x.oElement).ToList() : null;
                        if (!CollectionUtils.IsNullOrEmptyIList(openings))
                        {
                            elementsToDelete.AddRange(openings);
                        }
                        List<Element> structuralOpenings = structuralElementPairsAndNoPairs != null ? structuralElementPairsAndNoPairs.FindAll(x => x.oElement != null).Select(x => x.oElement).ToList() : null;
                        if (!CollectionUtils.IsNullOrEmptyIList(structuralOpenings))
                        {
                            elementsToDelete.AddRange(structuralOpenings);
                        }
                        // Elements are removed before the stored pair data is cleared. Both kinds
                        // of pair data are cleared even when one of the lists was empty.
                        DocumentUtils.DeleteElements(elementsToDelete, uiApp.ActiveUIDocument.Document);
                        ElementPairCollection.DeleteElementPairsData(uiApp.ActiveUIDocument.Document);
                        StructuralElementPairCollection.DeleteElementPairsData(uiApp.ActiveUIDocument.Document);
                        return Result.Succeeded;
                    }
                }
                else
                {
                    MessageBoxUtilities.ShowMessage1(Localization.GetString("messageNoInsertedOpenings"), MessageBoxIcon.Asterisk, true, false);
                }
            }
            catch
            {
            }

            return Result.Cancelled;
        }

        /// <summary>
        /// Shows the structural openings settings dialog modally. It returns Cancelled whatever the
        /// dialog result, so the outer transaction is rolled back afterwards.
        /// </summary>
        private Autodesk.Revit.UI.Result StructuralConfigurationWPF()
        {
            var structuralOpeningsSettingsMainView = new StructuralOpeningsSettingsMainView(this.ConstructStructuralOpeningSettingsMainModel());
            structuralOpeningsSettingsMainView.Title = Localization.GetString("CommandStructuralOpeningsConfig");
            structuralOpeningsSettingsMainView.ShowDialog();
            return Result.Cancelled;
        }

        private StructuralOpeningsSettingsMainViewModel ConstructStructuralOpeningSettingsMainModel()
        {
            // The view model gets a document container for the current application and a
            // repository from StructuralOpeningsSettings.
            var docContainer = new DocumentContainer(uiApp);
            var repository = StructuralOpeningsSettings.ConstructRepository();
            return new StructuralOpeningsSettingsMainViewModel(docContainer, repository);
        }

        /// <summary>
        /// Shows the configuration tree window for the current ConfigurationVM. Only a true dialog
        /// result counts as Succeeded; false or null gives Cancelled.
        /// </summary>
        private Result ConfigurationWPF()
        {
            CommonControlsHack controlHackForExtermalCommandMenuItem = new CommonControlsHack();
            WpfStylesHack mapPopUpEditHack = new WpfStylesHack();
            ConfigurationTreeWindowVM confVM = new ConfigurationTreeWindowVM(ConfigurationVM.GetConfig());            
            bool? result = TMainWindow2SCutOpeningShower.ShowForm(Localization.GetString("commandConfiguration"), confVM, uiApp, EHelpWeb.GetHelpURL());
            if (result.HasValue && result.Value)
            {
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Builds and shows the form that maps host element types to duct accessory (damper) types.
        /// It is static because the damper browse dialog also calls it as its edit function. A
        /// progress window is shown first and hidden on every exit path. Each empty-data case shows
        /// a message and ends with Cancelled.
        /// </summary>
        internal static Result ConfigureDampersByMappingTypes(UIApplication uiApplication)
        {
            try
            {
                ProgressUtilities.Show(Localization.GetString("messageProcesingFormTitle"));
                // Host element types are gathered from all documents reachable from the active
                // one. None at all ends the command with the "no supported host elements" message.
                var hostElements = ElementTypeCollector.GetValidHostingElementTypesFromAllDocuments(uiApplication.ActiveUIDocument.Document);
                if (!CollectionUtils.IsNullOrEmptyIList(hostElements))
                {
                    var damperElements = DamperUtils.GetDamperElementTypes(uiApplication.ActiveUIDocument.Document);
                    if (!CollectionUtils.IsNullOrEmptyIList(damperElements))
                    {
                        // Damper types are grouped by connector profile. Each group becomes one
                        // mapping column below; if no group remains, the same "no duct
                        // accessories" message is shown as when no dampers exist.
                        var dampersGroupedByShape = DamperUtils.GroupDampersByShape(damperElements);
                        if (!CollectionUtils.IsEmpty(dampersGroupedByShape))
                        {
                            using (var formDampersConfiguration = new FormDampersConfiguration())
                            {
                                // Wires the form's own OK handler to the grid's OK event before
                                // the form is shown.
                                formDampersConfiguration.bidData.OKClick += new EventHandler(formDampersConfiguration.bidData_OkClick);

                                formDampersConfiguration.Name = GlobalParametersOpenings.FormName_DampersConfiguration;

                                var dataTables = new List<MappingColumnData>();

                                foreach (var item in dampersGroupedByShape)
                                {
                                    // The column is named after the ConnectorProfileType member of
                                    // the group key and holds MappingElementInfo cells. For
                                    // example, a group keyed Round yields a column named "Round"
                                    // filled with that group's damper types.
                                    var columnData = new MappingColumnData(
                                        new DataColumn(Enum.GetName(typeof(ConnectorProfileType), item.Key), typeof(MappingElementInfo)),
                                        MappingElementInfo.CreateMappingElementsInfo(item.Key, item.Value));

                                    dataTables.Add(columnData);
                                }

                                formDampersConfiguration.bidData.MappingColumnsData = dataTables;
                                // Category selection is hidden because the categories are fixed
                                // from the host elements further down.
                                formDampersConfiguration.bidData.ButtonSelectCategories.Visible = false;
                                formDampersConfiguration.Text = Localization.GetString("commandMapTypesToDuctAccesories");
                                formDampersConfiguration.bidData.LibraryLocation = LibraryUtilities.GetLibraryLocation(uiApplication.ActiveUIDocument.Document.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent), true);
                                formDampersConfiguration.bidData.AllowMultiCategory = true;
                                formDampersConfiguration.bidData.DocumentHolder = new DocumentContainer(uiApplication);
                                // COPseudoUID stays hidden in the table, while each mapping
                                // column's additional column is made visible.
                                formDampersConfiguration.bidData.BidDataHolder.HiddenColumns = new List<string>() { "COPseudoUID" };
                                if (!CollectionUtils.IsNullOrEmptyIList(dataTables))
                                {
                                    formDampersConfiguration.bidData.BidDataHolder.AdditionalVisibleColumns = dataTables.Select(x => x.AdditionalColumn.ColumnName).ToList();
                                }
                                formDampersConfiguration.bidData.BidDataHolder.DocumentHolder = formDampersConfiguration.bidData.DocumentHolder;

                                var categories = CategoryUtils.ExtractAvailableCategoriesFromElements(hostElements);

                                // Limits the table to the category ids found among the host types.
                                // For example, host types from walls and floors give a set of just
                                // those two category ids.
                                formDampersConfiguration.bidData.BidDataHolder.PredefinedCategories = new HashSet<int>(categories.Select(x => x.Id.IntegerValue).ToList());
                                formDampersConfiguration.bidData.BidDataHolder.FormDefaultGrouping = GlobalParametersOpenings.DefaultInitialDampersConfigurationGrouping();
                                formDampersConfiguration.bidData.BidDataHolder.FormDefaultParameters = GlobalParametersOpenings.DefaultInitialDampersConfigurationParameters();
                                
                                var bidDataMenu = new BidDataMenuCommands_DampersConfiguration(formDampersConfiguration.bidData);
                                // The command manager is attached before the content controllers,
                                // which are given the parameter and grouping files for this form.
                                formDampersConfiguration.bidData.InitializeCommandsManager(bidDataMenu);
                                formDampersConfiguration.bidData.InitializeContentControllers(false, false, false,
                                    GlobalParametersOpenings.File_sp_ParameterDampersConfiguration,
                                    GlobalParametersOpenings.File_grouping_DampersConfiguration, "");

                                // Rows come from the host element types. The table is built from
                                // them before the saved mapping adds its columns and initial data,
                                // and the tree is refreshed last.
                                formDampersConfiguration.bidData.BidDataHolder.AllElements =
                                    ElementInfoCS.ConvertElementsToElementInfoCSList(uiApplication.ActiveUIDocument.Document, hostElements, true, null, null, false);
                                formDampersConfiguration.bidData.BidDataHolder.BuildTable(true, false);

                                var mapping = MappingPersistance.ReadDampertMappingInfoForDocument(uiApplication.ActiveUIDocument.Document);
                                formDampersConfiguration.bidData.AddDampersConfigurationColumnsAndFillInitialData(mapping);
                                formDampersConfiguration.bidData.UpdateTree();
                                // Progress is hidden before the modal dialog so it does not stay
                                // over the form. OK gives Succeeded and any other close gives
                                // Cancelled.
                                ProgressUtilities.Hide();
                                if (formDampersConfiguration.ShowDialog() == DialogResult.OK)
                                {
                                    return Result.Succeeded;
                                }
                                else
                                {
                                    return Result.Cancelled;
                                }
                            }
                        }
                        else
                        {
                            ProgressUtilities.Hide();
                            MessageBox.Show(Localization.GetString("messageNoDuctAccesoriesWereFound"), Localization.GetString("commandMapTypesToDuctAccesories"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                    else
                    {
                        ProgressUtilities.Hide();
                        MessageBox.Show(Localization.GetString("messageNoDuctAccesoriesWereFound"), Localization.GetString("commandMapTypesToDuctAccesories"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    ProgressUtilities.Hide();
                    MessageBox.Show(Localization.GetString("messageNoSupportedHostElements"), Localization.GetString("commandMapTypesToDuctAccesories"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                ProgressUtilities.Hide();
                MessageBox.Show(ex.Message, Localization.GetString("commandMapTypesToDuctAccesories"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            // Every path that does not return from the dialog ends here.
            ProgressUtilities.Hide();
            return Result.Cancelled;
        }

        /// <summary>
        /// Opens the insert/modify structural openings form unless it is already open, in which
        /// case that form is brought to the front and the command ends Cancelled. If the manager
        /// cannot load its data from the library path, the form is not shown.
        /// </summary>
        private Result InsertUpdateStructuralOpenings(ConfigurationVM config)
        {
            if (FormUtilities.CheckIfFormIsAlreadyOpenAndBringToFron(GlobalParametersOpenings.FormName_InsertModifyStructuralOpenings))
            {
                return Result.Cancelled;
            }

            string pathToLibrary = LibraryUtilities.GetLibraryLocation(uiApp.ActiveUIDocument.Document.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent), true);
            StructuralOpeningsShowManger manager = new StructuralOpeningsShowManger(uiApp, config);
            if (manager.InitFormData(pathToLibrary))
            {
                // The modal form opens its own group and transactions, so none may stay open.
                try { currentTransaction.Commit(); } catch { }
                return manager.ShowInsertModifyStructuralOpeningsForm();
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Joins or unjoins the openings chosen from the current selection among the saved MEP
        /// pairs. It uses its own transaction, because StartProtected commits the outer one before
        /// calling this. Without saved pairs it only shows a notice.
        /// </summary>
        private Result JoinUnjoinOpenings(ConfigurationVM config)
        {
            var cutDocumentManager = new CutDocumentManager(uiApp);
            List<ElementPair> pairs = ElementPairCollection.ExtractExistingPairsFromDocument(cutDocumentManager);
            if (!CollectionUtils.IsNullOrEmpty(pairs))
            {
                // When the selection yields no openings, the command returns Cancelled without a
                // message.
                var joinedOpenings = new OpeningsFromSelectionProvider(pairs, cutDocumentManager).Provide();

                if (!CollectionUtils.IsNullOrEmptyIList(joinedOpenings))
                {
                    var docMgr = cutDocumentManager;

                    // Opens a separate transaction through the document manager with the failure
                    // preprocessor. Opening families are loaded inside it before the inserter and
                    // chain are built.
                    docMgr.StartTransaction(Localization.GetString("commandJoinUnjoinOpenings"), new FailureHandlingPreprocessor(docMgr.UiApp), null);

                    CutDocumentManager.LoadOpeningFamilies(docMgr.Doc);

                    var openingInserter = new OpeningInserterFactory().Construct(docMgr);

                    // The chain recalculates pair data through RecalculatedPairProvider and places
                    // openings with the inserter built just above.
                    var jounieUnjoinChain = new OpeningJoinUnjoinChainFactory(new RecalculatedPairProvider(docMgr, new PairInfoFillerProvider(docMgr)), openingInserter).Construct(docMgr);
                    var updatedPairs = jounieUnjoinChain.ProcessOpenings(joinedOpenings, pairs);
                    if (!CollectionUtils.IsNullOrEmptyIList(updatedPairs))
                    {
                        // Updated pairs are appended to the original list, and the combined list
                        // is saved back to the document before the transaction is committed.
                        pairs.AddRange(updatedPairs);
                        ElementPairCollection.SavePairs(docMgr.CurrentProjectDocument, pairs);
                        docMgr.CommitTransaction(false, false);
                        return Result.Succeeded;
                    }
                    else
                    {
                        // When no pairs change, the transaction is still closed through
                        // CommitTransaction, but with the first flag set, and the command returns
                        // Cancelled.
                        docMgr.CommitTransaction(true, false);
                    }

                }
            }
            else
            {
                MessageBox.Show(Localization.GetString("messageNoInsertedOpenings"), CurrentComponent.InstalledComponent.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Inserts or modifies MEP openings from an interference-check XML file. The opening family
        /// names are read from the configuration folder for the document's unit system and checked
        /// against the library first. A missing library family ends the command with a warning that
        /// includes the library path.
        /// </summary>
        private Result InsertModifyOpenings(ConfigurationVM config)
        {
            if (FormUtilities.CheckIfFormIsAlreadyOpenAndBringToFron(GlobalParametersOpenings.FormName_InsertModifyOpenings))
            {
                return Result.Cancelled;
            }

            string pathToLibrary = LibraryUtilities.GetLibraryLocation(uiApp.ActiveUIDocument.Document.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent), true);
            SelectedOpeningFamilyNames selectedFamilyNames =
                    SelectedOpeningFamilyNames.OpenConfig(ConfigManagerCutOpening.GetCOConfigurationsFolderPath(), uiApp.ActiveUIDocument.Document.DisplayUnitSystem);
            if (!selectedFamilyNames.ExtractAvailableFamiliesAndCheckSelected(pathToLibrary))
            {
                MessageBox.Show(String.Format(Localization.GetString("messageNoFamiliesInLibrary"), pathToLibrary), CurrentComponent.InstalledComponent.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return Result.Cancelled;
            }

            // Repeats until a file loads, the user cancels browsing (Cancelled), or the user
            // declines to pick another file.
            while (true)
            {
                BrowseInterferenceFile browseIFileForm = new BrowseInterferenceFile();
                browseIFileForm.FileFilter = "XML files (*.xml)|*.xml";
                browseIFileForm.HeaderForFileSelection = Localization.GetString(
                    "labelSelectInterferenceXMLCheckDataFile",
                    "Select XML file from interference check report:");

                var browseResult = browseIFileForm.ShowDialog();
                if (browseResult != true)
                {
                    return Result.Cancelled;
                }

                string xmlFilePath = browseIFileForm.FilePath;
                InsertModifyOpeningsShowManger manager = new InsertModifyOpeningsShowManger(uiApp, config, xmlFilePath);
                // The false flag is passed here and to ShowInsertModifyOpeningsForm, where the
                // revision command passes true.
                if (manager.InitFormData(selectedFamilyNames, pathToLibrary, false))
                {
                    browseIFileForm = null;
                    return manager.ShowInsertModifyOpeningsForm(false);
                }

                if (MessageBox.Show(Localization.GetString("messageSelectAnotherFileQuestion"),
                CurrentComponent.InstalledComponent.DisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes)
                {
                    // Declining another file ends the command as Succeeded, so the outer
                    // transaction is committed if it is still open.
                    return Result.Succeeded;
                }
            }
        }        

        /// <summary>
        /// Same checks as InsertModifyOpenings, but no XML file is involved. The manager gets an
        /// empty path and the true flag in both calls.
        /// </summary>
        private Result OpeningsRevision(ConfigurationVM config)
        {
            if (FormUtilities.CheckIfFormIsAlreadyOpenAndBringToFron(GlobalParametersOpenings.FormName_InsertModifyOpenings))
            {
                return Result.Cancelled;
            }

            string pathToLibrary = LibraryUtilities.GetLibraryLocation(uiApp.ActiveUIDocument.Document.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent), true);
            SelectedOpeningFamilyNames selectedFamilyNames =
                    SelectedOpeningFamilyNames.OpenConfig(ConfigManagerCutOpening.GetCOConfigurationsFolderPath(), uiApp.ActiveUIDocument.Document.DisplayUnitSystem);
            if (!selectedFamilyNames.ExtractAvailableFamiliesAndCheckSelected(pathToLibrary))
            {
                MessageBox.Show(String.Format(Localization.GetString("messageNoFamiliesInLibrary"), pathToLibrary), CurrentComponent.InstalledComponent.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return Result.Cancelled;
            }

            InsertModifyOpeningsShowManger manager = new InsertModifyOpeningsShowManger(uiApp, config, string.Empty);
            if (manager.InitFormData(selectedFamilyNames, pathToLibrary, true))
            {
                return manager.ShowInsertModifyOpeningsForm(true);
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Starts the interference report reader. It stops if the reader form is already open or if
        /// BrowseHtmlShowManger still holds a browse form in fBIF. It always returns Cancelled; the
        /// reader form is reached later through the InvokeReaderForm callback.
        /// </summary>
        private Result ReadInterferenceDataElementsWithReportModelles()
        {
            if (FormUtilities.CheckIfFormIsAlreadyOpenAndBringToFron(GlobalParametersOpenings.FormName_ReadElementsModless))
            {
                return Result.Cancelled;
            }
            if (BrowseHtmlShowManger.fBIF != null)
            {
                return Result.Cancelled;
            }
            BrowseHtmlShowManger browseHtmlShowManger = new BrowseHtmlShowManger(
                uiApp,
                LibraryUtilities.GetLibraryLocation(uiApp.ActiveUIDocument.Document.DisplayUnitSystem,
                LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent), true));

            browseHtmlShowManger.ShowReadHtmlForm(InvokeReaderForm);

            return Result.Cancelled;
        }

        /// <summary>
        /// Callback run by BrowseHtmlShowManger once a report is chosen. It builds the reader
        /// manager for that file, loads the analyzed model data and library location, then shows
        /// the reader form.
        /// </summary>
        public static void InvokeReaderForm(UIApplication uiApp, ModelDataAnalyzer modelData, ConfigurationVM config, string htmlFilePath, string libraryLocation)
        {
            ReaderShowManger readManger = new ReaderShowManger(uiApp, config, htmlFilePath);
            readManger.InitFormData(modelData, libraryLocation);
            readManger.ShowReadHtmlForm();
        }

        /// <summary>
        /// Inserts or updates fire dampers from an interference report. It requires a saved damper
        /// mapping for the document with at least one mapping entry; otherwise it shows a notice
        /// and returns Cancelled.
        /// </summary>
        private Result InsertUpdateFireDampersWithReport()
        {
            if (FormUtilities.CheckIfFormIsAlreadyOpenAndBringToFron(GlobalParametersOpenings.FormName_InsertModifyDampers))
            {
                return Result.Cancelled;
            }
            var treeDampersMappingInformation = MappingPersistance.ReadDampertMappingInfoForDocument(uiApp.ActiveUIDocument.Document);
            if (treeDampersMappingInformation != null && !CollectionUtils.IsNullOrEmptyIList(treeDampersMappingInformation.MappingElementsInfo))
            {
                BrowseInterferenceFileWithReportDampers browseInterferenceFileWithReportDampers = new BrowseInterferenceFileWithReportDampers();
                // The browse dialog can reopen the mapping form itself, so the user can fix the
                // mapping without leaving the command.
                browseInterferenceFileWithReportDampers.EditConfigFunction = ConfigureDampersByMappingTypes;
                browseInterferenceFileWithReportDampers.HelpUrl = EHelpWeb.GetHelpURL();
                browseInterferenceFileWithReportDampers.InitModelDataAnalyzer(uiApp, treeDampersMappingInformation, InsertModifyDampersShowManger.ModelessDomainName);
                if (browseInterferenceFileWithReportDampers.ShowDialog().GetValueOrDefault())                
                {
                    var pathToLibrary = LibraryUtilities.GetLibraryLocation(uiApp.ActiveUIDocument.Document.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent), true);

                    InsertModifyDampersShowManger manager = new InsertModifyDampersShowManger(uiApp);
                    // Initialization uses the model data, mapping configuration and report path
                    // that the browse dialog collected.
                    if (manager.InitFormData(pathToLibrary, browseInterferenceFileWithReportDampers.ModelData, browseInterferenceFileWithReportDampers.MappingConfiguration, browseInterferenceFileWithReportDampers.HtmlFilePath))
                    {
                        browseInterferenceFileWithReportDampers = null;
                        return manager.ShowInsertModifyOpeningsForm();
                    }
                }
                // If the browse dialog closes without OK or the manager fails to initialize, the
                // result is still Succeeded, so the outer transaction is committed and the group
                // assimilated.
                return Result.Succeeded;
            }
            else
            {
                MessageBox.Show(Localization.GetString("messageMappingElementsNotFound"), Localization.GetString("commandInsertDuctAccesories"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            return Result.Cancelled;
        }

        private Result InsertUpdateFireDampers()
        {
            if (FormUtilities.CheckIfFormIsAlreadyOpenAndBringToFron(GlobalParametersOpenings.FormName_InsertModifyDampers))
            {
                return Result.Cancelled;
            }

            string pathToLibrary = LibraryUtilities.GetLibraryLocation(uiApp.ActiveUIDocument.Document.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent), true);
            InsertModifyDampersShowManger manager = new InsertModifyDampersShowManger(uiApp);
            if (manager.InitFormData(pathToLibrary))
            {
                return manager.ShowInsertModifyOpeningsForm();
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Passes StartWithProtection as the delegate given to the licensing manager;
        /// StartProtected does the actual work.
        /// </summary>
        public void Start()
        {
            LicencingManager.LaunchProtectedTool(this.StartWithProtection);
        }

        public void StartWithProtection()
        {
            StartProtected();
            
        }

        /// <summary>
        /// Runs the selected command from start to finish, in this order: environment setup,
        /// configuration files, configuration checks, transaction group and transaction, shared
        /// parameter file, handler dispatch, then commit or rollback by Result.
        /// </summary>
        public void StartProtected()
        {
            // The culture is reset before the language is chosen, and the decimal format is set
            // after it. The app domain is then initialised with that language and the product
            // data.
            Culture.ResetCurrentCultureToOriginal();
            
            Localization.Language = BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetDesiredLanguage(CurrentPackage.InstalledPackage.Language);
            Culture.SetEnglishDecimalNumberFormat();
            BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.InitAppDomain(
                Localization.Language,
                Properties.Resources.ApplicationData_ProductC22,
                Properties.Resources.ApplicationData_SubProductC22,
                EHelpWeb.GetHelpURL(),
                CurrentComponent.Component.DisplayName);
            BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.SetComponentName(CurrentComponent.Component.Definition.Name);
            BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.SetComponentLibaryPath(LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent));
            BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.SetValue("BraveNo.Revit.Extentions.UseCurrentSharedFile", "true");
            // Removed first, so the handler is subscribed once however many commands run.
            System.Windows.Forms.Application.ThreadException -= OnGuiUnhandedException;
            System.Windows.Forms.Application.ThreadException += OnGuiUnhandedException;

            // Despite its name, extractedDbSharedFileDir is a file path, the shared parameters
            // file name inside the application data folder.
            string componentLibraryDir = LibraryUtilities.GetLibraryLocation(uiApp.ActiveUIDocument.Document.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent), false);
            string extractedDbSharedFileDir = System.IO.Path.Combine(BraveNo.Utilities.AppDomainUtils.ApplicationData.GetApplicationDataAndToolFolder(), GlobalParametersOpenings.File_T4R_Cut_Opening_SharedParameters);

            // Copies configuration files from the library before the default configuration is read
            // on the following lines.
            OnAppStart(componentLibraryDir, extractedDbSharedFileDir);
            // Stays Failed if the action matches no switch case, which leads to rollback of the
            // transaction and the group.
            Result = Result.Failed;
            ConfigurationVM configVM = null;
            // These actions run without a ConfigurationVM. Every other action needs one, so only
            // these four keep configVM null here.
            if (action != "commandConfiguration"
                && action != "commandMapTypesToDuctAccesories"
                && action != "commandInsertUpdateFireDampers"
                && action != "commandInsertUpdateStructuralOpenings")
            {
                if (GlobalParametersOpenings.PRO)
                {
                    configVM = ConfigManagerCutOpening.GetDefaultConfigStatic();
                    // A missing default configuration, or one still named with the placeholder "--
                    // Select Configuration --", stops the command with Cancelled before any
                    // transaction opens.
                    if (configVM == null || configVM.ConfigurationName == "-- Select Configuration --")
                    {
                        MessageBox.Show(Localization.GetString("messagePleaseRunConfiguration"), CurrentComponent.InstalledComponent.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        Result = Result.Cancelled;
                        return;
                    }
                }
                else
                {
                    // In the non-PRO edition a fresh configuration is built with modeless dialogs
                    // turned on.
                    configVM = new ConfigurationVM();
                    configVM.MainSettings = new MainSettingsVM();
                    configVM.MainSettings.UseModelessDialogs = true;
                }
            }

            // Returns before the transaction group exists, so nothing has to be rolled back;
            // Result is still Failed.
            if (GlobalErrorHandler.HaveGlobalErrors())
            {
                return;
            }

            Localization.DebugMode = false;

            this._transactionGroup = new TransactionGroup(uiApp.ActiveUIDocument.Document);
            this._transactionGroup.Start(CurrentComponent.Component.DisplayName);

            // A transaction is created only when the caller supplied none. Failures go to the
            // preprocessor, and failures are cleared after a rollback.
            if (currentTransaction == null)
            {
                currentTransaction = new Transaction(uiApp.ActiveUIDocument.Document);
                FailureHandlingOptions option = currentTransaction.GetFailureHandlingOptions();
                option.SetFailuresPreprocessor(new FailureHandlingPreprocessor(this.uiApp));
                option.SetClearAfterRollback(true);
                currentTransaction.SetFailureHandlingOptions(option);
            }
            // A supplied transaction that has already started is left as it is, not started again.
            if (currentTransaction.GetStatus() == TransactionStatus.Uninitialized)
            {
                this.currentTransaction.Start(CurrentComponent.Component.DisplayName);
            }


            RevitExtensionsDynamicUpdate.TurnOffRevitExtensionsDynamicUpdate(
                uiApp.ActiveUIDocument.Document);
            try
            {
                //Start replacing Shared parameters
                string librarySharedFile = System.IO.Path.Combine(componentLibraryDir, GlobalParametersOpenings.File_T4R_Cut_Opening_SharedParameters);
                // The library's shared parameters file is copied only when no copy exists yet, so
                // an existing user file is kept. If neither file exists, an empty file is created
                // so the path can still be used. Errors are ignored.
                if (System.IO.File.Exists(librarySharedFile) && !System.IO.File.Exists(extractedDbSharedFileDir))
                {
                    System.IO.File.Copy(librarySharedFile, extractedDbSharedFileDir, true);
                }
                else if (!System.IO.File.Exists(librarySharedFile) && !System.IO.File.Exists(extractedDbSharedFileDir))
                {
                    System.IO.File.Create(extractedDbSharedFileDir).Dispose();
                }
            }
            catch
            {
                // Do nothing, continue with the rest
            }

            try
            {
                Nl.ResetTimer(CurrentPackage.Package);

                // Modeless commands register their manager's enqueue delegate and domain with
                // TaskExecutor, then commit the outer transaction so their forms can open their
                // own. Fire dampers do this unconditionally. Structural openings never do, because
                // configVM is null for that action.
                switch (action)
                {
                    case "commandConfiguration":
                        Result = ConfigurationWPF();
                        break;
                    case "CommandStructuralOpeningsConfig":
                        Result = StructuralConfigurationWPF();
                        break;
                    case "commandReadElements":
                        if (configVM != null && configVM.MainSettings.UseModelessDialogs)
                        {
                            TaskExecutor.SetModellesTaskExecutor(ReaderShowManger.EnqueueTask, ReaderShowManger.ModelessDomainName);
                            try { currentTransaction.Commit(); } catch { }
                        }
                        Result = ReadInterferenceDataElementsWithReportModelles();
                        break;                   
                    case "CommandInsertModifyOpenings":
                        if (configVM != null && configVM.MainSettings.UseModelessDialogs)
                        {
                            TaskExecutor.SetModellesTaskExecutor(InsertModifyOpeningsShowManger.EnqueueTask, InsertModifyOpeningsShowManger.ModelessDomainName);
                            try { currentTransaction.Commit(); } catch { }
                        }
                        // configVM is cleared only after the modeless check above has used it, so
                        // the non-PRO insert handler receives null.
                        if (!GlobalParametersOpenings.PRO)
                        {
                            configVM = null;
                        }
                        Result = InsertModifyOpenings(configVM);
                        break;
                    case "CommandDeleteAllOpenings":
                        Result = DeleteAllOpenings();
                        break;
                    case "commandMepOpeningsRevision":
                        if (configVM != null && configVM.MainSettings.UseModelessDialogs)
                        {
                            TaskExecutor.SetModellesTaskExecutor(InsertModifyOpeningsShowManger.EnqueueTask, InsertModifyOpeningsShowManger.ModelessDomainName);
                            try { currentTransaction.Commit(); } catch { }
                        }
                        Result = OpeningsRevision(configVM);
                        break;                    
                    case "CommandJoinUnjoinOpenings":
                        // Committed first because JoinUnjoinOpenings starts its own transaction
                        // through the document manager.
                        try { currentTransaction.Commit(); } catch { }
                        Result = JoinUnjoinOpenings(configVM);
                        break;
                    case "commandInsertUpdateStructuralOpenings":
                        if (configVM != null && configVM.MainSettings.UseModelessDialogs)
                        {
                            TaskExecutor.SetModellesTaskExecutor(StructuralOpeningsShowManger.EnqueueTask, StructuralOpeningsShowManger.ModelessDomainName);
                            try { currentTransaction.Commit(); } catch { }
                        }
                        Result = InsertUpdateStructuralOpenings(configVM);
                        break;
                    case "commandMapTypesToDuctAccesories":
                        try { currentTransaction.Commit(); } catch { }
                        Result = ConfigureDampersByMappingTypes(uiApp);
                        break;
                    case "commandInsertUpdateFireDampers":
                        TaskExecutor.SetModellesTaskExecutor(InsertModifyDampersShowManger.EnqueueTask, InsertModifyDampersShowManger.ModelessDomainName);
                        try { currentTransaction.Commit(); } catch { }
                        Result = InsertUpdateFireDampersWithReport();
                        break;
                }

                // Hides any progress window left open by a handler before the transaction is
                // finished.
                Progress.Hide();
                try
                {
                    if (Result == Result.Succeeded)
                    {
                        // Each transaction is touched only if still Started, because many handlers
                        // already committed it. Succeeded commits it; any other result rolls it
                        // back.
                        if (this.currentTransaction != null && this.currentTransaction.GetStatus() == TransactionStatus.Started)
                        {
                            currentTransaction.Commit();
                        }
                    } 
                    
                    if(Result != Result.Succeeded)
                    {
                        if (this.currentTransaction != null && this.currentTransaction.GetStatus() == TransactionStatus.Started)
                        {
                            this.currentTransaction.RollBack();
                        }
                      
                    }
                }
                catch { }
                if (Result == Result.Succeeded)
                {
                    try
                    {
                        // Add Undo - Redo names
                        if (this.action != "AddOpenings"
                            && this.action != "ReadElements"
                            && this.action != "ShowOpenings")
                        {
                            this._transactionGroup.SetName(Localization.GetString(this.action));
                        }
                        this._transactionGroup.Assimilate();
                    }
                    catch { }
                }
                else
                {
                    try
                    {

                        // A result other than Succeeded undoes the whole group; errors from the
                        // rollback are ignored.
                        this._transactionGroup.RollBack();
                    }
                    catch { }

                }
            }
            catch (System.Exception)
            {
                // An exception from a handler rolls back the outer transaction if it is Started or
                // Proceed, then the group. Both rollbacks ignore their own errors, and the
                // exception is not rethrown.
                if (currentTransaction.GetStatus() == TransactionStatus.Started || currentTransaction.GetStatus() == TransactionStatus.Proceed)
                {
                    try
                    {
                        currentTransaction.RollBack();
                    }
                    catch
                    {
                    }
                }
                try
                {
                    this._transactionGroup.RollBack();
                }
                catch { }


            }
        }

        /// <summary>
        /// Configuration files are copied from the library only in the PRO edition. The family
        /// names configuration is opened in every edition.
        /// </summary>
        private void OnAppStart(string libaryLocation, string sharedFileLocation)
        {
            if (GlobalParametersOpenings.PRO)
            {
                CopyConfigurationFiles(libaryLocation, sharedFileLocation);
            }

            CopyFamilyNamesConfig(libaryLocation);
        }

        /// <summary>
        /// Creates the configurations folder if needed and opens the family names configuration for
        /// the document's unit system. The returned object is not kept, and all errors are ignored.
        /// </summary>
        private void CopyFamilyNamesConfig(string libraryPath)
        {
            try
            {
                string pathToCMEPfolder = ConfigManagerCutOpening.GetCOConfigurationsFolderPath();
                if (!System.IO.Directory.Exists(pathToCMEPfolder))
                {
                    System.IO.Directory.CreateDirectory(pathToCMEPfolder);
                }
                SelectedOpeningFamilyNames.OpenConfig(pathToCMEPfolder, uiApp.ActiveUIDocument.Document.DisplayUnitSystem);
            }
            catch
            {
                //nothing, don't disturb installation                    
            }
        }

        /// <summary>
        /// Copies each configuration serialized in the library's Configs folder into the user
        /// configurations folder if that file is not there yet. Existing user files are never
        /// overwritten. A failure on one file does not stop the rest.
        /// </summary>
        private void CopyConfigurationFiles(string libraryPath, string sharedFileLocation)
        {
            try
            {
                var serializedConfigInfos = new SerializedTypeProvider(System.IO.Path.Combine(libraryPath, "Configs")).GetObjectsAndFileInfoFromPath<ConfigurationVM>(true);
                if (!CollectionUtils.IsNullOrEmptyIList(serializedConfigInfos))
                {
                    string pathToCMEPfolder = ConfigManagerCutOpening.GetCOConfigurationsFolderPath();
                    if (!System.IO.Directory.Exists(pathToCMEPfolder))
                    {
                        System.IO.Directory.CreateDirectory(pathToCMEPfolder);
                    }
                    foreach (var info in serializedConfigInfos)
                    {
                        try    //we don't want to cause a crash, just do a best effort copy
                        {
                            string confFileName = System.IO.Path.GetFileName(info.FileInformation.Name);
                            string newFileLocation = System.IO.Path.Combine(pathToCMEPfolder, confFileName);
                            if (!System.IO.File.Exists(newFileLocation))
                            {
                                // DefaultConfiguration.xml is not copied. Instead its deserialized
                                // object gets the shared parameters file path from StartProtected
                                // and is persisted through Persist with an empty argument, so the
                                // default configuration points at the user's copy of that file.
                                if (confFileName == "DefaultConfiguration.xml")
                                {
                                    try
                                    {
                                        if (info.Item.MainSettings != null)
                                        {
                                            info.Item.MainSettings.SharedParametersPath = sharedFileLocation;
                                            info.Item.Persist(String.Empty);
                                        }
                                    }
                                    catch
                                    {
                                        //nothing
                                    }
                                }
                                else
                                {
                                    System.IO.File.Copy(info.FileInformation.FullName, newFileLocation, true);
                                }
                            }
                        }
                        catch
                        {
                            //nothing, don't disturb installation
                        }
                    }
                }
            }
            catch { } //we do best effort, we don't want to disturb installation  
        }

        /// <summary>
        /// Handler for Windows Forms thread exceptions, subscribed in StartProtected; it forwards
        /// the exception to HandleUnhandledException.
        /// </summary>
        public static void OnGuiUnhandedException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            HandleUnhandledException(e.Exception);
        }

        /// <summary>
        /// Only UnauthorizedAccessException produces a message: a warning box titled with the
        /// component name from the app domain. Any other exception type produces no message.
        /// </summary>
        private static void HandleUnhandledException(Object o)
        {
             Exception ex = o as Exception;
            if (ex is UnauthorizedAccessException)
            {
                string messgae = String.Empty;
                string title = BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName();
                if (ex != null)
                {
                    messgae = ex.Message;
                }
                else
                {
                    messgae = o.ToString();
                }
                MessageBox.Show(messgae, title, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

            }
        }
    }
}
