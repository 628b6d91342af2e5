/*
 * Places an opening family instance for an element pair whose host is a straight wall. Provide
 * asks DimAndShapeGeneralProvider for dimensions and shape, picks the family symbol for the pair
 * and that shape, and places it through OpeningInserter. It then writes the dimensions onto the
 * new instance and, if asked, regenerates and puts the instance back on its insertion point. A
 * missing input, symbol or instance makes the result null, so callers must handle null.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using Autodesk.Revit.DB;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Providers
{
    class OpeningInSimpleWallProvider : IValueProvider<OpeningCreationData, OpeningCreationResult>
    {
        private CutDocumentManager _docH;
        private IValueProvider<OpeningCreationData, DimensionsAndShape> _dimAndShapeProvider;

        public OpeningInSimpleWallProvider(CutDocumentManager docH)
        {
            _docH = docH;
            _dimAndShapeProvider = new DimAndShapeGeneralProvider(docH);
        }

        public OpeningCreationResult Provide(OpeningCreationData creationData)
        {
            OpeningCreationResult result = null;

            // Both the insertion data and the pair are required; if either is missing, nothing is
            // placed and the method returns null.
            if (creationData?.InsertionData != null && creationData.Pair != null)
            {
                var dimAndShape = _dimAndShapeProvider.Provide(creationData);
                // The shape from the dimension provider takes priority. If that provider returned
                // null, or a result with no shape, the pair's CurrentElementForm chooses the
                // symbol instead.
                var familySymbol = CutDocumentManager.GetOpeningSymbolByOpeningPairOrShape(_docH.Doc, creationData.Pair, dimAndShape?.Shape ?? creationData.Pair.CurrentElementForm);

                if (familySymbol != null)
                {
                    var instanceObject =OpeningInserter.PlaceInstanceInstance(_docH, creationData, familySymbol);

                    if (instanceObject != null)
                    {
                        // Dimensions are applied only after the instance exists. When no
                        // dimensions were computed, the instance keeps the family's defaults.
                        dimAndShape?.SetDimensions(instanceObject);
                        
                        // Regeneration comes first, so the point is written after the new
                        // dimensions have taken effect. The insertion point goes through the host
                        // datum's SymbolGeometryTransform when the datum is a
                        // StructuralColumnDatumInfo, and through the identity otherwise.
                        if (creationData.SetOriginalPointAfterDimensions)
                        {
                            _docH.RegenerateDocument();
                            Transform geometryTransform = (creationData.InsertionData.HostDatum as BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models.StructuralColumnDatumInfo)?.SymbolGeometryTransform 
                                ?? Transform.Identity;
                            (instanceObject.Location as LocationPoint).Point = geometryTransform.OfPoint(creationData.InsertionData.InsertionPoint);
                        }
                        result = new OpeningCreationResult()
                        {
                            Instance = instanceObject,
                            DimAndShape = dimAndShape
                        };
                    }
                }
            }
            return result;
        }
    }
}
