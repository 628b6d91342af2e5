/*
 * Works out where a cutting element's location curve meets the interior and exterior sides of a
 * host, trying looser geometry step by step until both sides have a point. It first intersects the
 * bounded curve with the real faces. It then tries cylindrical curve planes or bounded planar
 * faces rebuilt from each face's plane. Last, it tests the unbounded curve against those planes.
 * Needing any step beyond the real faces marks the result as partial, which adds a 45-degree angle
 * limit and a nearest-edge-point lookup.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Repository;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation
{
  public class IntersectionResultProvider : IValueProvider<Tuple<ElementPair, HostObjectDatumInfo>, IntersectionsResult>
  {
    private CutDocumentManager _docH;
    public IntersectionResultProvider(CutDocumentManager docH) => _docH = docH;
    public IntersectionsResult Provide(Tuple<ElementPair, HostObjectDatumInfo> item)
    {
      // Passing false runs the real-face step first; a true flag skips it, so the fallback steps
      // start with both lists empty.
      return FindIndersections(item.Item1.CuttingElement.LC, item.Item2, false);
    }

    public static IntersectionsResult FindIndersections(Curve lc, HostObjectDatumInfo hostDatumInfo, bool onlyByPlanes)
    {
      IntersectionsResult result = new IntersectionsResult();
      // curve keeps the element's bounds for the face-based steps; curveStraight is the unbound
      // copy used only in the later plane-based steps, so hits beyond the element's ends are
      // accepted only there.
      Curve curve = lc.Clone();
      Curve curveStraight = curve.Clone();
      curveStraight.MakeUnbound();
      var interiorIntersections = new List<Tuple<FaceInfo, List<XYZ>>>();
      var exteriorIntersections = new List<Tuple<FaceInfo, List<XYZ>>>();

      if (!onlyByPlanes)
      {
        interiorIntersections = FaceInfo.FindIntersections(curve, hostDatumInfo.InteriorFaces);
        exteriorIntersections = FaceInfo.FindIntersections(curve, hostDatumInfo.ExteriorFaces);
      }

      // Each side is retried on its own, so a side already hit by a real face keeps that hit.
      if (interiorIntersections.Count < 1 || exteriorIntersections.Count < 1)
      {
        if (interiorIntersections.Count < 1)
        {
          if (hostDatumInfo.AdditionalData.ContainsKey("InteriorCurvePlane"))
          {
            CylindricalFace wallInCurvePlane = hostDatumInfo.AdditionalData["InteriorCurvePlane"] as CylindricalFace;
            var inFaceInfo = new FaceInfo(wallInCurvePlane, wallInCurvePlane.Reference, hostDatumInfo.E);

            interiorIntersections = FaceInfo.FindIntersections(curve, new List<FaceInfo>() { inFaceInfo });
          }
          else
          {
            foreach (var fInfo in hostDatumInfo.InteriorFaces)
            {
              // Non-planar faces give null and are skipped; hits from every rebuilt face are
              // appended, so the list can hold several entries and only the first is used later.
              var boundFace = (fInfo.F as PlanarFace)?.GetBoundingPlanarFaceByFacePlaneVectors();
              if (boundFace != null)
              {
                var intersections = FaceInfo.FindIntersections(curve, new List<FaceInfo>() {
                  new FaceInfo(boundFace, fInfo.R, hostDatumInfo.E, Transform.Identity)
                });

                if (!intersections.IsNullOrEmptyIList())
                {
                  interiorIntersections.AddRange(intersections);
                }
              }
            }
          }
        }

        if (exteriorIntersections.Count < 1)
        {
          if (hostDatumInfo.AdditionalData.ContainsKey("ExteriorCurvePlane"))
          {
            CylindricalFace wallExCurvePlane = hostDatumInfo.AdditionalData["ExteriorCurvePlane"] as CylindricalFace;
            var exFaceInfo = new FaceInfo(wallExCurvePlane, wallExCurvePlane.Reference, hostDatumInfo.E);

            exteriorIntersections = FaceInfo.FindIntersections(curve, new List<FaceInfo>() { exFaceInfo });
          }
          else
          {
            foreach (var fInfo in hostDatumInfo.ExteriorFaces)
            {
              var boundFace = (fInfo.F as PlanarFace)?.GetBoundingPlanarFaceByFacePlaneVectors();
              if (boundFace != null)
              {
                var intersections = FaceInfo.FindIntersections(curve, new List<FaceInfo>() {
                      new FaceInfo(boundFace, fInfo.R, hostDatumInfo.E, Transform.Identity)
                    });

                if (!intersections.IsNullOrEmptyIList())
                {
                  exteriorIntersections.AddRange(intersections);
                }
              }
            }
          }
        }
      }
      
      // A side left without a hit from the bounded curve makes the result partial, even if a later
      // step finds it with the unbounded curve.
      if (interiorIntersections.Count < 1 || exteriorIntersections.Count < 1)
      {
        result.FullIntersection = false;
      }
      
      // Only when neither side is hit is the unbounded curve tried against both sides together.
      if (interiorIntersections.Count < 1 && exteriorIntersections.Count < 1)
      {
        if (hostDatumInfo.AdditionalData.ContainsKey("ExteriorCurvePlane") && hostDatumInfo.AdditionalData.ContainsKey("InteriorCurvePlane"))
        {
          CylindricalFace wallExCurvePlane = hostDatumInfo.AdditionalData["ExteriorCurvePlane"] as CylindricalFace;
          CylindricalFace wallInCurvePlane = hostDatumInfo.AdditionalData["InteriorCurvePlane"] as CylindricalFace;
          var exFaceInfo = new FaceInfo(wallExCurvePlane, hostDatumInfo.ExteriorFaces.Find(x => x.R != null)?.R, hostDatumInfo.E);
          var inFaceInfo = new FaceInfo(wallInCurvePlane, hostDatumInfo.InteriorFaces.Find(x => x.R != null)?.R, hostDatumInfo.E);

          exteriorIntersections = FaceInfo.FindIntersections(curveStraight, new List<FaceInfo>() { exFaceInfo });
          interiorIntersections = FaceInfo.FindIntersections(curveStraight, new List<FaceInfo>() { inFaceInfo });
        }
        else
        {
          interiorIntersections = FaceInfo.FindIntersectionsByFacePlanes(curveStraight, hostDatumInfo.InteriorFaces);
          exteriorIntersections = FaceInfo.FindIntersectionsByFacePlanes(curveStraight, hostDatumInfo.ExteriorFaces);
          if (interiorIntersections.Count > 0 && exteriorIntersections.Count > 0)
          {
            var boundingPlanes = hostDatumInfo.GetBoundingPlanes();
            if (boundingPlanes != null)
            {
              // Example: a pipe running beside a floor meets both face planes far from the floor;
              // if neither first point lies inside the bounding planes, the curve does not pass
              // through the host and null is returned. A null from GetBoundingPlanes skips this
              // check.
              if (!boundingPlanes.IsPointInside(exteriorIntersections[0].Item2[0]) &&
                  !boundingPlanes.IsPointInside(interiorIntersections[0].Item2[0]))
              {
                return null;
              }
            }
          }
        }
      }

      if (interiorIntersections.Count < 1 && exteriorIntersections.Count < 1)
      {
        return null;
      }

      // An exterior hit takes priority and gives Flipped, making the exterior point the main
      // intersection; only an interior-only hit gives Unflipped.
      if (exteriorIntersections.Count > 0)
      {
        result.Layer = LayerType.Flipped;
      }
      else if (interiorIntersections.Count > 0)
      {
        result.Layer = LayerType.Unflipped;
      }

      // The missing side is now searched with the unbounded curve, so a curve that ends inside the
      // host still gets an opposite point.
      if (exteriorIntersections.Count < 1)
      {
        if (hostDatumInfo.AdditionalData.ContainsKey("ExteriorCurvePlane"))
        {
          CylindricalFace wallExCurvePlane = hostDatumInfo.AdditionalData["ExteriorCurvePlane"] as CylindricalFace;
          var exFaceInfo = new FaceInfo(wallExCurvePlane, wallExCurvePlane.Reference, hostDatumInfo.E);

          exteriorIntersections = FaceInfo.FindIntersections(curveStraight, new List<FaceInfo>() { exFaceInfo });
        }
        else
        {
          exteriorIntersections = FaceInfo.FindIntersectionsByFacePlanes(curveStraight, hostDatumInfo.ExteriorFaces);
        }
      }
      
      if (interiorIntersections.Count < 1)
      {
        if (hostDatumInfo.AdditionalData.ContainsKey("InteriorCurvePlane"))
        {
          CylindricalFace wallInCurvePlane = hostDatumInfo.AdditionalData["InteriorCurvePlane"] as CylindricalFace;
          var inFaceInfo = new FaceInfo(wallInCurvePlane, wallInCurvePlane.Reference, hostDatumInfo.E);

          interiorIntersections = FaceInfo.FindIntersections(curveStraight, new List<FaceInfo>() { inFaceInfo });
        }
        else
        {
          interiorIntersections = FaceInfo.FindIntersectionsByFacePlanes(curveStraight, hostDatumInfo.InteriorFaces);
        }
      }


      // Null here means no usable pair of points was found on the two sides.
      if (interiorIntersections.Count < 1 || exteriorIntersections.Count < 1)
      {
        return null;
      }

      result.Intersection = result.Layer == LayerType.Flipped ? exteriorIntersections[0].Item2[0] : interiorIntersections[0].Item2[0];
      result.IntersectionOposite = result.Layer == LayerType.Flipped ? interiorIntersections[0].Item2[0] : exteriorIntersections[0].Item2[0];

      result.IntersectionFace = result.Layer == LayerType.Flipped ? exteriorIntersections[0].Item1 : interiorIntersections[0].Item1;
      result.IntersectionOpositeFace = result.Layer == LayerType.Flipped ? interiorIntersections[0].Item1 : exteriorIntersections[0].Item1;

      try
      {
        // For partial results, the curve must lie within 45 degrees of the face normal: at 30
        // degrees the result is kept, and at 60 degrees null is returned. For an arc host, the
        // arc's normal at the intersection replaces the face's N. An exception skips the check and
        // keeps the result.
        if (!result.FullIntersection)
        {
          XYZ intersectionFaceNormal = result.IntersectionFace.N;
          if (hostDatumInfo.LC is Arc)
          {
            intersectionFaceNormal = CurveUtils.GetArcNormalFromCenterInPointOnArc(hostDatumInfo.LC as Arc, result.Intersection);
          }
          if (AngleUtils.GetMinAngle(lc.Direction(), intersectionFaceNormal) > Math.PI / 4) { return null; }
        }
      }
      catch (System.Exception)
      {
      }

      try
      {
        // When the partial intersection falls off the face, the closest of the face's edge-curve
        // points is stored; if this lookup throws, IntersectionNearestPoint stays null.
        if (!result.FullIntersection)
        {
          if (!result.IntersectionFace.F.IsPointOnFace(result.Intersection))
          {
            var listOfPoints = CurveUtils.GetAllPointsOfCurves(result.IntersectionFace.EdgesAllAsCurves);
            if (!listOfPoints.IsNullOrEmptyIList())
            {
              result.IntersectionNearestPoint = PointUtils.GetNearestPoint(result.Intersection, listOfPoints);
            }
          }
        }
      }
      catch (System.Exception)
      {
      }

      return result;      
    }
  }

  /// <summary>
  /// Result shared by both intersection providers; Intersection and IntersectionFace belong to the
  /// side named by Layer, and the Oposite members to the other side.
  /// </summary>
  public class IntersectionsResult
  {
    public LayerType Layer { get; set; }
    public XYZ Intersection { get; set; }
    public XYZ IntersectionOposite { get; set; }
    public FaceInfo IntersectionFace { get; set; }
    public FaceInfo IntersectionOpositeFace { get; set; }
    public XYZ IntersectionNearestPoint { get; set; }
    /// <summary>
    /// Defaults to true; FindIndersections sets it to false when the bounded curve misses either
    /// side.
    /// </summary>
    public bool FullIntersection { get; set; } = true;
  }
}
