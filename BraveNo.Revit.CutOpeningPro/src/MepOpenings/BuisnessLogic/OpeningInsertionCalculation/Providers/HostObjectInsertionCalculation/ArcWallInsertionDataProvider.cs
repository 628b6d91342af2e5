/*
 * Works out where and how an opening is placed when a cutting element passes through a wall whose
 * location curve is an arc. Provide asks the host datum provider for a HostObjectDatumInfo and
 * then asks the intersection provider for the faces and points where the element enters and leaves
 * the wall. A line is drawn from the arc centre through the midpoint of those two points and meets
 * the curved insertion face, and that meeting point becomes the insertion point. Width and height
 * vectors are then set on the plane normal to that radial line, and the side curves and planes are
 * copied in by layer. Each failure is recorded on the returned data as an exclusion category and
 * reason, not thrown, and IsArcWall tells callers whether a pair belongs here.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.ElementUtils;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;
using BraveNo.Revit.WPFStyles;
using Autodesk.Revit.DB;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation
{
    public class ArcWallInsertionDataProvider : IValueProvider<ElementPair, IOpeningInsertionData>
    {
        #region Private Fields

        private readonly CutDocumentManager _docH;

        /// <summary>
        /// Gives the host geometry datum; Provide only goes on when the result is a
        /// HostObjectDatumInfo.
        /// </summary>
        private readonly IValueProvider<ElementPair, IHostDatumInfo> _hostDatumProvider;
        /// <summary>
        /// Takes the pair together with its datum and returns the intersection result; a null
        /// result means no intersection was found.
        /// </summary>
        private readonly IValueProvider<Tuple<ElementPair, HostObjectDatumInfo>, IntersectionsResult> _intersectionResultProvider;

        #endregion Private Fields

        public ArcWallInsertionDataProvider(CutDocumentManager docH,
                                               IValueProvider<ElementPair, IHostDatumInfo> hostDatumProvider,
                                               IValueProvider<Tuple<ElementPair, HostObjectDatumInfo>, IntersectionsResult> intersectionResultProvider)
        {
            _docH = docH;
            _hostDatumProvider = hostDatumProvider;
            _intersectionResultProvider = intersectionResultProvider;
        }

        /// <summary>
        /// Always returns a fresh data object: on success its faces, points and vectors are filled
        /// in, and on failure the status fields say why. Any exception is caught and sets the
        /// status to UnexpectedErrorOccured.
        /// </summary>
        public IOpeningInsertionData Provide(ElementPair item)
        {
            IOpeningInsertionData insertionData = new OpeningInsertionData();
            try
            {
                // A datum of any other type, or null, fails the pattern match and leads to
                // CouldNotParseHostElementGeometry.
                if (_hostDatumProvider.Provide(item) is HostObjectDatumInfo hostDatum)
                {
                    var intersectionResult = _intersectionResultProvider.Provide(Tuple.Create(item, hostDatum));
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

                    // The midpoint of the entry and exit points lies inside the wall thickness,
                    // and the radial direction is measured through it.
                    var mp = PointUtils.GetMiddlePoint(insertionData.IntersectionPoint, insertionData.IntersectionOppositePoint);

                    // The cast expects the location curve to be an Arc, which IsArcWall checks.
                    // Any other curve throws here, and the catch turns that into
                    // UnexpectedErrorOccured.
                    XYZ centerWithMpZ = ((Arc)hostDatum.LC).Center;
                    // The arc centre is raised to the midpoint's height so that both points share
                    // Z. For example, centre (0,0,0) and mp (10,0,3) give a lifted centre (0,0,3),
                    // so the normal between them has no vertical part and points radially.
                    centerWithMpZ = new XYZ(centerWithMpZ.X,centerWithMpZ.Y,mp.Z);
                    var normal = centerWithMpZ.GetVector(mp);

                    // The line is unbound, so it reaches the curved insertion face along the
                    // radius wherever that face lies.
                    Curve lcArc = LineUtils.NewLineUnbound(centerWithMpZ, normal);

                    // Openings that were already exported keep the point they were inserted at,
                    // and no new point is computed for them.
                    if (item.OpeningStatus == OpeningType.Exported)
                    {
                        insertionData.InsertionPoint = item.InsertedPoint.GetXYZ();
                    }
                    else
                    {
                        // The first hit of the radial line on the insertion face is used; the
                        // null-conditional gives null when the method returns no collection.
                        insertionData.InsertionPoint = IntersectionUtils
                            .FindIntersectionMethod(lcArc, insertionData.InsertionFace)
                            ?.FirstOrDefault();
                    }

                    // If there is no radial hit, the raw intersection point is used instead. That
                    // can still be null, which leads to IntersectionNotFoundForLocationLine below.
                    if (insertionData.InsertionPoint == null)
                        insertionData.InsertionPoint = insertionData.IntersectionPoint;

                    if (insertionData.InsertionPoint != null)
                    {

                        // The plane goes through the insertion point and is normal to the radial
                        // direction; err holds the failure when no plane can be made.
                        if (PlaneUtils.NewPlane(normal, insertionData.InsertionPoint, true, out var err) is Plane planeInModelSpace)
                        {

                            insertionData.InsertionPointNormal = normal;

                            // The pair's width vector is flattened onto the plane, and rotating it
                            // a quarter turn about the normal gives the height vector within the
                            // same plane.
                            insertionData.WVonHost = item.WHV.WidthVector.GetVectorOnPlane(planeInModelSpace);
                            var rotationHostOnPlane = Transform.CreateRotationAtPoint(normal, (Math.PI / 2), insertionData.InsertionPoint);
                            insertionData.HVonHost = rotationHostOnPlane.OfVector(insertionData.WVonHost);

                            WHProvider.CorrectWHVectorsOnHost(insertionData, item);

                            insertionData.HostDatum = hostDatum;
                            // The intersection layer decides which of the datum's exterior or
                            // interior curves and nearly unbound planes count as the insertion
                            // side. The other set is then stored as the opposite side.
                            insertionData.AdditionalData["InsertionSideLC"] = intersectionResult.Layer == LayerType.Exterior ? hostDatum.AdditionalData["ExteriorCurve"] : hostDatum.AdditionalData["InteriorCurve"];
                            insertionData.AdditionalData["InsertionOpositeSideLC"] = intersectionResult.Layer == LayerType.Interior ? hostDatum.AdditionalData["ExteriorCurve"] : hostDatum.AdditionalData["InteriorCurve"];
                            insertionData.AdditionalData["InsertionFacePlane"] = intersectionResult.Layer == LayerType.Exterior ? hostDatum.AdditionalData["ExteriorCurvePlaneNearlyUnbound"] : hostDatum.AdditionalData["InteriorCurvePlaneNearlyUnbound"] ;
                            insertionData.AdditionalData["InsertionOpositeFacePlane"] = intersectionResult.Layer == LayerType.Interior ? hostDatum.AdditionalData["ExteriorCurvePlaneNearlyUnbound"] : hostDatum.AdditionalData["InteriorCurvePlaneNearlyUnbound"] ;

                            return insertionData;

                        }
                        else
                        {
                            // A matching HResult, or a message containing the outside-of-Revit
                            // text, is reported as OutOfRevitBounds; any other plane failure is
                            // reported as unexpected.
                            if (err != null && (err.HResult == -2146233088 || (!string.IsNullOrWhiteSpace(err.Message) && err.Message.Contains("point lies outside of Revit"))))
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
                        insertionData.InsertionStatus = ExcludeReason.IntersectionNotFoundForLocationLine;
                    }


                }
                else
                {
                    insertionData.InsertionStatusCategory = ExcludeCategory.NotSupportedIntersection;
                    insertionData.InsertionStatus = ExcludeReason.CouldNotParseHostElementGeometry;
                }
            }
            catch (Exception e)
            {
                insertionData.InsertionStatus = ExcludeReason.UnexpectedErrorOccured;
            }

            return insertionData;
        }

        /// <summary>
        /// Flattens each point to the centre's Z and returns the largest distance. For example,
        /// centre (0,0,5) and point (3,4,0) give 5. An empty input returns double.MinValue.
        /// </summary>
        private static double GetMaxDistanceToArcCenter(List<Tuple<FaceInfo, List<XYZ>>> intersectingFaces, XYZ lcArcCenter)
        {
            double maxDistFound = double.MinValue;
            foreach (Tuple<FaceInfo, List<XYZ>> intersection in intersectingFaces)
            {
                foreach (XYZ p in intersection.Item2)
                {
                    var pZFixed = new XYZ(p.X, p.Y, lcArcCenter.Z);
                    double d = pZFixed.DistanceTo(lcArcCenter);
                    if (d > maxDistFound)
                    {
                        maxDistFound = d;
                    }
                }
            }

            return maxDistFound;
        }

        /// <summary>
        /// Returns true only when the host element is a Wall and its location curve is an Arc; a
        /// null pair, host or element gives false.
        /// </summary>
        public static bool IsArcWall(ElementPair item)
        {

            if (item?.HostElement?.oElement != null)
            {

                return item?.HostElement?.oElement is Wall wall ? LocationUtils.GetLocationCurveCurve(item?.HostElement?.oElement) is Arc : false;
            }


            return false;

        }

    }
}
