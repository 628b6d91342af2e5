/*
 * Creates an opening in an arc wall. Dimensions and shape come from a provider that works by
 * planes, the family symbol is picked by pair or shape, and OpeningInserter.PlaceInstanceInstance
 * places it. An instance placed by the face-edge fallback is moved back to the insertion point
 * after sizing. Null is returned when the input is incomplete, no symbol is found, or placement
 * fails.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Utilities;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Providers
{
    internal class OpeningInArcWallProvider : IValueProvider<OpeningCreationData, OpeningCreationResult>
    {
        CutDocumentManager _docH;
        IValueProvider<OpeningCreationData, DimensionsAndShape> _dimAndShapeProvider;

        public OpeningInArcWallProvider(CutDocumentManager docH)
        {
            _docH = docH;
            _dimAndShapeProvider = new OpeningDimensionsAndShape.DimAndShapeInArcWallByPlanesProvider(_docH);
        }

        public OpeningCreationResult Provide(OpeningCreationData creationData)
        {
            OpeningCreationResult rs = null;
            // Both the insertion data and the pair are needed both for choosing the symbol and for
            // placing it.
            if (creationData?.InsertionData != null && creationData.Pair != null)
            {
                DimensionsAndShape dimAndShape = _dimAndShapeProvider.Provide(creationData);
                // The shape from the dimension provider chooses the symbol; when that provider
                // yields null, the pair's CurrentElementForm is used.
                FamilySymbol symbol = CutDocumentManager.GetOpeningSymbolByOpeningPairOrShape(_docH.Doc, creationData.Pair, dimAndShape?.Shape ?? creationData.Pair.CurrentElementForm);
                if (symbol != null)
                {
                    Element instance = OpeningInserter.PlaceInstanceInstance(_docH, creationData, symbol);
                    if (instance != null)
                    {
                        dimAndShape?.SetDimensions(instance);
                        // Set during placement only when the edge-point fallback got a host.
                        // Regeneration applies the new dimensions before the location point is
                        // reset to the insertion point, mapped by the column transform when the
                        // datum is a structural column.
                        if (creationData.SetOriginalPointAfterDimensions)
                        {
                            _docH.RegenerateDocument();
                            Transform trForInst = (creationData.InsertionData.HostDatum as StructuralColumnDatumInfo)?.SymbolGeometryTransform ?? Transform.Identity;
                            (instance.Location as LocationPoint).Point = trForInst.OfPoint(creationData.InsertionData.InsertionPoint);
                        }
                        // The exclusion category and reason keep their default values.
                        rs = new OpeningCreationResult() { Instance = instance, DimAndShape = dimAndShape };
                    }
                }
            }
            return rs;
        }
    }
}
