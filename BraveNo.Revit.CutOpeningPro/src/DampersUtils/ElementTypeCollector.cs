/*
 * Collects element types from categories that can host cut openings, across every document
 * DocumentUtils.GetAllDocuments returns for the given document.
 * GetValidHostingElementTypesFromAllDocuments loops over those documents and concatenates the
 * per-document results of GetValidHostingElementTypes, which filters types by a category list,
 * drops curtain wall types and keeps only roof types with a compound structure and no thickness
 * parameter.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using BraveNo.Revit.CutOpeningPro;
using BraveNo.ElementUtils;

namespace BraveNo.Revit.CutOpeningPro.DampersUtils
{
    class ElementTypeCollector
    {
        internal static List<Element> GetValidHostingElementTypesFromAllDocuments(Document doc)
        {
            // ret stays null when no documents are found or the lookup throws before the list
            // exists, so callers must handle null as well as an empty list.
            List<Element> ret = null;
            try
            {
                List<Document> lDocs = DocumentUtils.GetAllDocuments(doc);
                if (lDocs != null && lDocs.Count > 0)
                {
                    ret = new List<Element>();
                    foreach (Document wDocument in lDocs)
                    {
                        // Each document is queried with the same predefined host category list
                        // from GlobalParametersOpenings.
                        List<Element> lElems = GetValidHostingElementTypes(wDocument, GlobalParametersOpenings.PredefinedHostCategoriesToCutList);
                        if (lElems != null && lElems.Count > 0)
                        {
                            ret.AddRange(lElems);
                        }
                    }
                }
            }
            catch { }
            // Exceptions are swallowed, so a failure partway through returns the types gathered so
            // far.
            return ret;
        }

        internal static List<Element> GetValidHostingElementTypes(Document doc, List<int> categories)
        {
            // Unlike the caller, this method does not return null: an exception or no matches
            // yields an empty or partial list.
            List<Element> ret = new List<Element>();
            try
            {
                // The per-category filters are combined with OR, so a type passes if it belongs to
                // any listed category.
                ElementFilter _filter = new LogicalOrFilter(ElementFilterUtils.GetCategoryFilter(categories));
                List<Element> lTypes = CollectorUtils.GetElementTypes(doc, _filter);
                if (lTypes != null)
                {
                    foreach (Element elemType in lTypes)
                    {
                        if (elemType is WallType)
                        {
                            // Curtain wall types are excluded; every other wall kind is kept.
                            if ((elemType as WallType).Kind != WallKind.Curtain)
                            {
                                ret.Add(elemType);
                            }
                        }
                        else if(elemType is RoofType)
                        {
                            RoofType roofType = elemType as RoofType;
                            // A roof type is kept only when it has a compound structure and no
                            // ROOF_ATTR_THICKNESS_PARAM parameter.
                            if (roofType != null &&
                                roofType.GetCompoundStructure() != null &&
                                roofType.GetParameter(BuiltInParameter.ROOF_ATTR_THICKNESS_PARAM) == null)
                            {
                                ret.Add(elemType);
                            }
                        }
                        else
                        {
                            // Types from other listed categories are kept without further checks.
                            ret.Add(elemType);
                        }
                    }
                }
            }
            catch { }
            return ret;
        }
    }
}
