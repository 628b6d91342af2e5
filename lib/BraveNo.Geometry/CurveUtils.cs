using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Curve points, comparisons, lengthening and arcs.
    /// </summary>
    public static class CurveUtils
    {
        public static XYZ GetEndPoint(Curve curve, int index)
        {
            return curve.GetEndPoint(index);
        }

        public static XYZ GetMiddlePointOfCurve(Curve curve)
        {
            return curve.Evaluate(0.5, true);
        }

        /// <summary>
        /// The distance from the point to the curve; for an unbound line, to the whole line.
        /// </summary>
        public static double GetDistance(Curve curve, XYZ point)
        {
            if (curve is Line line && !line.IsBound)
                return point.DistanceTo(line.GetPointProjected(point));
            return point.DistanceTo(curve.Project(point).XYZPoint);
        }

        public static bool IsOnCurve(this Curve curve, XYZ point, double tolerance = 1e-6)
        {
            return GetDistance(curve, point) <= tolerance;
        }

        /// <summary>
        /// True when both ends of the curve lie on the other (which may be unbound).
        /// </summary>
        public static bool IsOnCurve(this Curve curve, Curve other, double tolerance)
        {
            return IsOnCurve(other, curve.GetEndPoint(0), tolerance) && IsOnCurve(other, curve.GetEndPoint(1), tolerance);
        }

        public static bool IsPointOnCurve(Curve curve, XYZ point)
        {
            return IsOnCurve(curve, point, 0.001);
        }

        /// <summary>
        /// True for two lines whose directions are parallel within the tolerance.
        /// </summary>
        public static bool AreParallel(this Curve c1, Curve c2, double tolerance)
        {
            return c1 is Line l1 && c2 is Line l2 && VectorUtils.IsCollinearVectors(l1.Direction, l2.Direction, tolerance);
        }

        /// <summary>
        /// True for two lines on one infinite line.
        /// </summary>
        public static bool IsCollinearCurves(Curve c1, Curve c2)
        {
            return AreParallel(c1, c2, 0.0001) && IsOnCurve(Line.CreateUnbound(c2.GetEndPoint(0), (c2 as Line).Direction), c1.GetEndPoint(0), 0.0001);
        }

        /// <summary>
        /// True when the line lies on the host's straight location line.
        /// </summary>
        public static bool CheckLocationLineColinearityWithBeamLocationLine(this Line line, Element host)
        {
            return host.GetLocationCurveCurve() is Line hostLine && IsCollinearCurves(line, hostLine);
        }

        /// <summary>
        /// True when the curves have the same ends, in either order.
        /// </summary>
        public static bool IsCurvesEqualAnyDirection(Curve c1, Curve c2, double tolerance)
        {
            XYZ a0 = c1.GetEndPoint(0), a1 = c1.GetEndPoint(1), b0 = c2.GetEndPoint(0), b1 = c2.GetEndPoint(1);
            return (PointUtils.IsTwoPointsEqualByDoubleComparison(a0, b0, tolerance) && PointUtils.IsTwoPointsEqualByDoubleComparison(a1, b1, tolerance))
                || (PointUtils.IsTwoPointsEqualByDoubleComparison(a0, b1, tolerance) && PointUtils.IsTwoPointsEqualByDoubleComparison(a1, b0, tolerance));
        }

        /// <summary>
        /// A line lengthened at both ends; an arc by arc length. Other curves are returned as they
        /// are.
        /// </summary>
        public static Curve LenthenCurve(this Curve curve, double atStart, double atEnd)
        {
            if (curve is Line line)
                return line.LengthenLine(atStart, atEnd);
            if (curve is Arc)
                return LenthenCurveArc(curve, atStart, atEnd);
            return curve;
        }

        /// <summary>
        /// The arc extended by the given arc lengths at its ends, on the same circle.
        /// </summary>
        public static Curve LenthenCurveArc(Curve curve, double atStart, double atEnd)
        {
            Arc arc = curve as Arc;
            if (arc == null)
                return curve;
            XYZ p0 = arc.GetEndPoint(0), p1 = arc.GetEndPoint(1), mid = arc.Evaluate(0.5, true);
            // The arc runs counterclockwise about its normal from end 0 to end 1.
            XYZ start = Transform.CreateRotationAtPoint(arc.Normal, -atStart / arc.Radius, arc.Center).OfPoint(p0);
            XYZ end = Transform.CreateRotationAtPoint(arc.Normal, atEnd / arc.Radius, arc.Center).OfPoint(p1);
            return Arc.Create(start, end, mid);
        }

        /// <summary>
        /// The arc through the three points, ending at the first two.
        /// </summary>
        public static Arc NewArc(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            return Arc.Create(end0, end1, pointOnArc);
        }

        /// <summary>
        /// The unit vector from the arc's centre towards the point, in the arc's plane.
        /// </summary>
        public static XYZ GetArcNormalFromCenterInPointOnArc(Arc arc, XYZ point)
        {
            XYZ n = arc.Normal.Normalize();
            XYZ v = point - arc.Center;
            return (v - n * v.DotProduct(n)).Normalize();
        }

        /// <summary>
        /// The tessellation points of all curves, without repeats.
        /// </summary>
        public static List<XYZ> GetAllPointsOfCurves(List<Curve> curves)
        {
            return curves.SelectMany(c => c.Tessellate()).ToList().GetDistinctPoints();
        }

        /// <summary>
        /// The direction of the curve from start to end.
        /// </summary>
        public static XYZ Direction(this Curve curve)
        {
            return curve.GetVectorOfCurve();
        }

        /// <summary>
        /// The end points of the curves, without repeats.
        /// </summary>
        public static List<XYZ> GetAllPoints(this List<Curve> curves)
        {
            return curves.SelectMany(c => new[] { c.GetEndPoint(0), c.GetEndPoint(1) }).ToList().GetDistinctPoints();
        }

        /// <summary>
        /// True when every two curves run parallel or at a right angle.
        /// </summary>
        public static bool AreCurveDirectionWithAngle0or90(this List<Curve> curves)
        {
            var directions = curves.Select(c => c.GetVectorOfCurve()).ToList();
            return directions.All(a => directions.All(b => VectorUtils.IsCollinearVectors(a, b, 0.0001) || System.Math.Abs(a.DotProduct(b)) < 0.0001));
        }

        /// <summary>
        /// True when the curves close up: every end point is shared by exactly two curve ends,
        /// whatever their order.
        /// </summary>
        public static bool IsClosedLoop(this List<Curve> curves)
        {
            if (curves == null || curves.Count == 0)
                return false;
            var ends = curves.SelectMany(c => new[] { c.GetEndPoint(0), c.GetEndPoint(1) }).ToList();
            return ends.All(p => ends.Count(q => PointUtils.IsTwoPointsEqualByDoubleComparison(p, q, 0.0001)) == 2);
        }
    }
}
