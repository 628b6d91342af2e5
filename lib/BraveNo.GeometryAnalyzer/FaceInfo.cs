using Autodesk.Revit.DB;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.Analyzers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.GeometryAnalyzer.Models
{
    /// <summary>
    /// A face with its reference, element and the transform from the face's coordinates to the
    /// model; the normal, centre and edges are given in model coordinates.
    /// </summary>
    public class FaceInfo
    {
        public Face F { get; private set; }
        public Reference R { get; private set; }
        public Element E { get; private set; }
        public Transform T { get; private set; }

        /// <summary>
        /// The normal in model coordinates; null when the face has none.
        /// </summary>
        public XYZ N { get; private set; }

        /// <summary>
        /// The centre of the edge points in model coordinates.
        /// </summary>
        public XYZ C { get; private set; }

        /// <summary>
        /// The plane of a planar face in model coordinates; null for other faces.
        /// </summary>
        public Plane P => F is PlanarFace pf ? PlaneUtils.NewPlane(N, T.OfPoint(pf.Origin)) : null;

        public List<Edge> EdgesAll { get; private set; } = new List<Edge>();

        /// <summary>
        /// The edges (in model coordinates) that no other face of the set shares; filled by
        /// JoinedFacesInfo.CollectJoinedFaces.
        /// </summary>
        public List<Curve> NotConnectedEdgesAsCurves { get; internal set; } = new List<Curve>();

        public List<Curve> EdgesAllAsCurves => EdgesAll.Select(e => Transform(e.AsCurve())).ToList();

        public FaceInfo(Face face, Reference reference, Element element, Transform transform = null)
        {
            F = face;
            R = reference;
            E = element;
            T = transform ?? Autodesk.Revit.DB.Transform.Identity;
            if (face != null)
            {
                XYZ normal = face.GetNormal();
                N = normal == null ? null : T.OfVector(normal).Normalize();
                C = face.GetFaceCenter(T);
                foreach (EdgeArray loop in face.EdgeLoops)
                    foreach (Edge edge in loop)
                        EdgesAll.Add(edge);
            }
        }

        private Curve Transform(Curve curve)
        {
            return T.IsIdentity ? curve : curve.CreateTransformed(T);
        }

        /// <summary>
        /// The side faces of a wall (Interior, Exterior) or the top or bottom faces of a floor,
        /// roof or ceiling (Top, Bottom); empty for other layers or a null host.
        /// </summary>
        public static List<FaceInfo> GetFacesInfo(HostObject host, LayerType layer)
        {
            var result = new List<FaceInfo>();
            if (host == null)
                return result;
            IList<Reference> references;
            switch (layer)
            {
                case LayerType.Interior: references = HostObjectUtils.GetSideFaces(host, ShellLayerType.Interior); break;
                case LayerType.Exterior: references = HostObjectUtils.GetSideFaces(host, ShellLayerType.Exterior); break;
                case LayerType.Top: references = HostObjectUtils.GetTopFaces(host); break;
                case LayerType.Bottom: references = HostObjectUtils.GetBottomFaces(host); break;
                default: return result;
            }
            foreach (Reference reference in references)
                if (host.GetGeometryObjectFromReference(reference) is Face face)
                    result.Add(new FaceInfo(face, reference, host));
            return result;
        }

        /// <summary>
        /// All faces of the element's visible solids. For a family instance the faces are given in
        /// its symbol's coordinates unless inModelCoordinates is set, and transform is set to the
        /// instance transform that carries them into the model.
        /// </summary>
        public static List<FaceInfo> GetFacesAll(Element element, ref Transform transform, bool inModelCoordinates, View view, ViewDetailLevel detailLevel)
        {
            transform = Autodesk.Revit.DB.Transform.Identity;
            List<Solid> solids;
            if (!inModelCoordinates && element is Instance instance)
            {
                transform = instance.GetTransform();
                solids = SolidUtilities.GetVisibleSolids(element, transform.Inverse, view, detailLevel);
            }
            else
            {
                solids = SolidUtilities.GetVisibleSolids(element, Autodesk.Revit.DB.Transform.Identity, view, detailLevel);
            }
            return solids.SelectMany(s => s.Faces.Cast<Face>()).Select(f => new FaceInfo(f, f.Reference, element)).ToList();
        }

        /// <summary>
        /// The faces the curve meets and the points where it meets each; faces it misses are left
        /// out.
        /// </summary>
        public static List<Tuple<FaceInfo, List<XYZ>>> FindIntersections(Curve curve, List<FaceInfo> faces)
        {
            return Find(curve, faces, false);
        }

        /// <summary>
        /// As FindIntersections, with each planar face taken as its whole plane.
        /// </summary>
        public static List<Tuple<FaceInfo, List<XYZ>>> FindIntersectionsByFacePlanes(Curve curve, List<FaceInfo> faces)
        {
            return Find(curve, faces, true);
        }

        private static List<Tuple<FaceInfo, List<XYZ>>> Find(Curve curve, List<FaceInfo> faces, bool byPlanes)
        {
            var result = new List<Tuple<FaceInfo, List<XYZ>>>();
            if (!(curve is Line line) || faces == null)
                return result;
            foreach (FaceInfo fi in faces.Where(f => f?.F != null))
            {
                Line local = fi.T.IsIdentity ? line : (Line)line.CreateTransformed(fi.T.Inverse);
                List<XYZ> points;
                if (byPlanes)
                {
                    XYZ p = fi.F is PlanarFace pf ? IntersectionUtils.CurvePlaneIntersection(local, PlaneUtils.NewPlane(pf.FaceNormal, pf.Origin), !local.IsBound) : null;
                    points = p == null ? new List<XYZ>() : new List<XYZ>() { p };
                }
                else
                {
                    points = IntersectionUtils.FindIntersectionMethod(local, fi.F);
                }
                if (points.Count > 0)
                    result.Add(new Tuple<FaceInfo, List<XYZ>>(fi, points.Select(fi.T.OfPoint).ToList()));
            }
            return result;
        }

        /// <summary>
        /// The direction across the plane perpendicular to the slope direction (normal x slope).
        /// </summary>
        public static void DefineRightDirectionVectorByFacePlaneAndSlopeDirection(FaceInfo faceInfo, Plane plane, XYZ slopeDirection, out XYZ rightToLeft)
        {
            rightToLeft = plane.Normal.CrossProduct(slopeDirection).Normalize();
        }

        /// <summary>
        /// The direction up the plane (the Z axis projected onto it) and the direction across it
        /// (normal x up).
        /// </summary>
        public static void DefineSlopeAndRightDirectionVectorsByFacePlaneAndBasisZ(FaceInfo faceInfo, Plane plane, out XYZ bottomToTop, out XYZ rightToLeft)
        {
            bottomToTop = plane.Origin.GetSlopeVector(plane.Normal);
            rightToLeft = bottomToTop == null ? null : plane.Normal.CrossProduct(bottomToTop).Normalize();
        }
    }
}
