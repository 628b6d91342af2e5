/*
 * Computes the size, shape and depth of an opening in a wall host, following the same steps as the
 * floor, roof and ceiling provider. Depth comes from the chained thickness provider, and exported
 * openings keep their stored sizes. Defined sizes are the doubled half-sizes, and all other
 * openings get sizes widened by the host deltas.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DeltaWHCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DepthCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms
{
     public class DimAndShapeInSimpleWallProvider1 : IValueProvider<OpeningCreationData, DimensionsAndShape>
     {
          private readonly IValueProvider<OpeningCreationData, double> _depthCalculator;
          private readonly IValueProvider<OpeningCreationData, DeltaWH> _deltaWhProvider;

          /// <summary>
          /// The depth chain and delta provider are built here for each instance, not passed in.
          /// </summary>
          public DimAndShapeInSimpleWallProvider1()
          {
               _depthCalculator = new ThicknessChainedProviderFactory().Construct();
               _deltaWhProvider = new DeltaHWProvider();
          }

          public DimensionsAndShape Provide(OpeningCreationData item)
          {
               var res = new DimensionsAndShape();
               res.Shape = item.Pair.CurrentElementForm;
               res.Depth = _depthCalculator.Provide(item);
               // Exported openings reuse InsertedDimentions, with Dim1 as H and Dim2 as W.
               if (item.Pair.OpeningStatus == OpeningType.Exported)
               {
                    res.H = item.Pair.InsertedDimentions.Dim1;
                    res.W = item.Pair.InsertedDimentions.Dim2;
               }
               else
               {
                    double h;
                    double w;
                    // w and h are half-sizes at this point, which is why the defined-size branch
                    // doubles them.
                    DimensionsAndShape.GetWH(item.Pair, out w, out h);
                    if (item.Pair.OpeningDimensionsType == OpeningSizeType.DefinedSize)
                    {
                         res.H = h*2;
                         res.W = w*2;
                    }
                    else
                    {
                         var deltas = _deltaWhProvider.Provide(item);
                         double wr, hr;
                         // Host thickness comes from the host datum's AdditionalData, or 0 when
                         // that is null; the deltas widen each side as traced at
                         // GetWHRecalculated.
                         DimensionsAndShape.GetWHRecalculated(w, h, deltas.W, deltas.H,
                              (double) (item.InsertionData.HostDatum.AdditionalData?["HostThickness"] ?? (double) 0),
                              out wr, out hr);
                         // Round openings keep separate H and W here; SetDimensions later writes
                         // Max(H, W) as the diameter.
                         res.H = hr;
                         res.W = wr;
                    }
               }

               return res;
          }
     }
}
