/*
 * Reads an interference-check HTML report and sorts its table rows into valid host/cutting element
 * pairs, unsupported pairs and not-found entries. ReadHtml loads the document and collects every
 * "tr" row. CheckForHtmlFormat then resolves elements in cells 1 and 2 to decide which column
 * holds the host. CollectRelatedElementPairs parses each row with those column indexes and
 * resolves ids through the shared CutDocumentManager, which supplies documents by title, element
 * lookups, category lists and the active UI document. The free-version checks in
 * ValidateFreeVersionElements route pairs to the unsupported list when the PRO flag is off.
 */
using Autodesk.Revit.DB;
using BraveNo.Repository.Data.Factory.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.Models;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using MepCurveUtils = BraveNo.MepUtils.MepCurveUtils;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.Extentions.Utilities;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HtmlInterferenceReader
{
    public class MepHtmlParser
    {
        /// <summary>
        /// Turns a file path into an HtmlDocument; when it returns null, ReadHtml skips all parsing
        /// and returns the empty result.
        /// </summary>
        private IValueProvider<string, HtmlDocument> _htmlDocumentReader = new HtmlDocumentProvider();
        /// <summary>
        /// Shared by every method here for document lookup by title, element resolution, host and
        /// cutting category lists, and linked-element checks.
        /// </summary>
        public CutDocumentManager CutDocuments;

        public MepHtmlParser(CutDocumentManager docManager)
        {
            CutDocuments = docManager;
        }
        ///<summary>
        ///Reads an interference report html file and generates a list of intersecting Pair (HostElement, CuttingElement)
        ///</summary>
        public PairsParsingResult ReadHtml(string fullFilePath)
        {
            // The result is replaced only after CollectRelatedElementPairs returns. Any exception
            // swallowed below therefore leaves the caller with this empty result, even if some
            // rows were already parsed.
            PairsParsingResult pairs = new PairsParsingResult();
            try
            {
                HtmlDocument doc = _htmlDocumentReader.Provide(fullFilePath);
                if (doc != null)
                {
                    HtmlElementCollection htmlTableRowElems = doc.GetElementsByTagName("tr");

                    bool hostIsRight = false;
                    bool htmlWasChecked = false;

                    // htmlWasChecked becomes true only when a row let CheckForHtmlFormat decide
                    // the column order. Otherwise a message is shown and the empty result is
                    // returned.
                    hostIsRight = CheckForHtmlFormat(htmlTableRowElems, ref htmlWasChecked);
                    if (!htmlWasChecked)
                    {
                        MessageBoxUtilities.ShowMessage1(Ac.Mui.Localization.GetString("messageInterferenceCheckDataHasInvalidElementsPro"), MessageBoxIcon.Asterisk, true, false);
                        return pairs;
                    }

                    //1 = Pipe default, 2 = host default - Column indexes of pipe and host
                    int pipeColumnIndex = 1, hostColumnIndex = 2;
                    // hostIsRight true means CheckForHtmlFormat found the host in cell 1, so the
                    // indexes swap to pipe 2, host 1. Cell 0 is never read as an element.
                    if (hostIsRight)
                    {
                        pipeColumnIndex = 2;
                        hostColumnIndex = 1;
                    }

                    pairs = CollectRelatedElementPairs(htmlTableRowElems, pipeColumnIndex, hostColumnIndex);
                }
            }
            catch
            {

                // ignored
            }

            return pairs;
        }
        /// <summary>
        /// Get all pipes and hosts Pair for the element reading row by row from an interference report
        /// </summary>
        /// <param name="pipeColumnIndex">Pipe Column in the html file</param>
        /// <param name="hostColumnIndex">Host Column in the html file</param>
        private PairsParsingResult CollectRelatedElementPairs(HtmlElementCollection htmlTableRowElems, int pipeColumnIndex, int hostColumnIndex)
        {
            PairsParsingResult result = new PairsParsingResult();
            //Check if Progress is shown and init counter
            if (ProgressUtilities.IsShown())
            {
                // The counter is sized by the total "tr" count, header and skipped rows included.
                ProgressUtilities.InitCounter(htmlTableRowElems.Count, true);
            }
            int counter = 1;
            foreach (HtmlElement row in htmlTableRowElems)
            {
                if (ProgressUtilities.IsShown())
                {
                    counter++;
                    ProgressUtilities.IncrementProgressCounter(true);
                    ProgressUtilities.SetComment(string.Format(Ac.Mui.Localization.GetString("messageReadingInterferenceCheckRows", "Reading interference report rows : {0}/{1}"), counter, htmlTableRowElems.Count), true);
                }
                // A row with fewer than three cells, such as a header row, is skipped.
                if (row.Children == null || row.Children.Count <= Math.Max(pipeColumnIndex, hostColumnIndex))
                {
                    continue;
                }
                HtmlElement cell1 = row.Children[pipeColumnIndex];
                if (cell1.InnerText != null)
                {
                    // The cell text is split on ':'. The last segment, trimmed and split on
                    // spaces, must give exactly two tokens with the second an integer. For
                    // example, a last segment "A 42" yields id 42, while "A B 42" gives three
                    // tokens and the row is dropped silently.
                    string[] pipeCell = cell1.InnerText.Split(':');
                    if (pipeCell.Length > 1)
                    {
                        string[] pipeIdcell = pipeCell[pipeCell.Length - 1].Trim().Split(' ');
                        int pipeIdValue;
                        if (pipeIdcell.Length == 2 && int.TryParse(pipeIdcell[1], out pipeIdValue))
                        {
                            // Querying the document for the pipe
                            ElementId pipeId = new ElementId(pipeIdValue);

                            // The segment before the first ':' in each cell is used as a document
                            // title. hostCell is also passed to GetHostId and AddElementPair,
                            // which read its last segment.
                            string[] hostCell = row.Children[hostColumnIndex].InnerText.Split(':');
                            string[] pipeCell1 = row.Children[pipeColumnIndex].InnerText.Split(':');


                            DocumentInfo cuttindDocInfo = CutDocuments.GetDocumentInfoByTitleOrDefault(pipeCell1[0]);
                            DocumentInfo hostDocInfo = CutDocuments.GetDocumentInfoByTitleOrDefault(hostCell[0]);

                            bool pipeAndStateExistInDocument = true;
                            // The lookup may clear pipeAndStateExistInDocument through ref. That
                            // flag, together with null checks, picks one of the four branches
                            // below.
                            Element pipe = CutDocuments.GetPipeFromPipeDocumentOrFallback(pipeId, cuttindDocInfo.Doc, ref pipeAndStateExistInDocument);
                            // An insulation or lining element is replaced by the MEP curve it
                            // belongs to; when none is found, the row is skipped without being
                            // recorded anywhere.
                            if (pipe is InsulationLiningBase)
                            {
                                pipe = MepCurveUtils.GetMepCurveElement(pipe as InsulationLiningBase);
                                if (pipe == null)
                                {
                                    continue;
                                }
                            }
                            bool isValidHost = true;
                            // GetHostId returns null when the host cell's last segment is not
                            // "token integer".
                            ElementId hostId = GetHostId(hostCell);
                            Element host = CutDocuments.GetHostFromHostDocumentOrFallback(hostId, hostDocInfo.Doc, ref isValidHost);

                            // Defaults that ValidateFreeVersionElements overwrites through ref
                            // when it rejects the pair.
                            ExcludeReason excludedReason = ExcludeReason.NotExcluded;
                            ExcludeCategory excludeCategory = ExcludeCategory.None;
                            /* Free Version Criteria */
                            if (!GlobalParametersOpenings.PRO && pipe != null && pipeAndStateExistInDocument && host != null && isValidHost && !ValidateFreeVersionElements(pipe, host, ref excludeCategory, ref excludedReason))
                            {
                                #region Basic Criteria validation
                                //Validation of pair (could be an excluded element but also can be inserted)
                                ElementPair currentElementPair = AddElementPair(pipe, cuttindDocInfo, host, hostDocInfo, hostCell);
                                // AddElementPair returns null, after showing a warning, when the
                                // host cell's last segment does not split into two tokens; the row
                                // is then dropped.
                                if (currentElementPair != null)
                                {
                                    ElementPairUtils.FillDimmensionsAndElementForm(currentElementPair);
                                    ElementPairUtils.FillInsulationThicness(currentElementPair, pipe);
                                    // The category is computed only when AddElementPair left it as
                                    // None, keeping any value already set.
                                    if (currentElementPair.CuttingElement.ElementCategory == ElementCategory.None)
                                        currentElementPair.CuttingElement.ElementCategory = GlobalParametersOpenings.GetElementCategoryEnumByPelreLiaCutElement(currentElementPair);
                                    //Fill the reading for reference
                                    currentElementPair.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                                    currentElementPair.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;
                                    currentElementPair.ExcludeCategory = excludeCategory;
                                    currentElementPair.ExcludeReason = excludedReason;
                                    result.NotSupportedElements.Add(currentElementPair);
                                }
                                #endregion
                            }
                            //Accepted Pair
                            else if (pipe != null && pipeAndStateExistInDocument && host != null && isValidHost)
                            {
                                #region Basic Criteria validation
                                ElementPair currentElementPair = AddElementPair(pipe, cuttindDocInfo, host, hostDocInfo, hostCell);
                                if (currentElementPair != null)
                                {
                                    //Fill the reading for reference
                                    currentElementPair.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                                    currentElementPair.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;
                                    // Unlike the free-version branch, the category is always
                                    // recomputed here.
                                    currentElementPair.CuttingElement.ElementCategory = GlobalParametersOpenings.GetElementCategoryEnumByPelreLiaCutElement(currentElementPair);
                                    //Insert only if is not duplicated
                                    if (!result.ValidPairs.Any(x => x.HostElement.UniqueGuidByLinkInstance == currentElementPair.HostElement.UniqueGuidByLinkInstance
                                        && x.CuttingElement.UniqueGuidByLinkInstance == currentElementPair.CuttingElement.UniqueGuidByLinkInstance))
                                    {
                                        result.ValidPairs.Add(currentElementPair);
                                    }
                                }
                                #endregion
                            }
                            //Not supported host or cutting category
                            else if ((!pipeAndStateExistInDocument && pipe != null) || (!isValidHost && host != null))
                            {
                                // Reached when a found element was marked invalid by the document
                                // lookups; the pair records the report text and an exclusion
                                // reason instead of a usable host.
                                ElementPair currentElementPair = new ElementPair();
                                var fullPipeElemen = new CuttingElement();
                                fullPipeElemen.ElementCategory = ElementCategory.None;
                                // In this branch the condition holds only when the pipe is valid
                                // and the host is the invalid one, so the cutting element data can
                                // still be filled.
                                if (pipe != null && pipeAndStateExistInDocument)
                                {
                                    fullPipeElemen = new CuttingElement(pipe, cuttindDocInfo);
                                    ElementPairUtils.FillInsulationThicness(fullPipeElemen, pipe);
                                }
                                currentElementPair.CuttingElement = fullPipeElemen;
                                // For a cell with five or more ':' segments, the fourth from the
                                // end is used. For example, 5 segments give index 1; with fewer,
                                // the first segment is used.
                                currentElementPair.CuttingElementCategoryName = pipeCell1.Length - 4 > 0 ? pipeCell1[pipeCell1.Length - 4].Trim() : pipeCell1[0];
                                currentElementPair.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                                currentElementPair.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;
                                currentElementPair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                                if (!isValidHost)
                                { currentElementPair.ExcludeReason = ExcludeReason.HostElementNotSupportedInHtmlRead; }
                                // When both elements are invalid, this assignment runs last, so
                                // the cutting-element reason wins.
                                if (!pipeAndStateExistInDocument)
                                { currentElementPair.ExcludeReason = ExcludeReason.CuttingElementNotSupportedInHtmlRead; }
                                result.NotSupportedElements.Add(currentElementPair);
                            }
                            // Not found any elements
                            else if (!result.NotFoundElements.Any(x => x.HtmlCutElementReportString == row.Children[pipeColumnIndex].InnerText))
                            {
                                ElementPair currentElementPair = new ElementPair();
                                if (pipe != null)
                                {
                                    currentElementPair = new ElementPair(pipe);
                                    ElementPairUtils.FillInsulationThicness(currentElementPair, pipe);
                                    currentElementPair.CuttingElement.ElementCategory = GlobalParametersOpenings.GetElementCategoryEnumByPelreLiaCutElement(currentElementPair);
                                }
                                else
                                {
                                    currentElementPair.CuttingElement = new CuttingElement();
                                    currentElementPair.CuttingElement.ElementCategory = ElementCategory.None;
                                    currentElementPair.CuttingElementCategoryName = pipeCell1.Length - 4 > 0 ? pipeCell1[pipeCell1.Length - 4].Trim() : pipeCell1[0];
                                }

                                currentElementPair.HtmlHostElementReportString = row.Children[hostColumnIndex].InnerText;
                                currentElementPair.HtmlCutElementReportString = row.Children[pipeColumnIndex].InnerText;
                                //Fill all the Exception reasons for this pair
                                currentElementPair.ExcludeCategory = ExcludeCategory.NotFoundInModel;
                                if (host == null)
                                { currentElementPair.ExcludeReason = ExcludeReason.HostElementNotFound; }
                                // When both are missing, CuttingElementNotFound overwrites the
                                // host reason.
                                if (pipe == null)
                                { currentElementPair.ExcludeReason = ExcludeReason.CuttingElementNotFound; }
                                result.NotFoundElements.Add(currentElementPair);
                            }
                        }
                    }
                }
            }
            // Clears the progress comment after the last row.
            if (ProgressUtilities.IsShown())
            {
                ProgressUtilities.SetComment("", false);
                ProgressUtilities.ProgressMargue();
            }
            return result;
        }

        /// <summary>
        /// Returns true when the pair is allowed in the free version. On false, it sets the
        /// category and reason through ref, which is the only case in which the caller records the
        /// pair as unsupported.
        /// </summary>
        private bool ValidateFreeVersionElements(Element pipe, Element host, ref ExcludeCategory excludeCategory, ref ExcludeReason excludeReason)
        {
            if (pipe.IsElementLinked(CutDocuments.ActiveUiDocument) || host.IsElementLinked(CutDocuments.ActiveUiDocument))
            {
                // When both elements are linked, the cutting element reason is the one reported.
                if (pipe.IsElementLinked(CutDocuments.ActiveUiDocument))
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
            // Checked only after the linked checks, so a linked IFC element reports the linked
            // reason.
            if (pipe.IsIfcElement())
            {
                excludeCategory = ExcludeCategory.NotSupportedIfcCuttingElementFree;
                excludeReason = ExcludeReason.NotSupportedIfcCuttingElementFree;
                return false;
            }

            // Because && binds tighter than ||, this tests: pipe is a generic-model family
            // instance, or host is a generic-model family instance, or host is a roof, or host is
            // a ceiling.
            if (pipe is FamilyInstance && pipe.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel || host is FamilyInstance && host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel
                || host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Roofs || host.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings)
            {
                // The pipe case takes precedence; any other match is reported as an unsupported
                // host.
                if (pipe is FamilyInstance && pipe.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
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
        /// Checks if the report is anormal ( it should be pipe or cable first and host second)
        /// </summary>
        private bool CheckForHtmlFormat(HtmlElementCollection htmlElems, ref bool htmlWasChecked)
        {
            // Starts as true, but the caller ignores the value unless htmlWasChecked is set.
            bool hostIsRight = true;
            List<Tuple<int, int>> categoriesIds = new List<Tuple<int, int>>();
            bool isCheched = false;
            foreach (HtmlElement row in htmlElems)
            {
                // Only rows with at least three cells are inspected, matching the column indexes 1
                // and 2 used later.
                if (row != null && row.Children != null && row.Children.Count > 2)
                {
                    try
                    {
                        var leftElement = GetElementFromHtmlColumn(row.Children[1]);
                        var rightElement = GetElementFromHtmlColumn(row.Children[2]);

                        if (leftElement != null && rightElement != null)
                        {
                            // The first row whose left element is in the predefined host list
                            // fixes the order (host in cell 1) and stops the scan. The right-side
                            // test applies only when the left one fails.
                            if (GlobalParametersOpenings.PredefinedHostCategoriesToCutList.Any(x => x == leftElement.Category.Id.IntegerValue))
                            {
                                isCheched = true;
                                hostIsRight = true;
                                htmlWasChecked = true;
                                break;
                            }
                            else if (GlobalParametersOpenings.PredefinedHostCategoriesToCutList.Any(x => x == rightElement.Category.Id.IntegerValue))
                            {
                                isCheched = true;
                                hostIsRight = false;
                                htmlWasChecked = true;
                                break;
                            }
                            // Rows that do not decide the order are kept as (left category, right
                            // category) for the fallback test below.
                            categoriesIds.Add(Tuple.Create(leftElement.Category.Id.IntegerValue, rightElement.Category.Id.IntegerValue));
                        }
                    }
                    catch { }
                }
            }
            if (!isCheched)
            {
                // Fallback using the document manager's category lists. The host-on-the-right
                // pattern is tested first, so a report matching both patterns is read with the
                // host in cell 2.
                if (categoriesIds.Any(x => CutDocuments.HostCategories.Any(h => h == x.Item2) && CutDocuments.CuttingCategories.Any(c => c == x.Item1)))
                {
                    hostIsRight = false;
                    htmlWasChecked = true;
                }
                else if (categoriesIds.Any(x => CutDocuments.HostCategories.Any(h => h == x.Item1) && CutDocuments.CuttingCategories.Any(c => c == x.Item2)))
                {
                    hostIsRight = true;
                    htmlWasChecked = true;
                }
            }
            return hostIsRight;
        }

        /// <summary>
        /// Parses a cell the same way as CollectRelatedElementPairs. Returns the element only if it
        /// is a valid cutting element or host, and otherwise returns null.
        /// </summary>
        private Element GetElementFromHtmlColumn(HtmlElement column)
        {
            Element retElement = null;
            if (column.InnerText != null)
            {
                string[] elementSplit = column.InnerText.Split(':');
                if (elementSplit.Length > 1)
                {
                    string[] elementIdcell = elementSplit[elementSplit.Length - 1].Trim().Split(' ');
                    int elementIdValue;
                    if (elementIdcell.Length == 2 && int.TryParse(elementIdcell[1], out elementIdValue))
                    {
                        Element element = null;
                        // The first ':' segment names the document tried first.
                        var currentDoc = CutDocuments.GetDocumentByTitleOrDefault(elementSplit[0]);
                        bool isFound = false;
                        if (currentDoc != null)
                        {
                            element = currentDoc.GetElement(elementIdValue);
                            isFound = element != null && (CutDocuments.IsValidCuttingElement(element) || CutDocuments.IsValidHost(element));
                        }

                        if (isFound)
                        {
                            retElement = element;
                        }
                        else
                        {
                            // If the named document fails, every document is searched. The loop
                            // does not break, so the last document holding a valid element with
                            // that id wins.
                            foreach (Document doc in CutDocuments.AllDocuments)
                            {
                                element = doc.GetElement(elementIdValue);
                                if (element != null && element.Category != null && element.Category.Id != null)
                                {
                                    if (CutDocuments.IsValidCuttingElement(element) || CutDocuments.IsValidHost(element))
                                    {
                                        retElement = element;
                                    }
                                }
                            }

                        }
                    }
                }
            }
            return retElement;
        }

        /// <summary>
        /// Extracts the integer id from the last ':' segment. Returns null when it is not exactly
        /// "token integer" or when any exception occurs.
        /// </summary>
        private static ElementId GetHostId(string[] hostCell)
        {
            ElementId hostId = null;
            try
            {
                string[] hostIdcell = hostCell[hostCell.Length - 1].Trim().Split(' ');
                int hostIdValue;
                if (hostIdcell.Length == 2 && int.TryParse(hostIdcell[1], out hostIdValue))
                {
                    // Querying the document for the host
                    hostId = new ElementId(hostIdValue);
                }
            }
            catch { }

            return hostId;
        }

        /// <summary>
        /// Creates the pair of cutting element and host, warns when the host cell has a wrong format
        /// </summary>        
        ElementPair AddElementPair(Element pipe, DocumentInfo pipeDocument, Element host, DocumentInfo hostDocument, string[] hostCell)
        {
            // Returns null when either element is missing, so callers only check the returned
            // pair.
            if (pipe != null && host != null)
            {
                string[] hostCcell = hostCell[hostCell.Length - 1].Trim().Split(' ');

                int hostId;
                if (hostCcell.Length != 2)
                {
                    System.Windows.Forms.MessageBox.Show(Ac.Mui.Localization.GetString("messageWrongFormat"), BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Warning); return null;
                }
                // hostId here is only the index 0, so the line below takes the host cell's first
                // segment as the initial CutCategoryName.
                hostId = 0;
                ElementPair candidatePair = new ElementPair(pipe, pipeDocument, host, hostDocument);
                candidatePair.CuttingElement.RvtFileName = pipe.Document.Title;
                // catIndex points to the fourth segment from the end of the host cell. For
                // example, 6 segments give index 2, and it is used only when greater than 0.
                int catIndex = hostCell.Length - 1 - 3;
                candidatePair.CuttingElement.CutCategoryName = hostCell[hostId].Trim();
                if (catIndex > 0)
                {
                    candidatePair.CuttingElement.CutCategoryName = hostCell[catIndex].Trim();
                }
                // The host's RvtFileName is set only when the first segment contains ".rvt";
                // otherwise it keeps whatever the ElementPair constructor set.
                if (hostCell[0].Contains(".rvt"))
                {
                    candidatePair.HostElement.RvtFileName = hostCell[0];
                }
                return candidatePair;
            }
            return null;
        }
    }
}
