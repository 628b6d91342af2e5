/*
 * Finds where a cutting element's location curve crosses the interior and exterior sides of a
 * host, using only an unbounded copy of the curve, so a hit may lie beyond the element's own ends.
 * When the host datum carries both cylindrical curve-plane entries, those are used. Otherwise the
 * planes of the interior and exterior faces are used. The provider returns null unless both sides
 * are hit, and otherwise fills the result from the first hit on each side.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Repository;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation
{
  public class IntersectionResultOnlyByPlanesProvider : IValueProvider<Tuple<ElementPair, HostObjectDatumInfo>, IntersectionsResult>
  {
    private CutDocumentManager _docH;
    public IntersectionResultOnlyByPlanesProvider(CutDocumentManager docH) => _docH = docH;
    public IntersectionsResult Provide(Tuple<ElementPair, HostObjectDatumInfo> item)
    {
      // Only the cutting element's LC and the host datum from the tuple are used.
      return FindIndersections(item.Item1.CuttingElement.LC, item.Item2);
    }

    private IntersectionsResult FindIndersections(Curve lc, HostObjectDatumInfo hostDatumInfo)
    {
      IntersectionsResult result = new IntersectionsResult();
      // The curve is cloned before MakeUnbound so the caller's curve keeps its bounds; the unbound
      // copy can reach the host sides even when the element stops short of them.
      Curve curve = lc.Clone();
      curve.MakeUnbound();
      var interiorIntersections = new List<Tuple<FaceInfo, List<XYZ>>>();
      var exteriorIntersections = new List<Tuple<FaceInfo, List<XYZ>>>();
      if (hostDatumInfo.AdditionalData.ContainsKey("ExteriorCurvePlane") && hostDatumInfo.AdditionalData.ContainsKey("InteriorCurvePlane"))
      {
        CylindricalFace wallExCurvePlane = hostDatumInfo.AdditionalData["ExteriorCurvePlane"] as CylindricalFace;
        CylindricalFace wallInCurvePlane = hostDatumInfo.AdditionalData["InteriorCurvePlane"] as CylindricalFace;
        // Both entries must be present for this branch; each cylindrical face is paired with the R
        // of the first face on that side whose R is not null, or with null if there is none.
        var exFaceInfo = new FaceInfo(wallExCurvePlane, hostDatumInfo.ExteriorFaces.Find(x => x.R != null)?.R, hostDatumInfo.E);
        var inFaceInfo = new FaceInfo(wallInCurvePlane, hostDatumInfo.InteriorFaces.Find(x => x.R != null)?.R, hostDatumInfo.E);

        exteriorIntersections = FaceInfo.FindIntersections(curve, new List<FaceInfo>() { exFaceInfo });
        interiorIntersections = FaceInfo.FindIntersections(curve, new List<FaceInfo>() { inFaceInfo });
      }
      else
      {
        interiorIntersections = FaceInfo.FindIntersectionsByFacePlanes(curve, hostDatumInfo.InteriorFaces);
        exteriorIntersections = FaceInfo.FindIntersectionsByFacePlanes(curve, hostDatumInfo.ExteriorFaces);
      }
      
      // Null when either side is not hit, since both sides are needed for the result.
      if (interiorIntersections.Count < 1 || exteriorIntersections.Count < 1)
      {
        return null;
      }

      // After the early return both lists are non-empty, so this branch sets Flipped and the
      // exterior hit becomes the main intersection.
      if (exteriorIntersections.Count > 0)
      {
        result.Layer = LayerType.Flipped;
      }
      else if (interiorIntersections.Count > 0)
      {
        result.Layer = LayerType.Unflipped;
      }

      // Both sides were hit here, so each list holds at least one intersection.
      result.Intersection = result.Layer == LayerType.Flipped ? exteriorIntersections[0].Item2[0] : interiorIntersections[0].Item2[0];
      result.IntersectionOposite = result.Layer == LayerType.Flipped ? interiorIntersections[0].Item2[0] : exteriorIntersections[0].Item2[0];

      result.IntersectionFace = result.Layer == LayerType.Flipped ? exteriorIntersections[0].Item1 : interiorIntersections[0].Item1;
      result.IntersectionOpositeFace = result.Layer == LayerType.Flipped ? interiorIntersections[0].Item1 : exteriorIntersections[0].Item1;
      return result;
    }
  }
}
