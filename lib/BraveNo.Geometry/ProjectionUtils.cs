using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Orthogonal projections of points onto planes, lines and faces.
    /// </summary>
    public static class ProjectionUtils
    {
        /// <summary>
        /// The foot of the perpendicular from the point to the plane.
        /// </summary>
        public static XYZ PointProjectionOnPlane(this Plane plane, XYZ point)
        {
            XYZ n = plane.Normal.Normalize();
            return point - n * (point - plane.Origin).DotProduct(n);
        }

        public static List<XYZ> PointsProjectionOnPlane(Plane plane, List<XYZ> points)
        {
            return points?.Select(p => PointProjectionOnPlane(plane, p)).ToList();
        }

        /// <summary>
        /// The foot of the perpendicular from the point to a line, taken as unbound; for other
        /// curves their closest point.
        /// </summary>
        public static XYZ GetPointProjected(this Curve curve, XYZ point)
        {
            if (!(curve is Line line))
                return curve.Project(point).XYZPoint;
            XYZ origin = line.IsBound ? line.GetEndPoint(0) : line.Origin;
            XYZ dir = line.Direction.Normalize();
            return origin + dir * (point - origin).DotProduct(dir);
        }

        /// <summary>
        /// The point projected onto the surface of the face (its plane, or its cylinder
        /// radially); null for other faces.
        /// </summary>
        public static XYZ GetPointProjected(Face face, XYZ point)
        {
            if (face is PlanarFace pf)
                return PointProjectionOnPlane(Plane.CreateByNormalAndOrigin(pf.FaceNormal, pf.Origin), point);
            if (face is CylindricalFace cf)
            {
                XYZ axis = cf.Axis.Normalize();
                XYZ onAxis = cf.Origin + axis * (point - cf.Origin).DotProduct(axis);
                return onAxis + (point - onAxis).Normalize() * cf.get_Radius(0).GetLength();
            }
            return null;
        }

        /// <summary>
        /// The foot of the perpendicular from the point to a line, or the point of an arc's
        /// circle in the direction of the point; null for other curves.
        /// </summary>
        public static XYZ GetPointProjectedPerpendicular(this Curve curve, XYZ point)
        {
            if (curve is Line line)
                return GetPointProjected(line, point);
            if (curve is Arc arc)
                return arc.Center + CurveUtils.GetArcNormalFromCenterInPointOnArc(arc, point) * arc.Radius;
            return null;
        }

        public static List<XYZ> GetPointsProjectedPerpendicular(this Curve line, List<XYZ> points)
        {
            return points?.Select(p => GetPointProjected(line, p)).ToList();
        }
    }
}
