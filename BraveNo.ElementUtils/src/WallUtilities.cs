using System.Linq;
using BraveNo.Geometry;
using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    public static class WallUtilities
    {
        /// <summary>
        /// The wall's location curve moved onto its exterior face (half the width along the
        /// exterior side).
        /// </summary>
        public static Curve GetWallExteriorLocationCurve(this Wall wall) => Offset(wall, 0.5);

        /// <summary>
        /// The wall's location curve moved onto its interior face.
        /// </summary>
        public static Curve GetWallInteriorLocationCurve(this Wall wall) => Offset(wall, -0.5);

        /// <summary>
        /// The cylindrical side face of an arc wall on its exterior (interior) side: the one whose
        /// radius is that of the side's arc; null for a straight wall.
        /// </summary>
        public static CylindricalFace GetWallExteriorCylindricalFacePlane(this Wall wall) => SideCylinder(wall, GetWallExteriorLocationCurve(wall));

        public static CylindricalFace GetWallInteriorCylindricalFacePlane(this Wall wall) => SideCylinder(wall, GetWallInteriorLocationCurve(wall));

        private static CylindricalFace SideCylinder(Wall wall, Curve side)
        {
            if (!(side is Arc arc)) return null;
            return wall.GetFacesAll().OfType<CylindricalFace>()
                .FirstOrDefault(f => System.Math.Abs(f.get_Radius(0).GetLength() - arc.Radius) < 1e-6);
        }

        /// <summary>
        /// The wall's location curve moved to the wall's base (its base offset below or above the
        /// curve's level).
        /// </summary>
        public static Curve GetLocationCurveByBaseOffset(Wall wall)
        {
            var curve = (wall?.Location as LocationCurve)?.Curve;
            if (curve == null)
            {
                return null;
            }
            var offset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET)?.AsDouble() ?? 0;
            return curve.CreateTransformed(Transform.CreateTranslation(XYZ.BasisZ * offset));
        }

        private static Curve Offset(Wall wall, double widths)
        {
            var curve = (wall?.Location as LocationCurve)?.Curve;
            if (curve == null)
            {
                return null;
            }
            if (curve is Arc arc)
            {
                // An arc wall's sides are concentric arcs: the exterior side is outward when the
                // wall faces away from the centre.
                var mid = arc.Evaluate(0.5, true);
                var outward = (mid - arc.Center).Normalize();
                var sign = outward.DotProduct(wall.Orientation) >= 0 ? 1 : -1;
                var radius = arc.Radius + sign * widths * wall.Width;
                return Arc.Create(
                    arc.Center + (arc.GetEndPoint(0) - arc.Center).Normalize() * radius,
                    arc.Center + (arc.GetEndPoint(1) - arc.Center).Normalize() * radius,
                    arc.Center + outward * radius);
            }
            return curve.CreateTransformed(Transform.CreateTranslation(wall.Orientation * (widths * wall.Width)));
        }
    }
}
