/*
 * Turns a family instance whose detail command is "clt-l" into one DovetailMortise cut on a parsed
 * element. Calculate reads three sizes from the instance and maps its location point and
 * orientation vectors through the element's applied transform. It then picks the cut face among
 * the element's planes along the cross product of facing and hand orientation. The position of
 * that face decides between a front and a plain along-side mortise, after which side planes are
 * found, an angle is derived and the cut is filled. IsDovetailMortiseAlongSideCutElement gates the
 * work by command name and required parameters, and any failed check or exception yields an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.ElementUtils.ExtensionMethods;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.Analyzers;
using BraveNo.GeometryAnalyzer.Enums;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.TenonCuts;
using BraveNo.GeometryAnalyzer.Models;
using Autodesk.Revit.DB;
using BraveNo.Utilities;
using BraveNo.Utilities.Extensions;
using BraveNo.GeometryAnalyzer.GeometryParsers.Cuts;
using BraveNo.Geometry.Extensions;
using BraveNo.GeometryAnalyzer.ValueObjects;

namespace BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.MortiseCuts.CltPanelsConnectionDovetailMortises
{
    public class DovetailMortiseAlongSideByDetailCutParser : ICutParser
    {
        DocumentContainer _docH;
        public DovetailMortiseAlongSideByDetailCutParser(DocumentContainer docH)
        {
            _docH = docH;
        }
        /// <summary>
        /// Returns a list with at most one cut. Every null plane, zero size or point outside the
        /// element falls through to the empty list at the end, and the catch does the same for
        /// exceptions.
        /// </summary>
        public List<ICut> Calculate(IParsedElement element, CutInfo cutInfo)
        {
            try
            {
                var e = cutInfo?.CuttingElement as FamilyInstance;

                if (cutInfo != null && cutInfo.Type == CutType.DovetailMortiseAlongSideByDetail && e != null && IsDovetailMortiseAlongSideCutElement(e))
                {
                    double h = e.GetParameter_InstanceOrType("t").GetParameterValueAsDoubleNotNullable();
                    // d is half of the "CNC Depth" value, so 0.3 gives 0.15; it is both the depth
                    // stored on the cut and the shift used for the front variant.
                    double d = e.GetParameter_InstanceOrType("CNC Depth").GetParameterValueAsDoubleNotNullable() / 2;
                    double l = e.GetParameter_InstanceOrType("CNC Length").GetParameterValueAsDoubleNotNullable();
                    // All three sizes must be nonzero, otherwise no cut is produced.
                    if (!h.IsDoubleEqual(0) && !d.IsDoubleEqual(0) && !l.IsDoubleEqual(0))
                    {
                        var t = Transform.Identity;
                        // The instance's points and vectors are mapped through the element's
                        // applied transform when it is not the identity, so they share the
                        // element's coordinates.
                        if (element.PV.AppliedTransform != Transform.Identity)
                            t = element.PV.AppliedTransform;

                        var originPoint = t.OfPoint(LocationUtils.GetLocationPointPoint(e));

                        if (originPoint != null && element.BP.IsPointInside(originPoint, true, 0.017))
                        {
                            var eFacingOrientation = t.OfVector(e.FacingOrientation);
                            var eHandOrientation = t.OfVector(e.HandOrientation);

                            // The cross product of facing and hand orientation gives the instance
                            // normal; a zero vector, as for parallel orientations, stops the
                            // parse.
                            var eDirection = VectorUtils.GetCrossProduct(eFacingOrientation, eHandOrientation);
                            if (eDirection != null && !PointUtils.IsTwoPointsEqualByDoubleComparison(eDirection, XYZ.Zero, 0.0001))
                            {
                                var invertElementDirection = eDirection.Negate();
                                var cutPlane = element.BP.FindPlaneByNormal(invertElementDirection, false);
                                var orientationPlane = element.BP.FindPlaneByNormal(eDirection, false);
                                if (cutPlane != null && orientationPlane != null)
                                {
                                    // The face nearer to the element point becomes the cut
                                    // face, as in the side parser.
                                    if (orientationPlane.DistanceTo(originPoint) < cutPlane.DistanceTo(originPoint))
                                        (cutPlane, orientationPlane) = (orientationPlane, cutPlane);

                                    var cutPosition = element.BP.FindPositionByNormal(cutPlane.Normal);
                                    // A face with no position cannot carry a cut, so the parse
                                    // ends here with an empty list.
                                    if (cutPosition == CutPosition.None)
                                        return new List<ICut>();

                                    // Left or Right faces give the front variant and every other
                                    // position the plain along-side one; a cut face at Left, for
                                    // instance, yields DovetailMortiseFrontAlongSideByDetail.
                                    var cutType = cutPosition == CutPosition.Left || cutPosition == CutPosition.Right
                                        ? CutType.DovetailMortiseFrontAlongSideByDetail
                                        : CutType.DovetailMortiseAlongSideByDetail;
                                    XYZ endSidePlaneNormalInFacingDirection = eFacingOrientation;

                                    if (cutType == CutType.DovetailMortiseFrontAlongSideByDetail)
                                    {
                                        // The point is moved half the depth along the orientation
                                        // normal. The cut plane is then chosen again among the end
                                        // faces along the facing direction, again keeping the
                                        // nearer one.
                                        originPoint += orientationPlane.Normal * d;
                                        cutPlane = element.BP.FindPlaneByNormal(endSidePlaneNormalInFacingDirection, false);
                                        orientationPlane = element.BP.FindPlaneByNormal(endSidePlaneNormalInFacingDirection.Negate(), false);
                                        if (cutPlane != null && orientationPlane != null)
                                        {
                                            if (orientationPlane.DistanceTo(originPoint) < cutPlane.DistanceTo(originPoint))
                                                (cutPlane, orientationPlane) = (orientationPlane, cutPlane);
                                        }
                                    }

                                    // Position is read again because the front branch may have
                                    // replaced the cut plane; cutPosition still holds the first
                                    // face's position and drives Orientation below.
                                    var finalCutPosition = element.BP.FindPositionByNormal(cutPlane.Normal);
                                    element.BP.FindLeftRightSidePlanesForCutPossition(cutPlane, out Plane leftSidePlane, out Plane rightSidePlane);
                                    if (leftSidePlane != null && rightSidePlane != null)
                                    {
                                        // A right angle is the value kept when the plain branch
                                        // finds no facing or hand plane.
                                        double angle = 0.5 * Math.PI;
                                        if (cutType == CutType.DovetailMortiseAlongSideByDetail)
                                        {
                                            var exitPlaneNormalInRightSideDirection = rightSidePlane.Normal;
                                            // When the facing direction equals the right side
                                            // normal, the point moves the full length along it and
                                            // the direction flips, so the angle is measured from
                                            // the other end; facing (1,0,0) with l = 2 moves the
                                            // point from x 0 to x 2 and turns facing into
                                            // (-1,0,0).
                                            if (endSidePlaneNormalInFacingDirection.AreEqual(exitPlaneNormalInRightSideDirection))
                                            {
                                                originPoint += l * endSidePlaneNormalInFacingDirection;
                                                endSidePlaneNormalInFacingDirection = endSidePlaneNormalInFacingDirection.Negate();
                                            }

                                            element.BP.FindEndSidePlanesForCutPossition(cutPlane, leftSidePlane, out Plane facingPlane, out Plane handPlane);
                                            if (facingPlane != null && handPlane != null)
                                            {
                                                var endNormalParalelPlane = cutPlane;

                                                angle = endSidePlaneNormalInFacingDirection.GetAngleOnPlane(handPlane.Normal, endNormalParalelPlane, false, false, false);
                                            }
                                        }
                                        else
                                        {
                                            var boundingPlane = element.BP.GetBoundingPlaneByPosition(cutPosition);
                                            // For the front variant the angle runs from the right
                                            // side normal to the facing direction, on the bounding
                                            // plane of the first face's position.
                                            angle = rightSidePlane.Normal.GetAngleOnPlane(endSidePlaneNormalInFacingDirection, boundingPlane, false, false, true);
                                        }

                                        var cut = new DovetailMortise();
                                        cut.CutData = cutInfo;
                                        cut.Type = cutType;
                                        // CrossMeas uses the point as moved above, so for the
                                        // front variant it includes the half-depth shift along the
                                        // orientation normal.
                                        cut.CrossMeas = originPoint.DistanceTo(rightSidePlane, false);
                                        if (cutType == CutType.DovetailMortiseFrontAlongSideByDetail)
                                        {
                                            // The front variant restores the transformed location
                                            // point before measuring from the start, so the
                                            // half-depth shift affects only CrossMeas; in the
                                            // plain branch a point moved by l stays moved.
                                            originPoint = t.OfPoint(LocationUtils.GetLocationPointPoint(e));
                                        }
                                        cut.DistanceFromStart1 = originPoint.DistanceFromStart(element.BP.StartPlaneForDistance);

                                        cut.Angle = angle;
                                        // Bevel and rotation are fixed at a right angle for both
                                        // variants.
                                        cut.Bevel = 0.5 * Math.PI;
                                        cut.Rotation = 0.5 * Math.PI;
                                        cut.Position = finalCutPosition;
                                        cut.CutLength = l;
                                        cut.CutDepth = d;
                                        cut.CutWidth = h;
                                        // Orientation is assigned only for Left and Right faces;
                                        // other positions leave it unset here.
                                        if (cutPosition == CutPosition.Left || cutPosition == CutPosition.Right)
                                        {
                                            cut.Orientation = cutPosition == CutPosition.Left ? VectorDirection.Left : VectorDirection.Right;
                                        }

                                        return new List<ICut>() { cut };
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return new List<ICut>();
        }
        /// <summary>
        /// True only for an element whose lowercased detail command name is "clt-l" and which has
        /// the listed type parameters plus the instance parameters "CNC Length", "CNC Width" and
        /// "CNC Depth"; null or any exception gives false.
        /// </summary>
        public static bool IsDovetailMortiseAlongSideCutElement(Element e)
        {
            try
            {
                if (e != null)
                {
                    return (new List<string>() {
                        "clt-l"
                    }).Any(c => c == e.GetDetailCommandName(true).ToLower())
                    && e.GetTypeElement().GetParameter("Champer Angle") != null
                    && e.GetTypeElement().GetParameter("Champer Length") != null
                     && e.GetTypeElement().GetParameter("Champer Depth") != null
                    && e.GetTypeElement().GetParameter("b") != null
                    && e.GetTypeElement().GetParameter("d") != null
                    && e.GetTypeElement().GetParameter("t") != null
                    && e.GetParameter("CNC Length") != null
                    && e.GetParameter("CNC Width") != null
                    && e.GetParameter("CNC Depth") != null;
                }
            }
            catch
            {

            }
            return false;
        }
    }
}
