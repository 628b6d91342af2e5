using Autodesk.Revit.DB;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.Models;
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

namespace BraveNo.GeometryAnalyzer.Analyzers
{
    public static class JoinedFacesInfo
    {
        /// <summary>
        /// Sets each face's NotConnectedEdgesAsCurves to its edges that no other face shares
        /// (same ends, either way round).
        /// </summary>
        public static void CollectJoinedFaces(List<FaceInfo> faces)
        {
            foreach (FaceInfo face in faces)
            {
                var others = faces.Where(f => f != face).SelectMany(f => f.EdgesAllAsCurves).ToList();
                face.NotConnectedEdgesAsCurves = face.EdgesAllAsCurves.Where(e => !others.Any(o => CurveUtils.IsCurvesEqualAnyDirection(e, o, 0.0001))).ToList();
            }
        }
    }

    public static class CurvesAnalyzer
    {
        /// <summary>
        /// Groups the curves into closed loops of curves joined end to end; curves that close no
        /// loop are left out.
        /// </summary>
        public static void FindAllPossibleLoops(List<Curve> curves, ref List<List<Curve>> loops)
        {
            if (loops == null)
                loops = new List<List<Curve>>();
            var rest = curves.ToList();
            while (rest.Count > 0)
            {
                var chain = new List<Curve>() { rest[0] };
                rest.RemoveAt(0);
                bool grown = true;
                while (grown)
                {
                    grown = false;
                    foreach (Curve c in rest.ToList())
                        if (chain.Any(k => Touches(k, c)))
                        {
                            chain.Add(c);
                            rest.Remove(c);
                            grown = true;
                        }
                }
                if (chain.IsClosedLoop())
                    loops.Add(chain);
            }
        }

        private static bool Touches(Curve a, Curve b)
        {
            return new[] { a.GetEndPoint(0), a.GetEndPoint(1) }.Any(p => PointUtils.IsTwoPointsEqualByDoubleComparison(p, b.GetEndPoint(0), 0.0001) || PointUtils.IsTwoPointsEqualByDoubleComparison(p, b.GetEndPoint(1), 0.0001));
        }
    }
}
