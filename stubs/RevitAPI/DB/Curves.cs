// Stand-in for the host's API (Revit): geometry objects and curves (lines, arcs, splines as polylines).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.DB
{
    public partial class GeometryObject
    {
        public static bool operator ==(GeometryObject left, GeometryObject right) => ReferenceEquals(left, right);
        public static bool operator !=(GeometryObject left, GeometryObject right) => !ReferenceEquals(left, right);
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    }

    /// <summary>A curve given by a parameter range; bound curves have two end points.</summary>
    public abstract partial class Curve : GeometryObject
    {
        /// <summary>The shortest curve the host makes (Application.ShortCurveTolerance), in feet.</summary>
        internal const double ShortCurveTolerance = 0.00256026455729167;

        public bool IsBound { get; protected set; } = true;

        /// <summary>Raw parameter range of the bound curve.</summary>
        protected double Start, End;

        public double Length => IsBound ? Math.Abs(End - Start) * ParameterScale : double.PositiveInfinity;
        public double ApproximateLength => Length;

        /// <summary>Length per unit of raw parameter.</summary>
        internal abstract double ParameterScale { get; }

        /// <summary>The point at a raw parameter.</summary>
        internal abstract XYZ PointAt(double parameter);

        /// <summary>The raw parameter of the curve point nearest to the point, on the unbound curve.</summary>
        internal abstract double ParameterOf(XYZ point);

        internal abstract Curve Transformed(Transform transform);

        public double GetEndParameter(int index) => index == 0 ? Start : End;

        public XYZ GetEndPoint(int index)
        {
            if (!IsBound) throw new InvalidOperationException("The curve is unbound.");
            return PointAt(index == 0 ? Start : End);
        }

        public XYZ Evaluate(double parameter, bool normalized) => PointAt(normalized ? Start + (End - Start) * parameter : parameter);

        public Curve Clone() => (Curve)MemberwiseClone();

        public Curve CreateTransformed(Transform transform) => Transformed(transform);

        public void MakeUnbound() => IsBound = false;

        public void MakeBound(double startParameter, double endParameter)
        {
            Start = startParameter; End = endParameter; IsBound = true;
        }

        /// <summary>The nearest point of the curve (clamped to its ends when bound).</summary>
        public IntersectionResult Project(XYZ point)
        {
            double t = ParameterOf(point);
            if (IsBound) t = Math.Max(Math.Min(Start, End), Math.Min(Math.Max(Start, End), t));
            XYZ nearest = PointAt(t);
            return new IntersectionResult(nearest, t, nearest.DistanceTo(point));
        }

        public double Distance(XYZ point) => Project(point).Distance;

        public virtual IList<XYZ> Tessellate() => new List<XYZ> { GetEndPoint(0), GetEndPoint(1) };
    }

    public partial class Line : Curve
    {
        private Line(XYZ origin, XYZ direction) { Origin = origin; Direction = direction.Normalize(); }

        public XYZ Origin { get; private set; }
        public XYZ Direction { get; private set; }

        internal override double ParameterScale => 1;

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            double length = endpoint1.DistanceTo(endpoint2);
            if (length < ShortCurveTolerance)
                throw new ArgumentsInconsistentException("Curve length is too small for Revit's tolerance (as identified by Application.ShortCurveTolerance).");
            return new Line(endpoint1, endpoint2 - endpoint1) { Start = 0, End = length };
        }

        public static Line CreateUnbound(XYZ origin, XYZ direction) =>
            new Line(origin, direction) { IsBound = false, Start = 0, End = 1 };

        internal override XYZ PointAt(double parameter) => Origin + Direction * parameter;

        internal override double ParameterOf(XYZ point) => (point - Origin).DotProduct(Direction);

        internal override Curve Transformed(Transform transform) =>
            new Line(transform.OfPoint(Origin), transform.OfVector(Direction)) { Start = Start, End = End, IsBound = IsBound };
    }

    public partial class Arc : Curve
    {
        private Arc(XYZ center, double radius, XYZ xDirection, XYZ yDirection, double startAngle, double endAngle)
        {
            Center = center; Radius = radius; XDirection = xDirection.Normalize(); YDirection = yDirection.Normalize();
            Normal = XDirection.CrossProduct(YDirection); Start = startAngle; End = endAngle;
        }

        public XYZ Center { get; private set; }
        public double Radius { get; private set; }
        public XYZ XDirection { get; private set; }
        public XYZ YDirection { get; private set; }
        public XYZ Normal { get; private set; }

        internal override double ParameterScale => Radius;

        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis) =>
            new Arc(center, radius, xAxis, yAxis, startAngle, endAngle);

        public static Arc Create(Plane plane, double radius, double startAngle, double endAngle) =>
            new Arc(plane.Origin, radius, plane.XVec, plane.YVec, startAngle, endAngle);

        /// <summary>The arc from end0 to end1 through pointOnArc.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            XYZ a = end0 - pointOnArc, b = end1 - pointOnArc;
            XYZ n = a.CrossProduct(b);
            if (n.IsZeroLength()) throw new ArgumentsInconsistentException("The points are collinear.");
            XYZ center = pointOnArc + (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(n) / (2 * n.DotProduct(n));
            double radius = center.DistanceTo(end0);
            XYZ normal = (pointOnArc - end0).CrossProduct(end1 - pointOnArc).Normalize();
            XYZ x = (end0 - center).Normalize();
            var arc = new Arc(center, radius, x, normal.CrossProduct(x), 0, 0);
            arc.End = arc.AngleOf(end1);
            return arc;
        }

        private double AngleOf(XYZ point)
        {
            XYZ v = point - Center;
            double angle = Math.Atan2(v.DotProduct(YDirection), v.DotProduct(XDirection));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        internal override XYZ PointAt(double parameter) =>
            Center + XDirection * (Radius * Math.Cos(parameter)) + YDirection * (Radius * Math.Sin(parameter));

        internal override double ParameterOf(XYZ point)
        {
            double angle = AngleOf(point);
            if (!IsBound) return angle;
            if (angle < Start) angle += 2 * Math.PI;
            if (angle <= End) return angle;
            // Outside the arc: the nearer end.
            return PointAt(Start).DistanceTo(point) <= PointAt(End).DistanceTo(point) ? Start : End;
        }

        internal override Curve Transformed(Transform transform) =>
            new Arc(transform.OfPoint(Center), Radius * transform.BasisX.GetLength(), transform.OfVector(XDirection),
                transform.OfVector(YDirection), Start, End) { IsBound = IsBound };

        public override IList<XYZ> Tessellate()
        {
            double end = IsBound ? End : Start + 2 * Math.PI;
            int segments = Math.Max(2, (int)Math.Ceiling(Math.Abs(end - Start) / (Math.PI / 36)));
            return Enumerable.Range(0, segments + 1).Select(i => PointAt(Start + (end - Start) * i / segments)).ToList();
        }
    }

    /// <summary>A spline through its control points, evaluated as the polyline through them.</summary>
    public partial class HermiteSpline : Curve
    {
        private readonly List<XYZ> points;

        private HermiteSpline(IList<XYZ> controlPoints)
        {
            points = controlPoints.ToList();
            Start = 0; End = points.Count - 1;
        }

        public IList<XYZ> ControlPoints => points.ToList();

        public static HermiteSpline Create(IList<XYZ> controlPoints, bool periodic) => new HermiteSpline(controlPoints);

        internal override double ParameterScale => (End - Start) == 0 ? 0 : PolylineLength() / (End - Start);

        private double PolylineLength()
        {
            double sum = 0;
            for (int i = 1; i < points.Count; i++) sum += points[i - 1].DistanceTo(points[i]);
            return sum;
        }

        internal override XYZ PointAt(double parameter)
        {
            int i = Math.Max(0, Math.Min(points.Count - 2, (int)Math.Floor(parameter)));
            return points[i] + (points[i + 1] - points[i]) * (parameter - i);
        }

        internal override double ParameterOf(XYZ point)
        {
            double best = 0, bestDistance = double.MaxValue;
            for (int i = 0; i + 1 < points.Count; i++)
            {
                XYZ d = points[i + 1] - points[i];
                double len2 = d.DotProduct(d);
                double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, (point - points[i]).DotProduct(d) / len2));
                double distance = (points[i] + d * t).DistanceTo(point);
                if (distance < bestDistance) { bestDistance = distance; best = i + t; }
            }
            return best;
        }

        internal override Curve Transformed(Transform transform) => new HermiteSpline(points.Select(transform.OfPoint).ToList());

        public override IList<XYZ> Tessellate() => ControlPoints;
    }
}
