/*
 * Works out the shape, depth, width and height of an opening. Depth comes from a chained thickness
 * provider for every opening, and the shape is copied from the pair. Exported openings reuse their
 * stored dimensions, and defined-size openings double the values from GetWH. Any other opening
 * sweeps the element's section corners from the entry point toward the exit point and cuts them
 * with the entry plane, the exit plane and an offset plane. The hits are then projected onto the
 * host's width and height axes to measure the extents, and round shapes take the larger extent for
 * both sides.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DeltaWHCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DepthCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using Autodesk.Revit.DB;
using System;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms
{
     /// <summary>
     /// Sizes the opening from the real swept outline. Four corner lines of the element section run
     /// along the crossing, and their hits on the entry plane, the exit plane and a plane one host
     /// thickness in are projected onto the width and height axes on the host.
     /// </summary>
     public class DimAndShapeGeneralProvider : IValueProvider<OpeningCreationData, DimensionsAndShape>
     {
          /// <summary>
          /// Built once by the thickness factory in the constructor and reused for the depth of
          /// every opening, whatever its status.
          /// </summary>
          private IValueProvider<OpeningCreationData, double> _depthCalculator;
          private IValueProvider<OpeningCreationData, DeltaWH> _deltaWhProvider;
          private DocumentContainer _docH;

          public DimAndShapeGeneralProvider(DocumentContainer docH)
          {
               _docH = docH;
               _depthCalculator = new ThicknessChainedProviderFactory().Construct();
               _deltaWhProvider = new DeltaHWProvider();
          }

          public DimensionsAndShape Provide(OpeningCreationData item)
          {
               DimensionsAndShape result = new DimensionsAndShape();

               result.Shape = item.Pair.CurrentElementForm;
               // Depth is set before the status branch, so exported and recalculated openings
               // differ only in W and H.
               result.Depth = _depthCalculator.Provide(item);
               if (item.Pair.OpeningStatus == OpeningType.Exported)
               {
                    // Stored dimensions are taken as they are, with Dim1 as the height and Dim2 as
                    // the width and no recalculation.
                    result.H = item.Pair.InsertedDimentions.Dim1;
                    result.W = item.Pair.InsertedDimentions.Dim2;
               }
               else
               {
                    double h;
                    double w;
                    // Both branches below double w and h, so a GetWH width of 0.3 becomes a result
                    // or working width of 0.6.
                    DimensionsAndShape.GetWH(item.Pair, out w, out h);
                    if (item.Pair.OpeningDimensionsType == OpeningSizeType.DefinedSize)
                    {
                         result.H = h*2;
                         result.W = w*2;
                    }
                    else
                    {
                         // Column datums carry a symbol transform for the WH vectors. Other hosts
                         // use identity, which leaves the vectors unchanged.
                         var symbolTransform = (item.InsertionData.HostDatum as StructuralColumnDatumInfo)?.SymbolGeometryTransform ?? Transform.Identity;
                         // Doubling here and halving at each corner gives back the GetWH value as
                         // the offset from the centre: w = 0.3 becomes 0.6, and the corners sit
                         // 0.3 either side along the width vector.
                         w *= 2;
                         h *= 2;
                         // The corner lines all run along this entry-to-exit direction, so
                         // together they trace the element's section through the host.
                         var wv = VectorUtils.GetVector(item.InsertionData.IntersectionPoint,
                              item.InsertionData.IntersectionOppositePoint);
                         // These are the four corners of the element section around the entry
                         // point, using full w and h halved.
                         var mpInit = item.InsertionData.IntersectionPoint + symbolTransform.OfVector(item.Pair.WHV.HeigthVector)*h/2;
                         var mp2Init = item.InsertionData.IntersectionPoint + symbolTransform.OfVector(item.Pair.WHV.HeigthVector.Negate())*       h/2;
                         var p1Init = mpInit + symbolTransform.OfVector(item.Pair.WHV.WidthVector.Negate())*w/2;
                         var p2Init = mpInit + symbolTransform.OfVector(item.Pair.WHV.WidthVector)*w/2;
                         var p3Init = mp2Init + symbolTransform.OfVector(item.Pair.WHV.WidthVector.Negate())*w/2;
                         var p4Init = mp2Init + symbolTransform.OfVector(item.Pair.WHV.WidthVector)*w/2;


                         // The lines are unbound, so each one can meet a plane on either side of
                         // its corner point.
                         var l1 = LineUtils.NewLineUnbound(p1Init, wv);
                         var l2 = LineUtils.NewLineUnbound(p2Init, wv);
                         var l3 = LineUtils.NewLineUnbound(p3Init, wv);
                         var l4 = LineUtils.NewLineUnbound(p4Init, wv);

                         
                         // The entry plane passes through the insertion point with the face
                         // normal, so its hits mark where the section corners meet the entry face.
                         var ip = PlaneUtils.NewPlane(item.InsertionData.InsertionPointNormal,
                              item.InsertionData.InsertionPoint, true);

                         var dp1 = ip.Intersect(l1, true);
                         var dp2 = ip.Intersect(l2, true);
                         var dp3 = ip.Intersect(l3, true);
                         var dp4 = ip.Intersect(l4, true);

                         // The exit plane passes through the opposite intersection point with the
                         // reversed normal, catching the corners where the element leaves the
                         // host.
                         var oip = PlaneUtils.NewPlane(item.InsertionData.InsertionPointNormal.Negate(),
                              item.InsertionData.IntersectionOppositePoint, true);
                         var opp1 = oip.Intersect(l1, true);
                         var opp2 = oip.Intersect(l2, true);
                         var opp3 = oip.Intersect(l3, true);
                         var opp4 = oip.Intersect(l4, true);

                         //hdelta add
                         double hDelta = 0;

                         // The host datum's thickness is tried before the insertion data's.
                         // Without either, hDelta stays 0 and the extra plane coincides with the
                         // entry plane.
                         if (item.InsertionData?.HostDatum?.AdditionalData?.ContainsKey("HostThickness")==true)
                         {
                              // The stored value must be a boxed double, because any other boxed
                              // type makes this unboxing cast throw.
                              hDelta = (double)item.InsertionData.HostDatum.AdditionalData["HostThickness"];
                         }
                         else if (item.InsertionData?.AdditionalData?.ContainsKey("HostThickness")==true)
                         {
                              hDelta = (double)item.InsertionData.AdditionalData["HostThickness"];
                         }

                         // The entry and exit centre points are part of the set, so the measured
                         // span is at least the centre line's projection, even when the corner
                         // hits lie close together.
                         var pointsSet  = new System.Collections.Generic.List<XYZ>()
                         {
                              item.InsertionData.IntersectionPoint,
                              item.InsertionData.IntersectionOppositePoint,
                              dp1, dp2, dp3, dp4,
                              opp1, opp2, opp3, opp4
                         };

                         // The plane is moved hDelta along the reversed normal from the insertion
                         // point. For example, with hDelta = 0.8 the plane sits 0.8 units into the
                         // host, which captures the corners' spread at that depth for a slanted
                         // crossing.
                         var aditionalPlaneHdelta = PlaneUtils.NewPlane(item.InsertionData.InsertionPointNormal.Negate(),
                              item.InsertionData.InsertionPoint + item.InsertionData.InsertionPointNormal.Negate()*hDelta,
                              true);
                         var dp1a = IntersectionUtils.CurvePlaneIntersection(l1, aditionalPlaneHdelta, true);
                         var dp2a = IntersectionUtils.CurvePlaneIntersection(l2, aditionalPlaneHdelta, true);
                         var dp3a = IntersectionUtils.CurvePlaneIntersection(l3, aditionalPlaneHdelta, true);
                         var dp4a = IntersectionUtils.CurvePlaneIntersection(l4, aditionalPlaneHdelta, true);
                         pointsSet.Add(dp1a);
                         pointsSet.Add(dp2a);
                         pointsSet.Add(dp3a);
                         pointsSet.Add(dp4a);

                         // Both axis lines pass through the insertion point, so every projected
                         // point is measured along the opening's own width and height directions
                         // on the host.
                         var wvp = LineUtils.NewLineUnbound(item.InsertionData.InsertionPoint, item.InsertionData.WVonHost);
                         var hvp = LineUtils.NewLineUnbound(item.InsertionData.InsertionPoint, item.InsertionData.HVonHost);
                         // Each point is dropped perpendicular onto the axis line, leaving only
                         // its position along that axis before the sort.
                         var pointsW = ProjectionUtils.GetPointsProjectedPerpendicular(wvp, pointsSet);
                         pointsW = PointUtils.SortPointsInDirection(pointsW, item.InsertionData.WVonHost);
                         var pointsH = ProjectionUtils.GetPointsProjectedPerpendicular(hvp, pointsSet);
                         pointsH = PointUtils.SortPointsInDirection(pointsH, item.InsertionData.HVonHost);
                         // The extent along each axis is the distance between the extreme
                         // projected points after sorting in that direction.
                         var calcW = pointsW.First().DistanceTo(pointsW.Last());
                         var calcH = pointsH.First().DistanceTo(pointsH.Last());
                         // A round opening takes the larger extent for both sides.
                         if (item.Pair.CurrentElementForm==OpeningShape.Round)
                         {
                              // For example, calcW = 0.6 and calcH = 0.4 give 0.6 for both sides,
                              // so the circle covers the wider extent.
                              calcH = Math.Max(calcH, calcW);
                              calcW = calcH;
                         }
                         result.H = calcH;
                         result.W = calcW;
                    }
               }

               // An exported opening returns here with only Shape, Depth, H and W set, the same
               // members the recalculated branches fill.
               return result;
          }
     }
}
