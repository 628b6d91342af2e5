/*
 * Holds an opening's shape, sizes, depth and face offset, and writes them onto a Revit element's
 * parameters. Its static helpers compute the sizes. GetWH derives a half-width and half-height
 * from an element pair. GetWHRecalculated turns those half-sizes into full sizes widened by the
 * deltas through the host.
 */
using Autodesk.Revit.DB;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms
{
     public class DimensionsAndShape
     {
          public OpeningShape Shape { get; set; }
          public double W { get; set; }
          public double H { get; set; }
          public double Depth { get; set; }
          public double FaceOffset { get; set; }

          /// <summary>
          /// Only the size parameters that match the shape are written, and any shape other than
          /// Round or Rectangle writes none; depth and face offset are set in every case.
          /// </summary>
          public void SetDimensions(Element instance)
          {
               switch (Shape)
               {
                    case OpeningShape.Round:
                    {
                         // The diameter is the larger of H and W, so a round opening with unequal
                         // sizes still covers both.
                         ParameterUtils.SetParameterValue(ParameterUtils.GetParameter(instance, GlobalParametersOpenings.D_ParameterName), Math.Max(H, W));
                         break;
                    }
                    case OpeningShape.Rectangle:
                    {
                         ParameterUtils.SetParameterValue(ParameterUtils.GetParameter(instance, GlobalParametersOpenings.b_ParameterName), W);
                         ParameterUtils.SetParameterValue(ParameterUtils.GetParameter(instance, GlobalParametersOpenings.h_ParameterName), H);
                         break;
                    }
               }

               ParameterUtils.SetParameterValue(ParameterUtils.GetMultiLanguageParameter(instance,
                    GlobalParametersOpenings.ParameterName_Depth), Depth);
               ParameterUtils.SetParameterValue(ParameterUtils.GetMultiLanguageParameter(instance,
                    GlobalParametersOpenings.ParameterName_FaceOffset), FaceOffset);
          }

          /// <summary>
          /// Outputs are half-sizes. Both stay 0 when the pair or its Dimentions is null, and the
          /// defined-size override below applies only when Dimentions exists.
          /// </summary>
          public static void GetWH(ElementPair pair, out double w, out double h)
          {
               w = 0;
               h = 0;
               var dim = pair?.Dimentions;
               if (dim != null)
               {
                    h = dim.ActualDim1/2;
                    w = dim.Dim2/2;
                    // A round element uses ActualDim1 for both axes, and so does a round element
                    // cut by a rectangular opening.
                    if (pair.CurrentElementForm == OpeningShape.Round)
                    {
                         w = dim.ActualDim1/2;
                    }

                    if (pair.CurrentElementForm == OpeningShape.Rectangle &&
                        pair.ElementForm == OpeningShape.Round)
                    {
                         w = dim.ActualDim1/2;
                    }

                    // A rectangular element cut by a round opening gets the radius of the circle
                    // around the rectangle: ActualDim1 0.6 and Dim2 0.8 give sqrt(0.09 + 0.16) =
                    // 0.5 for both w and h.
                    if (pair.ElementForm == OpeningShape.Rectangle &&
                        pair.CurrentElementForm == OpeningShape.Round)
                    {
                         w = Math.Sqrt(Math.Pow(dim.ActualDim1/2, 2) + Math.Pow(dim.Dim2/2, 2));
                         h = w;
                    }

                    // Defined sizes replace everything computed above with the configured
                    // constants, halved.
                    if (pair.OpeningDimensionsType == OpeningSizeType.DefinedSize)
                    {
                         if (pair.CurrentElementForm == OpeningShape.Round)
                         {
                              h = pair.OpeningDiameterConst/2;
                              w = pair.OpeningDiameterConst/2;
                         }
                         else
                         {
                              h = pair.OpeningHeightConst/2;
                              w = pair.OpeningWidthConst/2;
                         }
                    }
               }
          }

          /// <summary>
          /// Takes half-sizes and returns full sizes. Each half-size gains a part equal to itself
          /// times its delta over the host thickness, combined by Pythagoras, and is then doubled
          /// with the delta added. Example: width 0.5, horizontal_delta 0.2 and thickness 1 give
          /// 0.1, hypWidth about 0.51 and widthRecalculated about 1.22.
          /// </summary>
          public static void GetWHRecalculated(double width, double height, double horizontal_delta, double vertical_delta, double hostThickness, out double widthRecalculated, out double heightRecalculated)
          {
               var hDeltaToWidth = (width*horizontal_delta)/hostThickness;
               double hypWidth = Math.Sqrt(Math.Pow(width, 2) + Math.Pow(hDeltaToWidth, 2));
               double hypHeight = 0;
               var hDeltaToHeight = (height*vertical_delta)/hostThickness;
               // Vertical deltas of 0.01 or less are treated as none, so the height is only
               // doubled and that small delta added.
               if (vertical_delta>0.01)
               {  
                    hypHeight = Math.Sqrt(Math.Pow(height, 2) + Math.Pow(hDeltaToHeight, 2));
               }
               else
               {
                    hypHeight = height;
               }
               widthRecalculated = hypWidth*2 + horizontal_delta;
               heightRecalculated = hypHeight*2 + vertical_delta;
          }
     }
}
