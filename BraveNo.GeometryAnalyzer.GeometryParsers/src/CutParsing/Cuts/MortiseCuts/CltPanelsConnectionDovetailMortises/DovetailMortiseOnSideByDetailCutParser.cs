/*
 * Turns a family instance whose detail command is "clt-x" into one FreeContourCut on a parsed
 * element, described by a four-sided profile rather than a dedicated dovetail type. Calculate
 * reads sizes from the instance, maps its point and orientations through the element's applied
 * transform, and chooses the face nearest to the point along the instance normal. It then lays out
 * a closed quadrilateral on that face, passes it to ProfileByVectorsAnalyzer, and stores the
 * result together with the face, its side planes and the depth. IsDovetailMortiseOnSideCutElement
 * gates the work, and any failure returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.ElementUtils.ExtensionMethods;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;
using BraveNo.GeometryAnalyzer.Analyzers;
using BraveNo.GeometryAnalyzer.Enums;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.TenonCuts;
using BraveNo.GeometryAnalyzer.GeometryParsers.Cuts;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Utilities.Extensions;
using Autodesk.Revit.DB;

namespace BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.MortiseCuts.CltPanelsConnectionDovetailMortises
{
    public class DovetailMortiseOnSideByDetailCutParser : ICutParser
    {
        DocumentContainer _docH;
        public DovetailMortiseOnSideByDetailCutParser(DocumentContainer docH)
        {
            _docH = docH;
        }
        /// <summary>
        /// Returns at most one cut; null planes, zero sizes, points outside the element, an open
        /// profile or an exception all end in the empty list.
        /// </summary>
        public List<ICut> Calculate(IParsedElement element, CutInfo cutInfo)
        {
            try
            {
                var e = cutInfo?.CuttingElement as FamilyInstance;

                if (cutInfo != null && cutInfo.Type == CutType.DovetailMortiseOnSideByDetail && e != null && IsDovetailMortiseOnSideCutElement(e))
                {
                    double h = e.GetParameter_InstanceOrType("t").GetParameterValueAsDoubleNotNullable();
                    double w = e.GetParameter_InstanceOrType("CNC Width").GetParameterValueAsDoubleNotNullable();
                    double d = e.GetParameter_InstanceOrType("CNC Depth").GetParameterValueAsDoubleNotNullable();
                    // l is half of "CNC Length" and gives the distance from the instance point to
                    // the far edge of the profile, so 1.0 gives 0.5; the depth d, unlike here, is
                    // used in full.
                    double l = 0.5 * e.GetParameter_InstanceOrType("CNC Length").GetParameterValueAsDoubleNotNullable();

                    // Only width, depth and half-length are tested for zero.
                    if (!w.IsDoubleEqual(0) && !d.IsDoubleEqual(0) && !l.IsDoubleEqual(0))
                    {
                        // Instance geometry is mapped through the element's applied transform
                        // unless that transform is the identity.
                        var t = Transform.Identity;
                        if (element.PV.AppliedTransform != Transform.Identity)
                            t = element.PV.AppliedTransform;

                        var originPoint = t.OfPoint(LocationUtils.GetLocationPointPoint(e));

                        if (originPoint != null && element.BP.IsPointInside(originPoint, true, 0.017))
                        {
                            var eFacingOrientation = t.OfVector(e.FacingOrientation);
                            var eHandOrientation = t.OfVector(e.HandOrientation);
                            // The instance normal is the cross product of facing and hand
                            // orientation; a zero result ends the parse.
                            var eDirection = VectorUtils.GetCrossProduct(eFacingOrientation, eHandOrientation);
                            if (eDirection != null && !PointUtils.IsTwoPointsEqualByDoubleComparison(eDirection, XYZ.Zero, 0.0001))
                            {
                                var invertElementDirection = eDirection.Negate();
                                var cutPlane = element.BP.FindPlaneByNormal(invertElementDirection, false);
                                var orientationPlane = element.BP.FindPlaneByNormal(eDirection, false);
                                if (cutPlane != null && orientationPlane != null)
                                {
                                    // Of the two opposite faces along the element normal, the one
                                    // nearer to the element point becomes the cut face.
                                    if (orientationPlane.DistanceTo(originPoint) < cutPlane.DistanceTo(originPoint))
                                        (cutPlane, orientationPlane) = (orientationPlane, cutPlane);

                                    var cutPosition = element.BP.FindPositionByNormal(cutPlane.Normal);
                                    element.BP.FindLeftRightSidePlanesForCutPossition(cutPlane, out Plane leftSidePlane, out Plane rightSidePlane);
                                    // The face needs a known position and both side planes before
                                    // a profile can be laid out.
                                    if (cutPosition != CutPosition.None && leftSidePlane != null && rightSidePlane != null)
                                    {
                                        // The far edge lies half the length along the hand
                                        // orientation; if that point is not inside the element,
                                        // the opposite direction is used instead.
                                        var referencePoint = originPoint + t.OfVector(e.HandOrientation) * l;
                                        if (!element.BP.IsPointInside(referencePoint, true, 0.017))
                                        {
                                            referencePoint = originPoint + t.OfVector(e.HandOrientation.Negate()) * l;
                                        }

                                        // The near edge spans h across the facing direction at the
                                        // instance point and the far edge spans w at the reference
                                        // point, giving a trapezoid when they differ; h 0.4, w 0.2
                                        // and l 0.5 put corners 0.2 either side of the point and
                                        // 0.1 either side of a point 0.5 away.
                                        var point_1 = originPoint + t.OfVector(e.FacingOrientation) * h / 2;
                                        var point_2 = originPoint + t.OfVector(e.FacingOrientation.Negate()) * h / 2;
                                        var point_3 = referencePoint + t.OfVector(e.FacingOrientation) * w / 2;
                                        var point_4 = referencePoint + t.OfVector(e.FacingOrientation.Negate()) * w / 2;

                                        // The lines run from point 1 to 2, 2 to 4, 4 to 3 and back
                                        // to 1, so consecutive segments share end points and form
                                        // one loop.
                                        var curves = new List<Curve>() {
                                            point_1.NewLine(point_2, true),
                                            point_2.NewLine(point_4, true),
                                            point_4.NewLine(point_3, true),
                                            point_3.NewLine(point_1, true) };

                                        // The profile is analysed on the chosen cut face and kept
                                        // only if its curves, ordered from the left side, form a
                                        // closed loop; they are then made contiguous.
                                        var profile = ProfileByVectorsAnalyzer.GetProfileByVectors(curves, cutPlane, element.PV, true, null, false);
                                        if (profile != null && profile.Profile.AllCurvesStartingFromLeftSide.IsClosedLoop())
                                        {
                                            ProfileByVectorsAnalyzer.MakeCurvesContiguous(profile, false);
                                            return new List<ICut>() {
                                                 new FreeContourCut(cutInfo)
                                                 {
                                                     // The cut is stored as FreeContourCut whatever
                                                     // dovetail type the incoming cut info carries.
                                                     Type = CutType.FreeContourCut,
                                                     Position = cutPosition,
                                                     CutPositionPlane = cutPlane,
                                                     LeftSidePlane = leftSidePlane,
                                                     RightSidePlane = rightSidePlane,
                                                     ProfileContour = profile,
                                                     CutDepth = d
                                                 }
                                             };
                                        }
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
        /// True only when the lowercased detail command name is "clt-x" and all listed type and
        /// instance parameters exist; null or an exception gives false.
        /// </summary>
        public static bool IsDovetailMortiseOnSideCutElement(Element e)
        {
            try
            {
                if (e != null)
                {
                    return (new List<string>() {
                        "clt-x"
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
