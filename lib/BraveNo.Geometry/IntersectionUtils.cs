using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Intersections of lines with planes, faces, curves and element geometry.
    /// </summary>
    public static class IntersectionUtils
    {
        /// <summary>
        /// Where the line meets the plane; null when it runs parallel to it, or, unless unbound is
        /// set, when the point lies beyond the ends of a bound line. Curves other than lines give
        /// null.
        /// </summary>
        public static XYZ CurvePlaneIntersection(Curve curve, Plane plane, bool unbound)
        {
            Line line = curve as Line;
            if (line == null || plane == null)
                return null;
            XYZ n = plane.Normal.Normalize();
            XYZ dir = line.Direction.Normalize();
            double denominator = dir.DotProduct(n);
            if (System.Math.Abs(denominator) < 1e-9)
                return null;
            XYZ origin = line.IsBound ? line.GetEndPoint(0) : line.Origin;
            double t = (plane.Origin - origin).DotProduct(n) / denominator;
            if (!unbound && line.IsBound && (t < -GeometryTolerance.Point || t > line.Length + GeometryTolerance.Point))
                return null;
            return origin + dir * t;
        }

        /// <summary>
        /// The points where the line meets the face; an empty list when it misses or for other
        /// curves.
        /// </summary>
        public static List<XYZ> FindIntersectionMethod(Curve curve, Face face)
        {
            var points = new List<XYZ>();
            Line line = curve as Line;
            if (line == null || face == null)
                return points;
            if (face is PlanarFace pf)
            {
                XYZ p = CurvePlaneIntersection(line, Plane.CreateByNormalAndOrigin(pf.FaceNormal, pf.Origin), !line.IsBound);
                if (p != null && face.IsPointOnFace(p))
                    points.Add(p);
            }
            else if (face is CylindricalFace cf)
            {
                XYZ axis = cf.Axis.Normalize();
                XYZ origin = line.IsBound ? line.GetEndPoint(0) : line.Origin;
                XYZ dir = line.Direction.Normalize();
                XYZ w = origin - cf.Origin;
                XYZ dp = dir - axis * dir.DotProduct(axis), wp = w - axis * w.DotProduct(axis);
                double r = cf.get_Radius(0).GetLength();
                double a = dp.DotProduct(dp), b = 2 * dp.DotProduct(wp), c = wp.DotProduct(wp) - r * r;
                double disc = b * b - 4 * a * c;
                if (a > 1e-12 && disc >= 0)
                    foreach (double t in new[] { (-b - System.Math.Sqrt(disc)) / (2 * a), (-b + System.Math.Sqrt(disc)) / (2 * a) }.Distinct())
                    {
                        XYZ p = origin + dir * t;
                        if ((!line.IsBound || (t >= -GeometryTolerance.Point && t <= line.Length + GeometryTolerance.Point)) && face.IsPointOnFace(p))
                            points.Add(p);
                    }
            }
            return points;
        }

        /// <summary>
        /// The points where the line meets the faces of the element's solids; the faces that were
        /// hit are added to intersectingFaces.
        /// </summary>
        public static List<XYZ> FindIntersectionsMethod(this Line line, Element element, ref List<Face> intersectingFaces, UIApplication uiApp = null)
        {
            var points = new List<XYZ>();
            if (intersectingFaces == null)
                intersectingFaces = new List<Face>();
            foreach (Solid solid in BraveNo.GeometryAnalyzer.Analyzers.SolidUtilities.GetVisibleSolids(element, Transform.Identity))
                foreach (Face face in solid.Faces)
                {
                    var hits = FindIntersectionMethod(line, face);
                    if (hits.Count > 0)
                    {
                        points.AddRange(hits);
                        intersectingFaces.Add(face);
                    }
                }
            return points;
        }

        public static List<XYZ> FindIntersectionsMethod(this Line line, Element element)
        {
            List<Face> faces = null;
            return FindIntersectionsMethod(line, element, ref faces);
        }

        /// <summary>
        /// Where two lines (taken as unbound) meet; null for parallel or skew lines.
        /// </summary>
        public static XYZ GetCurvesIntersectionPoint(this Curve c1, Curve c2)
        {
            if (!(c1 is Line l1) || !(c2 is Line l2))
                return null;
            XYZ p1 = l1.Origin, d1 = l1.Direction.Normalize(), p2 = l2.Origin, d2 = l2.Direction.Normalize();
            XYZ n = d1.CrossProduct(d2);
            double nn = n.DotProduct(n);
            if (nn < 1e-12)
                return null;
            XYZ w = p2 - p1;
            XYZ onFirst = p1 + d1 * (w.CrossProduct(d2).DotProduct(n) / nn);
            XYZ onSecond = p2 + d2 * (w.CrossProduct(d1).DotProduct(n) / nn);
            return onFirst.DistanceTo(onSecond) <= 0.001 ? onFirst : null;
        }

        public static XYZ GetLinesIntersectionPoint(this Line l1, Line l2)
        {
            return GetCurvesIntersectionPoint(l1, l2);
        }
    }
}
