/*
 * Computes the size, shape and depth of an opening in a floor, roof or ceiling host from an
 * OpeningCreationData item. Provide takes the depth from a chained thickness provider and reuses
 * stored sizes for exported openings. For defined sizes it doubles the half-sizes from
 * DimensionsAndShape.GetWH. Otherwise it widens those half-sizes by the host deltas through
 * GetWHRecalculated.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DeltaWHCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DepthCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using System;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms
{
     public class DimAndShapeInSimpleFloorRoofCeilingProvider1 : IValueProvider<OpeningCreationData, DimensionsAndShape>
     {
          private readonly IValueProvider<OpeningCreationData, double> _depthCalculator;
          private readonly IValueProvider<OpeningCreationData, DeltaWH> _deltaWhProvider;

          /// <summary>
          /// Each instance builds its own depth chain and delta provider rather than receiving them
          /// from the caller.
          /// </summary>
          public DimAndShapeInSimpleFloorRoofCeilingProvider1()
          {
               _depthCalculator = new ThicknessChainedProviderFactory().Construct();
               _deltaWhProvider = new DeltaHWProvider();
          }

          public DimensionsAndShape Provide(OpeningCreationData item)
          {
               var res = new DimensionsAndShape();
               res.Shape = item.Pair.CurrentElementForm;
               res.Depth = _depthCalculator.Provide(item);
               // Exported openings keep the sizes already recorded on the pair, with Dim1 as H and
               // Dim2 as W, and are not recalculated.
               if (item.Pair.OpeningStatus == OpeningType.Exported)
               {
                    res.H = item.Pair.InsertedDimentions.Dim1;
                    res.W = item.Pair.InsertedDimentions.Dim2;
               }
               else
               {
                    double h;
                    double w;
                    // GetWH returns half-sizes, so both branches below produce full sizes: the
                    // defined-size branch doubles them, and GetWHRecalculated doubles them
                    // internally.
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
                         // Host thickness is read from the host datum's extra data; when
                         // AdditionalData is null it falls back to 0.
                         DimensionsAndShape.GetWHRecalculated(w, h, deltas.W, deltas.H,
                              (double) (item.InsertionData.HostDatum.AdditionalData?["HostThickness"] ?? (double) 0),
                              out wr, out hr);
                         // Round openings use the larger recalculated size for both axes, so the
                         // circle covers the wider side; for example wr 0.8 and hr 0.5 both become
                         // 0.8.
                         if (item.Pair.CurrentElementForm == OpeningShape.Round)
                         {
                              hr = Math.Max(hr, wr);
                              wr = hr;
                         }
                         res.H = hr;
                         res.W = wr;
                    }
               }

               return res;
          }
     }
}
