using Autodesk.Revit.DB;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;
using BraveNo.GeometryAnalyzer.Enums;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.GeometryAnalyzer.ValueObjects
{
    /// <summary>
    /// Outward directions of the six sides of a beam. The sides are named as the beam lies on
    /// the machine: on its table side, against the fence; Left and Right are the ends (Right
    /// points from the start to the end). The model names are aliases: the front lies on the
    /// table and the top against the fence.
    /// </summary>
    public class PositionVectors
    {
        public XYZ Left { get; set; }
        public XYZ Right { get; set; }
        public XYZ TableSide { get; set; }
        public XYZ TopSide { get; set; }
        public XYZ FenceSide { get; set; }
        public XYZ FenceSideOp { get; set; }

        public XYZ Front => TableSide;
        public XYZ Back => TopSide;
        public XYZ Top => FenceSide;
        public XYZ Bottom => FenceSideOp;

        /// <summary>
        /// The transform the parsed geometry was moved by.
        /// </summary>
        public Transform AppliedTransform { get; set; } = Transform.Identity;

        /// <summary>
        /// The six sides from the direction to the end, the top and the front.
        /// </summary>
        internal static PositionVectors Create(XYZ right, XYZ top, XYZ front)
        {
            return new PositionVectors()
            {
                Right = right,
                Left = right.Negate(),
                FenceSide = top,
                FenceSideOp = top.Negate(),
                TableSide = front,
                TopSide = front.Negate(),
            };
        }
    }

    /// <summary>
    /// The frame of a face or host: its normal and the directions across it.
    /// </summary>
    public class FrameVectorBase
    {
        public XYZ Normal { get; set; }
        public XYZ LeftToRight { get; set; }
        public XYZ BottomToTop { get; set; }

        public static FrameVectorBase Create(XYZ normal, XYZ leftToRight, XYZ bottomToTop)
        {
            return new FrameVectorBase() { Normal = normal, LeftToRight = leftToRight, BottomToTop = bottomToTop };
        }

        /// <summary>
        /// Side directions of the frame seen from the given normal: that normal is the front
        /// (table side), LeftToRight the right end and BottomToTop the top.
        /// </summary>
        public PositionVectors GetPV(XYZ normal)
        {
            return PositionVectors.Create(LeftToRight, BottomToTop, normal);
        }
    }

    /// <summary>
    /// The planes that bound a beam on its six sides, normals pointing out; named like
    /// PositionVectors.
    /// </summary>
    public class BoundingPlanes
    {
        public Plane Left { get; set; }
        public Plane Right { get; set; }
        public Plane TableSide { get; set; }
        public Plane TopSide { get; set; }
        public Plane FenceSide { get; set; }
        public Plane FenceSideOp { get; set; }

        public Plane Front => TableSide;
        public Plane Back => TopSide;
        public Plane Top => FenceSide;
        public Plane Bottom => FenceSideOp;

        /// <summary>
        /// Distances along the beam are measured from its start (left end).
        /// </summary>
        public Plane StartPlaneForDistance => Left;

        public BoundingPlanes()
        {
        }

        /// <summary>
        /// A rectangle's four limiting planes; the others stay null.
        /// </summary>
        public BoundingPlanes(Plane left, Plane right, Plane top, Plane bottom)
        {
            Left = left;
            Right = right;
            FenceSide = top;
            FenceSideOp = bottom;
        }

        private IEnumerable<Plane> All => new[] { Left, Right, TableSide, TopSide, FenceSide, FenceSideOp }.Where(p => p != null);

        private IEnumerable<Plane> Sides => new[] { TableSide, TopSide, FenceSide, FenceSideOp }.Where(p => p != null);

        /// <summary>
        /// True when the point is behind every plane (within the tolerance when
        /// includeBoundary is set, strictly otherwise).
        /// </summary>
        public bool IsPointInside(XYZ point, bool includeBoundary = true, double tolerance = 0.001)
        {
            return All.All(p => includeBoundary ? p.GetSignedDistance(point) <= tolerance : p.GetSignedDistance(point) < -tolerance);
        }

        /// <summary>
        /// The plane whose normal equals the direction; null when there is none.
        /// </summary>
        public Plane FindPlaneByNormal(XYZ normal, bool anySide = false)
        {
            return All.FirstOrDefault(p => anySide ? p.Normal.IsVectorsEqualAnySideByPointCompare(normal) : p.Normal.IsVectorsEqual(normal));
        }

        public CutPosition FindPositionByNormal(XYZ normal)
        {
            var positions = new[] { CutPosition.Left, CutPosition.Right, CutPosition.Front, CutPosition.Back, CutPosition.Top, CutPosition.Bottom };
            return positions.FirstOrDefault(c => GetBoundingPlaneByPosition(c)?.Normal.IsVectorsEqual(normal) == true);
        }

        public Plane GetBoundingPlaneByPosition(CutPosition position)
        {
            switch (position)
            {
                case CutPosition.Left: return Left;
                case CutPosition.Right: return Right;
                case CutPosition.Top: return Top;
                case CutPosition.Bottom: return Bottom;
                case CutPosition.Front: return Front;
                case CutPosition.Back: return Back;
            }
            return null;
        }

        /// <summary>
        /// The long side nearest to the point.
        /// </summary>
        public Plane FindNearestSidePlaneToPoint(XYZ point)
        {
            return Sides.OrderBy(p => p.DistanceTo(point)).FirstOrDefault();
        }

        /// <summary>
        /// Of the sides perpendicular to the axis, the one whose normal is closest in angle to
        /// the direction.
        /// </summary>
        public Plane FindSidePlaneBySmallestAngleToDir(XYZ direction, XYZ axis)
        {
            return All.Where(p => System.Math.Abs(p.Normal.Normalize().DotProduct(axis.Normalize())) < 0.001)
                .OrderBy(p => p.Normal.AngleTo(direction)).FirstOrDefault();
        }

        /// <summary>
        /// The two sides next to a cut side, seen from outside the cut side with the beam's end
        /// (right) to the right: the right plane is the lower one, the left the upper one. For a
        /// cut on an end, the top of the beam takes the axis' place.
        /// </summary>
        public void FindLeftRightSidePlanesForCutPossition(Plane cutPlane, out Plane leftPlane, out Plane rightPlane)
        {
            XYZ n = cutPlane.Normal;
            XYZ axis = Right.Normal.IsVectorsEqualAnySideByPointCompare(n) ? Top.Normal : Right.Normal;
            leftPlane = FindPlaneByNormal(n.CrossProduct(axis));
            rightPlane = FindPlaneByNormal(axis.CrossProduct(n));
        }

        /// <summary>
        /// The two sides perpendicular to both the cut side and the given side: the facing plane
        /// has the normal leftSide x cut, the hand plane the opposite one.
        /// </summary>
        public void FindEndSidePlanesForCutPossition(Plane cutPlane, Plane leftSidePlane, out Plane facingPlane, out Plane handPlane)
        {
            XYZ facing = leftSidePlane.Normal.CrossProduct(cutPlane.Normal);
            facingPlane = FindPlaneByNormal(facing);
            handPlane = FindPlaneByNormal(facing.Negate());
        }

        /// <summary>
        /// Where the left, right, top and bottom planes cut the given plane, in the order
        /// bottom-left, top-left, top-right, bottom-right; null when a corner is missing.
        /// </summary>
        public List<XYZ> GetCornerPointsOfPlanesIntersectingPlane(Plane plane)
        {
            var corners = new List<XYZ>()
            {
                Corner(Left, Bottom, plane),
                Corner(Left, Top, plane),
                Corner(Right, Top, plane),
                Corner(Right, Bottom, plane),
            };
            return corners.Any(c => c == null) ? null : corners;
        }

        internal static XYZ Corner(Plane p1, Plane p2, Plane p3)
        {
            Line line = p1?.PlanePlaneIntersection(p2);
            return line == null || p3 == null ? null : IntersectionUtils.CurvePlaneIntersection(line, p3, true);
        }
    }
}
