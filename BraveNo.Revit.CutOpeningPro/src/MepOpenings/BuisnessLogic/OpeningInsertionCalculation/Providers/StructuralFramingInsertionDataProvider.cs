/*
 * Works out opening placement for a cutting element passing through a host whose datum is a
 * StructuralColumnDatumInfo, a route IsStructuralFraming selects by category. The cutting curve is
 * moved into the host symbol's geometry frame and intersected with the datum faces. A parallel
 * curve, no hits, or hits only on cylindrical faces are rejected. From the planar hits, the pair
 * of opposite-facing faces that are furthest apart becomes the insertion face and the opposite
 * face. The insertion point and the width and height vectors are then set on the insertion face's
 * plane. Failures are stored as exclusion category and reason on the returned data.
 */
using System;
using System.Linq;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using BraveNo.Revit.WPFStyles;
using Autodesk.Revit.DB;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers
{
    public class StructuralFramingInsertionDataProvider : IValueProvider<ElementPair, IOpeningInsertionData>
    {
        private readonly CutDocumentManager _docH;
        /// <summary>
        /// Supplies the host datum, and only a StructuralColumnDatumInfo lets Provide go on.
        /// </summary>
        private readonly IValueProvider<ElementPair, IHostDatumInfo> _hostDatumProvider;

        public StructuralFramingInsertionDataProvider(CutDocumentManager docH, IValueProvider<ElementPair, IHostDatumInfo> hostDatumProvider)
        {
            _docH = docH;
            _hostDatumProvider = hostDatumProvider;
        }

        /// <summary>
        /// Always returns a new data object whose status explains any failure; thrown exceptions
        /// are caught and become UnexpectedErrorOccured.
        /// </summary>
        public IOpeningInsertionData Provide(ElementPair item)
        {
            IOpeningInsertionData insertionData = new OpeningInsertionData();
            try
            {
                if (_hostDatumProvider.Provide(item) is StructuralColumnDatumInfo hostDatum)
                {
                    // The inverse of this transform is applied to the marker curve and to the
                    // width and height vectors, so they are compared in the same frame as
                    // hostDatum.Faces.
                    var hostTransform = hostDatum.SymbolGeometryTransform;
                    var markerCurveHostLocal = item.CuttingElement.LC.Clone();

                    // Collinearity with the host location curve is tested before the transform,
                    // and a collinear marker gives ParallelToLocationLine.
                    if (!CurveUtils.IsCollinearCurves(markerCurveHostLocal, hostDatum.LC))
                    {
                        markerCurveHostLocal = markerCurveHostLocal.CreateTransformed(hostTransform.Inverse);
                        // Each result pairs a face with the points where the local curve crosses
                        // it.
                        var markerIntersections = FaceInfo.FindIntersections(markerCurveHostLocal, hostDatum.Faces);

                        if (markerIntersections.Count > 0)
                        {
                            // If every hit is on a cylindrical face, the pair is rejected as
                            // IntersectingCylindrical. In a mix, only the planar hits are kept.
                            if (!markerIntersections.All(i => i.Item1.F is CylindricalFace))
                            {
                                markerIntersections.RemoveAll(x => !(x.Item1.F is PlanarFace));

                                // At least two planar hits are needed to form an entry/exit pair;
                                // one hit gives IntersectionNotFoundForLocationLine.
                                if (markerIntersections.Count > 1)
                                {
                                    double maxThicknessFound = double.MinValue;
                                    Tuple<FaceInfo, XYZ> resInsertion = null;
                                    Tuple<FaceInfo, XYZ> resIOpposite = null;

                                    // For each hit, the loop keeps the opposite-normal partner
                                    // that is furthest away and tracks the overall widest pair.
                                    // For example, A at x=0 with normal -X, B at x=0.5 with +X and
                                    // C at x=0.8 with +X give the pair A–C with thickness 0.8. The
                                    // later check from C back to A is not strictly greater, so the
                                    // first pair found stays.
                                    foreach (var intersection in markerIntersections)
                                    {
                                        var opositeIntersections = markerIntersections.FindAll(x => x.Item1.F is PlanarFace && x.Item1.N.Negate().IsVectorsEqual(intersection.Item1.N));

                                        if (opositeIntersections.Count > 0)
                                        {
                                            // The partners are sorted by plane distance ascending,
                                            // so Last() is the furthest opposite face.
                                            opositeIntersections = opositeIntersections.OrderBy(x => PlaneUtils.GetDistanceBetweenPlanes(intersection.Item1.P, x.Item1.P)).ToList();

                                            var distanceToOposite = intersection.Item1.P.GetDistanceBetweenPlanes(opositeIntersections.Last().Item1.P);

                                            if (distanceToOposite > maxThicknessFound)
                                            {
                                                maxThicknessFound = distanceToOposite;
                                                // Only the first crossing point on each face is
                                                // kept.
                                                resInsertion = Tuple.Create(intersection.Item1, intersection.Item2[0]);
                                                resIOpposite = Tuple.Create(opositeIntersections.Last().Item1, opositeIntersections.Last().Item2[0]);
                                            }
                                        }
                                    }

                                    // Both stay null when no planar hit has an opposite-normal
                                    // partner.
                                    if (resInsertion != null && resIOpposite != null)
                                    {
                                        insertionData.InsertionFace = resInsertion.Item1.F;
                                        insertionData.InsertionReference = resInsertion.Item1.R;
                                        insertionData.IntersectionPoint = resInsertion.Item2;
                                        insertionData.InsertionOppositeFace = resIOpposite.Item1.F;
                                        insertionData.IntersectionOppositePoint = resIOpposite.Item2;
                                        // Stored for later use as the host thickness between the
                                        // chosen faces.
                                        insertionData.AdditionalData["HostThickness"] = maxThicknessFound;
                                        var faceNormal = insertionData.InsertionFace.GetNormal();

                                        if (PlaneUtils.NewPlane(faceNormal, insertionData.IntersectionPoint, true, out var err) is Plane planeInModelSpace)
                                        {
                                            if (item.OpeningStatus == OpeningType.Exported)
                                            {
                                                insertionData.InsertionPoint = item.InsertedPoint.GetXYZ();
                                            }
                                            else
                                            {
                                                // The midpoint of the entry and exit points is
                                                // projected onto the insertion face plane. For
                                                // example, entry (0,0,0), exit (0.8,0.2,0) and a
                                                // plane x=0 give (0,0.1,0).
                                                insertionData.InsertionPoint =
                                                    planeInModelSpace.Project(PointExtensions.GetMiddlePoint(resInsertion.Item2, resIOpposite.Item2));
                                            }

                                            insertionData.InsertionPointNormal = faceNormal;

                                            // The model-space width vector is moved into the host
                                            // frame before it is flattened onto the plane, and the
                                            // quarter turn below gives the height vector.
                                            insertionData.WVonHost = hostTransform.Inverse.OfVector(item.WHV.WidthVector)
                                                .GetVectorOnPlane(planeInModelSpace);

                                            var rotationHostOnPlane = Transform.CreateRotationAtPoint(faceNormal, Math.PI / 2, insertionData.InsertionPoint);
                                            insertionData.HVonHost = rotationHostOnPlane.OfVector(insertionData.WVonHost);

                                            var wvect = hostTransform.Inverse.OfVector(item.WHV.WidthVector);
                                            var hvect = hostTransform.Inverse.OfVector(item.WHV.HeigthVector);

                                            // A temporary pair carrying only the host-frame width
                                            // and height vectors is passed to the correction, so
                                            // the correction sees those vectors rather than the
                                            // model-space ones on item.
                                            var cel = new ElementPair()
                                            {
                                                WHV = new Extentions.InsertElements.InsertElements.MepCurveWHVectors(
                                                    wvect,
                                                    hvect)
                                            };

                                            WHProvider.CorrectWHVectorsOnHost(insertionData, cel);

                                            insertionData.HostDatum = hostDatum;
                                        }
                                        else
                                        {
                                            // A matching HResult, or the outside-of-Revit message,
                                            // maps to OutOfRevitBounds; anything else maps to
                                            // UnexpectedErrorOccured.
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
                                    insertionData.InsertionStatus = ExcludeReason.IntersectionNotFoundForLocationLine;
                                }
                            }
                            else
                            {
                                insertionData.InsertionStatusCategory = ExcludeCategory.NotSupportedIntersection;
                                insertionData.InsertionStatus = ExcludeReason.IntersectingCylindrical;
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
                        insertionData.InsertionStatus = ExcludeReason.ParallelToLocationLine;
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
        /// Returns true when the host element's category id is in the predefined cut list. A
        /// missing category looks up -1 instead.
        /// </summary>
        public static bool IsStructuralFraming(ElementPair item)
        {
            return item?.HostElement?.oElement != null && GlobalParametersOpenings.PredefinedColumnCategoriesToCut().Contains(item?.HostElement?.oElement?.Category?.Id.IntegerValue ?? -1);
        }
    }
}
