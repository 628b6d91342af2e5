/*
 * Chooses the width and height directions of a joined opening on its insertion plane. Provide
 * picks a strategy by host type. Walls get a horizontal width and a vertical height from the plane
 * normal. Other host objects try a slope arrow or a height vector shared by the pairs, with
 * FaceInfo helpers. Any other host reuses the pairs' own vectors when their height vectors agree.
 * When none of these fits, WHByPoints derives the directions from the pairs' location points and
 * the boundary points, and any exception gives null.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.Geometry;
using BraveNo.ElementUtils;
using BraveNo.GeometryAnalyzer.ValueObjects;
using BraveNo.Repository.Data.Factory.Interfaces;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.OpeningBoundary.WHforJoinProvider
{
    public class ConnectedBoudaryWHVectorsProvider : IValueProvider<JoinOpeningInsertionData, MepCurveWHVectors>
    {
        private CutDocumentManager _docH;

        public ConnectedBoudaryWHVectorsProvider(CutDocumentManager docH)
        {
            _docH = docH;
        }

        public MepCurveWHVectors Provide(JoinOpeningInsertionData insertionData)
        {
            MepCurveWHVectors whVectors = null;

            try
            {
                if (insertionData.Host.E is Wall)
                {
                    if (insertionData.InsertionPlane != null)
                    {
                        // The normal is turned 90 degrees about Z, so a normal of (1,0,0) gives a
                        // width of (0,1,0); a wall with no insertion plane falls through and
                        // returns null.
                        return new MepCurveWHVectors(Transform.CreateRotation(XYZ.BasisZ, System.Math.PI / 2).OfVector(insertionData.InsertionPlane.Normal), XYZ.BasisZ);
                    }
                }
                else if (insertionData.Host.E is HostObject)
                {
                    XYZ wallbottomToTopVector = RoofUtilities.GetSlopeArrowDirection(insertionData.Host.E as RoofBase);
                    FaceInfo faceInfo = new FaceInfo(insertionData.F, null, insertionData.Host.E);

                    XYZ planeNormal = insertionData.InsertionPlane.Normal;

                    // A downward normal is flipped so every frame below is built on an upward one;
                    // (0,0.6,-0.8) becomes (0,-0.6,0.8).
                    if (planeNormal.Z < 0)
                    {
                        planeNormal = planeNormal.Negate();
                    }

                    // With no slope arrow, a height vector shared by every pair becomes
                    // bottom-to-top, and FaceInfo derives the matching width from the plane.
                    if (wallbottomToTopVector == null && insertionData.Pairs.All(x => x.WHV.HeigthVector.IsVectorsEqual(insertionData.Pairs[0].WHV.HeigthVector)))
                    {
                        wallbottomToTopVector = insertionData.Pairs[0].WHV.HeigthVector;

                        XYZ localrightToLeftVector = null;

                        FaceInfo.DefineRightDirectionVectorByFacePlaneAndSlopeDirection(faceInfo, insertionData.InsertionPlane, wallbottomToTopVector, out localrightToLeftVector);

                        FrameVectorBase faceVectors1 = FrameVectorBase.Create(planeNormal, localrightToLeftVector, wallbottomToTopVector);

                        faceVectors1 = CorrectLeftToRightVectorByBottomToTop(faceVectors1);

                        whVectors = new MepCurveWHVectors(faceVectors1.LeftToRight, faceVectors1.BottomToTop);
                    }
                    else if (!planeNormal.IsVertical())
                    {
                        XYZ bottomToTopVector = null;
                        XYZ rightToLeftVector = null;
                        FaceInfo.DefineSlopeAndRightDirectionVectorsByFacePlaneAndBasisZ(faceInfo, insertionData.InsertionPlane, out bottomToTopVector, out rightToLeftVector);
                        FrameVectorBase faceVectors2 = FrameVectorBase.Create(planeNormal, rightToLeftVector, bottomToTopVector);
                        faceVectors2 = CorrectLeftToRightVectorByBottomToTop(faceVectors2);
                        whVectors = new MepCurveWHVectors(faceVectors2.LeftToRight, faceVectors2.BottomToTop);
                    }
                    else if (planeNormal.IsVertical() && wallbottomToTopVector != null)
                    {
                        XYZ localrightToLeftVector = null;

                        FaceInfo.DefineRightDirectionVectorByFacePlaneAndSlopeDirection(faceInfo, insertionData.InsertionPlane, wallbottomToTopVector, out localrightToLeftVector);

                        FrameVectorBase faceVectors3 = FrameVectorBase.Create(planeNormal, localrightToLeftVector, wallbottomToTopVector);

                        faceVectors3 = CorrectLeftToRightVectorByBottomToTop(faceVectors3);

                        whVectors = new MepCurveWHVectors(faceVectors3.LeftToRight, faceVectors3.BottomToTop);
                    }
                    else if (insertionData.Pairs.All(x => x.WHV.HeigthVector.IsVectorsEqual(insertionData.Pairs[0].WHV.HeigthVector)))
                    {
                        wallbottomToTopVector = insertionData.Pairs[0].WHV.HeigthVector;

                        XYZ localrightToLeftVector = null;

                        FaceInfo.DefineRightDirectionVectorByFacePlaneAndSlopeDirection(faceInfo, insertionData.InsertionPlane, wallbottomToTopVector, out localrightToLeftVector);

                        FrameVectorBase faceVectors1 = FrameVectorBase.Create(planeNormal, localrightToLeftVector, wallbottomToTopVector);

                        faceVectors1 = CorrectLeftToRightVectorByBottomToTop(faceVectors1);

                        whVectors = new MepCurveWHVectors(faceVectors1.LeftToRight, faceVectors1.BottomToTop);
                    }

                    else
                    {
                        // Reached for a vertical normal with no slope arrow and pairs whose height
                        // vectors differ.
                        whVectors = WHByPoints(insertionData);
                    }
                }
                else if (insertionData.Pairs.All(x => x.WHV.HeigthVector.IsVectorsEqual(insertionData.Pairs[0].WHV.HeigthVector)))
                {
                    FrameVectorBase faceVectors3 = FrameVectorBase.Create(insertionData.InsertionPlane.Normal, insertionData.Pairs[0].WHV.WidthVector, insertionData.Pairs[0].WHV.HeigthVector);

                    faceVectors3 = CorrectLeftToRightVectorByBottomToTop(faceVectors3);

                    whVectors = new MepCurveWHVectors(faceVectors3.LeftToRight, faceVectors3.BottomToTop);
                }
                else
                {
                    return WHByPoints(insertionData);
                }
            }
            catch { return whVectors; }

            return whVectors;
        }


        /// <summary>
        /// Keeps the width side consistent with the height. When the angle GetAngleOnPlane reports
        /// between BottomToTop and LeftToRight about the normal is below pi, LeftToRight is
        /// negated, so an angle of pi/2 flips it and one of 3*pi/2 keeps it. If the angle call
        /// throws, the frame is returned unchanged.
        /// </summary>
        private FrameVectorBase CorrectLeftToRightVectorByBottomToTop(FrameVectorBase faceVectors)
        {
            try
            {
                          double angle = faceVectors.BottomToTop.GetAngleOnPlane(faceVectors.LeftToRight, faceVectors.Normal);

                if (angle < System.Math.PI)
                {
                    faceVectors.LeftToRight = faceVectors.LeftToRight.Negate();
                        }
                    }
            catch { }
            return faceVectors;
        }

        /// <summary>
        /// Each pair's location point is projected onto the insertion plane and the two farthest
        /// apart are found; fewer than two gives null, as does any exception.
        /// </summary>
        private MepCurveWHVectors WHByPoints(JoinOpeningInsertionData insertionData)
        {

            try
            {


                List<XYZ> points = insertionData.Pairs.Select(x => x.CurrentLP).ToList();
                points = ProjectionUtils.PointsProjectionOnPlane(insertionData.InsertionPlane, points);

                List<XYZ> mostDistantPoints = points.GetMostDistantTwoPoints();

                if (mostDistantPoints?.Count == 2)
                {
                    Curve testLine = LineUtils.NewLineBound(mostDistantPoints[0], mostDistantPoints[1]);

                    // If every projected point lies within 0.01 of the segment between the two
                    // farthest, the pairs form a row and the row direction drives the calculation.
                    // Otherwise the host's bottom-to-top vector is used, with the width as its
                    // cross product with the plane normal, and when the host gives none the row
                    // method is used anyway.
                    if (points.All(x => testLine.IsOnCurve(x, 0.01)))
                    {
                        return CalculateWHVectorsByMostDistantPoints(insertionData);
                    }
                    else
                    {
                        XYZ bottomToTopVector = HostObjectUtilities.GetHostObjectBottomToTopVector(insertionData.Host.E as HostObject);

                        if (bottomToTopVector != null)
                        {
                            return new MepCurveWHVectors(bottomToTopVector.GetCrossProduct(insertionData.InsertionPlane.Normal), bottomToTopVector);
                        }
                        else
                        {
                            return  CalculateWHVectorsByMostDistantPoints(insertionData);
                            
                        }
                        
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Takes the line through the two farthest projected location points as the length axis,
        /// then projects the openings' insertion-side points onto the plane and perpendicularly
        /// onto that axis; the two extreme projections bound the opening along it.
        /// </summary>
        private  MepCurveWHVectors CalculateWHVectorsByMostDistantPoints(JoinOpeningInsertionData insertionData)
        {
            MepCurveWHVectors calculatedVectors = null;

            List<XYZ> points = insertionData.Pairs.Select(x => x.CurrentLP).ToList();
            points = ProjectionUtils.PointsProjectionOnPlane(insertionData.InsertionPlane, points);
            List<XYZ> mostDistantPoints = points.GetMostDistantTwoPoints();

            Curve lengthTestLine = LineUtils.NewLineBound(mostDistantPoints[0], mostDistantPoints[1]);
            lengthTestLine.MakeUnbound();

            List<XYZ> outlinePoints = ProjectionUtils.PointsProjectionOnPlane(insertionData.InsertionPlane, insertionData.OpeningsBoundaryPoints.SelectMany(x => x.InsertionSide.AllPoints).ToList());

            if (outlinePoints != null)
            {

                List<XYZ> heightPoints = lengthTestLine.GetPointsProjectedPerpendicular(outlinePoints).GetMostDistantTwoPoints();

                Line heightTestLine = LineUtils.NewLineBound(heightPoints[0], heightPoints[1]);

                // Width follows the axis segment. Height runs from the segment to the point
                // GetMostDistantPoint picks among the unprojected boundary points, measured from
                // that point's projection, so it is perpendicular to the axis and points to that
                // point's side.
                XYZ project = heightTestLine.GetMostDistantPoint(insertionData.OpeningsBoundaryPoints.SelectMany(x => x.InsertionSide.AllPoints).ToList());

                XYZ lengthVector = heightTestLine.GetVectorOfCurve();
                XYZ heightVector = heightTestLine.GetPointProjected(project).GetVector(project);

                calculatedVectors = new MepCurveWHVectors(lengthVector, heightVector);
            }

            return calculatedVectors;
        }
    }
}
