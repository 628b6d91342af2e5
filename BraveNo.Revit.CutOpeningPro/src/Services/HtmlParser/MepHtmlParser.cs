/*
 * Turns an interference report saved as HTML into lists of ElementPair objects, each joining a
 * cutting element to the host element it passes through. ReadHtml drives the flow:
 * OpenHtmlDocument loads the file into a WinForms WebBrowser, and CheckForHTMLFormat decides
 * whether cell 1 or cell 2 of each table row names the host. CollectRelatedElementPairs then
 * resolves every row through CutDocumentManager, and level name and elevation are added to the
 * usable pairs. Rows that cannot be used land in the caller's not-found or not-supported lists
 * with a category and reason. The browser field and the isLinkedInverseDoc flag are the state kept
 * between calls.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using BraveNo.ElementUtils;
using BraveNo.Utilities;
using System.IO;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Utils;
using BraveNo.ElementExtentions;
using BraveNo.Revit.Extentions.Utilities;

namespace BraveNo.Revit.CutOpeningPro.Services.HtmlParser
{
    public class MepHtmlParser
    {
        /// <summary>
        /// Source of every model lookup here: documents by title, elements by id, the cutting and
        /// host category lists, the active UI document and the full document list.
        /// </summary>
        public CutDocumentManager CutDocuments;
        /// <summary>
        /// Browser whose Document ReadHtml reads; LoadHtml creates it and SetWebBrowser swaps it.
        /// </summary>
        private WebBrowser wbData;

        /// <summary>
        /// True when cell 1 of a row holds the host and cell 2 the cutting element. ReadHtml
        /// assigns it only after the layout check succeeds, so a failed read keeps the previous
        /// value.
        /// </summary>
        public bool isLinkedInverseDoc;

        /// <summary>
        /// Shares an existing manager, so lookups use the documents it already tracks.
        /// </summary>
        public MepHtmlParser(CutDocumentManager docManager)
        {
            CutDocuments = docManager;
        }

        /// <summary>
        /// Builds a fresh manager from the running Revit application.
        /// </summary>
        public MepHtmlParser(UIApplication uiApp)
        {
            CutDocuments = new CutDocumentManager(uiApp);
        }
        
        /// <summary>
        /// Load web browser for the html file that should be read.
        /// </summary>
        /// <param name="fullFilePath">Full path of the html file.</param>
        public void LoadHtml(string fullFilePath)
        {
            // Setting Url starts an asynchronous navigation, so the document is only available
            // after the message loop has run. A new browser replaces any earlier one on every
            // call.
            wbData = new WebBrowser();
            wbData.Url = new Uri(fullFilePath);
        }
        
        /// <summary>
        /// Set web browser for the HTML, used for testing
        /// </summary>
        /// <param name="wbData"></param>
        public void SetWebBrowser(WebBrowser wbData)
        {
            // Lets a caller supply an already loaded browser instead of one created from a path.
            this.wbData = wbData;
        }

        #region Read from html format file

        /// <summary>
        /// convert into html  path string
        /// </summary>
        /// <param name="fullFilePath">Full path of the html file.</param>
        /// <returns></returns>
        private bool OpenHtmlDocument(ref string fullFilePath)
        {
            // The extension test ignores case, so "Report.HTML" loads directly. A file such as
            // "report.txt" is first copied by CopyFile2IsolatedStorage under the name tmp.html,
            // and the returned path replaces the caller's value through the ref parameter.
            var ext = Path.GetExtension(fullFilePath);
            if (ext.ToLower() != ".htm" && ext.ToLower() != ".html")
            {
                fullFilePath = BraveNo.Utilities.AppDomainUtils.ApplicationData.CopyFile2IsolatedStorage(fullFilePath, "tmp.html");
                // Only a failed copy yields false; a blank path after this point skips loading yet
                // still reports success.
                if (!InputOutputUtilities.FileExists(fullFilePath))
                {
                    return false;
                }
            }
            if (!string.IsNullOrWhiteSpace(fullFilePath))
            {
                LoadHtml(fullFilePath);
            }
            return true;
        }

        /// <summary>
        /// Load web browser for the html file that should be read and return list of pipe-host related elements
        /// </summary>
        /// <param name="relatedPairs"></param>
        /// <param name="fullFilePath"></param>
        /// <param name="notFoundElements"></param>
        /// <param name="notSupportedElements"></param>
        /// <returns></returns>
        public bool ReadHtml(ref List<ElementPair> relatedPairs, string fullFilePath, ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements)
        {
            // A missing file, manager or document list returns false before relatedPairs or either
            // ref list is touched.
            if (InputOutputUtilities.FileExists(fullFilePath) && CutDocuments != null && CutDocuments.AllDocuments != null)
            {
                if (OpenHtmlDocument(ref fullFilePath))
                {
                    // DoEvents pumps the pending load messages, so the document is read once loaded.
                    try
                    {
                        Application.DoEvents();
                    }
                    catch { }
                    // GetElementsByTagName returns rows from every table on the page, so header
                    // rows and rows of other tables pass through the same parsing and are dropped
                    // where their cells lack a parsable id.
                    HtmlDocument doc = wbData.Document;
                    var htmlTableRowElems = doc.GetElementsByTagName("tr");
                    bool isLinkedInverseDoc = false;
                    var htmlWasChecked = false;
                    // The layout check has to come first because the column indexes below depend
                    // on it. When it cannot classify any row, htmlWasChecked stays false and the
                    // read stops with a message.
                    isLinkedInverseDoc = CheckForHTMLFormat(htmlTableRowElems, ref htmlWasChecked);
                    if (!htmlWasChecked)
                    {
                        BraveNo.Revit.Extentions.Utilities.MessageBoxUtilities.ShowMessage1(Ac.Mui.Localization.GetString("messageInterferenceCheckDataHasInvalidElementsPro"), MessageBoxIcon.Asterisk);
                        return false;
                    }
                    this.isLinkedInverseDoc = isLinkedInverseDoc;
                    // Cell 0 is never read as an element. By default cell 1 holds the cutting
                    // element and cell 2 the host, and the inverse layout swaps them.
                    int pipeIndex = 1;
                    int hostIndex = 2;
                    if (isLinkedInverseDoc)
                    {
                        pipeIndex = 2;
                        hostIndex = 1;
                    }
                    relatedPairs = CollectRelatedElementPairs(htmlTableRowElems, pipeIndex, hostIndex, ref notFoundElements, ref notSupportedElements);
                    // Success needs at least one usable pair, so a file whose rows all went to the
                    // not-found or not-supported lists returns false even though those lists were
                    // filled.
                    if (!CollectionUtils.IsNullOrEmpty(relatedPairs))
                    {
                        //set level information
                        foreach (var relatedPair in relatedPairs)
                        {
                            if (relatedPair != null && relatedPair.CuttingElement != null)
                            {
                                try
                                {
                                    // The cutting element is looked up again, and a level is
                                    // assigned only when its category is in CuttingCategories. A
                                    // failure on one pair is swallowed so the remaining pairs
                                    // still get their level.
                                    var cuttingElement = CutDocuments.GetPipe(relatedPair);
                                    if (cuttingElement != null && cuttingElement.Category != null && cuttingElement.Category.Id != null && CutDocuments.CuttingCategories.Contains(cuttingElement.Category.Id.IntegerValue))
                                    {
                                        var level = LevelUtils.GetLevel(cuttingElement);
                                        if (level != null)
                                        {
                                            relatedPair.LevelName = level.Name;
                                            relatedPair.LevelElementElevetion = level.Elevation;
                                        }
                                    }

                                }
                                catch { }
                            }
                        }
                        return true;
                    }
                }
                return false;
            }
            return false;
        }
        
        /// <summary>
        /// Collecting of all related element pair(cutting and host element ids) from nodes htmlTableRowElems
        /// </summary>
        /// <param name="htmlTableRowElems"></param>
        /// <param name="pipeColumnIndex"></param>
        /// <param name="hostColumnIndex"></param>
        /// <param name="notFoundElements"></param>
        /// <param name="notSupportedElements"></param>
        /// <returns></returns>
        private List<ElementPair> CollectRelatedElementPairs(HtmlElementCollection htmlTableRowElems, int pipeColumnIndex, int hostColumnIndex, ref List<ElementPair> notFoundElements, ref List<ElementPair> notSupportedElements)
        {
            // Each cell is read as colon-separated text whose first segment names the document and
            // whose last segment must be two space-separated words ending in an integer id. For a
            // cell "A.rvt:Pipes:Pipe Types:Standard:Id 381628" the document title is "A.rvt" and
            // the id is 381628. A last segment of "381628" alone, without a leading word, is
            // rejected.
            var relatedPairs = new List<ElementPair>();

            foreach (HtmlElement row in htmlTableRowElems)
            {
                // A row with fewer than three cells, such as a header row, is skipped.
                if (row.Children == null || row.Children.Count <= Math.Max(pipeColumnIndex, hostColumnIndex))
                {
                    continue;
                }
                HtmlElement pipeNode = row.Children[pipeColumnIndex];

                if (pipeNode.InnerText != null)
                {
                    // A cutting cell that does not parse drops the row silently: it is neither
                    // collected nor logged.
                    var pipeColumnSplit = pipeNode.InnerText.Split(':');
                    if (pipeColumnSplit.Length > 1)
                    {
                        var pipeIdSplit = pipeColumnSplit[pipeColumnSplit.Length - 1].Trim().Split(' ');
                        if (pipeIdSplit.Length == 2 && int.TryParse(pipeIdSplit[1], out var pipeId))
                        {
                            var pipeElementId = new ElementId(pipeId);
                            //pipe host
                            string[] cellHostContent = row.Children[hostColumnIndex].InnerText.Split(':');

                            var pipeDocumentNameCol = row.Children[pipeColumnIndex].InnerText.Split(':');
                            // The text before the first colon picks the document whose Doc is
                            // passed to the element lookup below.
                            DocumentInfo pipeDocument = CutDocuments.GetDocumentInfoByTitleOrDefault(pipeDocumentNameCol[0]);

                            var hostDocumentNameCol = row.Children[hostColumnIndex].InnerText.Split(':');
                            DocumentInfo hostDocument = CutDocuments.GetDocumentInfoByTitleOrDefault(hostDocumentNameCol[0]);

                            // Both flags start true and the lookups may clear them. Later branches
                            // read each element together with its flag: a non-null element whose
                            // flag is still true is usable, a non-null element with a cleared flag
                            // is logged as not supported, and a null element is logged as not
                            // found.
                            bool pipeWasFound = true;
                            Element pipe = CutDocuments.GetPipeFromPipeDocumentOrFallback(pipeElementId, pipeDocument.Doc, ref pipeWasFound);
                            bool hostWasFound = true;
                            // A host cell that does not parse gives a null id, which is passed to
                            // the manager as is.
                            var hostId = GetHostId(cellHostContent);
                            Element host = CutDocuments.GetHostFromHostDocumentOrFallback(hostId, hostDocument.Doc, ref hostWasFound);


                            var excludeReason = ExcludeReason.NotExcluded;
                            var excludeCategory = ExcludeCategory.None;
                            // When GlobalParametersOpenings.PRO is false, a pair whose elements
                            // both resolved but fail ValidateFreeVersionElements is still built
                            // and enriched. It goes to notSupportedElements with the category and
                            // reason that check set, never to the returned list. Pairs that pass
                            // the check fall through to the next branch and are collected.
                            if (!GlobalParametersOpenings.PRO && pipe != null && pipeWasFound && host != null && hostWasFound
                               && !ValidateFreeVersionElements(pipe, host, ref excludeCategory, ref excludeReason))
                            {
                                var addedPair = AddElementPair(pipe, pipeDocument, host, hostDocument, cellHostContent);
                                if (addedPair != null)
                                {
                                    ElementPairUtils.FillDimmensionsAndElementForm(addedPair);
                                    ElementPairUtils.FillInsulationThicness(addedPair, pipe);
                                    // Here the category is derived only when the pair has none
                                    // yet, whereas collected pairs below always have it
                                    // recomputed.
                                    if (addedPair.CuttingElement.ElementCategory == ElementCategory.None)
                                    {
                                        addedPair.CuttingElement.ElementCategory = GlobalParametersOpenings.GetElementCategoryEnumByPelreLiaCutElement(addedPair);
                                    }
                                    addedPair.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                                    addedPair.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;
                                    addedPair.ExcludeCategory = excludeCategory;
                                    addedPair.ExcludeReason = excludeReason;
                                    notSupportedElements.Add(addedPair);
                                }
                            }
                            else if (pipe != null && pipeWasFound && host != null && hostWasFound)
                            {
                                // AddElementPair returns null for a malformed host cell, and the
                                // row is then dropped after its warning box.
                                var addedPair = AddElementPair(pipe, pipeDocument, host, hostDocument, cellHostContent);
                                if (addedPair != null)
                                {
                                    addedPair.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                                    addedPair.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;
                                    //after html file read cutting element category element category should be filled
                                    addedPair.CuttingElement.ElementCategory = GlobalParametersOpenings.GetElementCategoryEnumByPelreLiaCutElement(addedPair);
                                    relatedPairs.Add(addedPair);
                                }
                            }
                            else
                            {
                                #region Log not read items

                                // Reached when an element is missing or flagged. The not-supported
                                // case is tested first, so a row with one unsupported element and
                                // one missing element is logged as not supported.
                                if (notSupportedElements != null && ((!pipeWasFound && pipe != null) || (!hostWasFound && host != null)))
                                {
                                    ElementPair notSupportedPair = new ElementPair();
                                    CuttingElement pipeElement = new CuttingElement();
                                    pipeElement.ElementCategory = ElementCategory.None;
                                    // The cutting element is copied from the model only when it
                                    // was itself found and supported; otherwise the entry keeps a
                                    // blank CuttingElement with category None.
                                    if (pipeWasFound && pipe != null)
                                    {
                                        pipeElement = new CuttingElement(pipe, pipeDocument);
                                        ElementPairUtils.FillInsulationThicness(notSupportedPair, pipe);
                                    }
                                    notSupportedPair.CuttingElement = pipeElement;
                                    // The category name is segment Length-4 of the cutting cell
                                    // when that index is positive, else segment 0. Five segments,
                                    // as in the example above, give "Pipes"; four give the
                                    // document title.
                                    notSupportedPair.CuttingElementCategoryName = pipeDocumentNameCol.Length - 4 > 0 ? pipeDocumentNameCol[pipeDocumentNameCol.Length - 4].Trim() : pipeDocumentNameCol[0];
                                    notSupportedPair.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                                    notSupportedPair.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;
                                    notSupportedPair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                    if (!hostWasFound)
                                    {
                                        notSupportedPair.ExcludeReason = ExcludeReason.HostElementNotSupportedInHtmlRead;
                                    }
                                    // This test runs after the host test, so when both elements
                                    // are flagged the cutting-element reason is the one kept.
                                    if (!pipeWasFound)
                                    {
                                        notSupportedPair.ExcludeReason = ExcludeReason.CuttingElementNotSupportedInHtmlRead;
                                    }
                                    notSupportedElements.Add(notSupportedPair);
                                }
                                else if (notFoundElements != null && !notFoundElements.Any(x => x.HtmlCutElementReportString == row.Children[pipeColumnIndex].InnerText))
                                {
                                    ElementPair notFoundPair = new ElementPair();
                                    if (pipe != null)
                                    {
                                        notFoundPair = new ElementPair(pipe);
                                        ElementPairUtils.FillInsulationThicness(notFoundPair, pipe);
                                        notFoundPair.CuttingElement.ElementCategory = GlobalParametersOpenings.GetElementCategoryEnumByPelreLiaCutElement(notFoundPair);
                                    }
                                    else
                                    {
                                        CuttingElement pipeElement = new CuttingElement();
                                        pipeElement.ElementCategory = ElementCategory.None;
                                        notFoundPair.CuttingElement = pipeElement;
                                        notFoundPair.CuttingElementCategoryName = pipeDocumentNameCol.Length - 4 > 0 ? pipeDocumentNameCol[pipeDocumentNameCol.Length - 4].Trim() : pipeDocumentNameCol[0];
                                    }
                                    notFoundPair.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                                    notFoundPair.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;
                                    notFoundPair.ExcludeCategory = ExcludeCategory.NotFoundInModel;

                                    // As with the not-supported reasons, the cutting-element test
                                    // runs last and wins when both elements are missing.
                                    if (host == null)
                                    {
                                        notFoundPair.ExcludeReason = ExcludeReason.HostElementNotFound;

                                    }
                                    if (pipe == null)
                                    {
                                        notFoundPair.ExcludeReason = ExcludeReason.CuttingElementNotFound;
                                    }
                                    notFoundElements.Add(notFoundPair);
                                }
                                #endregion Log not read items
                            }
                        }
                    }
                }
            }
            return relatedPairs;
        }

        /// <summary>
        /// Returns true when the pair is allowed with GlobalParametersOpenings.PRO off. It returns
        /// false after setting the category and reason that exclude the pair. The tests run in
        /// order: linked elements, then an IFC cutting element, then structural framing, foundation
        /// or column elements. The first failing test decides the reason.
        /// </summary>
        private bool ValidateFreeVersionElements(Element pipe, Element host, ref ExcludeCategory excludeCategory, ref ExcludeReason excludeReason)
        {
            if (DocumentUtils.IsElementLinked(pipe, CutDocuments.ActiveUiDocument)
                 || DocumentUtils.IsElementLinked(host, CutDocuments.ActiveUiDocument))
            {
                // A linked cutting element outranks a linked host, so a pair where both are linked
                // gets the cutting-element reason.
                if (DocumentUtils.IsElementLinked(pipe, CutDocuments.ActiveUiDocument))
                {
                    excludeCategory = ExcludeCategory.NotSupportedLinkedCuttingElementFree;
                    excludeReason = ExcludeReason.LinkedCuttingElementNotSupported;
                }
                else
                {
                    excludeCategory = ExcludeCategory.NotSupportedLinkedHostElementFree;
                    excludeReason = ExcludeReason.LinkedHostElementNotSupported;

                }
                return false;
            }
            if (ElementChecker.IsElementIFCElement(pipe))
            {
                excludeCategory = ExcludeCategory.NotSupportedIfcCuttingElementFree;
                excludeReason = ExcludeReason.NotSupportedIfcCuttingElementFree;
                return false;
            }
            // Framing counts only as a FamilyInstance on either side, while a host in the
            // foundation or column category is rejected whatever its element type.
            if ((pipe is FamilyInstance pipeFamilyInstance && pipe.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming)
            || (host is FamilyInstance hostFamilyInstance && host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming)
            || (host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation || host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
            )
            {
                // The cutting-element reason applies only to a framing cutting element; every
                // other match here is reported against the host.
                if (pipe is FamilyInstance && pipe.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming)
                {
                    excludeCategory = ExcludeCategory.NotSupportedCuttingElementFree;
                    excludeReason = ExcludeReason.NotSupportedCuttingElementFree;
                }
                else
                {
                    excludeCategory = ExcludeCategory.NotSupportedHostElementFree;
                    excludeReason = ExcludeReason.NotSupportedHostFree;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// get if imported document is valid HTML format and which column holds the host elements
        /// </summary>
        /// <param name="htmlElems"></param>
        /// <param name="htmlWasChecked"></param>
        /// <returns></returns>
        private bool CheckForHTMLFormat(HtmlElementCollection htmlElems, ref bool htmlWasChecked)
        {
            // Returns whether the host sits in cell 1, and sets htmlWasChecked when it could
            // decide. The first row where either resolved element belongs to
            // PredefinedHostCategoriesToCutList decides at once, with cell 1 tested before cell 2.
            // Otherwise each row's category pair is recorded, and after the scan a
            // cutting-then-host pair means false. Only failing that does a host-then-cutting pair
            // mean true. If nothing matches, the default true is returned with htmlWasChecked
            // still false.
            bool isLinkedInverseDoc = true;
            var elementCategoriesRaw = new List<Tuple<int, int>>();
            bool shouldBreak = false;
            foreach (HtmlElement htmlElem in htmlElems)
            {
                if (htmlElem != null && htmlElem.Children != null && htmlElem.Children.Count > 2)
                {
                    // A row that throws while resolving is skipped, and the scan continues.
                    try
                    {
                        Element leftElement = GetElementFromHtmlColumn(htmlElem.Children[1]);
                        Element rightElement = GetElementFromHtmlColumn(htmlElem.Children[2]);
                        if (leftElement != null && rightElement != null)
                        {
                            if (GlobalParametersOpenings.PredefinedHostCategoriesToCutList.Any(x => x == leftElement.Category.Id.IntegerValue))
                            {
                                shouldBreak = true;
                                isLinkedInverseDoc = true;
                                htmlWasChecked = true;
                                break;
                            }
                            if (GlobalParametersOpenings.PredefinedHostCategoriesToCutList.Any(x => x == rightElement.Category.Id.IntegerValue))
                            {
                                shouldBreak = true;
                                isLinkedInverseDoc = false;
                                htmlWasChecked = true;
                                break;
                            }
                            elementCategoriesRaw.Add(Tuple.Create(leftElement.Category.Id.IntegerValue, rightElement.Category.Id.IntegerValue));
                        }
                    }
                    catch { }
                }
            }
            if (!shouldBreak)
            {
                // The normal order is tested before the inverse, so a file containing both kinds
                // of rows is read in the normal layout.
                if (elementCategoriesRaw.Any(x => CutDocuments.HostCategories.Any(h => h == x.Item2) && CutDocuments.CuttingCategories.Any(c => c == x.Item1)))
                {
                    isLinkedInverseDoc = false;
                    htmlWasChecked = true;
                }
                else if (elementCategoriesRaw.Any(x => CutDocuments.HostCategories.Any(h => h == x.Item1) && CutDocuments.CuttingCategories.Any(c => c == x.Item2)))
                {
                    isLinkedInverseDoc = true;
                    htmlWasChecked = true;
                }
            }
            return isLinkedInverseDoc;
        }
        
        /// <summary>
        /// Get cutting or host element from revit document
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        private Element GetElementFromHtmlColumn(HtmlElement column)
        {
            // Parses the cell with the same colon and space rule as CollectRelatedElementPairs. It
            // returns null when the text does not parse or no document holds a valid cutting or
            // host element with that id.
            Element element = null;
            if (column.InnerText != null)
            {
                var cellPipeSplit = column.InnerText.Split(':');
                if (cellPipeSplit.Length > 1)
                {
                    //Get pipe IdInt value
                    var pipeIdSplit = cellPipeSplit[cellPipeSplit.Length - 1].Trim().Split(' ');
                    if (pipeIdSplit.Length == 2 && int.TryParse(pipeIdSplit[1], out var pipeId))
                    {
                        Element revitElement = null;
                        // When the title resolves, the manager's own GetElement result is tried
                        // first, and the document search below runs only if that result is not a
                        // valid cutting or host element.
                        var revitDocument = CutDocuments.GetDocumentByTitleOrDefault(cellPipeSplit[0]);
                        bool validCuttingElement = false;
                        if (revitDocument != null)
                        {
                            revitElement = CutDocuments.GetElement(pipeId);
                            validCuttingElement = revitElement != null && (CutDocuments.IsValidCuttingElement(revitElement) || CutDocuments.IsValidHost(revitElement));
                        }
                        
                        if (validCuttingElement)
                        {
                            element = revitElement;
                        }
                        else
                        {
                            // There is no break, so a later document holding a valid element under
                            // the same integer id replaces an earlier match.
                            foreach (Document document in CutDocuments.AllDocuments)
                            {
                                revitElement = CollectorUtils.GetElement(document, pipeId);
                                if (revitElement != null && revitElement.Category != null && revitElement.Category.Id != null)
                                {
                                    if (CutDocuments.IsValidCuttingElement(revitElement) || CutDocuments.IsValidHost(revitElement))
                                    {
                                        element = revitElement;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return element;
        }

        /// <summary>
        /// Get host webBrowser node
        /// Html string : "Element Id: 381628"
        /// Parsed id result - 381628
        /// </summary>
        /// <param name="hostCell"></param>
        /// <returns></returns>
        private static ElementId GetHostId(string[] hostCell)
        {
            // For a last segment "Id 381628" the result is ElementId 381628. A segment that is not
            // exactly two words, a second word that is not an integer, or any exception gives
            // null.
            ElementId hostId = null;

            try
            {
                var hostIdSplit = hostCell[hostCell.Length - 1].Trim().Split(' ');

                if (hostIdSplit.Length == 2 && int.TryParse(hostIdSplit[1], out var id))
                    hostId = new ElementId(id);
            }
            catch
            {

            }
            return hostId;
        }

        /// <summary>
        /// Convert pipe and host to element pair = related pipe-host element
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="pipeDocument"></param>
        /// <param name="host"></param>
        /// <param name="hostDocument"></param>
        /// <param name="hostCell"></param>
        /// <returns></returns>
        private ElementPair AddElementPair(Element pipe, DocumentInfo pipeDocument, Element host, DocumentInfo hostDocument, string[] hostCell)
        {
            // Builds the pair only when both elements exist and the host cell's last segment has
            // two words. A malformed host cell shows a warning box and returns null, so a file
            // with many such rows shows one box per row.
            if (pipe != null && host != null)
            {
                var hostIdSplit = hostCell[hostCell.Length - 1].Trim().Split(' ');
                var categNameIndex = 0;

                if (hostIdSplit.Length != 2)
                {
                    MessageBox.Show(Ac.Mui.Localization.GetString("messageWrongFormat"), BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }

                var pair = new ElementPair(pipe, pipeDocument, host, hostDocument);
                // The cutting element's file name comes from its own document's Title, not from
                // the report text.
                pair.CuttingElement.RvtFileName = pipe.Document.Title;
                
                // The category name uses the same rule as the not-found entries but reads
                // hostCell: segment Length-4 when positive, else segment 0. A cell
                // "A.rvt:Walls:Basic Wall:Generic:Id 42" gives "Walls".
                int pipeSplitLength = hostCell.Length - 1 - 3;
                pair.CuttingElement.CutCategoryName = hostCell[categNameIndex].Trim();
                if (pipeSplitLength > 0)
                {
                    pair.CuttingElement.CutCategoryName = hostCell[pipeSplitLength].Trim();
                }
                // The host file name is set to the first segment only when that segment contains
                // ".rvt", matched case-sensitively; otherwise it keeps what the ElementPair
                // constructor gave it.
                if (hostCell[0].Contains(".rvt"))
                {
                    pair.HostElement.RvtFileName = hostCell[0];
                }
                return pair;
            }
            return null;
        }

        /// <summary>
        /// Checks given HTML doc for element column position
        /// </summary>
        /// <param name="htmlElems"></param>
        /// <param name="htmlWasChecked"></param>
        /// <returns></returns>
        private bool CheckForHTMLFormatInitial(HtmlElementCollection htmlElems, ref bool htmlWasChecked)
        {
            // Decides the layout from cell 2 alone. The first row whose cell-2 element is in
            // HostCategories returns false, and one in CuttingCategories returns the default true.
            // Rows whose element fits neither list are passed over, and htmlWasChecked is set only
            // when a row decides.
            bool isLinkedInverseDoc = true;
            var elementCategoriesRaw = new List<Tuple<int, int>>();
            foreach (HtmlElement htmlElem in htmlElems)
            {
                if (htmlElem != null && htmlElem.Children != null && htmlElem.Children.Count > 2)
                {
                    try
                    {
                        HtmlElement cellHost = htmlElem.Children[2];
                        bool shouldBreak = false;
                        if (cellHost.InnerText != null)
                        {
                            var cellHostSplit = cellHost.InnerText.Split(':');
                            if (cellHostSplit.Length > 1)
                            {

                                //Get host IdInt value
                                var hostIdSplit = cellHostSplit[cellHostSplit.Length - 1].Trim().Split(' ');
                                if (hostIdSplit.Length == 2 && int.TryParse(hostIdSplit[1], out var hostId))
                                {
                                    Element revitElement = null;
                                    // When the title resolves, the manager's GetElement result is
                                    // used if it is a valid cutting or host element. Otherwise
                                    // each document is searched, and the first one holding an
                                    // element in either category list decides.
                                    var revitDocument = CutDocuments.GetDocumentByTitleOrDefault(cellHostSplit[0]);
                                    bool validCuttingElement = false;
                                    if (revitDocument != null)
                                    {
                                        revitElement = CutDocuments.GetElement(hostId);
                                        validCuttingElement = revitElement != null && (CutDocuments.IsValidCuttingElement(revitElement) || CutDocuments.IsValidHost(revitElement));
                                    }
                                    
                                    if (validCuttingElement)
                                    {
                                        if (revitElement != null && revitElement.Category != null && revitElement.Category.Id != null)
                                        {
                                            if (CutDocuments.HostCategories.Contains(revitElement.Category.Id.IntegerValue))
                                            {
                                                isLinkedInverseDoc = false;
                                                shouldBreak = true;
                                                htmlWasChecked = true;
                                                // This break leaves the row loop directly, while the
                                                // breaks in the document loop below leave only that
                                                // loop and rely on shouldBreak.
                                                break;
                                            }
                                            else if (CutDocuments.CuttingCategories.Contains(revitElement.Category.Id.IntegerValue))
                                            {
                                                shouldBreak = true;
                                                htmlWasChecked = true;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //Linked elements are collected
                                        foreach (Document document in CutDocuments.AllDocuments)
                                        {
                                            revitElement = CollectorUtils.GetElement(document, hostId);
                                            if (revitElement != null && revitElement.Category != null && revitElement.Category.Id != null)
                                            {
                                                if (CutDocuments.HostCategories.Contains(revitElement.Category.Id.IntegerValue))
                                                {
                                                    isLinkedInverseDoc = false;
                                                    shouldBreak = true;
                                                    htmlWasChecked = true;
                                                    break;
                                                }
                                                else if (CutDocuments.CuttingCategories.Contains(revitElement.Category.Id.IntegerValue))
                                                {
                                                    shouldBreak = true;
                                                    htmlWasChecked = true;
                                                    break;
                                                }
                                            }
                                        } 
                                    }
                                }
                            }
                        }
                        // Carries a decision made inside the document loop out to the row loop.
                        if (shouldBreak)
                        {
                            break;
                        }
                    }
                    catch { }
                }
            }
            return isLinkedInverseDoc;
        }
        #endregion Read from html format file

    }
}
