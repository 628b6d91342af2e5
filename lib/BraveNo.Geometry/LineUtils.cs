using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Line creation, lengthening and comparison.
    /// </summary>
    public static class LineUtils
    {
        /// <summary>
        /// A bound line between the points, or the unbound line through them.
        /// </summary>
        public static Line NewLine(this XYZ p1, XYZ p2, bool bound = true)
        {
            return bound ? Line.CreateBound(p1, p2) : Line.CreateUnbound(p1, (p2 - p1).Normalize());
        }

        public static Line NewLineBound(XYZ p1, XYZ p2)
        {
            return Line.CreateBound(p1, p2);
        }

        public static Line NewLineUnbound(XYZ origin, XYZ direction)
        {
            return Line.CreateUnbound(origin, direction.Normalize());
        }

        /// <summary>
        /// Moves the start back by atStart and the end on by atEnd along the line.
        /// </summary>
        public static void LengthenLine(ref XYZ p1, ref XYZ p2, double atStart, double atEnd)
        {
            XYZ dir = (p2 - p1).Normalize();
            p1 = p1 - dir * atStart;
            p2 = p2 + dir * atEnd;
        }

        public static void LengthenLine(ref XYZ p1, ref XYZ p2, double atBothEnds)
        {
            LengthenLine(ref p1, ref p2, atBothEnds, atBothEnds);
        }

        public static Line LengthenLine(this Line line, double atStart, double atEnd)
        {
            XYZ p1 = line.GetEndPoint(0), p2 = line.GetEndPoint(1);
            LengthenLine(ref p1, ref p2, atStart, atEnd);
            return Line.CreateBound(p1, p2);
        }

        public static Line LengthenLine(this Line line, double atBothEnds)
        {
            return LengthenLine(line, atBothEnds, atBothEnds);
        }

        /// <summary>
        /// The point of the list farthest from the line (taken as unbound).
        /// </summary>
        public static XYZ GetMostDistantPoint(this Line line, List<XYZ> points)
        {
            return points?.OrderByDescending(p => p.DistanceTo(line.GetPointProjected(p))).FirstOrDefault();
        }

        /// <summary>
        /// Bound lines are equal when their ends are equal in order; unbound ones when they share
        /// origin and direction.
        /// </summary>
        public static bool AreLinesEqual(Line l1, Line l2)
        {
            if (l1 == null || l2 == null)
                return l1 == null && l2 == null;
            if (l1.IsBound != l2.IsBound)
                return false;
            if (!l1.IsBound)
                return PointUtils.IsTwoPointsEqual(l1.Origin, l2.Origin) && l1.Direction.IsVectorsEqual(l2.Direction);
            return PointUtils.IsTwoPointsEqual(l1.GetEndPoint(0), l2.GetEndPoint(0)) && PointUtils.IsTwoPointsEqual(l1.GetEndPoint(1), l2.GetEndPoint(1));
        }
    }
}
