using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Point comparisons, offsets, sorting and picking.
    /// </summary>
    public static class PointUtils
    {
        /// <summary>
        /// True when both points are null or lie within the default tolerance.
        /// </summary>
        public static bool IsTwoPointsEqual(XYZ p1, XYZ p2)
        {
            return IsTwoPointsEqualByDoubleComparison(p1, p2, GeometryTolerance.Point);
        }

        /// <summary>
        /// Compares the coordinates one by one with the given tolerance.
        /// </summary>
        public static bool IsTwoPointsEqualByDoubleComparison(this XYZ p1, XYZ p2, double tolerance = 0.0001)
        {
            if (p1 == null || p2 == null)
                return p1 == null && p2 == null;
            return System.Math.Abs(p1.X - p2.X) <= tolerance && System.Math.Abs(p1.Y - p2.Y) <= tolerance && System.Math.Abs(p1.Z - p2.Z) <= tolerance;
        }

        public static bool EqualsXYZ(XYZ p1, XYZ p2)
        {
            return IsTwoPointsEqual(p1, p2);
        }

        public static XYZ OffsetPoint(XYZ point, double distance, XYZ direction)
        {
            return point + direction.Normalize() * distance;
        }

        public static XYZ GetMiddlePoint(this XYZ p1, XYZ p2)
        {
            return (p1 + p2) / 2;
        }

        /// <summary>
        /// The middle of the box that holds all points.
        /// </summary>
        public static XYZ GetMiddlePoint(this List<XYZ> points)
        {
            if (points == null || points.Count == 0)
                return null;
            return new XYZ((points.Min(p => p.X) + points.Max(p => p.X)) / 2, (points.Min(p => p.Y) + points.Max(p => p.Y)) / 2, (points.Min(p => p.Z) + points.Max(p => p.Z)) / 2);
        }

        /// <summary>
        /// The average of the points; null for an empty list.
        /// </summary>
        public static XYZ GetMeanPoint(this List<XYZ> points)
        {
            if (points == null || points.Count == 0)
                return null;
            return new XYZ(points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z));
        }

        /// <summary>
        /// The closest point of the line (bound or not) to the point.
        /// </summary>
        public static XYZ GetNearestPoint(Line line, XYZ point)
        {
            return ProjectionUtils.GetPointProjected(line, point);
        }

        /// <summary>
        /// The point of the list closest to the given point.
        /// </summary>
        public static XYZ GetNearestPoint(XYZ point, List<XYZ> points)
        {
            return points?.OrderBy(p => p.DistanceTo(point)).FirstOrDefault();
        }

        public static XYZ FindNearestPoint(this XYZ point, List<XYZ> points)
        {
            return GetNearestPoint(point, points);
        }

        /// <summary>
        /// The two points of the list farthest apart; null for fewer than two points.
        /// </summary>
        public static List<XYZ> GetMostDistantTwoPoints(this List<XYZ> points)
        {
            if (points == null || points.Count < 2)
                return null;
            XYZ a = points[0], b = points[1];
            for (int i = 0; i < points.Count; i++)
                for (int j = i + 1; j < points.Count; j++)
                    if (points[i].DistanceTo(points[j]) > a.DistanceTo(b))
                    {
                        a = points[i];
                        b = points[j];
                    }
            return new List<XYZ>() { a, b };
        }

        public static XYZ GetXYZWithZ(this XYZ point, double z)
        {
            return new XYZ(point.X, point.Y, z);
        }

        public static XYZ GetMostDistantPoint(List<XYZ> points, XYZ point)
        {
            return points?.OrderByDescending(p => p.DistanceTo(point)).FirstOrDefault();
        }

        /// <summary>
        /// Points ordered by their position along the direction, lowest first.
        /// </summary>
        public static List<XYZ> SortPointsInDirection(this List<XYZ> points, XYZ direction)
        {
            return points?.OrderBy(p => p.DotProduct(direction)).ToList();
        }

        /// <summary>
        /// Drops points equal (within tolerance) to an earlier one.
        /// </summary>
        public static List<XYZ> GetDistinctPoints(this List<XYZ> points)
        {
            var result = new List<XYZ>();
            if (points != null)
                foreach (var p in points)
                    if (p != null && !result.Any(r => IsTwoPointsEqual(r, p)))
                        result.Add(p);
            return result;
        }
    }
}
