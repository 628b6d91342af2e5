using System;
using System.Linq;
using System.Collections.Generic;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.ElementExtentions;
using BraveNo.ElementExtentions.StorageClasses;
using BraveNo.ElementUtils;
using BraveNo.Geometry;
using BraveNo.MepUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Services.Comparers;
using BraveNo.Revit.CutOpeningPro.Services.HtmlParser;
using BraveNo.Revit.CutOpeningPro.Services.Logging;
using BraveNo.Revit.CutOpeningPro.Utils;
using BraveNo.Revit.Extentions;
using BraveNo.Revit.Extentions.Forms;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;
using Ac.Mui;
using Autodesk.Revit.DB;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using Autodesk.Revit.UI;
using BraveNo.ElementUtils.StorageClasses;
using System.Windows.Forms;
using BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig;

namespace BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair
{
    /// <summary>
    /// Analyzes model data for opening element pairs
    /// </summary>
    public class ModelDataAnalyzerOld
    {
        public WorkMode Mode;

        #region Fields

        /// <summary>
        /// Each model lookup, transaction and document access in this class goes through this
        /// manager. Only the constructor sets it, and instance methods use it without a null check,
        /// so it must be set before any of them runs.
        /// </summary>
        private CutDocumentManager _docManager = null;
        /// <summary>
        /// Holds the pairs read from a report file. ReadHtmlAndExtractElementPairs passes it by
        /// ref, so the parser may replace the whole list. The filter and analysis methods then
        /// remove entries from it in place.
        /// </summary>
        private List<ElementPair> _readPairs = new List<ElementPair>();

        /// <summary>
        /// Holds the pairs already stored in the document. The Extract methods replace it with a
        /// new list, and UpdateInsertedElementPairs merges changes into it.
        /// </summary>
        private List<ElementPair> _insertedPairs = new List<ElementPair>();

        private List<ElementPair> _missingConfigs = new List<ElementPair>();

        private List<ElementPair> _excludedByConfig = new List<ElementPair>();

        /// <summary>
        /// GetModelData adds pairs whose cutting element cannot be resolved in the model.
        /// AnalyzeHtmlData removes them from _readPairs and then swaps in a fresh empty list. It
        /// starts out null.
        /// </summary>
        public List<ElementPair> _itemsNotInModel = null;

        /// <summary>
        /// This value is only passed as the domain identifier to
        /// TaskExecutor.ExecuteTaskModalOrModless with every persistence update in this class.
        /// </summary>
        public string ModelessDomainName = "FE6C0A37-F059-4377-94BF-753AECBDC713";
        #endregion Fields

        #region Proporties

        public CutDocumentManager DocManager
        {
            get { return _docManager; }
            set { _docManager = value; }
        }


        /// <summary>
        /// Unlike the three lists below, this getter does not turn null into an empty list. Callers
        /// such as the FilterReadPairs methods test it with CollectionUtils first.
        /// </summary>
        public List<ElementPair> ReadPairs
        {
            get { return _readPairs; }
            set { _readPairs = value; }
        }

        public List<ElementPair> InsertedPairs
        {
            // A null assigned through the setter becomes an empty list on the next read. Code that
            // reads this property can therefore call Add, RemoveAll or ForEach without a null
            // check.
            get { if (_insertedPairs == null) _insertedPairs = new List<ElementPair>(); return _insertedPairs; }
            set { _insertedPairs = value; }
        }

        public List<ElementPair> MissingConfigs
        {
            get { if (_missingConfigs == null) _missingConfigs = new List<ElementPair>(); return _missingConfigs; }
            set { _missingConfigs = value; }
        }

        public List<ElementPair> ExcludedByConfig
        {
            get { if (_excludedByConfig == null) _excludedByConfig = new List<ElementPair>(); return _excludedByConfig; }
            set { _excludedByConfig = value; }
        }

        public List<DocumentInfo> SelectedLinkedDocumentInformationData = null;
        #endregion

        /// <summary>
        /// Only stores the manager. No pair lists are read until one of the Extract or ReadHtml
        /// methods is called.
        /// </summary>
        public ModelDataAnalyzerOld(CutDocumentManager docH)
        {
            DocManager = docH;
        }
        
        #region Methods
        
        #region General Methods

        /// <summary>
        /// Merges incoming pairs into existingPairs by case-insensitive PairGuid. Delete removes
        /// matches, None replaces an existing entry or appends, and any existing entry equal to one
        /// of the pair's sub-pairs is dropped. Other states are ignored. A null existing list takes
        /// the incoming list object itself.
        /// </summary>
        public static void UpdateElementPairEntries(List<ElementPair> elementPairs, ref List<ElementPair> existingPairs)
        {
            if (!CollectionUtils.IsNullOrEmpty(elementPairs))
            {
                if (existingPairs == null)
                {
                    // From here on the caller's variable refers to the same list object as
                    // elementPairs. Later changes made through either reference show up in both.
                    existingPairs = elementPairs;
                    return;
                }
                foreach (ElementPair pair in elementPairs)
                {
                    if (pair.PairStateType == ElementChangeType.Delete)
                    {
                        // A Delete pair with no match removes nothing. ToLower on both sides makes
                        // "ABC" and "abc" count as one GUID.
                        existingPairs.RemoveAll(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
                        continue;
                    }
                    if (pair.PairStateType == ElementChangeType.None)
                    {
                        // Example: existing list [A, B] and an incoming None pair whose GUID
                        // equals B's with different casing. Index 1 is found and B is replaced in
                        // place, so the list order is kept. An unmatched GUID is added at the end.
                        int pairIndex = existingPairs.FindIndex(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
                        if (pairIndex > -1)
                        {
                            existingPairs[pairIndex] = pair;
                        }
                        else
                        {
                            existingPairs.Add(pair);
                        }
                        if (!CollectionUtils.IsNullOrEmpty(pair.SubElementPairs))
                            existingPairs.RemoveAll(x => pair.SubElementPairs.Any(subP => ElementPairUtils.IsEqual(x, subP)));
                    }
                }
            }
        }

        /// <summary>
        /// Collects pairs that are marked Delete or that still resolve to a valid element id. A
        /// pair whose check throws is not collected; with markAsAdd it is re-flagged Add unless it
        /// is marked Delete.
        /// </summary>
        public static List<ElementPair> CheckPairsForInvalidAfterTransactionCommit(List<ElementPair> elementPairsForCheck, bool markAsAdd = false)
        {
            // The returned list is never null. Null or empty input gives an empty list.
            List<ElementPair> invalidPairs = new List<ElementPair>();
            if (!CollectionUtils.IsNullOrEmptyIList(elementPairsForCheck))
            {
                foreach (ElementPair pair in elementPairsForCheck)
                {
                    try
                    {
                        // When pair.oElement is null or has an invalid id and the pair is not
                        // Delete, the pair is not collected.
                        if (pair != null && (pair.PairStateType == ElementChangeType.Delete || (pair.oElement != null && pair.oElement.Id != ElementId.InvalidElementId)))
                        {
                            invalidPairs.Add(pair);
                        }
                    }
                    catch
                    {
                        // Reading oElement.Id of an element that the committed transaction removed
                        // can throw. Those pairs land here, and with markAsAdd they are turned
                        // back into Add pairs instead of being collected.
                        if (markAsAdd && pair.PairStateType != ElementChangeType.Delete)
                            pair.PairStateType = ElementChangeType.Add;
                    }
                }
            }
            return invalidPairs;
        }
        #endregion GeneralMethods
        
        #region XML read data handling

      
        /// <summary>
        /// Moves pairs whose cutting element belongs to a linked document out of _readPairs and
        /// into notSupportedElements, tagging each one with the linked-cutting reason.
        /// notSupportedElements must be non-null when a linked pair exists. Otherwise the first Add
        /// throws, the catch swallows the exception, and _readPairs is left unchanged.
        /// </summary>
        public void FilterLinkedCuttingElements(ref List<ElementPair> notSupportedElements)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(_readPairs))
                {
                    //remove linked Cutting Elements
                    List<ElementPair> linkedCuttingElements = _readPairs.FindAll(x => x != null && x.CuttingElement != null && x.CuttingElement.oElement != null
                         && DocumentUtils.IsElementLinked(x.CuttingElement.oElement, _docManager.CurrentProjectDocument));
                    // _readPairs is changed only when at least one linked cutting element was
                    // found.
                    if (linkedCuttingElements != null && linkedCuttingElements.Count() > 0)
                    {
                        foreach (ElementPair pair in linkedCuttingElements)
                        {
                            pair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                            pair.ExcludeReason = ExcludeReason.LinkedCuttingElementNotSupported;
                            notSupportedElements.Add(pair);
                        }

                        // Pairs whose cutting element is null are removed here too, but they were
                        // never reported as not supported.
                        _readPairs.RemoveAll(x => x?.CuttingElement?.oElement == null || DocumentUtils.IsElementLinked(x.CuttingElement.oElement, _docManager.CurrentProjectDocument));
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Moves pairs whose cutting category is not among supportedCuttingCategoryIds out of
        /// _readPairs and into notSupportedElements. A pair with a null CuttingElement throws
        /// inside FindAll. The catch then leaves both lists as they were.
        /// </summary>
        public void FilterCuttingElementsByCategory(ref List<ElementPair> notSupportedElements, List<int> supportedCuttingCategoryIds)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(_readPairs))
                {
                    // Only pairs whose cutting category is null or not in the supported ids are
                    // reported; each cutting element is reported once, after Distinct, but every
                    // matching pair is removed.
                    List<ElementPair> invalidCategories = _readPairs.FindAll(x=> x.CuttingElement.Category == null || !supportedCuttingCategoryIds.Any(c=> c == x.CuttingElement.Category.Id));
                    if (invalidCategories != null && invalidCategories.Count() > 0)
                    {
                        invalidCategories = invalidCategories.Distinct(new CuttingElementPairComparer()).ToList();
                        foreach (ElementPair pair in invalidCategories)
                        {
                            // Only the distinct representatives are tagged and reported. Their
                            // duplicates are removed below without being tagged.
                            pair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                            pair.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;
                            notSupportedElements.Add(pair);
                        }

                        _readPairs.RemoveAll(x => x.CuttingElement.Category == null || !supportedCuttingCategoryIds.Any(c => c == x.CuttingElement.Category.Id));
                    }
                }
            }
            catch
            {
            }
        }
        #endregion XML read data handling

        #region DamperHandling

        /// <summary>
        /// Reads the damper pairs stored in the current document and drops those whose damper can
        /// no longer be found. InsertedPairs is replaced only when something remains, so an empty
        /// store leaves the previous InsertedPairs untouched.
        /// </summary>
        public void ExtractExistingDampersFromDocument()
        {
            List<ElementPair> exisitingPairs = DampersCollection.ReadElementPairCollectionForDocument(DocManager.CurrentProjectDocument);
            if (!CollectionUtils.IsNullOrEmpty(exisitingPairs))
            {
                // Dampers that no longer exist are dropped, and the shortened list is saved back
                // before it is kept.
                if (exisitingPairs.RemoveAll(x => DocManager.GetDamper(x) == null) > 0)
                {
                    // The lambda captures the pruned list, so the store is rewritten without the
                    // missing dampers. Whether it runs modal or modeless is left to the executor.
                    TaskExecutor.ExecuteTaskModalOrModless(() => UpdateDampersPersistance(exisitingPairs), ModelessDomainName);
                }
                if (!(CollectionUtils.IsNullOrEmpty(exisitingPairs)))
                    InsertedPairs = exisitingPairs;
            }
        }

