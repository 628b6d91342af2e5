using Autodesk.Revit.DB;
using System;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Plane creation, distances, sides and intersections.
    /// </summary>
    public static class PlaneUtils
    {
        public static Plane NewPlane(this XYZ normal, XYZ origin)
        {
            return Plane.CreateByNormalAndOrigin(normal, origin);
        }

        /// <summary>
        /// The normal is made a unit vector first when normalize is set.
        /// </summary>
        public static Plane NewPlane(XYZ normal, XYZ origin, bool normalize)
        {
            return Plane.CreateByNormalAndOrigin(normalize ? normal.Normalize() : normal, origin);
        }

        /// <summary>
        /// Returns null and the host's exception (for example a point outside the model's range)
        /// instead of throwing.
        /// </summary>
        public static Plane NewPlane(XYZ normal, XYZ origin, bool normalize, out Exception error)
        {
            error = null;
            try
            {
                return NewPlane(normal, origin, normalize);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            return null;
        }

        /// <summary>
        /// The plane through the origin spanned by the two vectors.
        /// </summary>
        public static Plane NewPlane(XYZ xVec, XYZ yVec, XYZ origin)
        {
            return Plane.CreateByNormalAndOrigin(xVec.CrossProduct(yVec).Normalize(), origin);
        }

        /// <summary>
        /// The plane of a planar face; null for other faces.
        /// </summary>
        public static Plane GetPlane(Face face)
        {
            return face is PlanarFace pf ? Plane.CreateByNormalAndOrigin(pf.FaceNormal, pf.Origin) : null;
        }

        /// <summary>
        /// Distance from the origin of the second plane to the first.
        /// </summary>
        public static double GetDistanceBetweenPlanes(this Plane p1, Plane p2)
        {
            return System.Math.Abs(GetSignedDistance(p1, p2.Origin));
        }

        /// <summary>
        /// Distance from the plane to the point along the normal; positive in front of the plane.
        /// </summary>
        public static double GetSignedDistance(this Plane plane, XYZ point)
        {
            return (point - plane.Origin).DotProduct(plane.Normal.Normalize());
        }

        /// <summary>
        /// True when the point lies on the side the normal points to, farther than the tolerance;
        /// a point within the tolerance of the plane counts when includeOnPlane is set.
        /// </summary>
        public static bool IsPointInFrontOfPlaneByNormal(this XYZ point, Plane plane, bool includeOnPlane, double tolerance = 1e-6)
        {
            double d = GetSignedDistance(plane, point);
            return d > tolerance || (includeOnPlane && Math.Abs(d) <= tolerance);
        }

        public static bool IsPointOnPlane(XYZ point, Plane plane)
        {
            return plane != null && Math.Abs(GetSignedDistance(plane, point)) <= 1e-6;
        }

        /// <summary>
        /// The point projected onto the plane.
        /// </summary>
        public static XYZ Project(this Plane plane, XYZ point)
        {
            return plane.PointProjectionOnPlane(point);
        }

        /// <summary>
        /// The unbound line where the planes meet; null for parallel planes.
        /// </summary>
        public static Line PlanePlaneIntersection(this Plane p1, Plane p2)
        {
            XYZ n1 = p1.Normal.Normalize(), n2 = p2.Normal.Normalize();
            XYZ dir = n1.CrossProduct(n2);
            if (dir.GetLength() < 1e-9)
                return null;
            double d1 = n1.DotProduct(p1.Origin), d2 = n2.DotProduct(p2.Origin);
            // The point of the line closest to the model origin.
            XYZ point = (n2.CrossProduct(dir) * d1 + dir.CrossProduct(n1) * d2) / dir.DotProduct(dir);
            return Line.CreateUnbound(point, dir.Normalize());
        }

        /// <summary>
        /// Where the line meets the plane; the line is taken as unbound when unbound is set,
        /// otherwise a point beyond its ends gives null.
        /// </summary>
        public static XYZ Intersect(this Plane plane, Line line, bool unbound)
        {
            return IntersectionUtils.CurvePlaneIntersection(line, plane, unbound);
        }
    }
}
