using Autodesk.Revit.DB;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Two points, such as the ends of an edge or of an axis.
    /// </summary>
    public class PointsPair
    {
        public XYZ Point0 { get; set; }
        public XYZ Point1 { get; set; }

        public PointsPair(XYZ point0, XYZ point1)
        {
            Point0 = point0;
            Point1 = point1;
        }

        /// <summary>
        /// The distance between the points rounded to the given number of decimals.
        /// </summary>
        public double GetDistance(int decimals)
        {
            return System.Math.Round(Point0.DistanceTo(Point1), decimals);
        }

        /// <summary>
        /// The line between the points, running upwards (from the lower to the higher one).
        /// </summary>
        public Line ToLinePositiveZ()
        {
            return Point0.Z <= Point1.Z ? Line.CreateBound(Point0, Point1) : Line.CreateBound(Point1, Point0);
        }

        /// <summary>
        /// The unit vector from Point0 to Point1.
        /// </summary>
        public XYZ GetVector()
        {
            return VectorUtils.GetVector(Point0, Point1);
        }
    }
}
