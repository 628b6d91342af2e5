/*
 * Resolves saved opening records against the live Revit model and prepares what openings need. The
 * records are element pairs with a host, cutting elements and an opening, each stored as a GUID,
 * an integer id and sometimes a file title. The class searches the current project and every
 * document in AllDocuments or AllDocumentsInfo, from its base class, for matching elements. A
 * found element is kept only if its category is in the set expected for its role. Static helpers
 * also collect IFC-tagged cutting elements, windows and doors, load opening families by the
 * document's unit system, and write parameter values onto placed elements. Nearly every member
 * catches all exceptions and returns null, false or a partly filled result rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.ElementExtentions;
using BraveNo.ElementExtentions.StorageClasses;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.Utils;
using BraveNo.Utilities;
using BraveNo.Geometry;
using BraveNo.Revit.UnitUtilities;
using MyUnit = BraveNo.Revit.UnitUtilities.MyUnit;

namespace BraveNo.Revit.CutOpeningPro
{
    /// <summary>
    /// Adds category-aware lookups on top of DocumentContainer. The two category sets decide which
    /// elements count as valid hosts and valid cutting elements for IsValidHost,
    /// IsValidCuttingElement and the OrFallback lookups. Setting either property replaces the whole
    /// set those checks use.
    /// </summary>
    public class CutDocumentManager : DocumentContainer
    {
        public HashSet<int> CuttingCategories
        {
            get
            {
                return _cuttingCategories;
            }
            set
            {
                _cuttingCategories = value;
            }
        }

        public HashSet<int> HostCategories
        {
            get
            {
                return _hostCategories;
            }
            set
            {
                _hostCategories = value;
            }
        }

        /// <summary>
        /// Starts from GlobalParametersOpenings.PredefinedCuttingCategoriesWithInsulations. The
        /// lookups by GUID or id use GlobalParametersOpenings.PredefinedCategoriesCutting instead,
        /// so the two can accept different categories.
        /// </summary>
        private HashSet<int> _cuttingCategories = GlobalParametersOpenings.PredefinedCuttingCategoriesWithInsulations;
        /// <summary>
        /// Filled by a method call when the instance is built. GetHost makes a fresh call of the
        /// same method, so later changes to HostCategories do not affect GetHost.
        /// </summary>
        private HashSet<int> _hostCategories = GlobalParametersOpenings.PredefinedHostCategoriesToCut();

        public CutDocumentManager(UIApplication uiApp) : base(uiApp)
        {

        }

        /// <summary>
        /// The flag is passed to the base constructor unchanged; this class never reads it.
        /// </summary>
        public CutDocumentManager(UIApplication uiApp, bool includeCopyPastedLinInstances) : base(uiApp, includeCopyPastedLinInstances)
        {

        }

        /// <summary>
        /// Fills the oElement fields of each pair in place: host first, then each cutting element,
        /// then the opening and its depth, then sub-pairs by recursion. One try surrounds the whole
        /// loop, so an exception in any pair, such as a pair whose HostElement is null, silently
        /// stops the remaining pairs and sub-pairs from being filled. Null pairs are skipped.
        /// </summary>
        public void CollectElementsForOpeningElementPairs(List<ElementPair> elementPairs)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmpty(elementPairs))
                {
                    foreach (ElementPair ep in elementPairs)
                    {
                        if (ep != null)
                        {
                            // GetHost searches the named linked file or the project first, then
                            // every document. It also records the DocumentInfo where the host was
                            // found.
                            ep.HostElement.oElement = GetHost(ep);
                            if (!CollectionUtils.IsNullOrEmptyIList(ep.CuttingElements))
                            {
                                foreach (CuttingElement cutEl in ep.CuttingElements)
                                {
                                    // Each cutting element is resolved on its own by GUID, id and
                                    // file name. Its DocInfo is set when the element is found.
                                    cutEl.oElement = GetPipe(cutEl);
                                }
                            }
                            // The opening is looked up by the pair's own GUID, then its id, across
                            // all documents.
                            ep.oElement = GetOpening(ep);
                            if (ep.oElement != null)
                            {
                                // The depth parameter is fetched by its language-independent name
                                // and read as a non-nullable double. Depth is only overwritten
                                // when an opening was found, so an unresolved pair keeps its
                                // earlier Depth.
                                Parameter p = ParameterUtils.GetMultiLanguageParameter(ep.oElement, GlobalParametersOpenings.ParameterName_Depth);
                                ep.Depth = ParameterUtils.GetParameterValueAsDoubleNotNullable(p);
                            }

                            if (!CollectionUtils.IsNullOrEmpty(ep.SubElementPairs))
                            {
                                // Sub-pairs are walked with the same method, so nested pairs of
                                // any depth are filled.
                                CollectElementsForOpeningElementPairs(ep.SubElementPairs);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Host validity uses the current HostCategories set, including the curtain-wall exclusion
        /// in IsValidElement.
        /// </summary>
        public bool IsValidHost(Element host)
        {
            return IsValidElement(_hostCategories, host);
        }

        public bool IsValidCuttingElement(Element cuttingElement)
        {
            return IsValidElement(_cuttingCategories, cuttingElement);
        }

        /// <summary>
        /// Valid means the element and its category exist and the category's integer id is in the
        /// given set. A wall with a curtain grid is always rejected even if Wall is in the set. A
        /// null set throws inside the try and yields false.
        /// </summary>
        public bool IsValidElement(HashSet<int> predefinedCategories, Element element)
        {
            try
            {
                if (element != null && element.Category != null && element.Category.Id != null && predefinedCategories.Contains(element.Category.Id.IntegerValue))
                {
                    if (element is Wall && (element as Wall).CurtainGrid != null)
                        return false;

                    return true;
                }
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// A title containing ".rvt", in any case, is matched against every document. For example,
        /// " Structure.RVT" lowercases to " structure.rvt" and trims to "structure.rvt". It then
        /// matches documents titled "structure.rvt" or "structure", ignoring case. Any other title
        /// returns the current project document. A null title throws and yields null, as does a
        /// ".rvt" title with no match.
        /// </summary>
        public Document GetDocumentByTitleOrDefault(string title)
        {
            try
            {
                if (title.ToLower().Contains(".rvt"))
                {
                    string documentName = title.ToLower().Trim();
                    string nameNoRVT = documentName.Replace(".rvt", "");
                    var doc = AllDocuments.Find(x => x.Title.ToLower() == documentName || x.Title.ToLower() == nameNoRVT);
                    if (doc != null)
                        return doc;
                }
                else
                {
                    return CurrentProjectDocument;
                }
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// Same title matching as GetDocumentByTitleOrDefault, but over DocumentInfo entries.
        /// Without ".rvt" it returns the first entry that has no link instance, which marks the
        /// project document itself rather than a link.
        /// </summary>
        public DocumentInfo GetDocumentInfoByTitleOrDefault(string title)
        {
            try
            {
                if (title.ToLower().Contains(".rvt"))
                {
                    string documentName = title.ToLower().Trim();
                    string nameNoRVT = documentName.Replace(".rvt", "");
                    var doc = AllDocumentsInfo.Find(x => x.Doc.Title.ToLower() == documentName || x.Doc.Title.ToLower() == nameNoRVT);
                    if (doc != null)
                        return doc;
                }
                else
                {
                    return AllDocumentsInfo.Find(x => x.LinkDocInst == null);
                }
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// Documents are searched in AllDocuments order. The first element with this id whose
        /// category is in PredefinedCategoriesCutting wins. The same integer id can exist in
        /// several documents, so the order decides which one is returned.
        /// </summary>
        public Element GetPipe(int pipeId)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element pipe = CollectorUtils.GetElement(doc, pipeId);
                        if (pipe != null && pipe.Category != null && GlobalParametersOpenings.PredefinedCategoriesCutting.Contains(pipe.Category.Id.IntegerValue))
                        {
                            return pipe;
                        }
                    }
                }
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// Accepts any category in GlobalParametersOpenings.OpeningCategories. The GUID overload
        /// below accepts only Generic Model, so the two can disagree for the same element.
        /// </summary>
        public Element GetOpening(int openingId)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element opening = CollectorUtils.GetElement(doc, openingId);
                        if (opening != null && opening.Category != null && GlobalParametersOpenings.OpeningCategories.Contains(opening.Category.Id.IntegerValue))
                        {
                            return opening;
                        }
                    }
                }
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// Like the id overload, but matches by GUID, which names one element unlike an integer id.
        /// The category check is the same.
        /// </summary>
        public Element GetPipe(string pipeGUID)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element pipe = CollectorUtils.GetElement(doc, pipeGUID);
                        if (pipe != null && pipe.Category != null && GlobalParametersOpenings.PredefinedCategoriesCutting.Contains(pipe.Category.Id.IntegerValue))
                        {
                            return pipe;
                        }
                    }
                }
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// Only Generic Model elements are accepted when searching by GUID.
        /// </summary>
        public Element GetOpening(string openingGUID)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element opening = CollectorUtils.GetElement(doc, openingGUID);
                        if (opening != null && opening.Category != null && opening.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
                        {
                            return opening;
                        }
                    }
                }
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// Prefers the pair's CuttingElement GUID, when it is not blank and resolves, and otherwise
        /// falls back to its integer id. A null pair or null CuttingElement throws inside the try
        /// and yields null.
        /// </summary>
        public Element GetPipe(ElementPair elPair)
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(elPair.CuttingElement.GUID))
                {
                    Element pipe = GetPipe(elPair.CuttingElement.GUID);

                    if (pipe != null)
                    {
                        return pipe;
                    }
                }

                return GetPipe(elPair.CuttingElement.Id);

            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Delegates to GetElement with the cutting categories. The DocumentInfo found there is
        /// copied onto the cutting element only on success, so a failed lookup leaves any earlier
        /// DocInfo in place.
        /// </summary>
        public Element GetPipe(CuttingElement cuttingElement)
        {
            try
            {

                if (cuttingElement != null)
                {
                    DocumentInfo docInfo = null;
                    Element el = GetElement(cuttingElement.GUID, cuttingElement.Id, cuttingElement.RvtFileName, GlobalParametersOpenings.PredefinedCategoriesCutting, ref docInfo);
                    if (el != null)
                    {
                        cuttingElement.DocInfo = docInfo;
                    }

                    return el;
                }

            }
            catch
            {
            }

            return null;

        }

        /// <summary>
        /// Like GetPipe(CuttingElement) but for the pair's host. The category set is read from
        /// GlobalParametersOpenings at call time, not from the HostCategories property.
        /// </summary>
        public Element GetHost(ElementPair elPair)
        {
            try
            {
                if (elPair?.HostElement != null)
                {
                    DocumentInfo docInfo = null;
                    Element el = GetElement(elPair.HostElement.GUID, elPair.HostElement.Id, elPair.HostElement.RvtFileName, GlobalParametersOpenings.PredefinedHostCategoriesToCut(), ref docInfo);
                    if (el != null)
                    {
                        elPair.HostElement.DocInfo = docInfo;
                    }

                    return el;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Two-stage search. First it tries one document: the linked document whose trimmed title
        /// matches rvtFileName, ignoring case, or the project document when no file name is given.
        /// There it tries GUID, then id. If that yields nothing acceptable, every document is tried
        /// in turn with the same GUID-then-id order. docInfo is set by reference to the document
        /// that produced the element.
        /// </summary>
        public Element GetElement(string guid, int id, string rvtFileName, HashSet<int> predefinedCategories, ref DocumentInfo docInfo)
        {
            try
            {
                Element el = null;

                if (!String.IsNullOrWhiteSpace(rvtFileName))
                {
                    // Only entries that have a link instance are considered here. A file name
                    // equal to the project's own title therefore goes straight to the
                    // all-documents fallback.
                    docInfo = AllDocumentsInfo.Find(x => x.LinkDocInst != null && x.DocTitle.Trim().ToLower() == rvtFileName?.Trim().ToLower());
                }
                else
                {
                    docInfo = AllDocumentsInfo.Find(x => x.LinkDocInst == null);
                }

                if (docInfo != null)
                {
                    if (!String.IsNullOrWhiteSpace(guid))
                    {
                        el = CollectorUtils.GetElement(docInfo.Doc, guid);
                    }

                    // The id is tried whenever the GUID is blank or did not resolve. A stale GUID
                    // can therefore still be rescued by a matching id.
                    if (el == null)
                    {
                        el = CollectorUtils.GetElement(docInfo.Doc, id);
                    }

                    // In this first stage only elements with a category outside the set are
                    // dropped. An element whose Category is null is kept and returned as is.
                    if (el?.Category != null && !predefinedCategories.Contains(el.Category.Id.IntegerValue))
                    {
                        el = null;
                    }
                }

                // The fallback may pick an element from a different file than rvtFileName named,
                // for example when the same id exists in the project.
                if (el == null)
                {
                    foreach (DocumentInfo docInfoFound in AllDocumentsInfo)
                    {
                        if (docInfoFound?.Doc != null)
                        {
                            try
                            {
                                // el is null on entry to each pass, because a failed pass sets it
                                // back to null below. The GUID-then-id order therefore applies per
                                // document.
                                if (!String.IsNullOrWhiteSpace(guid))
                                {
                                    el = CollectorUtils.GetElement(docInfoFound.Doc, guid);
                                }

                                if (el == null)
                                {
                                    el = CollectorUtils.GetElement(docInfoFound.Doc, id);
                                }

                                // Unlike the first stage, the fallback requires a non-null
                                // category that is in the set.
                                if (el?.Category != null && predefinedCategories.Contains(el.Category.Id.IntegerValue))
                                {
                                    docInfo = docInfoFound;
                                    break;
                                }
                                else
                                {
                                    // When the fallback finds nothing, docInfo keeps the value
                                    // chosen in the first stage, or null, while the method returns
                                    // null.
                                    el = null;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                return el;
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// GUID lookup first, and only Generic Model passes that check. After that the integer id
        /// is tried, with -1 meaning no id is stored, and the wider OpeningCategories set applies.
        /// </summary>
        public Element GetOpening(ElementPair elPair)
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(elPair.GUID))
                {
                    Element opening = GetOpening(elPair.GUID);

                    if (opening != null)
                    {
                        return opening;
                    }
                }

                if (elPair.Id != -1)
                {
                    return GetOpening(elPair.Id);
                }

            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Resolves the pair's own element as a window, door or other structural-opening category.
        /// GUID is tried first, then the id, with -1 meaning no id.
        /// </summary>
        public Element GetWindowDoor(ElementPair elPair)
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(elPair.GUID))
                {
                    Element win = GetWindowDoor(elPair.GUID);

                    if (win != null)
                    {
                        return win;
                    }
                }

                if (elPair.Id != -1)
                {
                    return GetWindowDoor(elPair.Id);
                }

            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// The first document in AllDocuments holding this GUID with a category in
        /// StructuralOpeningCategories wins.
        /// </summary>
        public Element GetWindowDoor(string openingGUID)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element opening = CollectorUtils.GetElement(doc, openingGUID);
                        if (opening != null && opening.Category != null && GlobalParametersOpenings.StructuralOpeningCategories.Contains(opening.Category.Id.IntegerValue))
                        {
                            return opening;
                        }
                    }
                }
            }
            catch
            {

            }

            return null;
        }

        public Element GetWindowDoor(int openingId)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element opening = CollectorUtils.GetElement(doc, openingId);
                        if (opening != null && opening.Category != null && GlobalParametersOpenings.StructuralOpeningCategories.Contains(opening.Category.Id.IntegerValue))
                        {
                            return opening;
                        }
                    }
                }
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// Resolves the pair's element as a duct accessory, by GUID first and then by id, with -1
        /// meaning no id.
        /// </summary>
        public Element GetDamper(ElementPair elPair)
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(elPair.GUID))
                {
                    Element damper = GetDamper(elPair.GUID);

                    if (damper != null)
                    {
                        return damper;
                    }
                }

                if (elPair.Id != -1)
                {
                    return GetDamperById(elPair.Id);
                }

            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Only OST_DuctAccessory elements are accepted.
        /// </summary>
        public Element GetDamper(string damperGUID)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element opening = CollectorUtils.GetElement(doc, damperGUID);
                        if (opening != null && opening.Category != null && opening.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctAccessory)
                        {
                            return opening;
                        }
                    }
                }
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// Private because the public GUID overload and this id lookup have different parameter
        /// types. The pair overload is the only caller shown.
        /// </summary>
        private Element GetDamperById(int damperId)
        {
            try
            {
                foreach (Document doc in AllDocuments)
                {
                    if (doc != null)
                    {
                        Element damper = CollectorUtils.GetElement(doc, damperId);
                        if (damper != null && damper.Category != null && damper.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctAccessory)
                        {
                            return damper;
                        }
                    }
                }
            }
            catch
            {

            }

            return null;
        }

        /// <summary>
        /// Looks first in the document the caller names, then in any document, accepting only the
        /// current CuttingCategories.
        /// </summary>
        public Element GetPipeFromPipeDocumentOrFallback(ElementId pipeId, Document pipeDocument, ref bool valid)
        {
            return GetValidElementFromDocumentOrFallback(_cuttingCategories, pipeId, pipeDocument, ref valid);
        }

        public Element GetHostFromHostDocumentOrFallback(ElementId hostId, Document hostDocument, ref bool valid)
        {
            return GetValidElementFromDocumentOrFallback(_hostCategories, hostId, hostDocument, ref valid);
        }

        /// <summary>
        /// If the element from elementDocument passes IsValidElement, it is returned and valid is
        /// left untouched, so callers must initialise it. Otherwise each document in AllDocuments
        /// is tried with the same ElementId. valid becomes true and the loop stops at the first
        /// valid hit, and is set false after each miss. If every document misses, valid ends false
        /// and the returned element is the last document's lookup result, which may be null or of
        /// another category.
        /// </summary>
        private Element GetValidElementFromDocumentOrFallback(HashSet<int> predefinedCategories, ElementId elementId, Document elementDocument, ref bool valid)
        {
            Element tempValidElement = null;
            try
            {
                if (elementDocument != null)
                {
                    tempValidElement = CollectorUtils.GetElement(elementDocument, elementId);
                }

                if (!IsValidElement(predefinedCategories, tempValidElement))
                {
                    foreach (Document doc in AllDocuments)
                    {
                        tempValidElement = CollectorUtils.GetElement(doc, elementId);
                        if (IsValidElement(predefinedCategories, tempValidElement))
                        {
                            valid = true;
                            break;
                        }
                        valid = false;
                    }
                }

            }
            catch
            {
            }
            return tempValidElement;
        }
        /// <summary>
        /// Gathers IFC-tagged cutting elements from every document in AllDocuments.
        /// </summary>
        public List<Element> GetIfcElements()
        {
            return GetIfcElements(AllDocuments);
        }

        /// <summary>
        /// Each stored integer is cast to a BuiltInCategory, so the set must hold built-in category
        /// ids. The multicategory filter matches elements in any of them.
        /// </summary>
        public static ElementFilter GetCuttingCategoriesFilter()
        {
            List<BuiltInCategory> bics = new List<BuiltInCategory>();
            foreach (int category in GlobalParametersOpenings.PredefinedCategoriesCutting)
            {
                bics.Add((BuiltInCategory)category);
            }

            return new ElementMulticategoryFilter(bics);
        }

        /// <summary>
        /// Collects element instances, not types, in the cutting categories. It keeps those whose
        /// IFC_GUID parameter reads as a non-blank string. On an exception, the elements gathered
        /// so far are returned.
        /// </summary>
        public static List<Element> GetIfcElements(Document doc)
        {
            List<Element> ifcElements = new List<Element>();

            try
            {
                ElementFilter ifcGuidFilter = GetIfcGuidParameterFilter();
                ElementFilter categoriesFilter = GetCuttingCategoriesFilter();

                var collector = new FilteredElementCollector(doc)
                    .WherePasses(categoriesFilter)
                    .WhereElementIsNotElementType();

                foreach (Element el in collector)
                {
                    if (!String.IsNullOrWhiteSpace(ParameterUtils.GetParameterValueString(el, BuiltInParameter.IFC_GUID)))
                    {
                        ifcElements.Add(el);
                    }
                }
            }
            catch
            {

            }

            return ifcElements;
        }

        /// <summary>
        /// Builds a parameter filter that inverts "IFC_GUID equals the empty string", with
        /// case-insensitive comparison. In other words, it passes elements whose IFC GUID value is
        /// something other than empty.
        /// </summary>
        public static ElementFilter GetIfcGuidParameterFilter()
        {
            ParameterValueProvider filterableProvider = new ParameterValueProvider(new ElementId(BuiltInParameter.IFC_GUID));
            FilterStringRuleEvaluator evaluator = new FilterStringEquals();
            FilterStringRule rule = new FilterStringRule(filterableProvider, evaluator, "", false);

            return new ElementParameterFilter(new FilterInverseRule(rule));
        }

        /// <summary>
        /// Results are concatenated document by document in the given order. An exception, such as
        /// a null list, returns whatever was gathered before it.
        /// </summary>
        public static List<Element> GetIfcElements(IList<Document> allDocuments)
        {
            List<Element> ifcElements = new List<Element>();

            try
            {
                foreach (Document doc in allDocuments)
                {
                    ifcElements.AddRange(GetIfcElements(doc));
                }
            }
            catch
            {

            }

            return ifcElements;
        }

        /// <summary>
        /// Picks the library subfolder from the document's display unit system: "Imperial" for
        /// imperial documents, "Metric" otherwise. It then ensures both the rectangular and round
        /// face-opening families are present. True only when both are present or loaded.
        /// </summary>
        public static bool LoadOpeningFamilies(Document doc)
        {
            try
            {
                string typeOfUnits = "Metric";
                string rfaNameRect = GlobalParametersOpenings.Rectangular_Face_Opening_RFA;
                string rfaNameRound = GlobalParametersOpenings.Round_Face_Opening_RFA;
                if (doc.DisplayUnitSystem == DisplayUnit.IMPERIAL)
                {
                    typeOfUnits = "Imperial";
                }

                // For example, an imperial project resolves to the component library path joined
                // with "Imperial".
                string libraryPath = System.IO.Path.Combine(Utilities.AppDomainUtils.ConfigAppDomain.GetComponentLibaryPath(), typeOfUnits);

                var familyOpeningUnrotated = LoadFamilyFromTemplates(doc, rfaNameRect, libraryPath);
                var familyOpeningRound = LoadFamilyFromTemplates(doc, rfaNameRound, libraryPath);

                return (familyOpeningUnrotated != null && familyOpeningRound != null);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the family already in the document when it has at least one type. A family with
        /// no types is reloaded, overwriting, from libraryPath/name.rfa. A family that is absent,
        /// or that came back null from the reload, is loaded fresh from the same path. The fresh
        /// load runs outside the try, so its exceptions reach the caller.
        /// </summary>
        public static Family LoadFamilyFromTemplates(Document doc, string name, string libraryPath)
        {

            var family = CollectorUtils.GetFamilyByName(doc, name);
            try
            {
                if (family != null)
                {
                    var allFamilyTypes = family.GetFamilySymbolIds();
                    if (allFamilyTypes == null || allFamilyTypes.Count == 0)
                    {
                        string path = System.IO.Path.Combine(libraryPath, name + ".rfa");
                        LoadFamilyResult result = new LoadFamilyResult();
                        // Revit allows a family with no symbols, which cannot be placed, so
                        // reloading restores its types.
                        family = FamilyLoaderUtilities.LoadFamilyOverwriteExisting(doc, path, false, ref result, string.Empty, null);
                    }
                }
            }
            catch
            {
            }

            if (family == null)
            {
                string path = System.IO.Path.Combine(libraryPath, name + ".rfa");
                LoadFamilyResult result = new LoadFamilyResult();
                family = FamilyLoaderUtilities.LoadFamily(doc, path, false, ref result, BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentDisplayName(), true);
            }

            return family;
        }

        /// <summary>
        /// A stored "Family:Type" string on the pair takes priority. If it is blank or names no
        /// Generic Model symbol in the document, the default symbol for the shape is used.
        /// </summary>
        public static FamilySymbol GetOpeningSymbolByOpeningPairOrShape(Document doc, ElementPair pair, OpeningShape shape)
        {
            FamilySymbol symbol = null;
            try
            {
                if (!String.IsNullOrWhiteSpace(pair.FamilyAndType))
                {
                    symbol = GetOpeningSymbolByOpeningPair(doc, pair);
                }

                if (symbol == null)
                {
                    symbol = GetOpeningSymbolByOpeningShape(doc, shape);
                }
            }
            catch
            {

            }

            return symbol;
        }

        /// <summary>
        /// Round shapes get the round family and symbol names. Every other OpeningShape value falls
        /// back to the rectangular ones. Only Generic Model symbols are searched.
        /// </summary>
        public static FamilySymbol GetOpeningSymbolByOpeningShape(Document doc, OpeningShape shape)
        {
            FamilySymbol symbol = null;

            try
            {
                string wallOpeningRFA = GlobalParametersOpenings.Rectangular_Face_Opening_RFA;
                string wallOpeningSymbolName = GlobalParametersOpenings.Rectangular_Face_Opening_SymbolName;
                if (shape == OpeningShape.Round)
                {
                    wallOpeningRFA = GlobalParametersOpenings.Round_Face_Opening_RFA;
                    wallOpeningSymbolName = GlobalParametersOpenings.Round_Face_Opening_SymbolName;
                }

                var familySymbols = CollectorUtils.GetFamilySymbolsOfCategory(doc, BuiltInCategory.OST_GenericModel);
                if (!CollectionUtils.IsNullOrEmpty(familySymbols))
                {
                    symbol = CollectorUtils.GetFamilySymbolByNameAndFamilyName(wallOpeningSymbolName, wallOpeningRFA, familySymbols, true);
                }
            }
            catch
            {

            }

            return symbol;

        }

        /// <summary>
        /// The stored text must split on ':' into exactly two parts. For example, "Opening : Type
        /// A" becomes family "Opening" and type "Type A" after trimming. "A:B:C" or a string
        /// without ':' yields no symbol.
        /// </summary>
        public static FamilySymbol GetOpeningSymbolByOpeningPair(Document doc, ElementPair item)
        {
            FamilySymbol symbol = null;

            try
            {
                if (!String.IsNullOrWhiteSpace(item?.FamilyAndType))
                {
                    string[] famNameTypeSplit = item.FamilyAndType.Split(':');
                    if (famNameTypeSplit.Length == 2)
                    {
                        var familySymbols = CollectorUtils.GetFamilySymbolsOfCategory(doc, BuiltInCategory.OST_GenericModel);
                        if (!CollectionUtils.IsNullOrEmpty(familySymbols))
                        {
                            symbol = CollectorUtils.GetFamilySymbolByNameAndFamilyName(famNameTypeSplit[1].Trim(), famNameTypeSplit[0].Trim(), familySymbols, true);
                        }
                    }
                }
            }
            catch
            {

            }

            return symbol;

        }

        /// <summary>
        /// Each usable entry, skipping null, INVALID and MULTILANGUAGE_PARAM, is located in this
        /// order: the element's built-in parameter, its type's built-in parameter, the element's
        /// parameter by name, then the type's parameter by name. Read-only parameters are skipped.
        /// The per-item try means one failing parameter does not stop the rest.
        /// </summary>
        public static void WriteParamsToElement(Element oAddedElement, List<ParameterInfo> ExportParameters)
        {
            //Write params to the element or to its type.
            try
            {
                foreach (ParameterInfo item in ExportParameters)
                {
                    //set all parameters
                    if (item != null && item.BuiltinParam != BuiltInParameter.INVALID && item.BuiltinParam != BuiltInParameter.MULTILANGUAGE_PARAM)
                    {
                        try
                        {
                            Parameter parameter = ElementUtils.ParameterUtils.GetParameter(oAddedElement, item.BuiltinParam);

                            if (parameter == null)
                            {
                                parameter = ElementUtils.ParameterUtils.GetParameter(ElementInfoUtils.GetObjectTypeAsElement(oAddedElement), item.BuiltinParam);

                                if (parameter == null)
                                {
                                    parameter = ElementUtils.ParameterUtils.GetParameter(oAddedElement, item.Name);

                                    if (parameter == null)
                                    {
                                        parameter = ElementUtils.ParameterUtils.GetParameter(ElementInfoUtils.GetObjectTypeAsElement(oAddedElement), item.Name);
                                    }
                                }
                            }

                            if (parameter != null && !parameter.IsReadOnly)
                            {
                                // If it is a string value, set it as a string
                                if (parameter.StorageType == StorageType.String)
                                {
                                    // String parameters receive item.Value unchanged. Integer and
                                    // ElementId storage types are not handled by either branch and
                                    // are left as they were.
                                    parameter.Set(item.Value);
                                }
                                else if (parameter.StorageType == StorageType.Double)
                                {
                                    // If it is a double value, parse the string, convert it between the units and set it in API units.
                                    double myItemValue = 0;
                                    // The text is parsed with the current culture's number format.
                                    // Unparseable text leaves the parameter unchanged. The value
                                    // is then converted from the item's display unit to the
                                    // parameter's display unit, and finally to internal API units
                                    // before Set.
                                    if (Double.TryParse(item.Value, out myItemValue))
                                    {
                                        double changedValue = MyUnit.CovertBetweenValues(myItemValue, item.DisplayUnitType, parameter.DisplayUnitType);
                                        parameter.Set(MyUnit.CovertToAPI(changedValue, parameter.DisplayUnitType));
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// The structural-opening counterpart of CollectElementsForOpeningElementPairs. The pair's
        /// own element is resolved as a window or door. Each cutting element gets the window or
        /// door found through the pair's linked-instance data. Sub-pairs are handled recursively.
        /// As there, one exception ends the whole walk.
        /// </summary>
        public void CollectElementsForStructuralOpeningElementPairs(List<ElementPair> elementPairs)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmpty(elementPairs))
                {
                    foreach (ElementPair ep in elementPairs)
                    {
                        if (ep != null)
                        {
                            ep.HostElement.oElement = GetHost(ep);

                            ep.oElement = GetWindowDoor(ep);
                            if (!CollectionUtils.IsNullOrEmptyIList(ep.CuttingElements))
                            {
                                foreach (CuttingElement cutEl in ep.CuttingElements)
                                {
                                    // The lookup is driven by the pair, not by cutEl, so every
                                    // entry in CuttingElements is assigned the element resolved
                                    // from the pair.
                                    cutEl.oElement = GetWindowDoorOpeningForStructuralOpening(ep);

                                }
                            }

                            if (!CollectionUtils.IsNullOrEmpty(ep.SubElementPairs))
                            {
                                CollectElementsForStructuralOpeningElementPairs(ep.SubElementPairs);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// When the cutting element records a link instance GUID, the link instance is fetched from
        /// the current project. Its DocumentInfo is matched by the instance's UniqueId, and the
        /// window or door is looked up by GUID inside that linked file only. That branch returns
        /// null without trying the other documents. Without a link GUID, the pair's GUID and then
        /// its id are searched across all documents.
        /// </summary>
        private Element GetWindowDoorOpeningForStructuralOpening(ElementPair elPair)
        {
            try
            {

                if (!String.IsNullOrWhiteSpace(elPair.CuttingElement.LinkedDocInstancesGUID))
                {
                    Instance linkedInstance = CollectorUtils.GetElement(CurrentProjectDocument, elPair.CuttingElement.LinkedDocInstancesGUID) as Instance;
                    if (linkedInstance != null)
                    {
                        DocumentInfo docInfo = DocumentInfo.GetLinkedDocument(this.AllDocumentsInfo, linkedInstance.UniqueId);
                        if (docInfo != null)
                        {
                            Element wd = CollectorUtils.GetElement(docInfo.Doc, elPair.CuttingElement.GUID);
                            if (wd != null && wd.Category != null && GlobalParametersOpenings.StructuralOpeningCategories.Contains(wd.Category.Id.IntegerValue))
                            {
                                return wd;
                            }
                        }
                    }
                }
                else
                {
                    if (!String.IsNullOrWhiteSpace(elPair.GUID))
                    {
                        Element wd = GetWindowDoor(elPair.GUID);

                        if (wd != null)
                        {
                            return wd;
                        }
                    }

                    if (elPair.Id != -1)
                    {
                        return GetWindowDoor(elPair.Id);
                    }
                }


            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Returns the link instance in the current project named by the cutting element's stored
        /// GUID. Returns null when no GUID is stored, the element is not an Instance, or a lookup
        /// throws.
        /// </summary>
        public Element GetRVTInstanceForCuttingElement(ElementPair elPair)
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(elPair.CuttingElement.LinkedDocInstancesGUID))
                {
                    return CollectorUtils.GetElement(CurrentProjectDocument, elPair.CuttingElement.LinkedDocInstancesGUID) as Instance;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Per document, collects window and door instances and passes them to
        /// StructuralOpeningUtils.FilterOutNestedWindows. It then removes those whose host is a
        /// curtain wall. Each survivor is tagged with its DocumentInfo. Null entries and documents
        /// are skipped. An exception returns what was gathered before it.
        /// </summary>
        public static List<ElementAndDocumentInformation> GetAllProjectNotNestedWindowsAndDoors(List<DocumentInfo> AllDocumentInformationData)
        {
            // Get all Windows and Doors.
            List<ElementAndDocumentInformation> WallListToPopulate = new List<ElementAndDocumentInformation>();

            try
            {
                foreach (DocumentInfo docInfo in AllDocumentInformationData)
                {
                    if (docInfo != null && docInfo.Doc != null)
                    {
                        FilteredElementCollector collector = new FilteredElementCollector(docInfo.Doc);
                        ElementMulticategoryFilter wallAndWindowDoorFilter = new ElementMulticategoryFilter(
                                                                                                new List<BuiltInCategory>()
                                                                                                {
                                                                                                    BuiltInCategory.OST_Windows,
                                                                                                    BuiltInCategory.OST_Doors,
                                                                                                });
                        var allElements = collector.WherePasses(wallAndWindowDoorFilter).WhereElementIsNotElementType().ToList();
                        if (!CollectionUtils.IsNullOrEmptyIList(allElements))
                        {
                            BraveNo.Revit.CutOpeningPro.Utils.StructuralOpeningUtils.FilterOutNestedWindows(allElements);

                            if (!CollectionUtils.IsNullOrEmptyIList(allElements))
                            {
                                // Windows and doors in curtain walls are removed by the host
                                // wall's type kind, using the host found by HostUtils.GetHost.
                                allElements.RemoveAll(x => HostUtils.GetHost(x) is Wall && (HostUtils.GetHost(x) as Wall).WallType.Kind == WallKind.Curtain);
                            }

                            if (!CollectionUtils.IsNullOrEmptyIList(allElements))
                            {
                                allElements.RemoveAll(x => HostUtils.GetHost(x) is Wall && (HostUtils.GetHost(x) as Wall).WallType.Kind == WallKind.Curtain);
                            }

                            // Pairing each element with its DocumentInfo keeps track of which
                            // file, linked or not, it came from.
                            WallListToPopulate.AddRange(ElementAndDocumentInformation.ConvertToList(docInfo, allElements));
                        }

                    }
                }
            }
            catch (Exception)
            {

            }

            return WallListToPopulate;
        }

        /// <summary>
        /// Returns the element's location curve in the project's coordinates. When the element's
        /// document title matches a linked DocumentInfo, ignoring case, both endpoints are moved by
        /// that link instance's transform. A new straight line is then built between them, so an
        /// arc comes back as its chord. Elements of the project itself, or without a matching link,
        /// keep their own curve.
        /// </summary>
        public Curve GetLocationCurveForCuttingElement(Element cuttingElement)
        {
            Curve locCurve = null;
            try
            {
                if (cuttingElement != null)
                {
                    locCurve = GetLocationCurveCurve(cuttingElement);

                    if (locCurve != null)
                    {
                        Transform transform = null;
                        XYZ point1 = CurveUtils.GetEndPoint(locCurve, 0);
                        XYZ point2 = CurveUtils.GetEndPoint(locCurve, 1);

                        //Get transform to use for point updates
                        if (CurrentProjectDocument != null)
                        {
                            Instance linkedInstance = null;
                            if (AllDocumentsInfo != null && cuttingElement.Document != null && !String.IsNullOrWhiteSpace(cuttingElement.Document.Title))
                            {
                                foreach (DocumentInfo docInfo in AllDocumentsInfo)
                                {
                                    // The first linked entry with a matching title wins. If one
                                    // file is linked several times, the other instances'
                                    // transforms are not considered.
                                    if (docInfo.LinkDocInst != null && cuttingElement.Document.Title.ToLower() == docInfo.DocTitle.ToLower())
                                    {
                                        linkedInstance = docInfo.LinkDocInst;
                                        break;
                                    }
                                }
                            }
                            if (linkedInstance != null)
                            {
                                Transform tf = linkedInstance.GetTransform();
                                if (tf != null && tf.Origin != null)
                                {
                                    transform = tf;
                                }
                            }
                        }

                        if (transform != null)
                        {
                            point1 = transform.OfPoint(point1);
                            point2 = transform.OfPoint(point2);

                            // The third argument to LineUtils.NewLine is passed as true.
                            locCurve = LineUtils.NewLine(point1, point2, true);
                        }
                    }
                }
            }
            catch
            {

            }

            return locCurve;
        }

        /// <summary>
        /// Structural framing uses the beam centerline from BeamUtils. Every other element uses its
        /// location curve through LocationUtils.
        /// </summary>
        public static Curve GetLocationCurveCurve(Element oElement)
        {
            if (oElement?.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming)
            {
                return BeamUtils.GetCenterline(oElement, true);
            }

            return BraveNo.Geometry.LocationUtils.GetLocationCurveCurve(oElement);
        }

        /// <summary>
        /// The damper counterpart of CollectElementsForOpeningElementPairs. It fills the host, each
        /// cutting element, and the pair's duct accessory. It reads no depth and does not descend
        /// into SubElementPairs. One exception ends the remaining pairs.
        /// </summary>
        public void CollectElementsForDamperElementPairs(List<ElementPair> elementPairs)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmpty(elementPairs))
                {
                    foreach (ElementPair ep in elementPairs)
                    {
                        if (ep != null)
                        {
                            ep.HostElement.oElement = GetHost(ep);
                            if (!CollectionUtils.IsNullOrEmptyIList(ep.CuttingElements))
                            {
                                foreach (CuttingElement cutEl in ep.CuttingElements)
                                {
                                    cutEl.oElement = GetPipe(cutEl);
                                }
                            }
                            ep.oElement = GetDamper(ep);
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Loads every .rfa in the "WindowDoorOpenings" subfolder of the Metric or Imperial
        /// library, searching the top directory only. forceLoadNotJustMissing is passed as false.
        /// The method returns true whether or not the load threw.
        /// </summary>
        public static bool LoadWindowDoorOpeningFamilies(Document doc)
        {
            try
            {
                string typeOfUnits = "Metric";
                if (doc.DisplayUnitSystem == DisplayUnit.IMPERIAL)
                {
                    typeOfUnits = "Imperial";
                }

                string libraryPath = System.IO.Path.Combine(Utilities.AppDomainUtils.ConfigAppDomain.GetComponentLibaryPath(), typeOfUnits, "WindowDoorOpenings");

                FamilyLoaderUtilities.LoadAllRFAFromLibrary(doc, libraryPath, true, "", BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentDisplayName(), false, SearchOption.TopDirectoryOnly, true, forceLoadNotJustMissing: false);
            }
            catch
            {
            }
            return true;
        }
    }
}
