using Autodesk.Revit.DB;
using System.Collections.Generic;
using System;
using System.Linq;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Normals, points and containment of faces.
    /// </summary>
    public static class FaceUtils
    {
        /// <summary>
        /// The normal of a planar face; for other faces the normal at the start of their
        /// parameter range.
        /// </summary>
        public static XYZ GetNormal(this Face face)
        {
            if (face == null)
                return null;
            return face is PlanarFace pf ? pf.FaceNormal : face.ComputeNormal(new UV());
        }

        /// <summary>
        /// The faces of the element's visible solids.
        /// </summary>
        public static List<Face> GetFacesAll(this Element element)
        {
            return BraveNo.GeometryAnalyzer.Analyzers.SolidUtilities.GetVisibleSolids(element, Transform.Identity).SelectMany(s => s.Faces.Cast<Face>()).ToList();
        }

        /// <summary>
        /// The tessellation points of all edges of the face, without repeats.
        /// </summary>
        public static List<XYZ> GetPointsOfFaceEadges(Face face)
        {
            var points = new List<XYZ>();
            foreach (EdgeArray loop in face.EdgeLoops)
                foreach (Edge edge in loop)
                    points.AddRange(edge.Tessellate());
            return points.GetDistinctPoints();
        }

        /// <summary>
        /// The origin of a planar face as the face stores it; for other faces the point at the
        /// start of their parameter range.
        /// </summary>
        public static XYZ GetNotTransformedOrigin(this Face face)
        {
            return face is PlanarFace pf ? pf.Origin : face.Evaluate(new UV());
        }

        /// <summary>
        /// The mean of the face's edge points, moved by the transform when one is given.
        /// </summary>
        public static XYZ GetFaceCenter(this Face face, Transform transform)
        {
            XYZ center = PointUtils.GetMeanPoint(GetPointsOfFaceEadges(face));
            return transform == null || center == null ? center : transform.OfPoint(center);
        }

        /// <summary>
        /// True when the point lies on the face within the tolerance: for a planar face, on its
        /// plane and inside its outer loop and outside its holes.
        /// </summary>
        public static bool IsPointOnFace(this Face face, XYZ point, double tolerance = 0.001)
        {
            if (face == null || point == null)
                return false;
            if (face is CylindricalFace cf)
                return IsPointOnCylindricalFace(cf, point, tolerance);
            if (!(face is PlanarFace pf))
                return false;
            XYZ n = pf.FaceNormal.Normalize();
            if (Math.Abs((point - pf.Origin).DotProduct(n)) > tolerance)
                return false;
            XYZ x = pf.XVector.Normalize(), y = n.CrossProduct(x);
            bool inside = false;
            foreach (EdgeArray loop in face.EdgeLoops)
            {
                var polygon = new List<XYZ>();
                foreach (Edge edge in loop)
                {
                    var pts = edge.Tessellate().ToList();
                    polygon.AddRange(pts.Take(pts.Count - 1));
                }
                if (IsOnPolygonBoundary(polygon, point, tolerance))
                    return true;
                // Even-odd rule over all loops, so holes are excluded.
                double u = (point - pf.Origin).DotProduct(x), v = (point - pf.Origin).DotProduct(y);
                for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
                {
                    double ui = (polygon[i] - pf.Origin).DotProduct(x), vi = (polygon[i] - pf.Origin).DotProduct(y);
                    double uj = (polygon[j] - pf.Origin).DotProduct(x), vj = (polygon[j] - pf.Origin).DotProduct(y);
                    if ((vi > v) != (vj > v) && u < (uj - ui) * (v - vi) / (vj - vi) + ui)
                        inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// On the cylinder, between the face's lowest and highest edge points along the axis,
        /// and within the angle its arc edges span.
        /// </summary>
        private static bool IsPointOnCylindricalFace(CylindricalFace face, XYZ point, double tolerance)
        {
            XYZ axis = face.Axis.Normalize();
            XYZ projected = ProjectionUtils.GetPointProjected(face, point);
            if (projected.DistanceTo(point) > tolerance)
                return false;
            var heights = GetPointsOfFaceEadges(face).Select(p => (p - face.Origin).DotProduct(axis)).ToList();
            double h = (point - face.Origin).DotProduct(axis);
            if (h < heights.Min() - tolerance || h > heights.Max() + tolerance)
                return false;
            foreach (EdgeArray loop in face.EdgeLoops)
                foreach (Edge edge in loop)
                    if (edge.AsCurve() is Arc arc)
                    {
                        XYZ level = point - axis * (point - arc.Center).DotProduct(axis);
                        return arc.Project(level).XYZPoint.DistanceTo(level) <= tolerance;
                    }
            return true;
        }

        /// <summary>
        /// True when every edge point of the other face lies on this face.
        /// </summary>
        public static bool IsOnFace(this Face face, Face other)
        {
            return other != null && GetPointsOfFaceEadges(other).All(p => IsPointOnFace(face, p));
        }

        /// <summary>
        /// The rectangle on the face's plane, along its X and Y vectors, that holds all its
        /// edges: the matching face of a thin box extruded from it behind the face.
        /// </summary>
        public static PlanarFace GetBoundingPlanarFaceByFacePlaneVectors(this PlanarFace face)
        {
            XYZ x = face.XVector.Normalize(), n = face.FaceNormal.Normalize(), y = n.CrossProduct(x);
            var points = GetPointsOfFaceEadges(face);
            double u0 = points.Min(p => (p - face.Origin).DotProduct(x)), u1 = points.Max(p => (p - face.Origin).DotProduct(x));
            double v0 = points.Min(p => (p - face.Origin).DotProduct(y)), v1 = points.Max(p => (p - face.Origin).DotProduct(y));
            XYZ P(double u, double v) => face.Origin + x * u + y * v;
            var corners = new List<XYZ>() { P(u0, v0), P(u1, v0), P(u1, v1), P(u0, v1) };
            var loop = new CurveLoop();
            for (int i = 0; i < 4; i++)
                loop.Append(Line.CreateBound(corners[i], corners[(i + 1) % 4]));
            Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop>() { loop }, n.Negate(), 0.01);
            return solid.Faces.OfType<PlanarFace>().FirstOrDefault(f => f.FaceNormal.IsVectorsEqual(n) && Math.Abs((f.Origin - face.Origin).DotProduct(n)) < 1e-6);
        }

        private static bool IsOnPolygonBoundary(List<XYZ> polygon, XYZ point, double tolerance)
        {
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                XYZ a = polygon[j], d = polygon[i] - a;
                double len2 = d.DotProduct(d);
                double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, (point - a).DotProduct(d) / len2));
                if ((a + d * t).DistanceTo(point) <= tolerance)
                    return true;
            }
            return false;
        }
    }
}
