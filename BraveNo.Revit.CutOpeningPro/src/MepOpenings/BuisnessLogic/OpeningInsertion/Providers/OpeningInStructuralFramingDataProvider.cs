/*
 * Places an opening family instance for an element pair whose host is structural framing. It works
 * step for step like the straight-wall provider: compute dimensions and shape, choose a symbol,
 * place the instance, apply the dimensions and optionally reset its location. Every failed step
 * yields null rather than an exception from this class.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using Autodesk.Revit.DB;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Providers
{
    class OpeningInStructuralFramingDataProvider : IValueProvider<OpeningCreationData, OpeningCreationResult>
    {
        private CutDocumentManager _docH;
        private IValueProvider<OpeningCreationData, DimensionsAndShape> _dimAndShapeProvider;

        public OpeningInStructuralFramingDataProvider(CutDocumentManager docH)
        {
            _docH = docH;
            _dimAndShapeProvider = new DimAndShapeGeneralProvider(docH);
        }

        public OpeningCreationResult Provide(OpeningCreationData creationData)
        {
            OpeningCreationResult result = null;

            // Without insertion data or a pair, no symbol lookup or placement is attempted.
            if (creationData?.InsertionData != null && creationData.Pair != null)
            {
                var dimAndShape = _dimAndShapeProvider.Provide(creationData);
                // When no dimensions were produced, the pair's CurrentElementForm decides the
                // shape used to look up the symbol.
                var familySymbol = CutDocumentManager.GetOpeningSymbolByOpeningPairOrShape(_docH.Doc, creationData.Pair, dimAndShape?.Shape ?? creationData.Pair.CurrentElementForm);

                if (familySymbol != null)
                {
                    var instanceObject = OpeningInserter.PlaceInstanceInstance(_docH, creationData, familySymbol);

                    if (instanceObject != null)
                    {
                        // The null-conditional call leaves the instance undimensioned if the
                        // dimension provider returned nothing.
                        dimAndShape?.SetDimensions(instanceObject);

                        if (creationData.SetOriginalPointAfterDimensions)
                        {
                            _docH.RegenerateDocument();
                            // Only a host datum of type StructuralColumnDatumInfo supplies a
                            // transform. Any other datum type, including a framing one, falls back
                            // to Transform.Identity, so the insertion point is used unchanged.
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
