// Stand-in for the host's API (Revit): the geometry members the vendor geometry libraries call
// (element geometry, host faces, sub-components, extrusions, project positions).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Options
    {
        public View View { get; set; }
        public ViewDetailLevel DetailLevel { get; set; }
        public bool ComputeReferences { get; set; }
    }

    /// <summary>The geometry of an element, in model coordinates.</summary>
    public partial class GeometryElement : IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> objects;

        internal GeometryElement(IEnumerable<GeometryObject> objects) { this.objects = objects.ToList(); }

        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => objects.GetEnumerator();
    }

    /// <summary>A nested family's geometry (the stand-in keeps instance geometry flat, so none is made).</summary>
    public partial class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement instanceGeometry;

        internal GeometryInstance(GeometryElement instanceGeometry) { this.instanceGeometry = instanceGeometry; }

        public GeometryElement GetInstanceGeometry() => instanceGeometry;
    }

    public partial class Element
    {
        public GeometryElement get_Geometry(Options options) => geometry.Count == 0 ? null : new GeometryElement(geometry);
    }

    public partial class Solid : IDisposable
    {
        public void Dispose() { }
    }

    public static partial class SolidUtils
    {
        /// <summary>A moved copy of the solid; its faces keep their element.</summary>
        public static Solid CreateTransformed(Solid solid, Transform transform) =>
            (Solid)Geometry.Transformed(solid, transform, solid.faces.FirstOrDefault()?.Owner);
    }

    public enum ShellLayerType
    {
        Interior = 0,
        Exterior = 1,
    }

    /// <summary>Faces of walls, floors, roofs and ceilings, found on their solids by normal.</summary>
    public static partial class HostObjectUtils
    {
        /// <summary>The faces turned to the wall's exterior (its orientation) or interior.</summary>
        public static IList<Reference> GetSideFaces(HostObject hostObject, ShellLayerType sideType)
        {
            XYZ outward = (hostObject as Wall)?.Orientation ?? XYZ.BasisY;
            if (sideType == ShellLayerType.Interior) outward = outward.Negate();
            return FacesBy(hostObject, n => n.IsAlmostEqualTo(outward, 1e-6));
        }

        public static IList<Reference> GetTopFaces(HostObject hostObject) => FacesBy(hostObject, n => n.Z > 1e-6);

        public static IList<Reference> GetBottomFaces(HostObject hostObject) => FacesBy(hostObject, n => n.Z < -1e-6);

        private static IList<Reference> FacesBy(HostObject hostObject, Func<XYZ, bool> normal) =>
            hostObject.geometry.OfType<Solid>().SelectMany(s => s.faces).OfType<PlanarFace>()
                .Where(f => normal(f.FaceNormal)).Select(f => f.Reference).ToList();
    }

    public partial class FamilyInstance
    {
        /// <summary>The instances nested in this one (their SuperComponent is this instance).</summary>
        public ICollection<ElementId> GetSubComponentIds() =>
            new FilteredElementCollector(Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(i => i.superComponentId == Id).Select(i => i.Id).ToList();
    }

    public partial class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> curves = new List<Curve>();

        public void Append(Curve curve) => curves.Add(curve);
        public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => curves.GetEnumerator();
    }

    public static partial class GeometryCreationUtilities
    {
        /// <summary>
        /// The solid swept by a rectangular loop along the direction (stand-in: rectangles only,
        /// the direction perpendicular to them).
        /// </summary>
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            List<Curve> edges = profileLoops[0].ToList();
            if (edges.Count != 4 || edges.Any(e => !(e is Line)))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The stand-in extrudes rectangles only.");
            XYZ origin = edges[0].GetEndPoint(0);
            XYZ z = extrusionDir.Normalize();
            XYZ x = (edges[0].GetEndPoint(1) - origin).Normalize();
            XYZ y = z.CrossProduct(x);
            var corners = edges.Select(e => e.GetEndPoint(0) - origin).ToList();
            var box = new BoundingBoxXYZ
            {
                Transform = new Transform(origin, x, y, z),
                Min = new XYZ(corners.Min(c => c.DotProduct(x)), corners.Min(c => c.DotProduct(y)), 0),
                Max = new XYZ(corners.Max(c => c.DotProduct(x)), corners.Max(c => c.DotProduct(y)), extrusionDist),
            };
            return Solid.CreateBox(box);
        }
    }

    public partial class ProjectPosition
    {
        public ProjectPosition(double eastWest, double northSouth, double elevation, double angle)
        {
            EastWest = eastWest; NorthSouth = northSouth; Elevation = elevation; Angle = angle;
        }

        public double EastWest { get; set; }
        public double NorthSouth { get; set; }
        public double Elevation { get; set; }
        public double Angle { get; set; }
    }

    /// <summary>The project's location: the stand-in's survey point is the model origin.</summary>
    public partial class ProjectLocation
    {
        public ProjectPosition GetProjectPosition(XYZ point) => new ProjectPosition(point.X, point.Y, point.Z, 0);
    }

    public partial class Document
    {
        public ProjectLocation ActiveProjectLocation { get; } = new ProjectLocation();
    }
}
