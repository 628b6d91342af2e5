using Autodesk.Revit.DB;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Angles between vectors.
    /// </summary>
    public static class AngleUtils
    {
        /// <summary>
        /// The counterclockwise angle from the first vector to the second about the normal, in
        /// [0, 2pi). Both vectors are first projected onto the plane of the normal when
        /// projectOnPlane is set; inDegrees converts the result; smallest gives the smaller of the
        /// angle and its complement to a full turn.
        /// </summary>
        public static double GetAngleOnPlane(this XYZ from, XYZ to, XYZ normal, bool projectOnPlane = false, bool inDegrees = false, bool smallest = false)
        {
            XYZ n = normal.Normalize();
            XYZ a = from, b = to;
            if (projectOnPlane)
            {
                a = a - n * a.DotProduct(n);
                b = b - n * b.DotProduct(n);
            }
            double angle = System.Math.Atan2(n.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            if (angle < 0)
                angle += 2 * System.Math.PI;
            if (smallest && angle > System.Math.PI)
                angle = 2 * System.Math.PI - angle;
            return inDegrees ? angle * 180 / System.Math.PI : angle;
        }

        /// <summary>
        /// As above, about the normal of the plane.
        /// </summary>
        public static double GetAngleOnPlane(this XYZ from, XYZ to, Plane plane, bool projectOnPlane, bool inDegrees, bool smallest)
        {
            return GetAngleOnPlane(from, to, plane.Normal, projectOnPlane, inDegrees, smallest);
        }

        /// <summary>
        /// The angle between the lines of the two vectors, in [0, pi/2].
        /// </summary>
        public static double GetMinAngle(XYZ v1, XYZ v2)
        {
            double angle = v1.AngleTo(v2);
            return angle > System.Math.PI / 2 ? System.Math.PI - angle : angle;
        }

        /// <summary>
        /// Brings an angle into [0, pi): a direction and its opposite give the same angle.
        /// </summary>
        public static double RecalculateAngle(this double angle)
        {
            angle = angle % System.Math.PI;
            return angle < 0 ? angle + System.Math.PI : angle;
        }
    }
}
