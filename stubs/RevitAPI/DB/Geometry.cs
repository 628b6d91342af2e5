// Stand-in for the host's API (Revit): faces with straight or circular edge loops, box solids and references.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class GeometryObject
    {
        /// <summary>The element whose geometry this is (gives faces their references).</summary>
        internal Element Owner { get; set; }
    }

    /// <summary>Points to an element, or to a face of its geometry.</summary>
    public partial class Reference
    {
        public Reference(Element element) { ElementId = element.Id; }

        internal Reference(ElementId elementId, GeometryObject target) { ElementId = elementId; Target = target; }

        public ElementId ElementId { get; private set; }
        public ElementId LinkedElementId { get; private set; } = ElementId.InvalidElementId;
        internal GeometryObject Target { get; private set; }

        /// <summary>This reference (of an element in a linked document) as seen from the host document.</summary>
        public Reference CreateLinkReference(RevitLinkInstance linkInstance) =>
            new Reference(linkInstance.Id, Target) { LinkedElementId = ElementId };

        /// <summary>The reference inside the linked document.</summary>
        public Reference CreateReferenceInLink() =>
            LinkedElementId == ElementId.InvalidElementId ? throw new InvalidOperationException("Not a link reference.") : new Reference(LinkedElementId, Target);

        public string ConvertToStableRepresentation(Document document) =>
            (document.GetElement(ElementId)?.UniqueId ?? ElementId.ToString())
            + (Target is Face face && Target.Owner != null ? ":" + Target.Owner.geometry.OfType<Solid>().SelectMany(s => s.faces).ToList().IndexOf(face) : "");
    }

    public abstract partial class Face : GeometryObject
    {
        internal List<List<Curve>> loops = new List<List<Curve>>();
        private Reference reference;

        public Reference Reference => Owner == null ? null : reference ?? (reference = new Reference(Owner.Id, this));

        public EdgeArrayArray EdgeLoops
        {
            get
            {
                var result = new EdgeArrayArray();
                foreach (List<Curve> loop in loops)
                {
                    var edges = new EdgeArray();
                    foreach (Curve curve in loop) edges.Append(new Edge(curve));
                    result.Append(edges);
                }
                return result;
            }
        }

        public abstract double Area { get; }
        public abstract XYZ ComputeNormal(UV point);
        public abstract XYZ Evaluate(UV point);
        internal abstract Face Transformed(Transform transform);

        public bool IsTwoSided => false;
    }

    public partial class PlanarFace : Face
    {
        public XYZ Origin { get; private set; }
        public XYZ XVector { get; private set; }
        public XYZ YVector { get; private set; }
        public XYZ FaceNormal { get; private set; }

        /// <summary>A face bounded by polygons (the first is the outer loop, counterclockwise about the normal).</summary>
        public static PlanarFace Create(IList<IList<XYZ>> polygons)
        {
            IList<XYZ> outer = polygons[0];
            XYZ normal = XYZ.Zero;
            for (int i = 0; i < outer.Count; i++) normal = normal + outer[i].CrossProduct(outer[(i + 1) % outer.Count]);
            normal = normal.Normalize();
            XYZ x = (outer[1] - outer[0]).Normalize();
            var face = new PlanarFace { Origin = outer[0], XVector = x, YVector = normal.CrossProduct(x), FaceNormal = normal };
            foreach (IList<XYZ> polygon in polygons)
                face.loops.Add(polygon.Select((p, i) => (Curve)Line.CreateBound(p, polygon[(i + 1) % polygon.Count])).ToList());
            return face;
        }

        public override double Area
        {
            get
            {
                double area = 0;
                foreach (List<Curve> loop in loops)
                {
                    XYZ sum = XYZ.Zero;
                    foreach (Curve edge in loop) sum = sum + edge.GetEndPoint(0).CrossProduct(edge.GetEndPoint(1));
                    area += sum.DotProduct(FaceNormal) / 2;
                }
                return Math.Abs(area);
            }
        }

        public override XYZ ComputeNormal(UV point) => FaceNormal;

        public override XYZ Evaluate(UV point) => Origin + XVector * point.U + YVector * point.V;

        internal override Face Transformed(Transform transform) => new PlanarFace
        {
            Origin = transform.OfPoint(Origin), XVector = transform.OfVector(XVector), YVector = transform.OfVector(YVector),
            FaceNormal = transform.OfVector(FaceNormal), loops = loops.Select(l => l.Select(c => c.CreateTransformed(transform)).ToList()).ToList(),
        };
    }

    /// <summary>The side of a cylinder: points Origin + Radius·(cos u·X + sin u·Y) + v·Axis.</summary>
    public partial class CylindricalFace : Face
    {
        private XYZ xRadius, yRadius;
        private double height;

        public XYZ Origin { get; private set; }
        public XYZ Axis { get; private set; }

        public XYZ get_Radius(int index) => index == 0 ? xRadius : yRadius;

        public static CylindricalFace Create(XYZ origin, XYZ axis, double radius, double height)
        {
            Plane plane = Plane.CreateByNormalAndOrigin(axis, origin);
            var face = new CylindricalFace { Origin = origin, Axis = axis.Normalize(), xRadius = plane.XVec * radius, yRadius = plane.YVec * radius, height = height };
            face.loops.Add(new List<Curve> { Arc.Create(origin, radius, 0, 2 * Math.PI, plane.XVec, plane.YVec) });
            face.loops.Add(new List<Curve> { Arc.Create(origin + face.Axis * height, radius, 0, 2 * Math.PI, plane.XVec, plane.YVec) });
            return face;
        }

        public override double Area => 2 * Math.PI * xRadius.GetLength() * height;

        public override XYZ ComputeNormal(UV point) => (xRadius * Math.Cos(point.U) + yRadius * Math.Sin(point.U)).Normalize();

        public override XYZ Evaluate(UV point) => Origin + xRadius * Math.Cos(point.U) + yRadius * Math.Sin(point.U) + Axis * point.V;

        internal override Face Transformed(Transform transform) => new CylindricalFace
        {
            Origin = transform.OfPoint(Origin), Axis = transform.OfVector(Axis), xRadius = transform.OfVector(xRadius),
            yRadius = transform.OfVector(yRadius), height = height, loops = loops.Select(l => l.Select(c => c.CreateTransformed(transform)).ToList()).ToList(),
        };
    }

    /// <summary>A face swept by a line between two curves (kept as its boundary).</summary>
    public partial class RuledFace : Face
    {
        private Curve first, second;

        public static RuledFace Create(Curve curve0, Curve curve1)
        {
            var face = new RuledFace { first = curve0, second = curve1 };
            face.loops.Add(new List<Curve> { curve0, Line.CreateBound(curve0.GetEndPoint(1), curve1.GetEndPoint(1)), curve1,
                Line.CreateBound(curve1.GetEndPoint(0), curve0.GetEndPoint(0)) });
            return face;
        }

        public Curve get_Curve(int index) => index == 0 ? first : second;

        public override double Area => first.Length * first.GetEndPoint(0).DistanceTo(second.GetEndPoint(0));

        public override XYZ Evaluate(UV point)
        {
            XYZ a = first.Evaluate(point.U, true), b = second.Evaluate(point.U, true);
            return a + (b - a) * point.V;
        }

        public override XYZ ComputeNormal(UV point)
        {
            XYZ along = first.Evaluate(Math.Min(1, point.U + 0.01), true) - first.Evaluate(Math.Max(0, point.U - 0.01), true);
            XYZ across = second.Evaluate(point.U, true) - first.Evaluate(point.U, true);
            return along.CrossProduct(across).Normalize();
        }

        internal override Face Transformed(Transform transform)
        {
            var face = Create(first.CreateTransformed(transform), second.CreateTransformed(transform));
            return face;
        }
    }

    public partial class Edge : GeometryObject
    {
        private readonly Curve curve;

        internal Edge(Curve curve) { this.curve = curve; }

        public double ApproximateLength => curve.Length;
        public Curve AsCurve() => curve.Clone();
        public IList<XYZ> Tessellate() => curve.Tessellate();
        public XYZ Evaluate(double parameter) => curve.Evaluate(parameter, true);
    }

    public partial class EdgeArray : System.Collections.IEnumerable
    {
        private readonly List<Edge> items = new List<Edge>();

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public Edge get_Item(int index) => items[index];
        public void Append(Edge item) => items.Add(item);
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public partial class EdgeArrayArray : System.Collections.IEnumerable
    {
        private readonly List<EdgeArray> items = new List<EdgeArray>();

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public EdgeArray get_Item(int index) => items[index];
        public void Append(EdgeArray item) => items.Add(item);
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public partial class FaceArray : System.Collections.IEnumerable
    {
        private readonly List<Face> items;

        internal FaceArray(IEnumerable<Face> faces) { items = faces.ToList(); }

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public Face get_Item(int index) => items[index];
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A box solid: an axis-aligned box in the coordinate system of its transform.</summary>
    public partial class Solid : GeometryObject
    {
        internal List<Face> faces = new List<Face>();

        internal BoundingBoxXYZ Box { get; private set; }

        /// <summary>The solid filling the box (stand-in: the only solids are boxes).</summary>
        public static Solid CreateBox(BoundingBoxXYZ box)
        {
            var solid = new Solid { Box = new BoundingBoxXYZ { Min = box.Min, Max = box.Max, Transform = new Transform(box.Transform) } };
            XYZ a = box.Min, b = box.Max;
            Func<double, double, double, XYZ> p = (x, y, z) => box.Transform.OfPoint(new XYZ(x, y, z));
            var quads = new[]
            {
                new[] { p(a.X, a.Y, a.Z), p(a.X, b.Y, a.Z), p(b.X, b.Y, a.Z), p(b.X, a.Y, a.Z) }, // bottom, normal -Z
                new[] { p(a.X, a.Y, b.Z), p(b.X, a.Y, b.Z), p(b.X, b.Y, b.Z), p(a.X, b.Y, b.Z) }, // top, +Z
                new[] { p(a.X, a.Y, a.Z), p(b.X, a.Y, a.Z), p(b.X, a.Y, b.Z), p(a.X, a.Y, b.Z) }, // front, -Y
                new[] { p(a.X, b.Y, a.Z), p(a.X, b.Y, b.Z), p(b.X, b.Y, b.Z), p(b.X, b.Y, a.Z) }, // back, +Y
                new[] { p(a.X, a.Y, a.Z), p(a.X, a.Y, b.Z), p(a.X, b.Y, b.Z), p(a.X, b.Y, a.Z) }, // left, -X
                new[] { p(b.X, a.Y, a.Z), p(b.X, b.Y, a.Z), p(b.X, b.Y, b.Z), p(b.X, a.Y, b.Z) }, // right, +X
            };
            foreach (XYZ[] quad in quads)
            {
                PlanarFace face = PlanarFace.Create(new List<IList<XYZ>> { quad });
                solid.faces.Add(face);
            }
            return solid;
        }

        public FaceArray Faces => new FaceArray(faces);

        public EdgeArray Edges
        {
            get
            {
                var edges = new EdgeArray();
                foreach (Face face in faces) foreach (EdgeArray loop in face.EdgeLoops) foreach (Edge edge in loop) edges.Append(edge);
                return edges;
            }
        }

        public double Volume => Box == null ? 0 : Math.Abs((Box.Max.X - Box.Min.X) * (Box.Max.Y - Box.Min.Y) * (Box.Max.Z - Box.Min.Z) * Box.Transform.Determinant);
        public double SurfaceArea => faces.Sum(f => f.Area);

        /// <summary>The parts of the curve inside the box (curved curves as chords of their tessellation).</summary>
        public SolidCurveIntersection IntersectWithCurve(Curve curve, SolidCurveIntersectionOptions options)
        {
            var result = new SolidCurveIntersection();
            if (Box == null) return result;
            Transform toLocal = Box.Transform.Inverse;
            if (curve is Line line)
            {
                double t0 = line.IsBound ? line.GetEndParameter(0) : double.NegativeInfinity;
                double t1 = line.IsBound ? line.GetEndParameter(1) : double.PositiveInfinity;
                XYZ origin = toLocal.OfPoint(line.Origin), direction = toLocal.OfVector(line.Direction);
                if (Clip(origin, direction, ref t0, ref t1) && t1 - t0 >= Curve.ShortCurveTolerance)
                    result.segments.Add(Line.CreateBound(line.Origin + line.Direction * t0, line.Origin + line.Direction * t1));
                return result;
            }
            IList<XYZ> points = curve.Tessellate();
            for (int i = 0; i + 1 < points.Count; i++)
            {
                XYZ from = toLocal.OfPoint(points[i]), to = toLocal.OfPoint(points[i + 1]);
                double t0 = 0, t1 = 1;
                if (!Clip(from, to - from, ref t0, ref t1) || t1 - t0 < 1e-12) continue;
                XYZ start = points[i] + (points[i + 1] - points[i]) * t0, end = points[i] + (points[i + 1] - points[i]) * t1;
                if (start.DistanceTo(end) >= Curve.ShortCurveTolerance) result.segments.Add(Line.CreateBound(start, end));
            }
            return result;
        }

        /// <summary>Clips the parameter range of origin + t·direction to the box (slab method).</summary>
        private bool Clip(XYZ origin, XYZ direction, ref double t0, ref double t1)
        {
            for (int axis = 0; axis < 3; axis++)
            {
                double o = origin[axis], d = direction[axis], min = Box.Min[axis], max = Box.Max[axis];
                if (Math.Abs(d) < 1e-12)
                {
                    if (o < min - 1e-9 || o > max + 1e-9) return false;
                    continue;
                }
                double a = (min - o) / d, b = (max - o) / d;
                t0 = Math.Max(t0, Math.Min(a, b));
                t1 = Math.Min(t1, Math.Max(a, b));
            }
            return t0 <= t1;
        }
    }

    public partial class SolidCurveIntersectionOptions
    {
        public SolidCurveIntersectionOptions() { }
    }

    public partial class SolidCurveIntersection : IEnumerable<Curve>
    {
        internal readonly List<Curve> segments = new List<Curve>();

        public int SegmentCount => segments.Count;
        public Curve GetCurveSegment(int index) => segments[index];
        public IEnumerator<Curve> GetEnumerator() => segments.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => segments.GetEnumerator();
    }

    internal static partial class Geometry
    {
        /// <summary>A moved copy of a geometry object, owned by the element.</summary>
        internal static GeometryObject Transformed(GeometryObject source, Transform transform, Element owner)
        {
            GeometryObject result;
            switch (source)
            {
                case Solid solid when solid.Box != null:
                    result = Solid.CreateBox(new BoundingBoxXYZ { Min = solid.Box.Min, Max = solid.Box.Max, Transform = transform * solid.Box.Transform });
                    break;
                case Face face: result = face.Transformed(transform); break;
                case Curve curve: result = curve.CreateTransformed(transform); break;
                default: result = source; break;
            }
            Own(result, owner);
            return result;
        }

        internal static void Own(GeometryObject geometry, Element owner)
        {
            geometry.Owner = owner;
            if (geometry is Solid solid) foreach (Face face in solid.faces) face.Owner = owner;
        }
    }

    public partial class Element
    {
        /// <summary>Adds a solid, face or curve to the element's geometry (building a document).</summary>
        public void AddGeometry(GeometryObject geometryObject)
        {
            Geometry.Own(geometryObject, this);
            geometry.Add(geometryObject);
        }
    }
}
