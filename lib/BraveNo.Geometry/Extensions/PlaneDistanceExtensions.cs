using Autodesk.Revit.DB;

namespace BraveNo.Geometry.Extensions
{
    /// <summary>
    /// Distances between points and planes.
    /// </summary>
    public static class PlaneDistanceExtensions
    {
        public static double DistanceTo(this Plane plane, XYZ point)
        {
            return System.Math.Abs(plane.GetSignedDistance(point));
        }

        /// <summary>
        /// Distance from the point to the plane, negative behind it when signed is set.
        /// </summary>
        public static double DistanceTo(this XYZ point, Plane plane, bool signed)
        {
            return signed ? plane.GetSignedDistance(point) : DistanceTo(plane, point);
        }
    }
}
