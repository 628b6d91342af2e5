using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils.StorageClasses
{
    /// <summary>
    /// A point or vector as three numbers, so it can be saved as XML.
    /// </summary>
    public class XYZPoint
    {
        public XYZPoint()
        {
        }

        /// <summary>
        /// A null point gives the origin.
        /// </summary>
        public XYZPoint(XYZ point)
        {
            if (point != null)
            {
                X = point.X;
                Y = point.Y;
                Z = point.Z;
            }
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        [XmlIgnore]
        public XYZ XYZ => GetXYZ();

        public XYZ GetXYZ() => new XYZ(X, Y, Z);
    }

    /// <summary>
    /// The two end points of a straight location line.
    /// </summary>
    public class LinePoints
    {
        public LinePoints()
        {
        }

        public LinePoints(XYZ p0, XYZ p1)
        {
            P0 = new XYZPoint(p0);
            P1 = new XYZPoint(p1);
        }

        public LinePoints(Curve line) : this(line.GetEndPoint(0), line.GetEndPoint(1))
        {
        }

        public XYZPoint P0 { get; set; }

        public XYZPoint P1 { get; set; }

        public Line GetGeometryLine() => Line.CreateBound(P0.GetXYZ(), P1.GetXYZ());
    }

    /// <summary>
    /// The control points of a spline location curve.
    /// </summary>
    public class HermiteSplineLine
    {
        public HermiteSplineLine()
        {
        }

        public HermiteSplineLine(HermiteSpline spline)
        {
            ControlPoints = spline.ControlPoints.Select(x => new XYZPoint(x)).ToList();
        }

        public List<XYZPoint> ControlPoints { get; set; } = new List<XYZPoint>();
    }
}
