/*
 * Computes a joined opening rectangle on a flat insertion plane. Only the insertion-side points of
 * each opening are projected onto the plane, and their extremes along the width and height vectors
 * fix four limiting planes whose intersection with the insertion plane gives the corners. The
 * measured half-width and half-height are then passed, with the deepest pair's EntireDepth, to
 * DimensionsAndShape.GetWHRecalculated, whose outputs become W and H. The centre is written back
 * to insertionData.Point, and any exception yields null.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.ValueObjects;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using BraveNo.GeometryAnalyzer.Models;


namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.ConnectedBoundaryProviders
{
    public class PlanarJoinedBoundaryProvider : IValueProvider<JoinOpeningInsertionData, BoundaryPoints>
    {
        private CutDocumentManager _docH;
        public PlanarJoinedBoundaryProvider(CutDocumentManager docH)
        {
            this._docH = docH;
        }

        public BoundaryPoints Provide(JoinOpeningInsertionData insertionData)
        {
            try
            {
                XYZ hostLeftToRight =  VectorUtils.GetVectorOnPlane(insertionData.WHVectors.WidthVector, insertionData.InsertionPlane);
                XYZ hostTopToBottom = VectorUtils.GetVectorOnPlane(insertionData.WHVectors.HeigthVector, insertionData.InsertionPlane);
                // Depth is the largest EntireDepth among the joined pairs. An empty Pairs list
                // makes Max throw, which the catch turns into a null result.
                double depth = insertionData.Pairs.Max(x => x.EntireDepth);
                Plane depthLimitationPlane = PlaneUtils.NewPlane(insertionData.InsertionPlane.Normal.Negate(), insertionData.InsertionPlane.Origin + insertionData.InsertionPlane.Normal.Negate() * depth);
                // Both values are passed as zero to the W/H recalculation below.
                double wallDepth = 0;
                double offset = 0;
                // Only the InsertionSide points are taken, without deduplication. Duplicates do
                // not change the First and Last points after sorting, so the corners are
                // unaffected.
                var elementPointsOnInsertionPlane = ProjectionUtils.PointsProjectionOnPlane(insertionData.InsertionPlane,
                                                            insertionData.OpeningsBoundaryPoints
                                                            .SelectMany(x => x.InsertionSide.AllPoints)
                                                            .ToList());
                if (elementPointsOnInsertionPlane != null)
                {
                    // The sorted list replaces the old one, so the left and right planes come from
                    // the width ordering before the height sort replaces it again.
                    elementPointsOnInsertionPlane = elementPointsOnInsertionPlane.SortPointsInDirection(insertionData.WHVectors.WidthVector);
                    Plane planeOfLeftLimitaion = PlaneUtils.NewPlane(insertionData.WHVectors.WidthVector, elementPointsOnInsertionPlane.First());
                    Plane planeOfRightLimitation = PlaneUtils.NewPlane(insertionData.WHVectors.WidthVector, elementPointsOnInsertionPlane.Last());
                    elementPointsOnInsertionPlane = elementPointsOnInsertionPlane.SortPointsInDirection(insertionData.WHVectors.HeigthVector);
                    Plane planeOfLowerLimitation = PlaneUtils.NewPlane(insertionData.WHVectors.HeigthVector, elementPointsOnInsertionPlane.First());
                    Plane planeOfUpperLimitation = PlaneUtils.NewPlane(insertionData.WHVectors.HeigthVector, elementPointsOnInsertionPlane.Last());
                    List<XYZ> boundaryPoints = new BoundingPlanes( planeOfLeftLimitaion,
                                                                            planeOfRightLimitation,
                                                                            planeOfUpperLimitation,
                                                                            planeOfLowerLimitation).GetCornerPointsOfPlanesIntersectingPlane(insertionData.InsertionPlane);

                    if (!boundaryPoints.IsNullOrEmptyIList())
                    {

                        // Indexes follow the corner order the code assumes: 0 bottom-left, 1
                        // top-left, 2 top-right, 3 bottom-right.
                        double h = boundaryPoints[0].DistanceTo(boundaryPoints[1]);
                        double w = boundaryPoints[0].DistanceTo(boundaryPoints[3]);
                        // Half sizes go in. For example, corners 1.2 apart across and 0.8 apart
                        // upward pass 0.6 and 0.4, and the returned wR and hR are stored as W and
                        // H without doubling here.
                        DimensionsAndShape.GetWHRecalculated(w/2, h/2, wallDepth, offset, depth, out double wR, out double hR);
                        // Depth is not set on this result, unlike in
                        // ArcWallJoinedBoundaryProvider.
                        var bPoints = new BoundaryPoints()
                        {
                            W = wR,
                            H = hR,
                            BLP = boundaryPoints[0],
                            TLP = boundaryPoints[1],
                            TRP = boundaryPoints[2],
                            BRP = boundaryPoints[3],
                            C = boundaryPoints.GetMiddlePoint(),
                            LeftToRightV = insertionData.WHVectors.WidthVector,
                            BottomToTop = insertionData.WHVectors.HeigthVector
                        };
                        insertionData.Point = bPoints.C;
                        return bPoints;
                    }
                }
            }
            catch (Exception ex)
            {


            }
            // Reached when projection gives null, no corners come back, or any step throws.
            return null;
        }
    }
}
