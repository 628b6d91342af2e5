/*
 * Converts a cut description on a beam into a single machining operation. With a cut face, the
 * face plane is intersected with the table side, top side, top and fence-opposite bounding planes.
 * The resulting lines give insertion points, distances from start, angle, bevel, depths and
 * widths. Without faces the operation keeps right-angle defaults and is placed at the beam start
 * or end by its position. A missing plane intersection returns null, while a null cut or an
 * exception returns an empty list, so callers see three distinct outcomes.
 */
using Autodesk.Revit.DB;
using BraveNo.GeometryAnalyzer.Enums;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using BraveNo.GeometryAnalyzer.GeometryParsers.Cuts;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using BraveNo.GeometryAnalyzer.Models;
using System;
using System.Collections.Generic;
using BraveNo.Revit.UnitUtilities;
using BraveNo.Geometry;
using BraveNo.Utilities;

namespace BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.CleanCuts
{
    public class CleanCutParserWUP : ICutParser
    {
        public List<ICut> Calculate(IParsedElement beamM, CutInfo cut)
        {
            try
            {
                if (cut != null)
                {
                    // Angle and bevel both default to PI/2; these values remain when the cut has
                    // no faces.
                    MachineOperation cut1 = new MachineOperation(cut);
                    cut1.Angle = Math.PI / 2;
                    cut1.Bevel = Math.PI / 2;

                    if (!cut.CutFaces.IsNullOrEmptyIList())
                    {
                        // Only the first cut face is used; any further faces are ignored.
                        XYZ faceNormal = cut.CutFaces[0].N;

                        // A left-position cut flips the face normal, so the angle and the face
                        // plane below are both built on the reversed normal.
                        if (cut.Position == CutPosition.Left)
                        {
                            faceNormal = faceNormal.Negate();
                        }

                        // Angle is measured from the bottom-plane normal to the face normal around
                        // the front position vector, then passed through RecalculateAngle.
                        cut1.Angle = beamM.BP.Bottom.Normal.AngleOnPlaneTo(faceNormal, beamM.PV.Front).RecalculateAngle();

                        Plane facePlane = PlaneUtils.NewPlane(faceNormal, cut.CutFaces[0].F.GetNotTransformedOrigin());
                        Plane sidePlane = beamM.BP.TableSide;
                        Line intersection = facePlane.PlanePlaneIntersection(sidePlane);

                        // Parallel planes have no intersection line; the method then returns null
                        // instead of a list, unlike the empty list of the catch path.
                        if (intersection == null)
                        {
                            return null;
                        }
                        Plane topPlane = beamM.BP.TopSide;
                        Line topIntersection = facePlane.PlanePlaneIntersection(topPlane);

                        if (topIntersection == null)
                        {
                            return null;
                        }

                        XYZ faceCenter = cut.CutFaces[0].F.GetFaceCenter(null);
                        // Plane p is perpendicular to the table-side intersection line and passes
                        // through the face center. Its lines with the face plane and the side
                        // plane are therefore two directions in one cross-section, between which
                        // the bevel is measured.
                        Plane p = PlaneUtils.NewPlane(intersection.Direction, faceCenter);
                        XYZ lineToTable = p.PlanePlaneIntersection(facePlane).Direction.Normalize();
                        XYZ lineToFenceSide = p.PlanePlaneIntersection(sidePlane).Direction.Normalize();
                        // A point a million units along lineToTable is tested against the front
                        // plane. If that point is not in front, the direction is flipped so
                        // lineToTable points to the front-plane side before the bevel is measured.
                        if (!(faceCenter + lineToTable * 1000000).IsPointInFrontOfPlaneByNormal(beamM.BP.Front, false, 0.017))
                        {
                            lineToTable = lineToTable.Negate();
                        }
                        cut1.Bevel = lineToTable.AngleOnPlaneTo(lineToFenceSide, p.Normal).RecalculateAngle();
                        MyUnit.ConvertFromApiWithRounding(cut1.Bevel, Autodesk.Revit.DB.DisplayUnitType.DUT_DECIMAL_DEGREES, Autodesk.Revit.DB.UnitType.UT_Angle, beamM.E.Document, true, true);
                        if (cut.Position == CutPosition.Left)
                        {
                            // This value is always overwritten further down, by the distance of
                            // the top-side insertion point, when the method gets that far.
                            cut1.DistanceFromStart1 = beamM.L_by_Solids;
                        }

                        Plane topPlaneBeamm = beamM.BP.Top;
                        Line topIntersectionBeamm = facePlane.PlanePlaneIntersection(topPlaneBeamm);

                        if (topIntersectionBeamm == null)
                        {
                            return null;
                        }
                        Plane oposite = beamM.BP.FenceSideOp;
                        Line oppositeIntersection = facePlane.PlanePlaneIntersection(oposite);

                        if (oppositeIntersection == null)
                        {
                            return null;
                        }


                        // InsertionPoint is where the table-side line meets the top line. The
                        // TopSide variants use the top-side line instead of the table-side line,
                        // and the opposite-side variants use the fence-opposite line instead of
                        // the top line.
                        cut1.InsertionPoint = intersection.GetLinesIntersectionPoint(topIntersectionBeamm);
                        cut1.InsertionPointTopSide = topIntersection.GetLinesIntersectionPoint(topIntersectionBeamm);
                        cut1.DistanceFromStart1 = CutParsingHelperUtils.DistanceFromStart(cut1.InsertionPointTopSide, beamM.BP.StartPlaneForDistance);
                        cut1.InsertionPointOnOpositeSide = intersection.GetLinesIntersectionPoint(oppositeIntersection);
                        cut1.InsertionPointOnOpositeSideTopSide = topIntersection.GetLinesIntersectionPoint(oppositeIntersection);
                        cut1.DistanceFromStartOnOposideSide = CutParsingHelperUtils.DistanceFromStart(cut1.InsertionPointOnOpositeSideTopSide, beamM.BP.StartPlaneForDistance);
                        XYZ dir = intersection.Direction;

                        // dir is flipped unless a point 10 units along it lies in front of the top
                        // plane, so the angle to the right side is measured on a direction toward
                        // the top.
                        if (!(cut1.InsertionPoint + intersection.Direction * 10).IsPointInFrontOfPlaneByNormal(topPlaneBeamm, false, 0.017))
                        {
                            dir = dir.Negate();
                        }

                        cut1.CutAngleInRespectToRightSide = dir.AngleOnPlaneTo(beamM.BP.Right.Normal, sidePlane.Normal);
                        // Depths are perpendicular distances from each insertion point to the
                        // front and back planes; widths are distances to the bottom plane.
                        cut1.CutDepth = cut1.InsertionPoint.DistanceTo(beamM.BP.Front.PointProjectionOnPlane(cut1.InsertionPoint));
                        cut1.DepthByOppositeSide = cut1.InsertionPointOnOpositeSide.DistanceTo(beamM.BP.Back.PointProjectionOnPlane(cut1.InsertionPointOnOpositeSide));
                        cut1.CutWidth = cut1.InsertionPoint.DistanceTo(beamM.BP.Bottom.PointProjectionOnPlane(cut1.InsertionPoint));
                        cut1.CutWidthByOppositeSide = cut1.InsertionPointOnOpositeSide.DistanceTo(beamM.BP.Bottom.PointProjectionOnPlane(cut1.InsertionPointOnOpositeSide));
                    }
                    else
                    {
                        // With no faces, a left cut sits at distance 0 from the start and any
                        // other position at the beam's approximate length from its solids.
                        if (cut.Position == CutPosition.Left)
                        {
                            cut1.DistanceFromStart1 = 0;
                        }
                        else
                        {
                            cut1.DistanceFromStart1 = beamM.LC_by_Solids.ApproximateLength;
                        }
                    }

                    // Every operation returned in a list gets type Cut, with or without faces.
                    cut1.Type = CutType.Cut;
                    return new List<ICut>() { cut1 };
                }
            }
            catch { }

            return new List<ICut>() ;
        }





        /// <summary>
        /// Returns the point where the face plane's intersection lines with the side plane and with
        /// the fence plane cross. It returns null when either plane pair has no intersection line
        /// or an exception is thrown.
        /// </summary>
        private XYZ CalculateInserionBy3Planes(Plane facePlane, Plane fencePlane, Plane sidePlane90toFencePlane)
        {
            XYZ intersectionPoint = null;

            try
            {
                Line intersection = facePlane.PlanePlaneIntersection(sidePlane90toFencePlane);

                if (intersection != null)
                {
                    Line fenceIntersection = facePlane.PlanePlaneIntersection(fencePlane);

                    if (fenceIntersection != null)
                    {
                        intersectionPoint = intersection.GetLinesIntersectionPoint(fenceIntersection);

                    }
                }
            }
            catch { }



            return intersectionPoint;
        }

    }
}
