/*
 * Renumbers the families of one category in a family library. The library's categories and
 * parameters are collected, and dialogs let the user pick a category, a writable string mark
 * parameter and a sort and mark configuration. A mark is then computed for each library type. The
 * marks are written by opening each family file in Revit, setting the parameter on matching family
 * types inside a transaction and a sub-transaction, saving, and refreshing or moving aside the
 * type catalog text file. Families with at least one written type are re-analysed and replaced in
 * the library, the repository is saved, a reload event is published and failures are reported.
 */
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.GetValueViews;
using BraveNo.CommonControls.UI.Progress;
using BraveNo.CommonControls.UI.ReportViews;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.ViewModels;
using BraveNo.Common.Excecutors.Interfaces;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.Model;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using TypeCatalogUtilities = BraveNo.ElementUtils.TypeCatalogUtilities;
using CgTraderWeb = BelvaTro.Revit.SmartBrowser.CgTraderWeb;
using BraveNo.Repository.Repositories.Interfaces;
using BelvaTro.Revit.SmartBrowser;
using BelvaTro.Revit.SmartBrowser.LoggerUtilities;
using BelvaTro.Revit.SmartBrowser.ParameterUtils;
using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.DAL.ExtensionMethods;
using BelvaTro.SmartBrowser.DAL.FamilyManagers;
using BelvaTro.SmartBrowser.DAL.LibraryReaders.LibraryControllers;
using BelvaTro.SmartBrowser.DAL.Services;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Models.Services.FilterByProviders;
using BelvaTro.SmartBrowser.Mui;
using BelvaTro.SmartBrowser.UI.ViewModels.Events;
using BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration;
using BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.Services;
using BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.ViewModels;
using BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.Views;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SaveOptions = Autodesk.Revit.DB.SaveOptions;
using TransactionStatus = Autodesk.Revit.DB.TransactionStatus;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering
{
    /// <summary>
    /// The <see cref="ILibraryElementsNumbererAsync"/> renumbering library elements using <see cref="SortMarkConfiguration.SBSortMarkConfiguration"/> sort and mark configuration
    /// </summary>
    public class SortMarkFamiliesNumberer : ILibraryElementsNumbererAsync
    {
        /// <summary>
        /// Injected aggregator used only to publish the library reload event once renumbering has
        /// succeeded. The configuration dialog gets its own separate aggregator.
        /// </summary>
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Shared Revit context, also handed to the renumberer, the family document provider, the
        /// type filter provider and the configuration view model.
        /// </summary>
        private DocumentContainer _docH;
        /// <summary>
        /// Runs the writing, library update and report as one action. RenumberLibraryElements
        /// assigns its result from inside that action.
        /// </summary>
        private IExecutor<Action> _taskExecutor;
        private IMessageDialogService _messageDialogService;
        /// <summary>
        /// One progress dialog shared by the writing and library-update steps. Each step shows and
        /// initializes it itself, and several places hide it again.
        /// </summary>
        private IProgressDialogService _progressDialogService;
        private ILibraryCategoriesProvider _libraryCategoriesProvider;
        private ILibraryParametersProvider _libraryParametersProvider;
        /// <summary>
        /// Computes the marks for the library types from a configuration. It does not touch family
        /// files.
        /// </summary>
        private LibraryFamiliesRenumberer _elementRenumberer;
        /// <summary>
        /// Opens family files by path and reports an error message and any type catalog information
        /// for each one.
        /// </summary>
        private FamilyRfaDocumentProvider _familyRfaDocumentProvider;

        /// <summary>
        /// The <see cref="SortMarkFamiliesNumberer"/> constructor
        /// </summary>
        /// <param name="docH">Documnet container with all important Revit parameters </param>
        /// <param name="eventAggregator">Used to trigger Library reload for the families which are renubered</param>
        /// <param name="taskExecutor">Used to execute the renumbering in main Revit thread</param>
        /// <param name="messageDialogService">Used to show dialog box in main Revit thread</param>
        public SortMarkFamiliesNumberer(DocumentContainer docH,
                                        IEventAggregator eventAggregator,
                                        IExecutor<Action> taskExecutor,
                                        IMessageDialogService messageDialogService,
                                        IProgressDialogService progressDialogService)
        {
            _docH = docH;
            _eventAggregator = eventAggregator;
            _taskExecutor = taskExecutor;
            _messageDialogService = messageDialogService;
            _progressDialogService = progressDialogService;
            // The category and parameter providers are created here rather than injected, so every
            // numberer instance has its own.
            _libraryCategoriesProvider = new LibraryCategoriesProvider();
            _libraryParametersProvider = new LibraryParametersProvider();
            // The renumberer gets the same dialog and progress services as this class, so its
            // dialogs share the one progress window.
            _elementRenumberer = new LibraryFamiliesRenumberer(_docH, _messageDialogService, _progressDialogService);
            _familyRfaDocumentProvider = new FamilyRfaDocumentProvider(_docH);
        }

        /// <summary>
        /// Main method for renumbering the library elements
        /// </summary>
        /// <param name="libRepository">The library repository which is to be updated after renumbering</param>
        /// <param name="lib">The library which should be renumbered</param>
        public async Task<bool> RenumberLibraryElements(IRepository<Families> libRepository,
                                                        Families lib)
        {
            // Stays false on every early exit, including a cancelled dialog, missing data or any
            // exception. Only the executed write action can set it to true.
            bool result = false;
            try
            {
                /* 1. Get all categories in the library if any*/
                HashSet<CategoryNameAndId> categories = await _libraryCategoriesProvider.CollectCategories(lib);
                // An empty or null category set ends the flow silently, and the method returns
                // false.
                if (!categories.IsNullOrEmpty())
                {
                    /* 2. Get the Category for which the renumbering will be performed */
                    CategoryNameAndId selectedCategory = new SelectItemWithListViewShower<CategoryNameAndId>(new SelectItemViewModel<CategoryNameAndId>(categories.Select(x =>
                    {
                        // Each choice shows the numeric category id as its key and the category
                        // name as its label. The whole category record is carried as the value.
                        return new DisplayModel<CategoryNameAndId>(x.Id.ToString(), x.Name, x);
                    }).ToList()),
                                                     SmartBrowserMui.GetString("globalCaptionSelectCategory", "Select Category"), true).Show();
                    // Null means the selection dialog was cancelled. Nothing else happens in that
                    // case.
                    if (selectedCategory != null)
                    {
                        /* 3. Get the BuiltInCategory from categoryNameAndId */
                        BuiltInCategory bic = (BuiltInCategory)selectedCategory.Id;

                        /* 4. Get all category sort and mark configuration for the selected category from the DB*/
                        List<SBSortMarkConfiguration> categoryConfigs = await SBSortMarkConfiguration.GetAllConfigurations(bic.ToString());

                        /* 5. Get all library elements(families) for the selected category */
                        List<oFamily> elements = lib.Family.FindAll(x => x.CategoryID == selectedCategory.Id);
                        // The families are matched by their numeric category id against the
                        // selected category. A category with no families ends the flow.
                        if (!elements.IsNullOrEmptyIList())
                        {
                            /* 6. Get all available parameters for the elements in the select category*/
                            HashSet<ParameterData> libraryParameters = await _libraryParametersProvider.CollectLibraryParameters(elements);
                            // The parameters come from the matching families only. If there are
                            // none, no mark parameter can be offered.
                            if (!libraryParameters.IsNullOrEmpty())
                            {
                                /* 7. Construct the display models for all library parameter to be presented for selection as mark parameter */
                                List<DisplayModel<ParameterData>> allParamDisplayModels = new List<DisplayModel<ParameterData>>(
                                                libraryParameters.Select(x =>
                                                                     new DisplayModel<ParameterData>(x.ParameterGUID, x.NameSource, x)));

                                /* 8. Filter the display models - keep all display models where the value is with Storage Type=String 
                                 * is not Family parameter is not read only and does not have any formula*/
                                List<DisplayModel<ParameterData>> availableParamDisplayModels = allParamDisplayModels.FindAll(p =>
                                                                                        !p.Value.IsFamilyParameter &&
                                                                                        p.Value.BuiltInStorageType == StorageType.String &&
                                                                                        !p.Value.isReadOnly &&
                                                                                        string.IsNullOrWhiteSpace(p.Value.Formula));

                                /* 9. Create and insert additional element which will be used to set the mark from sort and mark configuration in a mark parameter */
                                ParameterData byConfigParam = null;
                                // The pseudo-parameter that means "use the configuration's own
                                // mark parameter" is offered only when at least one stored
                                // configuration has a mark parameter.
                                if (categoryConfigs.Any(c => c.MarkParameter != null))
                                {
                                    // Inserting at index 0 makes this option the first entry in
                                    // the selection list.
                                    byConfigParam = AdditionalCalculatedParameterDataUtils.ConstructByConfigurationParameterData();
                                    availableParamDisplayModels.Insert(0, new DisplayModel<ParameterData>(byConfigParam.ParameterGUID, byConfigParam.NameSource, byConfigParam));
                                }

                                /* 8. Call sort mark services - this services filters all library parameters 
                                 * and returs only these parameters which can be used as mark parameters*/
                                ISimpleListParameterSelectionProvider<ParameterData> markParameterProvider = new SortMarkWriteToParameterProvider(availableParamDisplayModels);
                                // Returns the parameter the user chose. Null, for example on
                                // cancel, ends the flow.
                                ParameterData markParameter = markParameterProvider.Provide();
                                if (markParameter != null)
                                {
                                    /* 10. remove the additional numbering parameter because this is only reserved numbering parameter */
                                    if (byConfigParam != null)
                                        markParameterProvider.AvailableParameters.RemoveAll(x => x.Value.Equals(byConfigParam));

                                    /* 11. Construct the available numbering parts from the library parameters*/
                                    List<DisplayModel<NumberingPart<ParameterData>>> allNumberingParts =
                                        new List<DisplayModel<NumberingPart<ParameterData>>>(libraryParameters.Select(x =>
                                                                     new DisplayModel<NumberingPart<ParameterData>>(x.ParameterGUID,
                                                                                                                    x.NameSource,
                                                                                                                    new NumberingPart<ParameterData>(x))));
                                    /* 12. Create and insert additional numbering parts and insert it to all numbering parts*/
                                    ParameterData markLabel = AdditionalCalculatedParameterDataUtils.ConstructSortMarkNumberParameterData();
                                    // The computed sort mark number is inserted as the first
                                    // numbering part. It is built with the extra true flag, unlike
                                    // the parts made from library parameters.
                                    allNumberingParts.Insert(0, new DisplayModel<NumberingPart<ParameterData>>(
                                                                        markLabel.ParameterGUID,
                                                                        markLabel.NameSource,
                                                                        new NumberingPart<ParameterData>(markLabel, true)));

                                    /* 13. Create repository manager die to Sort and Mark configurations */
                                    IEventAggregator eventAggregator = new EventAggregator();
                                    // Configurations are stored and listed per category, keyed by
                                    // the built-in category's enum name. The chosen mark parameter
                                    // is passed along as well.
                                    RepositoryManager<SBSortMarkConfiguration> cfgRepManager = SBSortMarkConfiguration.ConstructRepositoryManager(bic.ToString(),
                                                                                                                                               eventAggregator,
                                                                                                                                               markParameter);

                                    /* 14. Create and show configuration and sort library elements view */
                                    SortMarkMainView mainView = new SortMarkMainView(true)
                                    {
                                        Title = SmartBrowserMui.GetString("labelSortAndMarkElements", "Sort and Mark Elements")
                                    };

                                    // The type filters are built once here from the library
                                    // parameters. They go both to the view model and to the
                                    // renumberer, so the marks use the same filters the user saw.
                                    List<IFilterBy<oType, ParameterData, object>> typeFilters = new AvailableTypeFiltersByParameterDataProvider(_docH).Provide(libraryParameters);
                                    SortMarkMainViewModel viewModel = new SortMarkMainViewModel(_docH,
                                                                                                cfgRepManager,
                                                                                                eventAggregator,
                                                                                                selectedCategory,
                                                                                                markParameter,
                                                                                                allParamDisplayModels,
                                                                                                allNumberingParts,
                                                                                                markParameterProvider,
                                                                                                typeFilters);
                                    // The view model closes the dialog by raising its Close event.
                                    viewModel.Close += mainView.CloseView;
                                    mainView.DataContext = viewModel;
                                    // ShowDialog returns a nullable bool. A null or false result,
                                    // such as closing the window, is treated as cancel.
                                    if (mainView.ShowDialog().GetValueOrDefault())
                                    {
                                        /* 15. After the sort and mark configuration is selected produce the calculated marks for the elements using selected configuration */
                                        SBSortMarkConfiguration markingConfig = viewModel.CurrentConfig;
                                        if (markingConfig != null)
                                        {
                                            // Computes a mark for each filtered type of the
                                            // selected families without writing anything.
                                            ElementRenumbererResult<ElementAndCalculatedNumber<oType>> calculateMarksResult = _elementRenumberer.RenumberElements(markingConfig, elements, typeFilters);
                                            // Continues only when the result exists and has at
                                            // least one marked item. A null result makes the
                                            // comparison false.
                                            if (!calculateMarksResult?.MarkedItems.IsNullOrEmptyIList() == true)
                                            {
                                                // Writing, library update, reload and report all run
                                                // inside this one executed action, in that order.
                                                _taskExecutor.Execute(() =>
                                                {
                                                    /* 6. Write the calculated mark to mark parameter in library element family documents */
                                                    NumberingResult numberingFamiliesResult = WriteCalculatedMarks(markingConfig.MarkParameter, calculateMarksResult);

                                                    /* 13. Update all renumbered elements in library */
                                                    result = numberingFamiliesResult.AnyValid();
                                                    if (result)
                                                    {
                                                        // Only families with at least one successfully
                                                        // written type are re-read into the library.
                                                        // Families that failed completely keep their old
                                                        // entries.
                                                        UpdateFamiliesInLibrary(libRepository, lib
                                                                                     , numberingFamiliesResult.RenumberedFamilies.FindAll(x => x.RenumberedTypes.Any(t => t.Success)));
                                                        // Published after the repository is saved, so the
                                                        // reloaded library reflects the new marks.
                                                        _eventAggregator.GetEvent<ReloadCurrentLibraryChangedEvent>().Publish();
                                                    }
                                                    // Hides the progress dialog before the report window
                                                    // opens, so the two are not shown together.
                                                    _progressDialogService.Hide();
                                                    /* 14. Show report for the renumbering results */
                                                    ShowReport(selectedCategory.Name, markingConfig.MarkParameter, numberingFamiliesResult);
                                                });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Also reached after an exception or an early exit. The progress dialog is hidden on
            // every path out of the method.
            _progressDialogService.Hide();
            return result;
        }

        /// <summary>
        /// This is the main method responcible writing the renumbered marks to library element families
        /// </summary>
        private NumberingResult WriteCalculatedMarks(ParameterData markParameter,
                                                     ElementRenumbererResult<ElementAndCalculatedNumber<oType>> calculatedMarksResult)
        {
            // Collects one entry per family file processed. It is returned as it stands on cancel
            // or on an unexpected exception.
            NumberingResult numberingFamiliesResult = new NumberingResult();
            try
            {
                // Types are grouped by family file path, so each file is opened and saved once.
                // For example, three types of Door.rfa form one group.
                IEnumerable<IGrouping<string, ElementAndCalculatedNumber<oType>>> elementsGrouppedByPath = calculatedMarksResult.MarkedItems.GroupBy(x => x.Element.Family.Path);

                /* Iterate the elements grouped by path */
                int printCount = 0;
                // The group count sets the progress range: one step per family file, not per type.
                int allCount = elementsGrouppedByPath.Count();
                _progressDialogService.Show(SmartBrowserMui.GetString("labelNumberingElements", "Numbering Elements"), true);
                _progressDialogService.ProgressInit(allCount);
                _progressDialogService.ShowCancelButton();
                foreach (IGrouping<string, ElementAndCalculatedNumber<oType>> elementsGroupByPath in elementsGrouppedByPath)
                {
                    // The family is taken from the group's first element, since all elements in a
                    // group share the same path.
                    FamilyNumberingResult familyResult = new FamilyNumberingResult()
                    {
                        Family = elementsGroupByPath.FirstOrDefault()?.Element?.Family
                    };

                    /* 1. Check if the operation was aborted by user and return all so far renumbered families*/
                    if (_progressDialogService.WasTerminatedByUser())
                    {
                        // Stops before this family is processed. Its result is not added, and the
                        // families finished so far are returned.
                        return numberingFamiliesResult;
                    }

                    string path = elementsGroupByPath.Key;
                    _progressDialogService.SetComment($"{++printCount}/{allCount} {path}");
                    // The file must exist and the read-only attribute call must report true.
                    // Otherwise the family gets a not-found message and is not opened.
                    if (path.FileExists() && path.RemoveReadOnlyAtribute())
                    {
                        Transaction tr = null;
                        Document doc = null;
                        try
                        {
                            /* 1. Opne the family document */
                            FamilyRfaDocumentProviderResult openDocResult = _familyRfaDocumentProvider.Open(path);
                            // A non-blank error message from opening becomes the family's message.
                            // Nulling the result then skips all document work for this file.
                            if (!string.IsNullOrWhiteSpace(openDocResult.ErrorMessage))
                            {
                                familyResult.RenumberingMessage = openDocResult.ErrorMessage;
                                openDocResult = null;
                            }
                            if (openDocResult != null)
                            {
                                doc = openDocResult.Doc;
                                tr = new Transaction(doc);
                                // One outer transaction per family, named after the component's
                                // display name. SetMarkValue runs its sub-transaction inside it.
                                tr.Start(CurrentComponent.Component.DisplayName);
                                /* 2. Get all libraryTypes for the family and assign the mark to the mark parameter */
                                familyResult.RenumberedTypes = SetMarkValue(doc, markParameter, elementsGroupByPath.ToList());
                                /* 3. Commit transaction and save document if any types are successfully renumbered */
                                if (familyResult.RenumberedTypes.Any(x => x.Success))
                                {
                                    // The transaction is committed only if it is still open, and
                                    // saving follows only when at least one type was written.
                                    if (tr.GetStatus() == TransactionStatus.Started)
                                        tr.Commit();
                                    // The save options come from a helper that takes the document
                                    // and sets its preview image.
                                    SaveOptions saveOptions = FamilyVersionUpgrade.SetPreviewImageForSaveOptions(doc);
                                    doc.Save(saveOptions);
                                    try
                                    {
                                        bool catalogUpdated = false;
                                        /* 4. After the family is saved update the type catalog if any exist*/
                                        if (openDocResult.TypeCatalogInfo != null)
                                        {
                                            // The same transaction object is started again,
                                            // because regenerating and exporting the catalog
                                            // changes the document's types.
                                            tr.Start(CurrentComponent.Component.DisplayName);
                                            TypeCatalogUtilities.TypeCatalogInfo typeCatalogInfo = TypeCatalogUtilities.TypeCatalogInfo.GenerateTypeCatalog(doc);
                                            // Both steps must report true for the commit: reducing
                                            // the types for the catalog and exporting the text
                                            // file. Otherwise every catalog change is rolled back.
                                            if (typeCatalogInfo?.AddTypeCatalogTypeAndRemoveAllOtherTypes() == true &&
                                                typeCatalogInfo?.Export() == true)
                                            {
                                                catalogUpdated = true;
                                                tr.Commit();
                                            }
                                            else
                                                tr.RollBack();
                                        }
                                        /* 5. If there are no catalogs or the catalog update fail to write the .txt (TypeCatalog file) 
                                         * file for the family some of the elements in the Type Check Element command can not be opened because the type catalog is missing */
                                        if (openDocResult.TypeCatalogInfo == null || (openDocResult.TypeCatalogInfo != null && !catalogUpdated))
                                        {
                                            if (path.Replace(".rfa", ".txt").FileExists())
                                            {
                                                // The file is renamed with a timestamp. For example,
                                                // Door.txt becomes Door.<timestamp>.txt in the same
                                                // folder, and the .rfa itself is untouched.
                                                path.Replace(".rfa", ".txt").MoveFile(path.Replace(".rfa", "." + CgTraderWeb.Functions.GetTimestampWithHoursAndMinutes(DateTime.Now, true) + ".txt"));
                                            }
                                        }
                                    }
                                    catch { }
                                    // Closed after the type catalog step, which still reads the
                                    // document.
                                    doc.Close(false);
                                }
                                else
                                {
                                    // No type was written, so the changes are rolled back and the
                                    // file is closed without saving.
                                    if (tr.GetStatus() == TransactionStatus.Started)
                                        tr.RollBack();
                                    doc.Close(false);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Cleanup on failure: roll back if still open and close without
                            // saving. Each step is guarded so one failure does not skip the other.
                            if (doc != null)
                            {
                                try
                                {
                                    if (tr != null && tr.GetStatus() == TransactionStatus.Started)
                                        tr.RollBack();
                                }
                                catch { }
                                try
                                {
                                    doc.Close(false);
                                }
                                catch { }
                            }
                            // The exception text becomes the family-level message, which
                            // ShowReport lists under the family's key.
                            familyResult.RenumberingMessage = ex.Message;
                        }
                    }
                    else
                        familyResult.RenumberingMessage = string.Format(SmartBrowserMui.GetString("messageNotFoundFile", ""), path);
                    // Every processed family is recorded, whether it succeeded or not, so the
                    // report count includes failures.
                    numberingFamiliesResult.RenumberedFamilies.Add(familyResult);
                    // Advances one step per family file, including files that were not found or
                    // failed to open.
                    _progressDialogService.ProgressNext();
                }
            }
            catch (Exception)
            {
            }
            _progressDialogService.Hide();
            return numberingFamiliesResult;
        }

        /// <summary>
        /// Assign the calculated type mark number for the type in the select mark parameter
        /// </summary>
        /// <param name="familyDocument">Family documet in which should be written the renumbered mark value </param>
        /// <param name="markParameter">The mark parameter in which should be written the calculated mark value</param>
        /// <param name="typesWithResult">Family types wit calculated marks</param>
        private List<TypeNumberingResult> SetMarkValue(Document familyDocument,
                                                       ParameterData markParameter,
                                                       List<ElementAndCalculatedNumber<oType>> typesWithResult)
        {
            // Holds one result per family type found in the document, plus one per library type
            // that no document type matched.
            List<TypeNumberingResult> typeResults = new List<TypeNumberingResult>();
            //  Title has the name of family document
            string objectName = familyDocument.Title.Replace(".rfa", string.Empty);

            /* 2. Write the calculated mark to the family type element in library xml */
            SubTransaction tr = new SubTransaction(familyDocument);
            try
            {
                tr.Start();
                // FamilyManager.Set writes to the current type, which is why each family type is
                // made current before its value is set.
                FamilyManager famManager = familyDocument.FamilyManager;
                FamilyTypeSet famTypes = famManager.Types;
                /* 2.1. Check what file is and get all types parameter datas*/
                if (famTypes.Size > 0)
                {
                    /* 2.1.1. Find element type for the family type set*/
                    FamilyType currFamType = null;
                    try
                    {
                        // Remembers the type that was current so it can be restored afterwards. If
                        // reading it fails, the type is not restored.
                        currFamType = famManager.CurrentType;
                    }
                    catch { }
                    /* 2.2.2. Iterate the family types and assign the calculated value for the mark parameter */
                    foreach (FamilyType famType in famTypes)
                    {
                        string famTypeName = "";
                        TypeNumberingResult typeResult = new TypeNumberingResult();
                        try
                        {
                            // Setting the current type comes first, so the later Set call applies
                            // to this type only.
                            famManager.CurrentType = famType;
                            famTypeName = famType.Name;
                            if (string.IsNullOrWhiteSpace(famTypeName.Trim()))
                            {
                                // A family type with a blank name is matched by the family's file
                                // name instead. For example, a blank type in Door.rfa is matched
                                // as Door.
                                famTypeName = objectName;
                            }
                            foreach (ElementAndCalculatedNumber<oType> type in typesWithResult)
                            {
                                // Library types are matched to family types by exact name only.
                                if (type != null && type.Element.Name == famTypeName)
                                {
                                    typeResult.Type = type.Element;
                                    // Looks up the family parameter that matches the chosen mark
                                    // parameter.
                                    FamilyParameter libElemetFamMarkParam = famManager.GetParameter(markParameter);
                                    if (libElemetFamMarkParam != null)
                                    {
                                        try
                                        {
                                            famManager.Set(libElemetFamMarkParam, type.CalculatedMark);
                                            typeResult.Success = true;
                                            // The continue only skips the parameter-not-found
                                            // message below. The loop then goes on checking the
                                            // remaining library entries.
                                            continue;
                                        }
                                        catch (Exception ex)
                                        {
                                            typeResult.RenumberingMessage = ex.Message;
                                            continue;
                                        }
                                    }
                                    // Reached only when the family has no matching parameter. The
                                    // type is counted as found but not written.
                                    typeResult.RenumberingMessage = string.Format(SmartBrowserMui.GetString("messageParameterNotFound", ""), markParameter.ParameterName);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            typeResult.RenumberingMessage = ex.Message;
                        }
                        // A named family type with no library counterpart gets a placeholder type
                        // and a not-found message. A blank-named type with no match is left out
                        // entirely.
                        if (typeResult.Type == null && !string.IsNullOrWhiteSpace(famType.Name?.Trim()))
                        {
                            typeResult.Type = new oType()
                            {
                                Name = famTypeName
                            };
                            typeResult.RenumberingMessage = string.Format(SmartBrowserMui.GetString("messageFamilyTypeNotFound", ""), famTypeName);
                        }
                        else if (typeResult.Type == null && string.IsNullOrWhiteSpace(famType.Name?.Trim()))
                            continue;

                        // Every result added here has a non-null Type, which the name check in the
                        // next loop relies on.
                        typeResults.Add(typeResult);
                    }
                    foreach (ElementAndCalculatedNumber<oType> type in typesWithResult)
                    {
                        // Library types that matched no family type by name are reported as not
                        // found. For example, a library type named 900x2100 that is missing from
                        // the file gets such an entry.
                        if (!typeResults.Any(x => x.Type.Name == type.Element.Name))
                        {
                            TypeNumberingResult typeResult = new TypeNumberingResult();
                            typeResult.Type = type.Element;
                            typeResult.RenumberingMessage = string.Format(SmartBrowserMui.GetString("messageFamilyTypeNotFound", ""), type.Element.Name);
                            typeResults.Add(typeResult);
                        }
                    }

                    try
                    {
                        // Restores the previously current type so the saved family opens on the
                        // same type as before.
                        if (currFamType != null)
                            famManager.CurrentType = currFamType;
                    }
                    catch { }
                }
                else
                {
                    /* 2.3.2. Created family type and assign the calculated value for the mark parameter */
                    TypeNumberingResult typeResult = new TypeNumberingResult();
                    try
                    {
                        // A family without types gets one new type named after the file, and the
                        // marks are set on it.
                        FamilyType currFamType = famManager.NewType(objectName);
                        famManager.CurrentType = currFamType;
                        // One result object is reused for every library entry. It ends up naming
                        // the last entry, and once Success is true the fallback below is skipped
                        // for later entries.
                        foreach (ElementAndCalculatedNumber<oType> type in typesWithResult)
                        {
                            typeResult.Type = type.Element;
                            FamilyParameter libElemetFamMarkParam = famManager.GetParameter(markParameter);
                            if (libElemetFamMarkParam != null)
                            {
                                try
                                {
                                    famManager.Set(libElemetFamMarkParam, type.CalculatedMark);
                                    typeResult.Success = true;
                                }
                                catch (Exception ex)
                                {
                                    typeResult.RenumberingMessage = ex.Message;
                                }
                            }

                            if (!typeResult.Success)
                            {
                                Parameter famDocparMark = null;
                                /* Get the mark parameter in the family document of the type*/
                                if (markParameter.BuiltInParam != BuiltInParameter.INVALID)
                                    famDocparMark = familyDocument.OwnerFamily.GetParameter(markParameter.BuiltInParam);
                                if (famDocparMark == null)
                                    famDocparMark = familyDocument.OwnerFamily.GetParameter(markParameter.ParameterName);
                                if (famDocparMark != null)
                                {
                                    try
                                    {
                                        famDocparMark.Set(type.CalculatedMark);
                                        typeResult.Success = true;
                                        // The continue skips the not-found message, which is meant
                                        // only for when neither lookup found a parameter.
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        typeResult.RenumberingMessage = ex.Message;
                                        continue;
                                    }
                                }
                                typeResult.RenumberingMessage = string.Format(SmartBrowserMui.GetString("messageParameterNotFound", ""), markParameter.ParameterName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        typeResult.RenumberingMessage = ex.Message;
                    }
                    // Exactly one result is added on this branch, whatever the number of library
                    // entries.
                    typeResults.Add(typeResult);
                }

                // Commits only the sub-transaction. The outer transaction in WriteCalculatedMarks
                // decides whether anything is kept.
                tr.Commit();
            }
            catch (Exception ex)
            {
                try
                {
                    // Unexpected errors are logged with the family name. A logging failure is
                    // ignored so that the rollback still happens.
                    LoggingUtilities.WriteToLogFile(string.Format(Ac.Mui.Localization.GetString("messageUnexpecterErrorOccurred"),
                                                                  objectName, "", ex.Message));
                }
                catch { }
                if (tr.GetStatus() == TransactionStatus.Started)
                    tr.RollBack();
            }
            // Disposed on both the success and the failure path, before the results are returned.
            tr.Dispose();
            return typeResults;
        }

        /// <summary>
        /// Update all libray elements(family) which are renumbered and reload the current library manager to see the new renumbertion results
        /// </summary>
        /// <param name="libRepository">The library repository in which the renumbered families should be updated</param>
        /// <param name="lib">The library in which the renumbered families should be updated</param>
        /// <param name="markedFamilies">All renumebered families with renumbering results</param>
        private void UpdateFamiliesInLibrary(IRepository<Families> libRepository,
                                             Families lib, 
                                             List<FamilyNumberingResult> markedFamilies)
        {
            // Any failure outside the per-family loop is swallowed. The progress dialog is still
            // hidden below.
            try
            {
                /* 1. Re-read info for elements (familie) after the family loader */
                _progressDialogService.Show(SmartBrowserMui.GetString("messageReadingData", ""), true);
                int printCount = 0;
                // One progress step per family handed in, meaning families with at least one
                // successful type.
                int allCount = markedFamilies.Count;
                _progressDialogService.ProgressInit(allCount);
                // Re-reads each saved family file from disk, so the library entry reflects the
                // newly written marks.
                FamilyUtility familyUtility = new FamilyUtility(_docH.UiApp);
                bool save = false;
                foreach (FamilyNumberingResult markedFamily in markedFamilies)
                {
                    // Progress advances before the comment is set, so the bar already counts the
                    // family being analysed.
                    _progressDialogService.ProgressNext();
                    _progressDialogService.SetComment($"{++printCount}/{allCount} {markedFamily.Family.Path}");
                    try
                    {
                        bool isCanceled = false;
                        // The family's existing preview image and DWFX paths are passed in along
                        // with the file path.
                        oFamily fam = familyUtility.AnalizeFamily(markedFamily.Family.Path, ref isCanceled, false, null, true, markedFamily.Family.PNGPath, markedFamily.Family.DWFXPath, false, false, true);
                        // A cancelled analysis or a null family leaves the old library entry
                        // unchanged.
                        if (!isCanceled && fam != null)
                        {
                            // The library entry to replace is found by exact path. A family no
                            // longer in the library is skipped.
                            int index = lib.Family.FindIndex(x => x.Path == markedFamily.Family.Path);
                            if (index > -1)
                            {
                                // Folder placement is copied from the old entry because the fresh
                                // analysis does not carry it over.
                                fam.RootFolder = lib.Family[index].RootFolder;
                                fam.ParentFolderName = lib.Family[index].ParentFolderName;
                                fam.FolderName = lib.Family[index].FolderName;
                                // The modified date is taken from the file's last write time,
                                // which reflects the save just made.
                                fam.DateModified = markedFamily.Family.Path.GetLastWriteTime().ToString();
                                fam.XMLVersion = SBGlobalConstants.XML_Version;
                                save = true;
                                // The fresh entry replaces the old one at the same index, so the
                                // library's order is kept.
                                lib.Family[index] = fam;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // The repository is saved once, and only if at least one entry was replaced.
                if (save)
                {
                    libRepository.Save(lib);
                }
            }
            catch { }
            // Hidden even after an exception, before the caller publishes the reload event.
            _progressDialogService.Hide();
        }

        /// <summary>
        /// Shows the renumbering report
        /// </summary>
        /// <param name="categoryName">Selected library category name</param>
        /// <param name="markParameter">Selected mark parameters</param>
        /// <param name="numberingFamiliesResult">Renumbered families result</param>
        private void ShowReport(string categoryName,
                                ParameterData markParameter,
                                NumberingResult numberingFamiliesResult)
        {
            // All on an empty sequence is true. A family with no type results and no file message
            // therefore counts as fully successful, and so does an empty result list, which gives
            // the simple OK message with a count of 0.
            if (numberingFamiliesResult.RenumberedFamilies.All(x => string.IsNullOrWhiteSpace(x.RenumberingMessage) && x.RenumberedTypes.All(t => t.Success)))
            {
                // The simple message is formatted with the number of families, the category name
                // and the parameter name.
                _messageDialogService.ShowOkDialog(SmartBrowserMui.GetString("labelSortAndMarkElements", "Sort and Mark Elements"),
                    string.Format(SmartBrowserMui.GetString("messageElementsOfCategoryRenumbered", ""),
                                  numberingFamiliesResult.RenumberedFamilies.Count,
                                  categoryName, markParameter.ParameterName));
                return;
            }
            /* 1. Get all renumbered families */
            List<FamilyNumberingResult> notSuccesRenumEls = numberingFamiliesResult.RenumberedFamilies.FindAll(x => !x.IsValid());

            /* 2. Create the reoprt view items */
            List<SimpleReportItemViewModel> reportItemViewModels = new List<SimpleReportItemViewModel>();
            foreach (FamilyNumberingResult element in numberingFamiliesResult.RenumberedFamilies)
            {
                // A family appears in the report if it has a file-level message or fails the
                // validity check. Otherwise it is omitted.
                if (!string.IsNullOrWhiteSpace(element.RenumberingMessage) || !element.IsValid())
                {
                    // Family name and path form the group key, so entries for families with the
                    // same name in different folders stay apart.
                    string key = element.Family.FamilyName + " - " + element.Family.Path;
                    // Because this is family related to erros
                    if (!string.IsNullOrWhiteSpace(element.RenumberingMessage))
                        reportItemViewModels.Add(new SimpleReportItemViewModel(key, element.Family.FamilyName, element.RenumberingMessage));
                    // because this is the type relatet error
                    if (!element.IsValid())
                    {
                        foreach (TypeNumberingResult item in element.RenumberedTypes)
                        {
                            // Only failed types with a known type are listed. For a family with
                            // types A written and B not found, only B is shown.
                            if (!item.Success && item.Type != null)
                                reportItemViewModels.Add(new SimpleReportItemViewModel(key, item.Type.Name, item.RenumberingMessage));
                        }
                    }
                }
            }
            /* 3. Create the report view model */
            ProcessedElementsWithWarningsReportView processedElementsReportView = new ProcessedElementsWithWarningsReportView()
            {
                Title = SmartBrowserMui.GetString("labelSortAndMarkElements", "Sort and Mark Elements"),
            };
            // The totals passed are all families, successful families as the total minus the
            // invalid ones, and the invalid ones.
            ProcessedElementsWithWarningsReportViewModel viewModel = new ProcessedElementsWithWarningsReportViewModel(
                SmartBrowserMui.GetString("labelFamiliesRenumberingResult", "Families renumbering result"),
                    null, null, null, numberingFamiliesResult.RenumberedFamilies.Count,
                                    numberingFamiliesResult.RenumberedFamilies.Count - notSuccesRenumEls.Count,
                                    notSuccesRenumEls.Count,
                                    SmartBrowserMui.GetString("comboBoxItemSearchFamilyName", "Family Name"),
                                    reportItemViewModels);
            /* 4. Show the report view model */
            processedElementsReportView.DataContext = viewModel;
            // Modal, so the executed action ends only after the report is closed.
            processedElementsReportView.ShowDialog();
        }
    }
}
