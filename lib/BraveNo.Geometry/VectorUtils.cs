using Autodesk.Revit.DB;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Direction vectors: between points, of curves, on planes, and their comparisons.
    /// </summary>
    public static class VectorUtils
    {
        /// <summary>
        /// The unit vector from the first point to the second.
        /// </summary>
        public static XYZ GetVector(this XYZ from, XYZ to)
        {
            return (to - from).Normalize();
        }

        /// <summary>
        /// Null when either vector is null.
        /// </summary>
        public static XYZ GetCrossProduct(this XYZ v1, XYZ v2)
        {
            if (v1 == null || v2 == null)
                return null;
            return v1.CrossProduct(v2);
        }

        /// <summary>
        /// The unit vector from the curve's start to its end.
        /// </summary>
        public static XYZ GetVectorOfCurve(this Curve curve)
        {
            if (curve is Line line && !line.IsBound)
                return line.Direction.Normalize();
            return GetVector(curve.GetEndPoint(0), curve.GetEndPoint(1));
        }

        public static XYZ GetVectorOfElementLocationCurve(this Element element)
        {
            Curve curve = element.GetLocationCurveCurve();
            return curve == null ? null : GetVectorOfCurve(curve);
        }

        /// <summary>
        /// The up direction of an element along a location line: the Z axis made perpendicular
        /// to the line (the X axis for a vertical line).
        /// </summary>
        public static XYZ GetVectorByZ(this Element element)
        {
            XYZ dir = GetVectorOfElementLocationCurve(element);
            if (dir == null)
                return XYZ.BasisZ;
            XYZ up = XYZ.BasisZ - dir * dir.Z;
            return up.GetLength() < GeometryTolerance.Angle ? (XYZ.BasisX - dir * dir.X).Normalize() : up.Normalize();
        }

        public static XYZ GetFacingOrientation(this Element element)
        {
            return (element as FamilyInstance)?.FacingOrientation;
        }

        public static XYZ GetHandOrientation(this Element element)
        {
            return (element as FamilyInstance)?.HandOrientation;
        }

        /// <summary>
        /// The unit vector between the points, turned so that its first non-zero coordinate
        /// (X, then Y, then Z) is positive.
        /// </summary>
        public static XYZ GetVectorOfCurveByToPositiveDirection(XYZ p0, XYZ p1)
        {
            XYZ v = GetVector(p0, p1);
            double t = GeometryTolerance.Point;
            bool negative = v.X < -t || (System.Math.Abs(v.X) <= t && (v.Y < -t || (System.Math.Abs(v.Y) <= t && v.Z < 0)));
            return negative ? v.Negate() : v;
        }

        /// <summary>
        /// The vector projected onto the plane and normalised; null when it is perpendicular to
        /// the plane.
        /// </summary>
        public static XYZ GetVectorOnPlane(this XYZ vector, Plane plane)
        {
            XYZ n = plane.Normal.Normalize();
            XYZ onPlane = vector - n * vector.DotProduct(n);
            return onPlane.IsZeroLength() ? null : onPlane.Normalize();
        }

        /// <summary>
        /// The direction that climbs the face with this normal fastest (the projection of the
        /// Z axis onto the face); null for a horizontal face.
        /// </summary>
        public static XYZ GetSlopeVector(this XYZ point, XYZ faceNormal)
        {
            XYZ n = faceNormal.Normalize();
            XYZ up = XYZ.BasisZ - n * n.Z;
            return up.GetLength() < GeometryTolerance.Angle ? null : up.Normalize();
        }

        /// <summary>
        /// True when the vectors lie on one line, whatever their sense and length.
        /// </summary>
        public static bool IsCollinearVectors(XYZ v1, XYZ v2, double tolerance)
        {
            return v1.Normalize().CrossProduct(v2.Normalize()).GetLength() <= tolerance;
        }

        /// <summary>
        /// True when the unit vectors are equal within the tolerance.
        /// </summary>
        public static bool IsVectorsEqual(this XYZ v1, XYZ v2, double tolerance = 0.0001)
        {
            if (v1 == null || v2 == null)
                return false;
            return PointUtils.IsTwoPointsEqualByDoubleComparison(v1.Normalize(), v2.Normalize(), tolerance);
        }

        /// <summary>
        /// True when the unit vectors are equal or opposite within the tolerance.
        /// </summary>
        public static bool IsVectorsEqualAnySideByPointCompare(this XYZ v1, XYZ v2, double tolerance = 0.0001)
        {
            return IsVectorsEqual(v1, v2, tolerance) || IsVectorsEqual(v1, v2?.Negate(), tolerance);
        }

        public static bool AreEqualInAnyDirection(this XYZ v1, XYZ v2)
        {
            return IsVectorsEqualAnySideByPointCompare(v1, v2);
        }

        /// <summary>
        /// Same as IsVectorsEqual with the default tolerance.
        /// </summary>
        public static bool AreEqual(this XYZ v1, XYZ v2)
        {
            return IsVectorsEqual(v1, v2);
        }

        /// <summary>
        /// True for a vector along the Z axis, up or down.
        /// </summary>
        public static bool IsVertical(this XYZ vector)
        {
            return IsVectorsEqualAnySideByPointCompare(vector, XYZ.BasisZ);
        }
    }
}
