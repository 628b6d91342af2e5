/*
 * Builds the datum for a curved wall: its interior and exterior layer faces, frame vectors,
 * location arc and thickness. It also stores curves and cylindrical faces for both wall sides in
 * AdditionalData under fixed string keys. Besides the bounded side curves, each side gets a
 * cylindrical face on an arc stretched almost to a full circle. Provide fills every entry and then
 * calls SwapInteriorWithExteriorAndMakeExteriorOuter, which relabels the sides by their distance
 * from the arc centre. Any exception along the way yields null.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.GeometryAnalyzer.Providers.FrameVectorsProviders;
using BraveNo.GeometryAnalyzer.ValueObjects;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using BraveNo.Utilities.GenericUtils;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using AC = BraveNo.ElementUtils;
using AG = BraveNo.Geometry;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Providers
{
    public class ArcWallDatumProvider : IValueProvider<ElementPair, IHostDatumInfo>
    {
        private CutDocumentManager _docH;
        /// <summary>
        /// Frame-vector provider built once per instance from the chained factory and reused for
        /// every host.
        /// </summary>
        private IValueProvider<Element, FrameVectorBase> _hostVectorsProvider;

        public ArcWallDatumProvider(CutDocumentManager docH)
        {
            _docH = docH;
            _hostVectorsProvider = new HostObjectFrameVectorsProviderChainedFactory().Construct();
        }

        public IHostDatumInfo Provide(ElementPair item)
        {
            try
            {
                if (item?.HostElement?.oElement != null)
                {
                    List<FaceInfo> iFaces = FaceInfo.GetFacesInfo(item?.HostElement?.oElement as HostObject, LayerType.Interior);
                    List<FaceInfo> eFaces = FaceInfo.GetFacesInfo(item?.HostElement?.oElement as HostObject, LayerType.Exterior);

                    // Both face sets must exist; a host with only one layer side gives no datum
                    // and falls through to the final null.
                    if (!CollectionUtils.IsNullOrEmptyIList(iFaces) && !CollectionUtils.IsNullOrEmptyIList(eFaces))
                    {
                        Curve wallCurve = LocationUtils.GetLocationCurveCurveAsCopy(item.HostElement.oElement);

                        HostObjectDatumInfo hostObjectDatumInfo = new HostObjectDatumInfo()
                        {
                            DocInfo = item.HostElement.DocInfo,
                            E = item.HostElement.oElement,
                            Vectors = _hostVectorsProvider.Provide(item.HostElement.oElement),
                            InteriorFaces = iFaces,
                            ExteriorFaces = eFaces,
                            LC = wallCurve
                        };
                        // AdditionalData stores values as object, so readers look them up by these
                        // exact key strings and cast them back.
                        hostObjectDatumInfo.AdditionalData["HostThickness"] = HostObjectUtilities.GetHostThickness(item.HostElement.oElement);
                        
                        Curve ExteriorCurve = AC.WallUtilities.GetWallExteriorLocationCurve(item?.HostElement?.oElement as Wall);
                        Curve InteriorCurve = AC.WallUtilities.GetWallInteriorLocationCurve(item?.HostElement?.oElement as Wall);

                        hostObjectDatumInfo.AdditionalData["ExteriorCurve"] = ExteriorCurve;
                        hostObjectDatumInfo.AdditionalData["InteriorCurve"] = InteriorCurve;
                        hostObjectDatumInfo.AdditionalData["ExteriorCurvePlane"] = AC.WallUtilities.GetWallExteriorCylindricalFacePlane(item?.HostElement?.oElement as Wall);
                        hostObjectDatumInfo.AdditionalData["InteriorCurvePlane"] = AC.WallUtilities.GetWallInteriorCylindricalFacePlane(item?.HostElement?.oElement as Wall);

                        // Only the lengths of the unbound clones are used below; each variable is
                        // then replaced by a lengthened clone of the bounded curve.
                        Curve ExteriorCurveUnbounded = ExteriorCurve.Clone();
                        Curve InteriorCurveUnbounded = InteriorCurve.Clone();
                        ExteriorCurveUnbounded.MakeUnbound();
                        
                        // A Revit arc made unbound becomes its full circle, so this is the
                        // remaining length of the circle less a 0.002 gap, split between the two
                        // ends. Example: radius 1 and a quarter arc of 1.5708 give 6.2832 − 1.5708
                        // − 0.002 = 4.7104, which is 2.3552 per end and a total of 6.2812.
                        var ecuLength = ExteriorCurveUnbounded.ApproximateLength - ExteriorCurve.ApproximateLength - 0.002;
                        ExteriorCurveUnbounded = AG.CurveUtils.LenthenCurveArc(ExteriorCurve.Clone(), ecuLength / 2, ecuLength / 2) as Arc;

                        InteriorCurveUnbounded.MakeUnbound();
                        var icuLength = InteriorCurveUnbounded.ApproximateLength - InteriorCurve.ApproximateLength - 0.002;
                        InteriorCurveUnbounded = AG.CurveUtils.LenthenCurveArc(InteriorCurve.Clone(), icuLength / 2, icuLength / 2) as Arc;

                        // Faces on these nearly full arcs cover almost the whole cylinder rather
                        // than just the span of the wall, and the 0.002 gap leaves each arc short
                        // of a closed circle.
                        hostObjectDatumInfo.AdditionalData["ExteriorCurvePlaneNearlyUnbound"] = AC.HostObjectUtilities.GetCylindricalFaceOnArc(ExteriorCurveUnbounded as Arc);
                        hostObjectDatumInfo.AdditionalData["InteriorCurvePlaneNearlyUnbound"] = AC.HostObjectUtilities.GetCylindricalFaceOnArc(InteriorCurveUnbounded as Arc);

                        // Runs last, after every curve and face entry is filled, so that all four
                        // pairs are swapped together.
                        SwapInteriorWithExteriorAndMakeExteriorOuter(hostObjectDatumInfo);
                        return hostObjectDatumInfo;
                    }
                }
            }
            catch { }

            // Reached when the host element is missing, when either layer face list is empty, or
            // when any call above throws.
            return null;
        }

        /// <summary>
        /// Makes the exterior set the one farther from the arc centre. Curves, face lists and
        /// cylindrical faces are swapped as a unit. The "NearlyUnbound" faces are swapped too. Any
        /// failure leaves the data unchanged.
        /// </summary>
        private void SwapInteriorWithExteriorAndMakeExteriorOuter(HostObjectDatumInfo hostDatumInfo)
        {
            try
            {
                // LC must be an Arc. For any other curve the cast gives null, the access throws,
                // and the catch leaves both sides as they were.
                XYZ center = (hostDatumInfo.LC as Arc).Center;
                XYZ middlePoint = AG.CurveUtils.GetMiddlePointOfCurve(hostDatumInfo.LC);

                // An unbound radial line from the centre through the midpoint of the location arc
                // crosses both side curves, however far they lie from the centre.
                Line AB = Line.CreateUnbound(center, AG.VectorUtils.GetVector(center, middlePoint));
                Curve exteriorCurve = hostDatumInfo.AdditionalData["ExteriorCurve"] as Curve;
                Curve interiorCurve = hostDatumInfo.AdditionalData["InteriorCurve"] as Curve;

                XYZ exteriorPoint = AG.IntersectionUtils.GetCurvesIntersectionPoint(exteriorCurve, AB);
                XYZ interiorPoint = AG.IntersectionUtils.GetCurvesIntersectionPoint(interiorCurve, AB);

                // If either side curve misses the radial line, nothing is swapped.
                if (exteriorPoint != null && interiorPoint != null)
                {
                    // Example: the interior curve is met at 10 from the centre and the exterior at
                    // 9.5. The labels are then reversed, so all four pairs are exchanged and the
                    // exterior side becomes the radius-10 one.
                    if (interiorPoint.DistanceTo(center) > exteriorPoint.DistanceTo(center))
                    {
                        SwapUtills.Swap(ref exteriorCurve, ref interiorCurve);
                        hostDatumInfo.AdditionalData["ExteriorCurve"] = exteriorCurve;
                        hostDatumInfo.AdditionalData["InteriorCurve"] = interiorCurve;

                        // Swapping the list references is enough for Faces, which rebuilds from
                        // these two properties on every read.
                        List<FaceInfo> exteriorFaces = hostDatumInfo.ExteriorFaces;
                        List<FaceInfo> interiorFaces = hostDatumInfo.InteriorFaces;

                        SwapUtills.Swap(ref exteriorFaces, ref interiorFaces);
                        hostDatumInfo.ExteriorFaces = exteriorFaces;
                        hostDatumInfo.InteriorFaces = interiorFaces;

                        CylindricalFace exteriorFace = hostDatumInfo.AdditionalData["ExteriorCurvePlane"] as CylindricalFace;
                        CylindricalFace interiorFace = hostDatumInfo.AdditionalData["InteriorCurvePlane"] as CylindricalFace;

                        SwapUtills.Swap(ref exteriorFace, ref interiorFace);
                        hostDatumInfo.AdditionalData["ExteriorCurvePlane"] = exteriorFace;
                        hostDatumInfo.AdditionalData["InteriorCurvePlane"] = interiorFace;

                        // These entries are exchanged as plain objects without a cast, unlike the
                        // cylindrical faces above.
                        var exteriorFaceNearlyUnbound = hostDatumInfo.AdditionalData["ExteriorCurvePlaneNearlyUnbound"];
                        var interiorFaceNearlyUnbound = hostDatumInfo.AdditionalData["InteriorCurvePlaneNearlyUnbound"];
                        hostDatumInfo.AdditionalData["ExteriorCurvePlaneNearlyUnbound"] = interiorFaceNearlyUnbound;
                        hostDatumInfo.AdditionalData["InteriorCurvePlaneNearlyUnbound"] = exteriorFaceNearlyUnbound;
                    }
                }
            }
            catch { }
        }
    }
}