        /// <summary>
        /// The storage write sits between StartTransaction and CommitTransaction on the manager. If
        /// saving throws, CommitTransaction is never reached and the exception is swallowed, so the
        /// caller gets no sign of the failure.
        /// </summary>
        public void UpdateDampersPersistance(List<ElementPair> pairs)
        {
            try
            {
                DocManager.StartTransaction(Localization.GetString("messageUpdatingCutOpeningData"),null);
                DampersCollection.SaveElementPairs(DocManager.CurrentProjectDocument, pairs);
                DocManager.CommitTransaction(false, false);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Delegates binding to the manager. An exception is swallowed, so some pairs may come back
        /// without their elements bound.
        /// </summary>
        public void CollectElementsForDamperElementPairs(List<ElementPair> elementPairs)
        {
            try
            {
                DocManager.CollectElementsForDamperElementPairs(elementPairs);
            }
            catch
            {
            }
        }

        /// <summary>
        /// For each damper bound to an element, the cutting elements are rebuilt from the MEP
        /// curves attached at its start and end connectors. Pairs without a bound element, or whose
        /// damper gives back no curves, are left unchanged.
        /// </summary>
        public void CollectCuttingElementsForInsertedDampers(List<ElementPair> elementPairs)
        {
            if (!CollectionUtils.IsNullOrEmptyIList(elementPairs))
            {
                foreach (ElementPair pair in elementPairs)
                {
                    if (pair != null && pair.oElement != null)
                    {
                        List<MEPCurve> cuttingMEPCurves = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(pair.oElement);
                        if (!CollectionUtils.IsNullOrEmptyIList(cuttingMEPCurves))
                        {
                            // Every entry except the one whose GUID matches the primary cutting
                            // element's OriginalGUID is cleared before the new curves are added. A
                            // repeated call therefore replaces the curves from the previous call
                            // instead of adding more.
                            pair.CuttingElements.RemoveAll(x => x.GUID != pair.CuttingElement.OriginalGUID);
                            foreach (MEPCurve cms in cuttingMEPCurves)
                            {

                                CuttingElement cuttingElement = new CuttingElement(cms);                    
                                // Each new cutting element gets its own location line straight
                                // away, so later intersection work can read it without another
                                // pass.
                                cuttingElement.ExtractLocationLine();
                                    
                                pair.CuttingElements.Add(cuttingElement);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A non-null list is handed over and then thrown away. Pairs with no valid crossing still
        /// get their ExcludeCategory and ExcludeReason set, but the caller gets no list of them.
        /// </summary>
        public void CalculateInitialInsertionPoints(List<ElementPair> elementPairs)
        {
            List<ElementPair> insertionPointNotFoundPairs = new List<ElementPair>();
            CalculateInitialInsertionPoints(elementPairs, ref insertionPointNotFoundPairs);
        }

        /// <summary>
        /// Sets CalculatedInsertPoint for each pair whose cutting element has a straight location
        /// line and whose host planes are crossed exactly twice. This method uses the manager's
        /// GetLocationCurveForCuttingElement, not the static location-curve helper used elsewhere.
        /// </summary>
        public void CalculateInitialInsertionPoints(List<ElementPair> elementPairs, ref List<ElementPair> insertionPointNotFoundPairs)
        {
            if (!CollectionUtils.IsNullOrEmptyIList(elementPairs))
            {
                try
                {
                    foreach (ElementPair pair in elementPairs)
                    {
                        // Pairs whose location curve is not a Line are skipped without a report.
                        // One exception ends the whole loop.
                        Line locationLine = _docManager.GetLocationCurveForCuttingElement(pair.CuttingElement.oElement) as Line;
                        if (locationLine != null)
                        {
                            List<XYZ> intersectionPoints = new List<XYZ>();
                            CommonOpening.FindIntersectionDataByPlanes(_docManager.UiApp, pair.HostElement.oElement, locationLine, ref intersectionPoints);
                            // The insertion point is the midpoint of the two host plane crossings.
                            // Any other count of crossings reports the pair, unless no report list
                            // was given.
                            if (!CollectionUtils.IsNullOrEmptyIList(intersectionPoints) && intersectionPoints.Count == 2)
                            {
                                // Example: crossings at (0,0,0) and (0,2,0) give an insert point
                                // of (0,1,0), halfway through the host thickness.
                                XYZ middlePoint = (intersectionPoints[0] + intersectionPoints[1]) / 2;
                                pair.CalculatedInsertPoint = new XYZPoint(middlePoint);
                            }
                            else if (insertionPointNotFoundPairs != null)
                            {
                                pair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
                                pair.ExcludeReason = ExcludeReason.IntersectionNotFoundForLocationLine;
                                insertionPointNotFoundPairs.Add(pair);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reads the stored opening pairs and drops those whose opening element can no longer be
        /// found. The store is rewritten when at least one was dropped. InsertedPairs is replaced
        /// only when pairs remain.
        /// </summary>
        public void ExtractExistingPairsFromDocument()
        {
            List<ElementPair> exisitingPairs = ElementPairCollection.ReadElementPairCollectionForDocument(DocManager.CurrentProjectDocument);
            if (!CollectionUtils.IsNullOrEmpty(exisitingPairs))
            {
                if (exisitingPairs.RemoveAll(x => DocManager.GetOpening(x) == null) > 0)
                {
                    TaskExecutor.ExecuteTaskModalOrModless(() => UpdateOpeningPersistance(exisitingPairs), ModelessDomainName);
                }
                if (!(CollectionUtils.IsNullOrEmpty(exisitingPairs)))
                    InsertedPairs = exisitingPairs;
            }
        }

        /// <summary>
        /// Uses SaveElementPairsWithUpdateExisting, whereas the damper and structural versions call
        /// SaveElementPairs. Otherwise the transaction and exception handling are the same.
        /// </summary>
        public void UpdateOpeningPersistance(List<ElementPair> pairs)
        {
            try
            {
                DocManager.StartTransaction(Localization.GetString("messageUpdatingCutOpeningData"), null);
                ElementPairCollection.SaveElementPairsWithUpdateExisting(DocManager.CurrentProjectDocument, pairs);
                DocManager.CommitTransaction(false, false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passes null for both report lists and returns the parser's result unchanged.
        /// </summary>
        public bool ReadHtmlAndExtractElementPairs(string filePath)
        {
            List<ElementPair> notFoundElements = null;
            List<ElementPair> notSupportedElements = null;
            return ReadHtmlAndExtractElementPairs(filePath, ref notFoundElements, ref notSupportedElements);
        }

        public bool ReadHtmlAndExtractElementPairs(string filePath, ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements)
        {
            MepHtmlParser htmlParser = new MepHtmlParser(DocManager);
            // _readPairs goes by ref, so whatever list the parser leaves behind becomes ReadPairs,
            // even when it returns false.
            if (htmlParser.ReadHtml(ref _readPairs, filePath, ref notFoundElements, ref notSupportedElements))
                return true;
            return false;
        }

        /// <summary>
        /// Requires both lists to be non-empty, and otherwise does nothing. Example: inserted [A,
        /// B] and read [A, C] leave InsertedPairs [A] and ReadPairs [C]. B is dropped because the
        /// file no longer has it, and A is dropped from the read list because it is already in the
        /// model.
        /// </summary>
        public void FilterReadPairsByAlreadyInsertedForHtmRead()
        {
            if (!CollectionUtils.IsNullOrEmpty(InsertedPairs) && !CollectionUtils.IsNullOrEmpty(ReadPairs))
            {
                // Inserted pairs are kept only when they match a read pair, as the same pair or a
                // sub-opening; read pairs already inserted are then dropped.
                InsertedPairs.RemoveAll(x=> !ReadPairs.Any(i => ElementPairUtils.IsEqualOrSubOpening(i, x)));
                if (!CollectionUtils.IsNullOrEmpty(InsertedPairs))
                    ReadPairs.RemoveAll(x => InsertedPairs.Any(i => ElementPairUtils.IsEqualOrSubOpening(x, i)));
            }
        }

        /// <summary>
        /// Unlike the HTML version, inserted pairs missing from the file are kept and only flagged.
        /// Example: inserted [A, B] and read [A, C] leave both inserted pairs, with B flagged
        /// NotFoundInReadFile, and ReadPairs [C].
        /// </summary>
        public void FilterReadPairsByAlreadyInsertedForXMLRead()
        {
            if (!CollectionUtils.IsNullOrEmpty(InsertedPairs) && !CollectionUtils.IsNullOrEmpty(ReadPairs))
            {
                // Every inserted pair is first reset to None, so that the NotFoundInReadFile flag
                // reflects only this read.
                InsertedPairs.ForEach(x=>x.PairStateTypeInSession = ElementChangeType.None);
                InsertedPairs.ForEach(x => 
                {
                    if (!ReadPairs.Any(i => ElementPairUtils.IsEqualOrSubOpening(i, x)))
                    {
                        x.PairStateTypeInSession = ElementChangeType.NotFoundInReadFile;
                    }
                });

                if (!CollectionUtils.IsNullOrEmpty(InsertedPairs))
                    ReadPairs.RemoveAll(x => InsertedPairs.Any(i => ElementPairUtils.IsEqualOrSubOpening(x, i)));
            }
        }
        /// <summary>
        /// Returns false when there is nothing to analyse, when analysis empties the list, or when
        /// the read-HTML logger returns false. The steps run in a fixed order: model binding and
        /// removal, duplicate and host cleanup, the logger, the missing-element messages and
        /// removal, then the report of excluded elements.
        /// </summary>
        public bool AnalyzeHtmlData()
        {
            if (!CollectionUtils.IsNullOrEmpty(_readPairs))
            {
                // Analysis removes unsupported pairs in place and can empty the list.
                // _itemsNotInModel must be non-null before this call.
                GetModelData(ref _readPairs);

                if (CollectionUtils.IsNullOrEmpty(_readPairs))
                    return false;
                
                bool notSupportedHostElements = false;

                // Duplicates and unsupported foundation hosts are removed before the logger is
                // given the count, so the count shown is the number left after this cleanup.
                CleanCutElementsFromDublicatesAndNotSupportedElements(_readPairs, ref notSupportedHostElements);
                if (!CutOpeningLogUtility.ShowLoggerFromReadHTML(null, _readPairs.Count, notSupportedHostElements,
                    ConfigAppDomain.GetComponentName()))
                    return false;
                if (!CollectionUtils.IsNullOrEmpty(_itemsNotInModel))
                {
                    // The count is compared after the unsupported pairs were removed, so "all
                    // missing" means all of the remaining pairs.
                    if (_itemsNotInModel.Count == _readPairs.Count)
                    {
                        // Example: 3 pairs remaining and 3 missing shows the all-missing warning.
                        // 3 remaining and 1 missing shows the partial message filled with 1.
                        MessageBox.Show(Localization.GetString("messageAllHtmlElementsMissing"),
                            ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        MessageBox.Show(string.Format(Localization.GetString("messageSomeElementsMissing"), _itemsNotInModel.Count), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }

                    // Missing pairs leave _readPairs only now, after the user has been told. The
                    // list is then replaced so that a later analysis starts from empty.
                    RemoveElements(_readPairs, _itemsNotInModel);
                    _itemsNotInModel = new List<ElementPair>();
                }
                // Entries come from the WriteLineIfNeeded calls made during GetModelData.
                if (BraveNo.Revit.Extentions.Common.Logger.HasEntries())
                {
                    CutOpeningLogUtility.ShowLogger(null, Localization.GetString("messageExcludedElemenetsFoundReport"), ConfigAppDomain.GetComponentName());
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// For each pair, and for each lowest-level sub-opening of a joined pair, this resolves the
        /// cutting element, checks its type, stores location and vector data, and validates the
        /// crossing with CheckIntersections. Pairs it cannot resolve go to _itemsNotInModel and
        /// stay in the list. Unsupported types, IFC matches and failed crossings are logged and
        /// removed.
        /// </summary>
        public void GetModelData(ref List<ElementPair> elementPairsToAnalyze)
        {
            List<ElementPair> changeDuperTypeAndRemovePairs = new List<ElementPair>();
            List<ElementPair> notSupportedIntersectingHostPairs = new List<ElementPair>();
            List<Element> ifcElements = null;
            foreach (ElementPair parentPair in elementPairsToAnalyze)
            {
                bool isElementSupportedIntersection = true;
                if (parentPair != null)
                {
                    List<ElementPair> elementPairsForCheck = new List<ElementPair>() { parentPair };
                    // Joined openings are checked through their lowest-level sub-openings, and the
                    // parent is used when there are none.
                    if (ElementPairUtils.IsOpeningJoined(parentPair))
                    {
                        List<ElementPair> lowestLevel = ElementPairUtils.GetLowestLevelOpenings(parentPair);
                        if (!CollectionUtils.IsNullOrEmpty(lowestLevel))
                            elementPairsForCheck = lowestLevel;
                    }
                    foreach (ElementPair elementPair in elementPairsForCheck)
                    {
                        Element element = null;
                        // An element already bound to the pair is used as is. Otherwise the
                        // manager looks it up from the pair's stored data.
                        if (elementPair.CuttingElement.oElement != null)
                            element = elementPair.CuttingElement.oElement;
                        else
                            element = DocManager.GetPipe(elementPair);

                        if (element == null && elementPair.CuttingElement.IsIFCElement)
                        {
                            // The IFC element list is loaded from the manager the first time an
                            // unresolved IFC pair appears, and reused for the rest of this call.
                            if (ifcElements == null)
                                ifcElements = DocManager.GetIfcElements();
                            try
                            {
                                // First throws when no IFC GUID matches; the catch leaves element
                                // null, so the pair counts as not in the model.
                                element = ifcElements.First(x => ParameterUtils.GetParameterValueString(x, BuiltInParameter.IFC_GUID) == elementPair.CuttingElement.IFC_GUID);
                            }
                            catch
                            {

                            }
                        }
                        
                        if (element == null)
                            _itemsNotInModel.Add(elementPair);
                        else if (!ElementChecker.IsTypeSupported(element))
                        {
                            changeDuperTypeAndRemovePairs.Add(elementPair);
                            CutOpeningLogUtility.WriteLineIfNeeded(ExcludeReason.NotSupportedCuttingElement, element);
                        }
                        else
                        {
                            if (elementPair.CuttingElement.oElement == null)
                                elementPair.CuttingElement.oElement = element;

                            // The GUID is replaced by the model element's UniqueId, so later
                            // lookups use the model's identity and not the value read from the
                            // file.
                            elementPair.CuttingElement.GUID = element.UniqueId;

                            // When ElementPairUtils.IsElementIFCElement holds for this element and
                            // pair, the pair is handled like an unsupported type: logged and
                            // queued for removal.
                            if (ElementPairUtils.IsElementIFCElement(element, elementPair))
                            {
                                CutOpeningLogUtility.WriteLineIfNeeded(ExcludeReason.NotSupportedCuttingElement, element);
                                changeDuperTypeAndRemovePairs.Add(elementPair);
                            }
                            else
                            {
                                // Every pair that reaches this point has its insulation thickness
                                // stored, before its geometry is checked.
                                elementPair.CuttingElement.InsulationThickness = element.GetInsullationThickness();
                                ExcludeReason excludeReason = ExcludeReason.NotExcluded;
                                // Straight lines get the full crossing check and dimension fill.
                                // Hermite splines only get flex-duct data. Any other curve type
                                // leaves isElementSupportedIntersection true, so the pair stays
                                // without location data.
                                if (!elementPair.CuttingElement.IsIFCElement)
                                {
                                    Curve elementCurve = CutDocumentManager.GetLocationCurveCurve(element);
                                    if (elementCurve is Line)
                                    {
                                        AddData4LocationCurveLine(elementCurve as Line, elementPair);
                                        isElementSupportedIntersection = CheckIntersections(elementPair, ref excludeReason);
                                        if (isElementSupportedIntersection)
                                            ElementPairUtils.FillDimmensionsAndElementForm(elementPair);
                                        CutOpeningLogUtility.WriteLineIfNeeded(excludeReason, element);
                                    }
                                    else if (elementCurve is HermiteSpline)
                                    {
                                        HermiteSpline elementCurveAsHermiteSpline = elementCurve as HermiteSpline;
                                        AddData4LocationCurveHermiteSpline(elementCurveAsHermiteSpline, elementPair);
                                    }
                                }
                                else
                                {
                                    // IFC elements have no usable location curve here, so a line
                                    // is built from the stored IFC location points. When that
                                    // gives null, the pair stays in the list with no location
                                    // data.
                                    Line locationCurveAsLine = elementPair.CuttingElement.IFCElementData.LocationPoints.ToLinePositiveZ();
                                    if (locationCurveAsLine != null)
                                    {
                                        AddData4LocationCurveLine(locationCurveAsLine, elementPair);
                                        isElementSupportedIntersection = CheckIntersections(elementPair, ref excludeReason);
                                        if (isElementSupportedIntersection)
                                            ElementPairUtils.FillDimmensionsAndElementForm(elementPair);
                                        CutOpeningLogUtility.WriteLineIfNeeded(excludeReason, element);
                                    }
                                }
                                if (!isElementSupportedIntersection)
                                {
                                    // The failing entry may be a sub-pair and not the parent that
                                    // sits in elementPairsToAnalyze.
                                    notSupportedIntersectingHostPairs.Add(elementPair);
                                }
                            }
                        }
                    }
                }
                else
                    changeDuperTypeAndRemovePairs.Add(parentPair);
            }
            // Removal happens after the loop because the list is being enumerated. Only the parent
            // pair is in the list, so a failing sub-pair removes nothing.
            RemoveElements(elementPairsToAnalyze, notSupportedIntersectingHostPairs);
            RemoveElements(elementPairsToAnalyze, changeDuperTypeAndRemovePairs);
        }

        /// <summary>
        /// The report-mode counterpart of AnalyzeHtmlData. Failing pairs are tagged and added to
        /// the four caller lists instead of being removed from _readPairs, and only duplicates are
        /// cleaned afterwards. Each list must be non-null whenever a pair of its kind turns up.
        /// </summary>
        public void AnalyzeHtmlDataForReport(ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements, ref List<ElementPair> notSupportedIntersection, ref List<ElementPair> intersectionNotFound)
        {
            if (!CollectionUtils.IsNullOrEmpty(_readPairs))
            {
                GetModelDataForReport(ref _readPairs, ref notFoundElements, ref notSupportedElements, ref notSupportedIntersection, ref intersectionNotFound);
                CleanDublicates(_readPairs);
            }
        }

        /// <summary>
        /// Works like GetModelData, but also resolves the host and reports missing hosts, face-wall
        /// hosts and non-floor structural foundations. Only null parent pairs are removed. Every
        /// other failure stays in elementPairsToAnalyze with its exclude fields set.
        /// </summary>
        public void GetModelDataForReport(ref List<ElementPair> elementPairsToAnalyze, ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements
            , ref List<ElementPair> notSupportedIntersection, ref List<ElementPair> intersectionNotFound)
        {
            if (!CollectionUtils.IsNullOrEmptyIList(elementPairsToAnalyze))
            {
                List<ElementPair> removePairsWrongCategory = new List<ElementPair>();
                List<Element> ifcElements = null;
                foreach (ElementPair parentPair in elementPairsToAnalyze)
                {
                    if (parentPair != null)
                    {
                        List<ElementPair> elementPairsForCheck = new List<ElementPair>() { parentPair };
                        if (ElementPairUtils.IsOpeningJoined(parentPair))
                        {
                            List<ElementPair> lowestLevel = ElementPairUtils.GetLowestLevelOpenings(parentPair);
                            if (!CollectionUtils.IsNullOrEmpty(lowestLevel))
                                elementPairsForCheck = lowestLevel;
                        }

                        foreach (ElementPair elementPair in elementPairsForCheck)
                        {
                            Element element = null;
                            if (elementPair.CuttingElement.oElement != null)
                                element = elementPair.CuttingElement.oElement;
                            else
                                element = DocManager.GetPipe(elementPair);
                            if (element == null && elementPair.CuttingElement.IsIFCElement)
                            {
                                // The IFC elements are loaded lazily and loaded again while the
                                // list is still empty.
                                if (CollectionUtils.IsNullOrEmptyIList(ifcElements))
                                    ifcElements = DocManager.GetIfcElements();
                                try
                                {
                                    if (!CollectionUtils.IsNullOrEmptyIList(ifcElements))
                                        element = ifcElements.FirstOrDefault(x => ParameterUtils.GetParameterValueString(x, BuiltInParameter.IFC_GUID) == elementPair.CuttingElement.IFC_GUID);
                                }
                                catch
                                {

                                }
                            }
                            if (element == null)
                            {
                                elementPair.ExcludeCategory = ExcludeCategory.NotFoundInModel;
                                elementPair.ExcludeReason = ExcludeReason.CuttingElementNotFound;
                                notFoundElements.Add(elementPair);
                            }
                            else if (!ElementChecker.IsTypeSupported(element))
                            {
                                elementPair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                elementPair.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;
                                notSupportedElements.Add(elementPair);
                            }
                            else
                            {
                                if (elementPair.CuttingElement.oElement == null)
                                    elementPair.CuttingElement.oElement = element;

                                elementPair.CuttingElement.GUID = element.UniqueId;

                                if (ElementPairUtils.IsElementIFCElement(element, elementPair))
                                {
                                    elementPair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                    elementPair.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;
                                    notSupportedElements.Add(elementPair);
                                }
                                else
                                {
                                    // The host checks run in this order: missing, face wall, then
                                    // structural foundation that is not a floor. A pair is
                                    // reported under the first check it fails.
                                    Element host = DocManager.GetHost(elementPair);
                                    if (host == null)
                                    {
                                        // Even pairs excluded for their host get their insulation
                                        // thickness filled, so the report entry carries it.
                                        ElementPairUtils.FillInsulationThicness(elementPair, element);
                                        elementPair.ExcludeCategory = ExcludeCategory.NotFoundInModel;
                                        elementPair.ExcludeReason = ExcludeReason.HostElementNotFound;
                                        notFoundElements.Add(elementPair);
                                    }
                                    else if (host is FaceWall)
                                    {
                                        ElementPairUtils.FillInsulationThicness(elementPair, element);
                                        elementPair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                        elementPair.ExcludeReason = ExcludeReason.HostIsFaceWall;
                                        notSupportedElements.Add(elementPair);
                                    }
                                    else if (host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation && !(host is Floor))
                                    {
                                        ElementPairUtils.FillInsulationThicness(elementPair, element);
                                        elementPair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                        elementPair.ExcludeReason = ExcludeReason.NotSupportedHost;
                                        notSupportedElements.Add(elementPair);

                                    }
                                    else
                                    {
                                        elementPair.CuttingElement.InsulationThickness = element.GetInsullationThickness();
                                        if (!elementPair.CuttingElement.IsIFCElement)
                                        {
                                            Curve elementCurve = CutDocumentManager.GetLocationCurveCurve(element);
                                            if (elementCurve is Line)
                                            {
                                                AddData4LocationCurveLine(elementCurve as Line, elementPair);
                                                // The two crossing points are set only when
                                                // CheckIntersectionForElementPair succeeds. A
                                                // failure has already been added by that method to
                                                // one of the two intersection lists.
                                                if (CheckIntersectionForElementPair(elementPair, host, ref notSupportedIntersection, ref intersectionNotFound))
                                                    ElementPairUtils.FillDimmensionsAndElementForm(elementPair);
                                            }
                                            else if (elementCurve is HermiteSpline)
                                            {
                                                // Only flex ducts may follow a spline. A spline on
                                                // any other category, for example a flex pipe, is
                                                // reported as an unsupported cutting element.
                                                if (elementPair.CuttingElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_FlexDuctCurves)
                                                {
                                                    HermiteSpline elementCurveAsHermiteSpline = elementCurve as HermiteSpline;
                                                    AddData4LocationCurveHermiteSpline(elementCurveAsHermiteSpline, elementPair);
                                                }
                                                else
                                                {
                                                    elementPair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                                    elementPair.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;
                                                    notSupportedElements.Add(elementPair);
                                                }
                                            }
                                            // Without PRO, a pair that passed all other checks but
                                            // does not fully cross the host is reported.
                                            if (!GlobalParametersOpenings.PRO && elementPair.ExcludeCategory == ExcludeCategory.None && !elementPair.FullIntersect)
                                            {
                                                elementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersectionFree;
                                                elementPair.ExcludeReason = ExcludeReason.NotFullIntersection;
                                                notSupportedElements.Add(elementPair);
                                            }
                                        }
                                        else
                                        {
                                            // IFC pairs are not put through the free-version
                                            // full-intersection check above, because that check
                                            // sits inside the non-IFC branch.
                                            Line locationCurveAsLine = elementPair.CuttingElement.IFCElementData.LocationPoints.ToLinePositiveZ();
                                            if (locationCurveAsLine != null)
                                            {
                                                AddData4LocationCurveLine(locationCurveAsLine, elementPair);
                                                if (CheckIntersectionForElementPair(elementPair, host, ref notSupportedIntersection, ref intersectionNotFound))
                                                    ElementPairUtils.FillDimmensionsAndElementForm(elementPair);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        removePairsWrongCategory.Add(parentPair);
                    }
                }
                RemoveElements(elementPairsToAnalyze, removePairsWrongCategory);
            }
        }

        public void RemoveElementsFromReadPairs(List<ElementPair> deletePairs)
        {
            RemoveElements(ReadPairs, deletePairs);
        }
        /// <summary>
        /// Each entry in deletePairs removes at most one occurrence, through List.Remove. Null
        /// entries are skipped and any exception is swallowed. Nothing happens when either list is
        /// null or empty.
        /// </summary>
        public void RemoveElements(List<ElementPair> elementPairs, List<ElementPair> deletePairs)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(elementPairs) && !CollectionUtils.IsNullOrEmptyIList(deletePairs))
                {
                    foreach (ElementPair pair in deletePairs)
                    {
                        if (pair != null)
                        {
                            elementPairs.Remove(pair);
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Stores the cutting element's location line and its width and height vectors on the pair,
        /// converted between link spaces. The loop takes the host transform from the first document
        /// that contains the host id. It takes the cutting element's link instance from the first
        /// document whose title matches, case-insensitively, and stops at that match. The cutting
        /// element must be bound, because its Document is read without a null check.
        /// </summary>
        public void AddData4LocationCurveLine(Line oLine, ElementPair oElementPair)
        {
            Transform hostTransform = null;
            Transform transform = null;
            XYZ x0 = oLine.GetEndPoint(0);
            XYZ x1 = oLine.GetEndPoint(1);

            if (DocManager.CurrentProjectDocument != null)
            {
                Autodesk.Revit.DB.Instance linkInstance = null;
                if(DocManager.AllDocumentsInfo != null && oElementPair.CuttingElement.oElement.Document != null && !string.IsNullOrWhiteSpace(oElementPair.CuttingElement.oElement.Document.Title))
                    foreach (DocumentInfo docInfo in DocManager.AllDocumentsInfo)
                    {
                        if (oElementPair.HostElement != null 
                        && !string.IsNullOrEmpty(oElementPair.HostElement.RvtFileName)
                        && docInfo.Doc != null
                        && hostTransform == null
                        && CollectorUtils.GetElement(docInfo.Doc, oElementPair.HostElement.Id) != null)
                        {
                            // A host found in the current document has no link instance.
                            // hostTransform then stays null, and a later document in the list can
                            // still set it.
                            hostTransform = docInfo.LinkDocInst?.GetTransform();
                        }
                        if (docInfo.LinkDocInst != null
                            && oElementPair.CuttingElement.oElement.Document.Title.ToLower() == docInfo.DocTitle.ToLower())
                        {
                            linkInstance = docInfo.LinkDocInst;
                            break;
                        }
                    }

                if (linkInstance != null)
                {
                    Transform tmpTransform = linkInstance.GetTransform();
                    // The link transform is used only when both it and its origin are non-null.
                    // Otherwise the points and vectors keep the cutting element's own coordinates.
                    if (tmpTransform != null && tmpTransform.Origin != null)
                    {
                        transform = tmpTransform;
                    }
                }
            }

            // The end points are first brought out of the host's link space with the inverse host
            // transform, then into the cutting element's link space. The same two steps in the
            // same order are applied to the width and height vectors below.
            if (hostTransform != null)
            {
                x0 = hostTransform.Inverse.OfPoint(x0);
                x1 = hostTransform.Inverse.OfPoint(x1);
            }

            if (transform != null)
            {
                x0 = transform.OfPoint(x0);
                x1 = transform.OfPoint(x1);
            }

            // CheckIntersections and CheckIntersectionForElementPair read this transformed line
            // later, and they may lengthen it in place.
            oElementPair.CuttingElement.LocationLine = new LinePoints(x0, x1);
            
            BraveNo.Revit.Extentions.InsertElements.InsertElements.MepCurveWHVectors mepCurveWHV = null;
            // The default width and height vectors follow the positive direction of the MEP curve.
            // Elements that are neither MEP curves nor beams leave the pair's vectors unchanged.
            if (oElementPair.CuttingElement.oElement != null && oElementPair.CuttingElement.oElement is MEPCurve)
            {
                mepCurveWHV = BraveNo.Revit.Extentions.InsertElements.InsertElements.MepCurveWidthHeightVectors.GetMepCurveWHVectorsByPositiveDirection(oElementPair.CuttingElement.oElement);
                try
                {
                    // Horizontal hosts take the width and height vectors from the connector at the
                    // start point, and only when both vectors exist; otherwise the
                    // positive-direction vectors stay.
                    if (oElementPair.HostElement.oElement is CeilingAndFloor || oElementPair.HostElement.oElement is Floor || 
                        oElementPair.HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings ||
                        oElementPair.HostElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Roofs)
                    {
                BraveNo.Revit.Extentions.InsertElements.InsertElements.MepCurveWHVectors mepCurveWHV1 = BraveNo.Revit.Extentions.InsertElements.InsertElements.MepCurveWidthHeightVectors.GetMepCurveWHVectorsByConnectorOnStartPoint((oElementPair.CuttingElement.oElement as MEPCurve));
                if(mepCurveWHV1 != null && mepCurveWHV1.WidthVector != null && mepCurveWHV1.HeigthVector != null)
                        {
                            mepCurveWHV = mepCurveWHV1;
                        }
                    }
                }
                catch
                {

                }
            }
            else if (oElementPair.CuttingElement.oElement != null && oElementPair.CuttingElement.ElementCategory == ElementCategory.Beams)
            {
                XYZ firstVector = oElementPair.CuttingElement.oElement.GetVectorByZ();
                // For beams, width is the Z-based vector crossed with the line direction, and
                // height is the Z-based vector itself.
                mepCurveWHV = new BraveNo.Revit.Extentions.InsertElements.InsertElements.MepCurveWHVectors(firstVector.GetCrossProduct(oLine.Direction).Normalize(), firstVector);
            }
            
            if (mepCurveWHV != null && mepCurveWHV.WidthVector != null && mepCurveWHV.HeigthVector != null)
            {
                // OfVector applies only rotation, so the vectors take the same turn as the end
                // points without being moved by the link origin.
                if (hostTransform != null)
                {
                    mepCurveWHV.WidthVector = hostTransform.Inverse.OfVector(mepCurveWHV.WidthVector);
                    mepCurveWHV.HeigthVector = hostTransform.Inverse.OfVector(mepCurveWHV.HeigthVector);
                }

                if (transform != null)
                {
                    mepCurveWHV.WidthVector = transform.OfVector(mepCurveWHV.WidthVector);
                    mepCurveWHV.HeigthVector = transform.OfVector(mepCurveWHV.HeigthVector);
                }
                oElementPair.WidthVector = new XYZPoint(mepCurveWHV.WidthVector);
                oElementPair.HeightVector = new XYZPoint(mepCurveWHV.HeigthVector);
            }
        }

        /// <summary>
        /// Applies only to flex ducts, and does nothing for any other category. It stores the
        /// spline, the category and the dimensions used for a flex duct's opening.
        /// </summary>
        private void AddData4LocationCurveHermiteSpline(HermiteSpline oHermiteSpline, ElementPair oElementPair)
        {
            if (oElementPair.CuttingElement.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_FlexDuctCurves)
            {
                oElementPair.CuttingElement.HermiteSpline = new HermiteSplineLine(oHermiteSpline);
                if (oElementPair.CuttingElement.oElement.Category != null)
                    oElementPair.CuttingElement.Category = new Models.Categories.CategoryInfo(oElementPair.CuttingElement.oElement);

                double? outerDiameter;
                // The pipe outer diameter is tried first. When it is missing, the flex duct's
                // diameter, height and thickness parameters are read instead. If any of those
                // three is missing, Dimentions and ElementForm are left unchanged.
                outerDiameter = oElementPair.CuttingElement.oElement.GetPipeOuterDiameter(false);
                if (!outerDiameter.HasValue)
                {
                    outerDiameter = oElementPair.CuttingElement.oElement.GetParameterValue(BuiltInParameter.RBS_PIPE_FLEX_OUTSIDE_DIAM_PARAM) as double?;
                    double? height = oElementPair.CuttingElement.oElement.GetParameterValue(BuiltInParameter.RBS_PIPE_FLEX_HEIGHT_PARAM) as double?;
                    double? thickness = oElementPair.CuttingElement.oElement.GetParameterValue(BuiltInParameter.RBS_PIPE_FLEX_THICKNESS_PARAM) as double?;
                    if(outerDiameter.HasValue && height.HasValue && thickness.HasValue)
                    {
                        // Flex ducts carrying width, height and thickness are given rectangular
                        // openings; those with a pipe outer diameter are given round ones,
                        // recorded with zero height and thickness.
                        if (oElementPair.ElementForm == OpeningShape.Round)
                        {
                            oElementPair.ElementForm = OpeningShape.Rectangle;
                        }
                        oElementPair.Dimentions = new DimensionsInfo(outerDiameter, height, thickness);
                    }
                }
                else
                {
                    if (oElementPair.ElementForm == OpeningShape.Rectangle)
                    {
                        oElementPair.ElementForm = OpeningShape.Round;
                    }
                    oElementPair.Dimentions = new DimensionsInfo(outerDiameter, 0, 0);
                }
            }
        }
        /// <summary>
        /// Returns true when the crossing is supported, and otherwise sets excludeReason. The
        /// stored location line may be lengthened and FullIntersect cleared. An exception in the
        /// face checks is swallowed, so the result then stays the one from the parallel test.
        /// </summary>
        private bool CheckIntersections(ElementPair oElementPair, ref ExcludeReason excludeReason)
        {
            bool isElementSupportedIntersection = true;
            List<Face> intersectedFaces = null;
            XYZ firstPoint = oElementPair.CuttingElement.LocationLine.P0.XYZ;
            XYZ lastPoint = oElementPair.CuttingElement.LocationLine.P1.XYZ;
            Line oLine = LineUtils.NewLine(firstPoint, lastPoint);
            Element host = DocManager.GetHost(oElementPair);
            if (host != null)
            {
                // Horizontal hosts accept only vertical cutting lines; this is tested before the
                // parallel check.
                if (ElementChecker.IsHostHorizontalCategory(host) && !oLine.GetVectorOfCurve().IsVertical())
                {
                    excludeReason = ExcludeReason.IntersectingHorizontalHostNotVertical;
                    return false;
                }
                // A parallelism tolerance of 0.1 is used here and again for walls below.
                isElementSupportedIntersection = !(oLine.AreParallel(host.GetLocationCurveCurve(), 0.1));
                if (host is FaceWall)
                {
                    excludeReason = ExcludeReason.HostIsFaceWall;
                    return false;
                }
                else if (!isElementSupportedIntersection)
                {
                    excludeReason = ExcludeReason.ParallelToLocationLine;
                    return false;
                }
                else
                {
                    // intersectedFaces is filled by this call and by the later searches, and the
                    // planar-face test at the end reads it.
                    List<XYZ> points = CommonOpening.FindIntersectionsMethod(oLine, host, ref intersectedFaces, DocManager.UiApp);
                    // For non-column hosts a single hit means the line ends inside the host. The
                    // line is lengthened by 100 to find both faces, and the stored location line
                    // is then extended by the full crossing length plus 2 at each end.
                    if (!(GlobalParametersOpenings.PredefinedColumnCategoriesToCut().Contains(host.Category.Id.IntegerValue)) && points != null && points.Count == 1)
                    {
                        LineUtils.LengthenLine(ref firstPoint, ref lastPoint, 100);
                        oLine = LineUtils.NewLine(firstPoint, lastPoint);
                        points = CommonOpening.FindIntersectionsMethod(oLine, host, ref intersectedFaces, DocManager.UiApp);
                        if (points != null && points.Count == 2)
                        {
                            XYZ x = points[0];
                            XYZ x1 = points[1];
                            // Example: crossing points 0.5 apart give a length of 2.5, so the
                            // original location line is extended by 2.5 at each end.
                            double length = x.DistanceTo(x1) + 2;
                            firstPoint = oElementPair.CuttingElement.LocationLine.P0.XYZ;
                            lastPoint = oElementPair.CuttingElement.LocationLine.P1.XYZ;
                            LineUtils.LengthenLine(ref firstPoint, ref lastPoint, length, length);

                            oElementPair.CuttingElement.LocationLine.P0 = new XYZPoint(firstPoint);
                            oElementPair.CuttingElement.LocationLine.P1 = new XYZPoint(lastPoint);
                            oElementPair.FullIntersect = false;
                        }
                    }

                    try
                    {
                        firstPoint = oElementPair.CuttingElement.LocationLine.P0.XYZ;
                        lastPoint = oElementPair.CuttingElement.LocationLine.P1.XYZ;
                        Line l = LineUtils.NewLine(firstPoint, lastPoint);

                        // Column-category hosts are checked with the beam-by-column crossing; the
                        // crossing is rejected when its faces are not planar, or when no
                        // coordinates and no additional data come back.
                        if (GlobalParametersOpenings.PredefinedColumnCategoriesToCut().Contains(host.Category.Id.IntegerValue))
                        {
                            if (l.CheckLocationLineColinearityWithBeamLocationLine(host))
                            {
                                excludeReason = ExcludeReason.ParallelToLocationLine;
                                return false;
                            }

                            // intersectingAdditionalData stays null unless the beam-by-column call
                            // fills it. That null is what marks a missed crossing below.
                            List<XYZ> intersectedCoordinates = new List<XYZ>();
                            List<Tuple<Face, Transform>> intersectedFacesAndTransforms = new List<Tuple<Face, Transform>>();
                            List<PointAndFace> intersectingAdditionalData = null;
                            CommonOpening.GetOuterIntersectionDataFromBeamByColumn(_docManager.UiApp, host, l, ref intersectedCoordinates, ref intersectedFacesAndTransforms, ref intersectingAdditionalData);
                            if (intersectedCoordinates != null && intersectedCoordinates.Count == 2
                                && intersectedFacesAndTransforms != null && intersectedFacesAndTransforms.Count == 2)
                            {
                                foreach (Tuple<Face, Transform> faceAndTransform in intersectedFacesAndTransforms)
                                {
                                    if (faceAndTransform.Item1 != null && !(faceAndTransform.Item1 is PlanarFace))
                                    {
                                        excludeReason = ExcludeReason.IntersectingCylindrical;
                                        return false;
                                    }
                                }
                            }
                            else if (intersectingAdditionalData == null)
                            {
                                excludeReason = ExcludeReason.IntersectionNotFoundForLocationLine;
                                return false;
                            }
                        }
                        else if (host is Wall)
                        {
                            // Walls are tested again with oLine, which may already have been
                            // lengthened by 100 in the single-hit case above.
                            isElementSupportedIntersection = !(oLine.AreParallel(host.GetLocationCurveCurve(), 0.1));
                            if (!isElementSupportedIntersection)
                            {
                                excludeReason = ExcludeReason.ParallelToLocationLine;
                                return false;
                            }

                            List<XYZ> wallPoints = CommonOpening.FindIntersectionsMethod(oLine, host, ref intersectedFaces, DocManager.UiApp);
                            if (wallPoints == null || wallPoints.Count == 0 || wallPoints.Count == 1)
                            {
                                // The line is lengthened by twice the compound layer thickness, or
                                // by 1 when that thickness is zero, so that the plane crossing can
                                // reach both wall faces.
                                double additionalLen = ((oElementPair.HostElement.oElement as Wall).GetCompoundThicknessFromLayers()) * 2;
                                if (DoubleUtilities.IsDoublesEqual(0, additionalLen))
                                    additionalLen = 1;
                                CommonOpening.FindIntersectionDataByPlanes(host, ref intersectedFaces, LineUtils.NewLine(firstPoint, lastPoint).LengthenLine(additionalLen), ref wallPoints);
                                oElementPair.FullIntersect = false;
                            }
                        }
                        // For hosts other than columns, the faces gathered by every search above
                        // are checked, including the plane-based wall search. Any non-planar face
                        // ends the check with the reason IntersectingRuledFace.
                        if (!GlobalParametersOpenings.PredefinedColumnCategoriesToCut().Contains(host.Category.Id.IntegerValue) && intersectedFaces != null && intersectedFaces.Count > 0)
                        {
                            if (intersectedFaces.Any(x => !(x is PlanarFace)))
                            {
                                excludeReason = ExcludeReason.IntersectingRuledFace;
                                return false;
                            }
                        }
                    }
                    catch
                    {
                    }

                }
            }
            else
            {
                // no host found
                excludeReason = ExcludeReason.NotSupportedHost;
            }
            return isElementSupportedIntersection;
        }

        /// <summary>
        /// The report-mode crossing check. Each failure sets the pair's exclude fields, adds the
        /// pair to exactly one of the two lists and returns false. It returns true only when there
        /// are at least two crossing points and every face found is planar. Null pair, cutting
        /// element or host returns false and reports nothing.
        /// </summary>
        private bool CheckIntersectionForElementPair(ElementPair oElementPair, Element host, ref List<ElementPair> notSupportedIntersection, ref List<ElementPair> intersectionNotFound)
        {
            if (oElementPair != null && oElementPair.CuttingElement != null && host != null)
            {
                List<Face> intersectedFaces = new List<Face>();
                List<XYZ> points = new List<XYZ>();

                XYZ firstPoint = oElementPair.CuttingElement.LocationLine.P0.XYZ;
                XYZ lastPoint = oElementPair.CuttingElement.LocationLine.P1.XYZ;
                Line oLine = LineUtils.NewLine(firstPoint, lastPoint);
                if (ElementChecker.IsHostHorizontalCategory(host) && !oLine.GetVectorOfCurve().IsVertical())
                {
                    oElementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
                    oElementPair.ExcludeReason = ExcludeReason.IntersectingHorizontalHostNotVertical;
                    notSupportedIntersection.Add(oElementPair);
                    return false;
                }
                // Operator precedence groups this as parallel OR (column category AND collinear
                // with the beam line).
                if ((oLine.AreParallel(host.GetLocationCurveCurve(), 0.1) || GlobalParametersOpenings.PredefinedColumnCategoriesToCut().Contains(host.Category.Id.IntegerValue)
                    && oLine.CheckLocationLineColinearityWithBeamLocationLine(host)))
                {
                    oElementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
                    oElementPair.ExcludeReason = ExcludeReason.ParallelToLocationLine;
                    notSupportedIntersection.Add(oElementPair);
                    return false;
                }                

                if (GlobalParametersOpenings.PredefinedColumnCategoriesToCut().Contains(host.Category.Id.IntegerValue))
                {
                    List<Tuple<Face, Transform>> intersectedFacesAndTransforms = new List<Tuple<Face, Transform>>();
                    List<PointAndFace> intersectingAdditionalData = null;
                    // points is replaced by the column crossing coordinates. The face list is
                    // filled only when exactly two coordinates and two faces come back.
                    CommonOpening.GetOuterIntersectionDataFromBeamByColumn(_docManager.UiApp, host, oLine, ref points, ref intersectedFacesAndTransforms, ref intersectingAdditionalData);
                    if (points != null && points.Count == 2
                        && intersectedFacesAndTransforms != null && intersectedFacesAndTransforms.Count == 2)
                    {
                        intersectedFaces.AddRange(intersectedFacesAndTransforms.Select(x => x.Item1));

                        // A point off the unextended location line means the crossing reaches past
                        // the element's own extent, so the crossing is marked partial.
                        if (!(oLine.IsOnCurve(points[0], 0.001)) || !(oLine.IsOnCurve(points[1], 0.001)))
                        {
                            oElementPair.FullIntersect = false;
                        }
                    }
                }
                else
                {
                    points = CommonOpening.FindIntersectionsMethod(oLine, host, ref intersectedFaces, DocManager.UiApp);
                    // With fewer than two face hits the line is lengthened at both ends by twice
                    // the host thickness (1 when the thickness is zero), and the crossing is
                    // worked out from the host planes.
                    if (points == null || points.Count == 0 || points.Count == 1)
                    {
                        // Example: a host thickness of 0.5 lengthens the line by 1.0 at each end.
                        // A thickness of zero lengthens it by 1. The search uses GetHostThickness,
                        // whereas CheckIntersections uses the wall's compound layer thickness.
                        double additionalLen = oElementPair.HostElement.oElement.GetHostThickness() * 2;
                        if (DoubleUtilities.IsDoublesEqual(0, additionalLen))
                            additionalLen = 1;
                        CommonOpening.FindIntersectionDataByPlanes(host, ref intersectedFaces, LineUtils.NewLine(firstPoint, lastPoint).LengthenLine(additionalLen, additionalLen), ref points);
                        oElementPair.FullIntersect = false;
                    }
                }
                // A crossing needs an entry and an exit point; anything short of two goes to the
                // not-found list.
                if (points == null || points.Count == 0 || points.Count == 1)
                {
                    oElementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
                    oElementPair.ExcludeReason = ExcludeReason.IntersectionNotFoundForLocationLine;
                    intersectionNotFound.Add(oElementPair);
                    return false;
                }
                if (!CollectionUtils.IsNullOrEmptyIList(intersectedFaces))
                {
                    foreach (Face face in intersectedFaces)
                    {
                        // Only planar faces are supported; the first non-planar face excludes the
                        // pair. A face that is neither cylindrical nor ruled keeps whatever
                        // ExcludeReason the pair already had.
                        if (face != null && !(face is PlanarFace))
                        {
                            oElementPair.ExcludeCategory = ExcludeCategory.NotSupportedIntersection;
                            if (face is CylindricalFace)
                            {
                                oElementPair.ExcludeReason = ExcludeReason.IntersectingCylindrical;
                            }
                            else if (face is RuledFace)
                            {
                                oElementPair.ExcludeReason = ExcludeReason.IntersectingRuledFace;
                            }
                            notSupportedIntersection.Add(oElementPair);
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes duplicates and then pairs with a non-floor structural foundation host. The out
        /// flag tells the caller that no pair was left for this reason alone.
        /// </summary>
        public void CleanCutElementsFromDublicatesAndNotSupportedElements(List<ElementPair> elementPairsForCheck, ref bool notSupportedHostElements)
        {
            CleanDublicates(elementPairsForCheck);
            
            List<ElementPair> notSupportedHosts = new List<ElementPair>();
            foreach (ElementPair pair in elementPairsForCheck)
            {
                Element host = DocManager.GetHost(pair);
                try
                {
                    // A host with a null Category throws here, and the catch keeps that pair.
                    if (host != null && host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation && !(host is Floor))
                    {
                        notSupportedHosts.Add(pair);
                    }
                }
                catch
                {

                }
            }
            // The flag is set only when every pair has an unsupported foundation host.
            if(notSupportedHosts.Count != 0 && elementPairsForCheck.Count !=0 && notSupportedHosts.Count == elementPairsForCheck.Count)
            {
                notSupportedHostElements = true;
            }
            RemoveElements(elementPairsForCheck, notSupportedHosts);
        }

        /// <summary>
        /// Example: pairs (cutting 1, host 7), (1, 8) and (1, 7) in that order. The dictionary maps
        /// 1 to [7, 8], and the third pair is removed. Any exception, such as from a null
        /// CuttingElement, leaves the list unchanged.
        /// </summary>
        private void CleanDublicates(List<ElementPair> elementPairsForCheck)
        {
            try
            {
                Dictionary<int, List<int>> elementCheckDict = new Dictionary<int, List<int>>();
                List<ElementPair> removeList = new List<ElementPair>();
                foreach (ElementPair pair in elementPairsForCheck)
                {
                    // A duplicate is a later pair with the same cutting and host ids, and the
                    // first one is kept.
                    if (!(elementCheckDict.ContainsKey(pair.CuttingElement.Id)))
                    {
                        elementCheckDict.Add(pair.CuttingElement.Id, new List<int>() { pair.HostElement.Id });
                    }
                    else
                    {
                        bool notContains = true;

                        foreach (int hostID in elementCheckDict[pair.CuttingElement.Id])
                        {
                            if (hostID == pair.HostElement.Id)
                            {
                                removeList.Add(pair);
                                notContains = false;
                                break;
                            }
                        }
                        if (notContains)
                        {
                            elementCheckDict[pair.CuttingElement.Id].Add(pair.HostElement.Id);
                        }
                    }
                }
                RemoveElements(elementPairsForCheck, removeList);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Binds the read pairs to model elements, then builds a cutting entry and an opening entry
        /// for each pair whose host is bound. Pairs without a bound host are skipped. A cutting
        /// element that is not bound is described from its stored parameters, and its export
        /// parameters are merged into exportedParameters without duplicates under IsEqual. On any
        /// exception the entries built so far are returned.
        /// </summary>
        public List<ElementInfoCS> AnalyzeReadPairsFromXML(ref List<ParameterInfo> exportedParameters)
        {
            List<ElementInfoCS> returnedElements = new List<ElementInfoCS>();
            try
            {
                if (!CollectionUtils.IsNullOrEmpty(ReadPairs))
                {
                    CollectElementsForElementPairs(ReadPairs);
                    foreach (ElementPair oElementPair in ReadPairs)
                    {
                        if (oElementPair.HostElement != null && oElementPair.HostElement.oElement != null)
                        {
                            // The opening entry is built from HostElement.oElement, so here the
                            // host side of the pair is the opening element shown to the user.
                            ElementInfoCS opening = new ElementInfoCS(oElementPair.HostElement.oElement, true);
                            opening.AdditionalData = oElementPair;
                            opening.AdditionalElement = oElementPair.HostElement;
                            ElementInfoCS cutting = null;
                            if(oElementPair.CuttingElement.oElement != null)
                            {
                                cutting = new ElementInfoCS(oElementPair.CuttingElement.oElement, true);
                            }
                            else
                            {
                                cutting = new ElementInfoCS();
                                oElementPair.CuttingElement.AssignBidGroupingParametersForElementInfoCS(cutting);
                                if(!CollectionUtils.IsNullOrEmpty(oElementPair.CuttingElement.ExportParameters))
                                {
                                    foreach(ParameterInfo exportedPI in oElementPair.CuttingElement.ExportParameters)
                                    {
                                        if(!exportedParameters.Any(pI => pI.IsEqual(exportedPI)))
                                        {
                                            exportedParameters.Add(exportedPI);
                                        }
                                    }
                                }
                            }
                            
                            cutting.AdditionalData = oElementPair;
                            cutting.AdditionalElement = oElementPair.CuttingElement;
                            // The cutting entry always comes before its opening entry, in pairs.
                            returnedElements.Add(cutting);
                            returnedElements.Add(opening);
                        }
                    }
                }
            }
            catch
            {

            }
            return returnedElements;
        }

        #endregion

        #region MODEL DATA HANDLING - CENTRAL FILE
        /// <summary>
        /// Exceptions are swallowed, so pairs may stay unbound. The callers that follow check
        /// oElement for null.
        /// </summary>
        public void CollectElementsForElementPairs(List<ElementPair> elementPairs)
        {
            try
            {
                DocManager.CollectElementsForOpeningElementPairs(elementPairs);
            }
            catch
            {

            }
        }


        /// <summary>
        /// Each pair compares itself with the model through the manager. The revision flag is
        /// passed on unchanged.
        /// </summary>
        public void DefineElementChanges(List<ElementPair> elementPairs, bool revision = false)
        {
            if(!(CollectionUtils.IsNullOrEmpty(elementPairs)))
                elementPairs.ForEach(x => x.FindChanges(DocManager, revision));
        }
        /// <summary>
        /// The InsertedPairs getter never returns null, so the merge always updates the current
        /// list in place instead of taking the incoming list.
        /// </summary>
        public void UpdateInsertedElementPairs(List<ElementPair> updatedPairs)
        {
            try
            {
                List<ElementPair> existingPairs = InsertedPairs;
                UpdateElementPairEntries(updatedPairs, ref existingPairs);
                InsertedPairs = existingPairs;
            }
            catch
            {
            }
        }
        #endregion
        #region STRUCTURAL OPENINGS
        /// <summary>
        /// ExtractNonExistingStructuralOpeningPairs reads InsertionSettings from here. A null
        /// value, or null settings, selects the older wall search with fixed values.
        /// </summary>
        public StructuralOpeningsSettings StructuralOpeningsInsertionConfig { get; set; }

        /// <summary>
        /// Returns null when the selection prompt throws, so the caller cannot tell a failure from
        /// an empty selection.
        /// </summary>
        public static FamilySymbol PromptToSelectFamilySymbolForStructuralOpening(UIApplication uiApp)
        {
            try
            {
                CategoryBrowserController cBController = new CategoryBrowserController();

                return FamilySymbolSelectionUtils.PromptUserToSelectFamilySymbolOpening(uiApp, Localization.GetString("globalCaptionSelectOpeningType"),cBController);
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// Loads the stored structural pairs, drops those whose elements are gone, then adds new
        /// pairs for windows and doors in every document that no stored pair covers. It returns
        /// true and sets InsertedPairs only when at least one pair results. Any exception returns
        /// false and leaves InsertedPairs unchanged.
        /// </summary>
        public bool ExtractStructuralPairs()
        {
            try
            {
                List<ElementPair> allOpenings = null;
                try
                {
                    allOpenings = ExtractExistingStructuralPairsFromDocument(true);
                }
                catch (Exception)
                {
                }

                if (CollectionUtils.IsNullOrEmptyIList(allOpenings))
                {
                    allOpenings = new List<ElementPair>();

                }
                // Stored openings are bound to their elements, and those that can no longer be
                // found are dropped and the store rewritten.
                if (!CollectionUtils.IsNullOrEmptyIList(allOpenings))
                {
                    _docManager.CollectElementsForStructuralOpeningElementPairs(allOpenings);
                    // The stored pairs were already pruned by window or door lookup when they were
                    // read. This second pass drops pairs the manager could not bind, and rewrites
                    // the store again when any are dropped.
                    if(allOpenings.RemoveAll(x=>x.oElement == null) > 0)
                    {
                        TaskExecutor.ExecuteTaskModalOrModless(() => UpdateStructuralOpeningPersistance(allOpenings), ModelessDomainName);
                    }
                }

                // Windows and doors come from all documents in AllDocumentsInfo, so linked ones
                // are included. Nested family instances are left out.
                List<ElementAndDocumentInformation> doorsWindows = CutDocumentManager.GetAllProjectNotNestedWindowsAndDoors(_docManager.AllDocumentsInfo);

                if (!CollectionUtils.IsNullOrEmptyIList(doorsWindows))
                {
                    // remove validated Windows
                    if (!CollectionUtils.IsNullOrEmptyIList(doorsWindows) && !CollectionUtils.IsNullOrEmptyIList(allOpenings))
                    {
                        // Windows and doors that are already covered by a stored opening, directly
                        // or as a sub-opening, are not analysed again.
                        doorsWindows = FilterOutExistingOpeningInfo(doorsWindows, allOpenings);
                    }

                    if (!CollectionUtils.IsNullOrEmptyIList(doorsWindows))
                    {
                        List<ElementPair> newOpenings = ExtractNonExistingStructuralOpeningPairs(doorsWindows);

                        if (!CollectionUtils.IsNullOrEmptyIList(newOpenings))
                        {
                            allOpenings.AddRange(newOpenings);
                        }
                    }
                }


                if (!CollectionUtils.IsNullOrEmptyIList(allOpenings))
                {
                    InsertedPairs = allOpenings;
                    return true;
                }

            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// With updatePersistance set, pairs whose window or door cannot be found are dropped and
        /// the store is rewritten. With it false, the stored list is returned as read, which may be
        /// null.
        /// </summary>
        public List<ElementPair> ExtractExistingStructuralPairsFromDocument(bool updatePersistance = true)
        {
            List<ElementPair> existingOpenings = StructuralElementPairCollection.ReadElementPairCollectionForDocument(_docManager.CurrentProjectDocument);
            if (updatePersistance &&!CollectionUtils.IsNullOrEmpty(existingOpenings))
            {
                if (existingOpenings.RemoveAll(x => DocManager.GetWindowDoor(x) == null) > 0)
                {
                    TaskExecutor.ExecuteTaskModalOrModless(()=>UpdateStructuralOpeningPersistance(existingOpenings), ModelessDomainName);
                }
            }
            return existingOpenings;
        }
        public void UpdateStructuralOpeningPersistance(List<ElementPair> pairs)
        {
            try
            {
                DocManager.StartTransaction(Localization.GetString("messageUpdatingCutOpeningData"),null);
                StructuralElementPairCollection.SaveElementPairs(DocManager.CurrentProjectDocument, pairs);
                DocManager.CommitTransaction(false, false);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Creates one pair for each valid wall found for each window or door that has valid width
        /// and height values. The pair for a linked window records the link instance's UniqueId. A
        /// failure on one window or wall skips only that one.
        /// </summary>
        public List<ElementPair> ExtractNonExistingStructuralOpeningPairs(List<ElementAndDocumentInformation> doorsWindows)
        {
            
            List<ElementPair> returnedNonExisting = new List<ElementPair>();
            if(!CollectionUtils.IsNullOrEmptyIList(doorsWindows))
            {
                foreach(ElementAndDocumentInformation windowDoor in doorsWindows)
                {
                    try
                    {
                        if (windowDoor != null && windowDoor.oElement != null && windowDoor.DocInfo != null
                            && StructuralOpeningUtils.HasValidBuiltinWidthAndHeigthParametersWithValuesCheck(windowDoor.oElement))
                        {
                            List<PointAndElement> validWallsForWindow = FindValidWallsForCuttingWindow(_docManager.CurrentProjectDocument, windowDoor.oElement, windowDoor.DocInfo.LinkDocInst, StructuralOpeningsInsertionConfig?.InsertionSettings);
                            if (!CollectionUtils.IsNullOrEmptyIList(validWallsForWindow))
                            {
                                foreach (PointAndElement validWallForWindow in validWallsForWindow)
                                {
                                    try
                                    {
                                        ElementPair pair = new ElementPair(windowDoor.oElement, validWallForWindow.Element);
                                        if (windowDoor.DocInfo.LinkDocInst != null)
                                        {
                                            pair.CuttingElement.LinkedDocInstancesGUID = windowDoor.DocInfo.LinkDocInst.UniqueId;
                                        }
                                        returnedNonExisting.Add(pair);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                    catch(Exception)
                    {
                    }
                }
            }
            return returnedNonExisting;
        }

        /// <summary>
        /// Both overloads it calls return an empty list, never null, when nothing is found or an
        /// exception is thrown.
        /// </summary>
        public static List<PointAndElement> FindValidWallsForCuttingWindow(Document currentDocument, Element cuttingWindow, Instance cuttingWindowDocInstance, InsertOpeningsSettings insertionSettings)
        {
            List<PointAndElement> returnValidWalls = new List<PointAndElement>();

            // Without settings the older search is used, with a fixed linked distance of 5 and no
            // insert-to-all.
            if(insertionSettings == null)
            {
                returnValidWalls = FindValidWalls(currentDocument, cuttingWindow, cuttingWindowDocInstance);
            }
            else
            {
                returnValidWalls = FindValidWalls(currentDocument, cuttingWindow, cuttingWindowDocInstance, insertionSettings);
            }
            
            return returnValidWalls;
        }

        /// <summary>
        /// Collects walls in currentDocument that a window or door should cut, with the point on
        /// each wall's location line where the opening goes. A wall is skipped when an existing
        /// window or door there already forms a good opening. The element must be a FamilyInstance,
        /// because its facing and hand vectors are read directly. Otherwise the exception is
        /// swallowed and the list comes back empty.
        /// </summary>
        public static List<PointAndElement> FindValidWalls(Document currentDocument, Element cuttingWindow, Instance cuttingWindowDocInstance, InsertOpeningsSettings insertionSettings)
        {
            List<PointAndElement> returnValidWalls = new List<PointAndElement>();

            try
            {
                if(currentDocument != null && cuttingWindow != null)
                {
                    BoundingBoxXYZ windowBBox = cuttingWindow.get_BoundingBox(null);
                    if (windowBBox != null)
                    {
                        XYZ wOLocationPoint = cuttingWindow.GetLocationPointPoint();
                        if (wOLocationPoint != null)
                        {
                            Transform wOTransform = cuttingWindowDocInstance?.GetTransform();
                            // For a linked window, the point, the box corners and the direction
                            // vectors below are moved into host coordinates by the link transform.
                            // A host-document window keeps them as they are.
                            XYZ wOLocationPointTransformed = wOTransform?.OfPoint(wOLocationPoint) ?? wOLocationPoint;

                            XYZ wOBBoxMin = wOTransform?.OfPoint(windowBBox.Min) ?? windowBBox.Min;
                            XYZ wOBBoxMax = wOTransform?.OfPoint(windowBBox.Max) ?? windowBBox.Max;
        
                            XYZ origin = wOBBoxMin.GetMiddlePoint(wOBBoxMax);
                            XYZ wOFacingOrientature = (cuttingWindow as FamilyInstance).FacingOrientation;
                            wOFacingOrientature = wOTransform?.OfVector(wOFacingOrientature) ?? wOFacingOrientature;
                            origin = ProjectionUtils.PointProjectionOnPlane(PlaneUtils.NewPlane(wOFacingOrientature, wOLocationPointTransformed), origin);

                            XYZ wOHandVector = (cuttingWindow as FamilyInstance).HandOrientation;

                            wOHandVector = wOTransform?.OfVector(wOHandVector) ?? wOHandVector;

                            // The search box is rebuilt around the window centre, projected onto
                            // the wall plane through the location point: it spans 0.32 either side
                            // along the hand direction and in Z, not the window's own extent.
                            wOBBoxMin = origin + wOHandVector.Negate() * 0.32;
                            wOBBoxMax = origin + wOHandVector * 0.32;

                            //add length
                            double maximumDistanceBetweenArchAndStruct = ProjectionUtils.PointProjectionOnPlane(PlaneUtils.NewPlane(wOFacingOrientature, wOLocationPointTransformed), wOBBoxMin).DistanceTo(wOBBoxMin) * 100 / 50;
                            
                            Wall wallWO = cuttingWindow.GetHost() as Wall;

                            if (wallWO != null)
                            {
                                double wallWo = wallWO.GetHostThickness();
                                if (!DoubleUtilities.IsDoublesEqual(wallWo, 0))
                                {
                                    // Example: a host wall 0.8 thick makes the search box reach
                                    // 0.8 to each side of the facing plane, so walls standing near
                                    // the window's own wall are found as well.
                                    maximumDistanceBetweenArchAndStruct = wallWo;
                                }
                            }

                            wOBBoxMin += wOFacingOrientature.Negate() * maximumDistanceBetweenArchAndStruct;
                            wOBBoxMax += wOFacingOrientature * maximumDistanceBetweenArchAndStruct;

                            // Z is reset after the facing offsets so that the box height stays
                            // 0.64 around the centre, whatever the offsets added to Z.
                            wOBBoxMin = new XYZ(wOBBoxMin.X, wOBBoxMin.Y, origin.Z - 0.32);
                            wOBBoxMax = new XYZ(wOBBoxMax.X, wOBBoxMax.Y, origin.Z + 0.32);

                            // Transformed or offset corners can swap order per axis, and Outline
                            // needs min not greater than max on every axis.
                            BoundingBoxUtils.FixBBoxMinMax(ref wOBBoxMin, ref wOBBoxMax);

                            BoundingBoxIntersectsFilter intersectFilter = new BoundingBoxIntersectsFilter(new Outline(wOBBoxMin, wOBBoxMax));

                            List<Wall> intersectingWalls = new FilteredElementCollector(currentDocument).OfCategory(BuiltInCategory.OST_Walls).WhereElementIsNotElementType().WherePasses(intersectFilter).Cast<Wall>().ToList();
                            
                            if (!CollectionUtils.IsNullOrEmptyIList(intersectingWalls))
                            {
                                // try find correct walls by finding difference between wall.Orientature and window facingOrientature
                                if(cuttingWindowDocInstance != null)
                                
                                    intersectingWalls = StructuralOpeningUtils.GetValidWallsForLinkedWindow(intersectingWalls, cuttingWindowDocInstance, cuttingWindow, insertionSettings.MaximumDistanceBetweenArchAndStruct, !insertionSettings.InsertToAllFound);
                                else
                                    intersectingWalls = StructuralOpeningUtils.GetValidWallsForLocalWindow(intersectingWalls, cuttingWindow);



                                if (!CollectionUtils.IsNullOrEmpty(intersectingWalls))
                                {
                                    FilteredElementCollector wallPCollector = new FilteredElementCollector(currentDocument);
                                    // Windows and doors inside the same search box are collected
                                    // once. For every wall that passes, they serve as the
                                    // candidates that may already form an opening.
                                    LogicalOrFilter structuralOpeningsCategoryFilter = new LogicalOrFilter(new ElementCategoryFilter(BuiltInCategory.OST_Windows), new ElementCategoryFilter(BuiltInCategory.OST_Doors));
                                    LogicalAndFilter structuralOpeningsWDBBoxCF = new LogicalAndFilter(structuralOpeningsCategoryFilter, intersectFilter);
                                    IList<Element> structFramingSC = wallPCollector.WherePasses(structuralOpeningsWDBBoxCF).ToList();

                                    XYZ hostLocationPoint = null;
                                    Line windowOriginLine = null;

                                    if (cuttingWindowDocInstance == null)
                                    {
                                        // A line through the window centre along its facing
                                        // direction is built only for host-document windows; for
                                        // linked windows hostLocationPoint stays null, so every
                                        // valid wall passes the line test.
                                        hostLocationPoint = windowBBox.GetBoundingBoxMidPoint();
                                        windowOriginLine = LineUtils.NewLineUnbound(hostLocationPoint, ((cuttingWindow as FamilyInstance))?.FacingOrientation);
                                    }

                                    foreach (Wall host in intersectingWalls)
                                    {
                                        if (StructuralOpeningUtils.IsWallValid(host))
                                        {
                                            if (hostLocationPoint == null || windowOriginLine.FindIntersectionsMethod(host).Count != 0)
                                            {
                                                LocationCurve hostLocation = host.GetLocationCurve();

                                                // Projecting the transformed location point onto the
                                                // wall's location curve gives the point where the
                                                // opening sits along that wall.
                                                IntersectionResult hostLocationProjectedResult = hostLocation?.Curve.Project(wOLocationPointTransformed);

                                                if (hostLocationProjectedResult?.XYZPoint != null)
                                                {
                                                    PointAndElement returnPointAndElement = new PointAndElement(hostLocationProjectedResult.XYZPoint, host, wOLocationPointTransformed);
                                                    // The opening point takes X and Y from the wall
                                                    // location curve and Z from the window location
                                                    // point.
                                                    XYZ newOpeningLocation = new XYZ(returnPointAndElement.Point.X, returnPointAndElement.Point.Y, (returnPointAndElement.AdditionalData as XYZ).Z);

                                                    // Only walls that do not already have a good opening
                                                    // at the new location are returned. A window already
                                                    // cut into a wall therefore yields no pair.
                                                    if (!(StructuralOpeningUtils.CheckIfExistsGoodOpening(cuttingWindow, newOpeningLocation , host, structFramingSC)))
                                                    {
                                                        returnValidWalls.Add(returnPointAndElement);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return returnValidWalls;
        }
        /// <summary>
        /// The older wall search, used when there are no insertion settings. It shrinks the window
        /// box along its diagonal, deepens it against the facing direction, and for linked windows
        /// uses a fixed distance of 5 and the first valid wall only.
        /// </summary>
        public static List<PointAndElement> FindValidWalls(Document currentDocument, Element cuttingWindow, Instance cuttingWindowDocInstance)
        {
            List<PointAndElement> returnValidWalls = new List<PointAndElement>();

            try
            {
                if (currentDocument != null && cuttingWindow != null)
                {
                    BoundingBoxXYZ windowBBox = cuttingWindow.get_BoundingBox(null);
                    if (windowBBox != null)
                    {
                        XYZ wOLocationPoint = cuttingWindow.GetLocationPointPoint();
                        if (wOLocationPoint != null)
                        {
                            Transform wOTransform = cuttingWindowDocInstance?.GetTransform();
                            XYZ wOLocationPointTransformed = wOTransform?.OfPoint(wOLocationPoint)??wOLocationPoint;

                            XYZ wOBBoxMin = wOTransform?.OfPoint(windowBBox.Min) ?? windowBBox.Min;
                            XYZ wOBBoxMax = wOTransform?.OfPoint(windowBBox.Max) ?? windowBBox.Max;

                            XYZ vector = wOBBoxMin.GetVector(wOBBoxMax);
                            double wOBoundingBoxLength = wOBBoxMin.DistanceTo(wOBBoxMax);

                            // The corners are moved toward each other by length / 1.5 each. When
                            // the vector from GetVector is a unit vector, a diagonal of 3 becomes
                            // 1 from each end, leaving a third of the diagonal.
                            wOBBoxMin += vector * wOBoundingBoxLength / 1.5;
                            wOBBoxMax += vector.Negate() * wOBoundingBoxLength / 1.5;

                            Autodesk.Revit.DB.XYZ wOFacingOrientature = null;
                            if (cuttingWindow is FamilyInstance)
                            {
                                wOFacingOrientature = (cuttingWindow as FamilyInstance).FacingOrientation;
                            }

                            Outline bBoxOutline = new Outline(wOBBoxMin, wOBBoxMax);

                            if (wOFacingOrientature != null)
                            {
                                XYZ secondPoint = new XYZ(bBoxOutline.MinimumPoint.X, bBoxOutline.MaximumPoint.Y, bBoxOutline.MinimumPoint.Z);
                                // The depth added against the facing direction is twice the Y
                                // extent of the outline.
                                double newLength = bBoxOutline.MinimumPoint.DistanceTo(secondPoint) * 2;

                                // The outline is extended only against the facing direction, so
                                // the search reaches behind the window and not in front of it.
                                BoundingBoxUtils.ExpandOutline(ref bBoxOutline, wOFacingOrientature.Negate(), newLength);

                                // Only an empty outline, one whose min exceeds max, is re-sorted;
                                // a valid one is kept as expanded.
                                if(bBoxOutline.IsEmpty)
                                {
                                    wOBBoxMin = bBoxOutline.MinimumPoint;
                                    wOBBoxMax = bBoxOutline.MaximumPoint;

                                    BoundingBoxUtils.FixBBoxMinMax(ref wOBBoxMin, ref wOBBoxMax);
                                    bBoxOutline = new Outline(wOBBoxMin, wOBBoxMax);
                                }
                            }

                            BoundingBoxIntersectsFilter intersectFilter = new BoundingBoxIntersectsFilter(bBoxOutline);

                            List<Wall> intersectingWalls = new FilteredElementCollector(currentDocument).OfCategory(BuiltInCategory.OST_Walls).WhereElementIsNotElementType().WherePasses(intersectFilter).Cast<Wall>().ToList();
                           
                            if (!CollectionUtils.IsNullOrEmptyIList(intersectingWalls))
                            {
                                // try find correct walls by finding difference between wall.Orientature and window facingOrientature
                                if (cuttingWindowDocInstance == null)
                                    intersectingWalls = StructuralOpeningUtils.GetValidWallsForLocalWindow(intersectingWalls, cuttingWindow);
                                else
                                    intersectingWalls = StructuralOpeningUtils.GetValidWallsForLinkedWindow(intersectingWalls, cuttingWindowDocInstance, cuttingWindow, 5, false);



                                if (!CollectionUtils.IsNullOrEmpty(intersectingWalls))
                                {
                                    IList<Element> structuralOpeningsOfPotentialWallIntersections =  new FilteredElementCollector(currentDocument).OfCategory(BuiltInCategory.OST_Windows).WherePasses(intersectFilter).ToList();
                                  
                                    XYZ hostLocationPoint = null;
                                    Line windowOriginLine = null;

                                    if (cuttingWindowDocInstance == null)
                                    {
                                        hostLocationPoint = windowBBox.GetBoundingBoxMidPoint();
                                        windowOriginLine = LineUtils.NewLineUnbound(hostLocationPoint, (cuttingWindow as FamilyInstance)?.FacingOrientation);
                                    }
                                    
                                    foreach (Wall host in intersectingWalls)
                                    {
                                        if (StructuralOpeningUtils.IsWallValid(host) && 
                                            (hostLocationPoint == null || windowOriginLine.FindIntersectionsMethod(host).Count != 0))
                                        {
                                            LocationCurve hostLocation = host.GetLocationCurve();
                                            IntersectionResult hostLocationProjectedResult = hostLocation?.Curve.Project(wOLocationPointTransformed);

                                            if (hostLocationProjectedResult?.XYZPoint != null)
                                            {
                                                PointAndElement returnPointAndElement = new PointAndElement(hostLocationProjectedResult.XYZPoint, host, wOLocationPointTransformed);

                                                // Unlike the settings-based search, this
                                                // existing-opening check considers only windows, not
                                                // doors.
                                                if (!(StructuralOpeningUtils.CheckIfExistsGoodOpening(cuttingWindow, host, structuralOpeningsOfPotentialWallIntersections)))
                                                {
                                                    returnValidWalls.Add(returnPointAndElement);
                                                }
                                            }
                                        }
                                        
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return returnValidWalls;
        }

        /// <summary>
        /// Returns the windows and doors that no stored pair covers. Entries that are null or have
        /// no category, and elements that are not windows or doors, are dropped once any stored
        /// pair exists. Every entry must carry DocInfo, because its link instance is read directly.
        /// </summary>
        public static List<ElementAndDocumentInformation> FilterOutExistingOpeningInfo(List<ElementAndDocumentInformation> localFileWindowsDoors, List<ElementPair> existing)
        {
            List<ElementAndDocumentInformation> filteredList = new List<ElementAndDocumentInformation>();
            // An empty existing list returns the input list itself; otherwise only windows and
            // doors are kept.
            if (CollectionUtils.IsNullOrEmptyIList(existing))
            {
                return localFileWindowsDoors;
            }
            else
            {
                foreach (ElementAndDocumentInformation win in localFileWindowsDoors)
                {
                    if (win != null && win.oElement != null && win.oElement.Category != null && (win.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows || win.oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors))
                    { 
                        if (!CollectionUtils.IsNullOrEmptyIList(existing))
                        {
                            // Host-document windows match on their own GUID. Linked windows must
                            // also match the link instance GUID, compared case-insensitively.
                            if (win.DocInfo.LinkDocInst == null)
                            {
                                // Example: a host-document window with UniqueId U is left out when
                                // any stored pair has GUID U or cutting GUID U, or has a sub-pair
                                // with either one.
                                if (!existing.Any(x => x.GUID == win.oElement.UniqueId)
                                    && !existing.Any(x => x.CuttingElement.GUID == win.oElement.UniqueId)    
                                    && !existing.Any(x => x.SubElementPairs?.Any(sub => sub.GUID == win.oElement.UniqueId) ?? false)
                                    && !existing.Any(x => x.SubElementPairs?.Any(sub => sub.CuttingElement.GUID == win.oElement.UniqueId) ?? false))
                                {
                                    filteredList.Add(win);
                                }
                            }
                            else
                            {
                                // A linked window is left out only when the stored pair also has
                                // the same link instance GUID. The same window seen through two
                                // link instances can therefore give two separate entries.
                                if (!existing.Any(
                                    x => x.GUID == win.oElement.UniqueId && x.CuttingElement.LinkedDocInstancesGUID.ToLower() == win.DocInfo.LinkDocInst.UniqueId.ToLower())
                                 && !(existing.Any(x => x.CuttingElement.GUID == win.oElement.UniqueId && x.CuttingElement.LinkedDocInstancesGUID.ToLower() == win.DocInfo.LinkDocInst.UniqueId.ToLower()))
                                )
                                {
                                    bool addElement = true;

                                    foreach (var t in existing)
                                    {
                                        // Only joined pairs are searched for a matching sub-pair
                                        // here.
                                        if(t.IsJoined)
                                        {
                                            if(t.SubElementPairs.Any(x=>x.CuttingElement.GUID == win.oElement.UniqueId && x.CuttingElement.LinkedDocInstancesGUID.ToLower() == win.DocInfo.LinkDocInst.UniqueId.ToLower()))
                                            {
                                                addElement = false;
                                            }
                                        }
                                    }
                                    if(addElement)
                                    {
                                        filteredList.Add(win);
                                    }
                                }
                            }
                        }
                        else
                        {
                            filteredList.Add(win);
                        }
                    }
                }
            }
            return filteredList;
        }

        #endregion STRUCTURAL OPENINGS
        #region Structural opening changes

        /// <summary>
        /// Each pair compares itself with the model through the manager's structural-change check.
        /// A null or empty list does nothing.
        /// </summary>
        public void DefineStructuralOpeningsElementChanges(List<ElementPair> elementPairs)
        {
            if (!(CollectionUtils.IsNullOrEmpty(elementPairs)))
                elementPairs.ForEach(x => x.FindStructuralChanges(DocManager));
        }

        #endregion Structural opening changes
        #endregion Methods
    }
}
