/*
 * Works out where an opening goes on a wall host for one element pair and records the result, or
 * an exclusion reason, in an IOpeningInsertionData. Provide gets the wall geometry from the host
 * datum provider and rejects crossings parallel to the wall line. It then takes the near and
 * opposite face intersections from the intersection provider and builds a plane on the near face
 * to place the insertion point and the width and height vectors. Each failure sets a reason and
 * returns instead of throwing. IsSimpleWall tests for a wall host whose location curve is a
 * straight line.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation
{
     public class SimpleWallInsertionDataProvider : IValueProvider<ElementPair, IOpeningInsertionData>
     {
          private readonly CutDocumentManager _docH;
          private readonly IValueProvider<ElementPair, IHostDatumInfo> _hostDatumProvider;
          private readonly IValueProvider<Tuple<ElementPair, HostObjectDatumInfo>, IntersectionsResult> _intersectionResultProvider;

          /// <summary>
          /// The host datum provider and the intersection provider come from the caller and are
          /// used in that order by Provide.
          /// </summary>
          public SimpleWallInsertionDataProvider(
               CutDocumentManager docH,
               IValueProvider<ElementPair, IHostDatumInfo> hostDatumProvider,
               IValueProvider<Tuple<ElementPair, HostObjectDatumInfo>, IntersectionsResult> intersectionResultProvider)
          {
               _docH = docH;
               _hostDatumProvider = hostDatumProvider;
               _intersectionResultProvider = intersectionResultProvider;
          }

          public IOpeningInsertionData Provide(ElementPair item)
          {
               // The result is created first so that every exit, including the catch, returns it
               // with whatever status was set.
               IOpeningInsertionData result = new OpeningInsertionData();
               try
               {
                    // Only a HostObjectDatumInfo is usable here; any other IHostDatumInfo, or
                    // null, is reported as unparsed host geometry.
                    var hostDatumInfo = _hostDatumProvider.Provide(item) as HostObjectDatumInfo;
                    if (hostDatumInfo != null)
                    {
                         // A crossing element that is parallel to the wall's location line within
                         // the 0.1 tolerance is excluded as ParallelToLocationLine.
                         if (!CurveUtils.AreParallel(item.CuttingElement.LC.Clone(), hostDatumInfo.LC, 0.1))
                         {
                              // The pair and the host datum go in as one tuple because the
                              // provider takes a single input; a null result means no face
                              // intersection was found.
                              var intersectionResult = _intersectionResultProvider.Provide(Tuple.Create(item, hostDatumInfo));
                              if (intersectionResult == null)
                              {
                                   result.InsertionStatusCategory = ExcludeCategory.NotSupportedIntersection;
                                   result.InsertionStatus = ExcludeReason.IntersectionNotFoundForLocationLine;
                                   return result;
                              }

                              result.FullIntersection = intersectionResult.FullIntersection;
                              result.InsertionFace = intersectionResult.IntersectionFace.F;
                              result.InsertionReference = intersectionResult.IntersectionFace.R;
                              result.IntersectionPoint = intersectionResult.Intersection;
                              result.InsertionPointNearest = intersectionResult.IntersectionNearestPoint;
                              result.InsertionOppositeFace = intersectionResult.IntersectionOpositeFace.F;
                              result.IntersectionOppositePoint = intersectionResult.IntersectionOposite;

                              var fn = FaceUtils.GetNormal(result.InsertionFace);
                              Exception ex = null;
                              // The plane lies on the near insertion face, with its normal from
                              // that face and passing through the intersection point; it is null
                              // when creation fails, and the error is returned in ex.
                              var insertionPlane = PlaneUtils.NewPlane(fn, result.IntersectionPoint, true, out ex);
                              if (insertionPlane != null)
                              {
                                   // Exported openings keep their stored insertion point. Other
                                   // openings use the midpoint between the near and opposite
                                   // intersection points, projected onto the face plane, so the
                                   // point sits on the face across from the middle of the
                                   // crossing.
                                   if (item.OpeningStatus == OpeningType.Exported)
                                   {
                                        result.InsertionPoint = item.InsertedPoint.GetXYZ();
                                   }
                                   else
                                   {
                                        result.InsertionPoint = ProjectionUtils.PointProjectionOnPlane(insertionPlane,
                                       PointUtils.GetMiddlePoint(result.IntersectionPoint,
                                          result.IntersectionOppositePoint));
                                   }

                                   result.InsertionPointNormal = fn;
                                   // The element's width vector is projected onto the face plane
                                   // and rotated a quarter turn about the face normal to give the
                                   // height vector. The two are therefore perpendicular on the
                                   // face before CorrectWHVectorsOnHost adjusts them.
                                   result.WVonHost = VectorUtils.GetVectorOnPlane(item.WHV.WidthVector, insertionPlane);
                                   var vectorOnPlaneTransform = Transform.CreateRotationAtPoint(fn, Math.PI / 2, result.InsertionPoint);
                                   result.HVonHost = vectorOnPlaneTransform.OfVector(result.WVonHost);

                                   WHProvider.CorrectWHVectorsOnHost(result, item);

                                   // HostDatum is filled only after placement succeeds.
                                   result.HostDatum = hostDatumInfo;
                              }
                              else
                              {
                                   // A failed plane counts as out of Revit bounds when the
                                   // exception has this HResult or its message mentions a point
                                   // outside Revit; any other failure, including one with no
                                   // exception, becomes UnexpectedErrorOccured.
                                   if (ex != null)
                                   {
                                        if (ex.HResult == -2146233088 ||
                                             (!string.IsNullOrWhiteSpace(ex.Message) && ex.Message.Contains("point lies outside of Revit")))
                                        {
                                             result.InsertionStatusCategory = ExcludeCategory.NotSupportedIntersection;
                                             result.InsertionStatus = ExcludeReason.OutOfRevitBounds;
                                             return result;
                                        }
                                   }

                                   result.InsertionStatusCategory = ExcludeCategory.NotSupportedIntersection;
                                   result.InsertionStatus = ExcludeReason.UnexpectedErrorOccured;
                              }
                         }
                         else
                         {
                              result.InsertionStatusCategory = ExcludeCategory.NotSupportedIntersection;
                              result.InsertionStatus = ExcludeReason.ParallelToLocationLine;
                         }
                    }
                    else
                    {
                         result.InsertionStatusCategory = ExcludeCategory.NotSupportedIntersection;
                         result.InsertionStatus = ExcludeReason.CouldNotParseHostElementGeometry;
                    }
               }
               catch (Exception)
               {
                    // Any exception in the steps above becomes UnexpectedErrorOccured instead of
                    // reaching the caller.
                    result.InsertionStatus = ExcludeReason.UnexpectedErrorOccured;
               }

               return result;
          }

          private List<Tuple<FaceInfo, List<XYZ>>> GetOppositeSideIntersections(Curve lcTransformedToHost, HostObjectDatumInfo hostDatumInfo, List<Tuple<FaceInfo, List<XYZ>>> exteriorIntersections, List<Tuple<FaceInfo, List<XYZ>>> interiorIntersections)
          {
               if (exteriorIntersections.Count > 0 && interiorIntersections.Count > 0)
               {
                    return interiorIntersections;
               }

               var lcLong = CurveUtils.LenthenCurve(lcTransformedToHost, 100, 100);
               var oppFaces = exteriorIntersections.Count < 1 ? hostDatumInfo.ExteriorFaces : hostDatumInfo.InteriorFaces;
               return FaceInfo.FindIntersectionsByFacePlanes(lcLong, oppFaces);
          }

          private IOpeningInsertionData FillInsertionData(List<Tuple<FaceInfo, List<XYZ>>> intersections, IOpeningInsertionData insertionData)
          {
               insertionData.InsertionFace = intersections[0].Item1.F;
               insertionData.InsertionReference = intersections[0].Item1.R;
               insertionData.IntersectionPoint = intersections[0].Item2[0];
               return insertionData;
          }

          /// <summary>
          /// True only when the pair's host element is a Revit Wall whose location curve is a Line;
          /// a null item, a null host or a curved wall gives false.
          /// </summary>
          public static bool IsSimpleWall(ElementPair item)
          {
               return item?.HostElement?.oElement != null &&
                      item?.HostElement?.oElement is Wall &&
                      LocationUtils.GetLocationCurveCurve(item?.HostElement?.oElement) is Line;
          }
     }
}
