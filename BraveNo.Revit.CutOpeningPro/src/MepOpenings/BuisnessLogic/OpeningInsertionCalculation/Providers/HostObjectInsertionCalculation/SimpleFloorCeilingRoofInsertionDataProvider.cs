/*
 * Builds the insertion data for an opening in a floor, ceiling or roof host. Provide gets the host
 * datum and asks the injected intersection provider for the two side hits. It copies the faces and
 * points, then lays a plane on the insertion face to compute the insertion point and the width and
 * height vectors on the host. Failures are recorded as an exclude category and reason on the
 * returned object, not thrown. IsSimpleFloorCeilingRoof is the static test for which hosts this
 * path covers.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Repository;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation
{
  public class SimpleFloorCeilingRoofInsertionDataProvider : IValueProvider<ElementPair, IOpeningInsertionData>
  {
    private readonly CutDocumentManager _docH;
    private readonly IValueProvider<ElementPair, IHostDatumInfo> _hostDatumProvider;
    private readonly IValueProvider<Tuple<ElementPair, HostObjectDatumInfo>, IntersectionsResult> _intersectionResultProvider;
    public SimpleFloorCeilingRoofInsertionDataProvider(CutDocumentManager docH, IValueProvider<ElementPair, IHostDatumInfo> hostDatumProvider, IValueProvider<Tuple<ElementPair, HostObjectDatumInfo>, IntersectionsResult> intersectionResultProvider)
    {
      _docH = docH;
      _hostDatumProvider = hostDatumProvider;
      _intersectionResultProvider = intersectionResultProvider;
    }

    public IOpeningInsertionData Provide(ElementPair item)
    {
      IOpeningInsertionData insertionData = new OpeningInsertionData();

      try
      {
        // A datum that is null or not a HostObjectDatumInfo is reported as unparsable host
        // geometry.
        if (_hostDatumProvider.Provide(item) is HostObjectDatumInfo hostDatumInfo)
        {
          var intersectionResult = _intersectionResultProvider.Provide(Tuple.Create(item, hostDatumInfo));

          if (intersectionResult == null)
          {
            insertionData.InsertionStatusCategory = ExcludeCategory.NotSupportedIntersection;
            insertionData.InsertionStatus = ExcludeReason.IntersectionNotFoundForLocationLine;
            return insertionData;
          }

          insertionData.FullIntersection = intersectionResult.FullIntersection;
          insertionData.InsertionFace = intersectionResult.IntersectionFace.F;
          insertionData.InsertionReference = intersectionResult.IntersectionFace.R;
          insertionData.IntersectionPoint = intersectionResult.Intersection;
          insertionData.InsertionPointNearest = intersectionResult.IntersectionNearestPoint;
          insertionData.InsertionOppositeFace = intersectionResult.IntersectionOpositeFace.F;
          insertionData.IntersectionOppositePoint = intersectionResult.IntersectionOposite;

          // The plane passes through the main intersection point with the insertion face normal;
          // when NewPlane cannot build one it returns null and sets planeException.
          XYZ faceNormal = insertionData.InsertionFace.GetNormal();

          Exception planeException = null;
          Plane planeOnHostFace = PlaneUtils.NewPlane(faceNormal, insertionData.IntersectionPoint, true, out planeException);

          if (planeOnHostFace != null)
          {
            // Exported openings keep their stored InsertedPoint. Others project the midpoint of
            // the two side hits onto the face plane: hits at z=10 and z=9.5 with a face normal
            // along Z give a midpoint at z=9.75, which lands at z=10.
            if (item.OpeningStatus == OpeningType.Exported)
            { insertionData.InsertionPoint = item.InsertedPoint.GetXYZ(); }
            else
            { 
              insertionData.InsertionPoint = planeOnHostFace.PointProjectionOnPlane(PointUtils.GetMiddlePoint(insertionData.IntersectionPoint, insertionData.IntersectionOppositePoint)); 
            }

            // The width vector is brought into the face plane and turned 90 degrees about the face
            // normal to give the height vector. OfVector applies only the rotation, so the
            // rotation point does not shift the vector. CorrectWHVectorsOnHost runs after both
            // vectors exist.
            insertionData.WVonHost = item.WHV.WidthVector.GetVectorOnPlane(planeOnHostFace);
            Transform rotHost90 = Transform.CreateRotationAtPoint(faceNormal, Math.PI / 2, insertionData.InsertionPoint);
            insertionData.HVonHost = rotHost90.OfVector(insertionData.WVonHost);
            WHProvider.CorrectWHVectorsOnHost(insertionData, item);
            insertionData.InsertionPointNormal = faceNormal;
            insertionData.HostDatum = hostDatumInfo;
          }
          else
          {
            // A failed plane whose exception has this HResult or mentions a point outside Revit is
            // reported as out of bounds; any other failure counts as unexpected.
            if (planeException != null &&
                (planeException.HResult == -2146233088 ||
                 (!string.IsNullOrWhiteSpace(planeException.Message) && planeException.Message.Contains("point lies outside of Revit"))))
            {
              insertionData.InsertionStatusCategory = ExcludeCategory.NotSupportedIntersection;
              insertionData.InsertionStatus = ExcludeReason.OutOfRevitBounds;
            }
            else
            {
              insertionData.InsertionStatusCategory = ExcludeCategory.NotSupportedIntersection;
              insertionData.InsertionStatus = ExcludeReason.UnexpectedErrorOccured;
            }
          }
        }
        else
        {
          insertionData.InsertionStatusCategory = ExcludeCategory.NotSupportedIntersection;
          insertionData.InsertionStatus = ExcludeReason.CouldNotParseHostElementGeometry;
        }
      }
      catch
      {
        insertionData.InsertionStatus = ExcludeReason.UnexpectedErrorOccured;
      }

      return insertionData;
    }

    /// <summary>
    /// Returns interiorIntersections unchanged when both sides were hit. Otherwise the curve is
    /// lengthened by 100 at each end and tested against the face planes of the missing side,
    /// checking exterior first.
    /// </summary>
    private List<Tuple<FaceInfo, List<XYZ>>> GetOppositeSideIntersections(Curve lcTransformedToHost, HostObjectDatumInfo hostDatumInfo,
      List<Tuple<FaceInfo, List<XYZ>>> exteriorIntersections, List<Tuple<FaceInfo, List<XYZ>>> interiorIntersections)
    {
      if (exteriorIntersections.Count > 0 && interiorIntersections.Count > 0) { return interiorIntersections; }
      Curve curveExtended = lcTransformedToHost.LenthenCurve(100, 100);
      var facesToCheck = exteriorIntersections.Count < 1 ? hostDatumInfo.ExteriorFaces : hostDatumInfo.InteriorFaces;

      return FaceInfo.FindIntersectionsByFacePlanes(curveExtended, facesToCheck);
    }

    /// <summary>
    /// Requires a non-empty list whose first entry holds at least one point; only that first face
    /// and point are used.
    /// </summary>
    private IOpeningInsertionData FillInsertionData(List<Tuple<FaceInfo, List<XYZ>>> intersections, IOpeningInsertionData insertionData)
    {
      insertionData.InsertionFace = intersections[0].Item1.F;
      insertionData.InsertionReference = intersections[0].Item1.R;
      insertionData.IntersectionPoint = intersections[0].Item2[0];
      return insertionData;
    }

    /// <summary>
    /// A null pair or host element yields false; CeilingAndFloor or Floor objects, and elements in
    /// the roof or ceiling categories, yield true.
    /// </summary>
    public static bool IsSimpleFloorCeilingRoof(ElementPair item)
    {
      if (item?.HostElement?.oElement is CeilingAndFloor ||
          item?.HostElement?.oElement is Floor ||
          item?.HostElement?.oElement?.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_Roofs ||
          item?.HostElement?.oElement?.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings)
      {
        return true;
      }

      return false;
    }
  }
}
