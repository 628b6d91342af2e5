/*
 * Computes a joined opening rectangle as a bounding box on the insertion plane. All boundary
 * points of all openings are deduplicated and projected onto that plane. The extreme points along
 * the width and height vectors fix four limiting planes, and their intersection with the insertion
 * plane gives the corners. Depth is the greatest distance of any original point from the plane,
 * and the centre is also written back to insertionData.Point.
 */
using System.Collections.Generic;
using System.Linq;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.GeometryAnalyzer.ValueObjects;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using Autodesk.Revit.DB;


namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.ConnectedBoundaryProviders
{
    public class ArcWallJoinedBoundaryProvider : IValueProvider<JoinOpeningInsertionData, BoundaryPoints>
    {
        private CutDocumentManager _docH;
        public ArcWallJoinedBoundaryProvider(CutDocumentManager docH)
        {
            this._docH = docH;
        }

        public BoundaryPoints Provide(JoinOpeningInsertionData insertionData)
        {
            try
            {
                var   boundaryPoints = ProjectionUtils.PointsProjectionOnPlane(insertionData.InsertionPlane,
                                                            insertionData.OpeningsBoundaryPoints
                                                            .SelectMany(x => x.AllPoints)
                                                            .ToList()
                                                            .GetDistinctPoints());
                if (boundaryPoints != null)
                {
                    // Each sort reorders the list, so the left and right planes must be built from
                    // First and Last before the list is re-sorted by the height vector.
                    boundaryPoints = boundaryPoints.SortPointsInDirection(insertionData.WHVectors.WidthVector);
                    Plane planeOfLeftLimitaion = PlaneUtils.NewPlane(insertionData.WHVectors.WidthVector, boundaryPoints.First());
                    Plane planeOfRightLimitation = PlaneUtils.NewPlane(insertionData.WHVectors.WidthVector, boundaryPoints.Last());
                    boundaryPoints = boundaryPoints.SortPointsInDirection(insertionData.WHVectors.HeigthVector);
                    Plane planeOfLowerLimitation = PlaneUtils.NewPlane(insertionData.WHVectors.HeigthVector, boundaryPoints.First());
                    Plane planeOfUpperLimitation = PlaneUtils.NewPlane(insertionData.WHVectors.HeigthVector, boundaryPoints.Last());
                    List<XYZ> boundaryPointsSelection = new BoundingPlanes( planeOfLeftLimitaion,
                                                                            planeOfRightLimitation,
                                                                            planeOfUpperLimitation,
                                                                            planeOfLowerLimitation).GetCornerPointsOfPlanesIntersectingPlane(insertionData.InsertionPlane);

                    // Corners are read by position: 0 bottom-left, 1 top-left, 2 top-right, 3
                    // bottom-right. W is therefore measured from 0 to 3 and H from 0 to 1.
                    if (!boundaryPointsSelection.IsNullOrEmptyIList())
                    {
                        double w = boundaryPointsSelection[0].DistanceTo(boundaryPointsSelection[3]);
                        double h = boundaryPointsSelection[0].DistanceTo(boundaryPointsSelection[1]);
                       // Unlike the planar provider, W and H are stored as measured with no
                       // recalculation, and Depth is filled in.
                       var bPoints = new BoundaryPoints()
                        {
                            W = w,
                            H = h,
                            BLP = boundaryPointsSelection[0],
                            TLP = boundaryPointsSelection[1],
                            TRP = boundaryPointsSelection[2],
                            BRP = boundaryPointsSelection[3],
                            C = boundaryPointsSelection.GetMiddlePoint(),
                            LeftToRightV = insertionData.WHVectors.WidthVector,
                            BottomToTop = insertionData.WHVectors.HeigthVector
                        };
                        bPoints.Depth = this.CalculateDepth(insertionData);
                        // Writing the centre into the insertion data is a side effect the caller
                        // sees besides the returned points.
                        insertionData.Point = bPoints.C;
                        return bPoints;
                    }
                }
                
             }
            catch
            {


            }
            // Reached when projection gives null, no corners come back, or anything inside the try
            // throws.
            return null;
        }

        /// <summary>
        /// Keeps the largest distance from any original boundary point to its own projection on the
        /// insertion plane. Example: points 0.2 and 0.5 off the plane give 0.5; no points, or an
        /// exception, give 0.
        /// </summary>
        private double CalculateDepth(JoinOpeningInsertionData insertionData)
        {
            try
            {
                double entirDepth = 0;
                foreach (var openingBoundPonts in insertionData.OpeningsBoundaryPoints)
                {
                    foreach (var generalPoint in openingBoundPonts.AllPoints)
                    {
                        double depthLength = generalPoint.DistanceTo(ProjectionUtils.PointProjectionOnPlane(insertionData.InsertionPlane, generalPoint));
                        if (depthLength > entirDepth)
                        {
                            entirDepth = depthLength;
                        }
                    } 

                }
                return entirDepth;
            }
            catch 
            {


            }
            return 0;


        }
        





    }
}
