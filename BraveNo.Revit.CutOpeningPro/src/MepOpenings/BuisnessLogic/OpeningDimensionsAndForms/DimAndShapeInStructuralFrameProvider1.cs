/*
 * Works out the shape, depth, height and width of one opening from its OpeningCreationData. The
 * shape is copied from the pair's current element form, and the depth comes from a chained
 * thickness provider. Height and width come from one of three paths: exported openings reuse their
 * inserted dimensions, defined-size openings double the half sizes from GetWH, and all others grow
 * those half sizes by a delta and the host thickness.
 */
using System;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DeltaWHCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DepthCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.Enums;


namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms
{
    public class DimAndShapeInStructuralFrameProvider1 :
        IValueProvider<OpeningCreationData, DimensionsAndShape>
    {
        IValueProvider<OpeningCreationData, double> _depthCalculator;

        IValueProvider<OpeningCreationData, DeltaWH> _deltaWhProvider;

        public DimAndShapeInStructuralFrameProvider1()
        {
            // Both helper providers are built once in the constructor and reused by every Provide
            // call on this instance.
            _depthCalculator = new ThicknessChainedProviderFactory()
                .Construct();
            _deltaWhProvider = new DeltaHWProvider();
        }


        public DimensionsAndShape Provide(OpeningCreationData item)
        {
            DimensionsAndShape result = new DimensionsAndShape();

            result.Shape = item.Pair.CurrentElementForm;

            // Depth is computed before the status check, so exported openings also get a freshly
            // calculated depth.
            result.Depth = _depthCalculator.Provide(item);

            if (item.Pair.OpeningStatus == Revit.CutOpeningPro.Enums.OpeningType.Exported)
            {
                // Exported openings keep their stored sizes: Dim1 becomes the height and Dim2 the
                // width.
                result.H = item.Pair.InsertedDimentions.Dim1;
                result.W = item.Pair.InsertedDimentions.Dim2;
            }
            else
            {
                double  halfHeight = 0, halfWidth = 0;
                // GetWH returns half sizes, which both later branches start from.
                DimensionsAndShape.GetWH(item.Pair, out halfWidth, out halfHeight);

                if (item.Pair.OpeningDimensionsType == OpeningSizeType.DefinedSize)
                {
                    // The half sizes are doubled: a half height of 0.25 gives H = 0.5.
                    result.H = halfHeight * 2;
                    result.W = halfWidth * 2;
                }
                else
                {
                    var delta = _deltaWhProvider.Provide(item);

                    double w, h;
                    DimensionsAndShape.GetWHRecalculated(
                        halfWidth,
                        halfHeight,
                        delta.W,
                        delta.H,
                        (double)(item.InsertionData.HostDatum.AdditionalData?["HostThickness"] ?? 0.0),
                        out w,
                        out h);

                    // A round opening is made square on its larger side: w = 0.3 and h = 0.2 give
                    // h = w = 0.3.
                    if (item.Pair.CurrentElementForm == BraveNo.Revit.CutOpeningPro.Enums.OpeningShape.Round)
                    {
                        h = Math.Max(h, w);
                        w = h;
                    }

                    result.H = h;
                    result.W = w;
                }
            }
            return result;
        }
    }
}
