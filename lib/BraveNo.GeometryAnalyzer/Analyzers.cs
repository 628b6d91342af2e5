using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.GeometryAnalyzer.Analyzers
{
    /// <summary>
    /// Reads the solids of an element's geometry.
    /// </summary>
    public static class SolidUtilities
    {
        public static List<Solid> GetVisibleSolids(Element element, Transform transform)
        {
            return GetVisibleSolids(element, transform, null, ViewDetailLevel.Fine);
        }

        /// <summary>
        /// The solids with volume in the element's geometry (nested instances included), moved
        /// by the transform when it is not the identity.
        /// </summary>
        public static List<Solid> GetVisibleSolids(Element element, Transform transform, View view, ViewDetailLevel detailLevel)
        {
            var solids = new List<Solid>();
            if (element == null)
                return solids;
            var options = view != null ? new Options() { View = view } : new Options() { DetailLevel = detailLevel };
            Collect(element.get_Geometry(options), solids);
            if (transform != null && !transform.IsIdentity)
                solids = solids.Select(s => SolidUtils.CreateTransformed(s, transform)).ToList();
            return solids;
        }

        private static void Collect(GeometryElement geometry, List<Solid> solids)
        {
            if (geometry == null)
                return;
            foreach (GeometryObject obj in geometry)
            {
                if (obj is Solid solid && solid.Volume > 0)
                    solids.Add(solid);
                else if (obj is GeometryInstance instance)
                    Collect(instance.GetInstanceGeometry(), solids);
            }
        }
    }
}

namespace BraveNo.GeometryAnalyzer.Analyzers
{
    public class ProfileCurves
    {
        public List<Curve> AllCurvesStartingFromLeftSide { get; set; } = new List<Curve>();
    }

    /// <summary>
    /// A contour on a cut plane.
    /// </summary>
    public class ProfileByVectors
    {
        public Plane Plane { get; set; }
        public ProfileCurves Profile { get; set; } = new ProfileCurves();
    }

    public static class ProfileByVectorsAnalyzer
    {
        /// <summary>
        /// The curves moved by the transform (when given) and, when projectOnPlane is set,
        /// flattened onto the plane, starting from the curve nearest the beam's left end; null
        /// without curves.
        /// </summary>
        public static ProfileByVectors GetProfileByVectors(List<Curve> curves, Plane plane, BraveNo.GeometryAnalyzer.ValueObjects.PositionVectors pv, bool projectOnPlane, Transform transform, bool reverse)
        {
            if (curves == null || curves.Count == 0)
                return null;
            XYZ P(XYZ p)
            {
                p = transform == null ? p : transform.OfPoint(p);
                return projectOnPlane ? BraveNo.Geometry.ProjectionUtils.PointProjectionOnPlane(plane, p) : p;
            }
            var lines = curves.Select(c => (Curve)Line.CreateBound(P(c.GetEndPoint(0)), P(c.GetEndPoint(1)))).ToList();
            int first = lines.IndexOf(lines.OrderByDescending(c => c.Evaluate(0.5, true).DotProduct(pv.Left)).First());
            lines = lines.Skip(first).Concat(lines.Take(first)).ToList();
            if (reverse)
                lines.Reverse();
            return new ProfileByVectors() { Plane = plane, Profile = new ProfileCurves() { AllCurvesStartingFromLeftSide = lines } };
        }

        /// <summary>
        /// Orders and turns the curves so that each starts where the previous one ends; the
        /// first curve keeps its direction unless reverse is set.
        /// </summary>
        public static void MakeCurvesContiguous(ProfileByVectors profile, bool reverse)
        {
            var rest = profile.Profile.AllCurvesStartingFromLeftSide.ToList();
            if (rest.Count == 0)
                return;
            var result = new List<Curve>() { reverse ? Reversed(rest[0]) : rest[0] };
            rest.RemoveAt(0);
            while (rest.Count > 0)
            {
                XYZ end = result.Last().GetEndPoint(1);
                Curve next = rest.OrderBy(c => System.Math.Min(c.GetEndPoint(0).DistanceTo(end), c.GetEndPoint(1).DistanceTo(end))).First();
                rest.Remove(next);
                result.Add(next.GetEndPoint(0).DistanceTo(end) <= next.GetEndPoint(1).DistanceTo(end) ? next : Reversed(next));
            }
            profile.Profile.AllCurvesStartingFromLeftSide = result;
        }

        private static Curve Reversed(Curve line)
        {
            return Line.CreateBound(line.GetEndPoint(1), line.GetEndPoint(0));
        }
    }
}
