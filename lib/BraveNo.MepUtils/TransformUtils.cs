using System.Linq;
using Autodesk.Revit.DB;

namespace BraveNo.MepUtils
{
    public static class TransformUtils
    {
        /// <summary>
        /// The point turned by angle (radians) about the axis through center.
        /// </summary>
        public static XYZ GetPointRotated(XYZ point, XYZ center, XYZ axis, double angle)
        {
            return Transform.CreateRotationAtPoint(axis, angle, center).OfPoint(point);
        }

        /// <summary>
        /// A model point in the project's coordinates (east-west, north-south, elevation), or with
        /// toModel a project point back in model coordinates.
        /// </summary>
        public static XYZ TransformPointByProjectLocation(XYZ point, Document doc, bool toModel)
        {
            var location = doc.ActiveProjectLocation;
            var origin = location.GetProjectPosition(XYZ.Zero);
            var toProject = Transform.CreateTranslation(new XYZ(origin.EastWest, origin.NorthSouth, origin.Elevation))
                .Multiply(Transform.CreateRotation(XYZ.BasisZ, origin.Angle));
            return toModel ? toProject.Inverse.OfPoint(point) : toProject.OfPoint(point);
        }

        /// <summary>
        /// A direct shape's placement: the transform of the first instance in its geometry, else the
        /// identity (its geometry is kept in model coordinates).
        /// </summary>
        public static Transform GetTransformForDirectShape(DirectShape shape)
        {
            var instance = shape.get_Geometry(new Options())?.OfType<GeometryInstance>().FirstOrDefault();
            return instance?.Transform ?? Transform.Identity;
        }
    }
}
