using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    public static class HostObjectUtilities
    {
        /// <summary>
        /// The thickness of a wall, floor, roof or ceiling (its type's layers); 0 for other
        /// elements.
        /// </summary>
        public static double GetHostThickness(this Element host)
        {
            if (host is Wall wall)
            {
                return wall.Width;
            }
            if (host is HostObject)
            {
                return (host.Document.GetElement(host.GetTypeId()) as HostObjAttributes)?.GetCompoundStructure()?.GetWidth() ?? 0;
            }
            return 0;
        }

        /// <summary>
        /// The total width of the layers of the wall's type.
        /// </summary>
        public static double GetCompoundThicknessFromLayers(this Wall wall)
        {
            return (wall?.Document.GetElement(wall.GetTypeId()) as HostObjAttributes)?.GetCompoundStructure()?.GetWidth() ?? 0;
        }

        /// <summary>
        /// The direction from the host's bottom to its top: up for a wall, up the slope of the top
        /// face of a floor or roof; null for a flat one.
        /// </summary>
        public static XYZ GetHostObjectBottomToTopVector(HostObject host)
        {
            if (host is Wall)
            {
                return XYZ.BasisZ;
            }
            return host == null ? null : GetTopFaceUpSlope(host);
        }

        /// <summary>
        /// The steepest way up the host's largest planar top face; null when that face is flat.
        /// </summary>
        internal static XYZ GetTopFaceUpSlope(HostObject host)
        {
            var face = HostObjectUtils.GetTopFaces(host)
                .Select(r => host.GetGeometryObjectFromReference(r) as PlanarFace)
                .Where(f => f != null)
                .OrderByDescending(f => f.Area)
                .FirstOrDefault();
            if (face == null) return null;
            var normal = face.FaceNormal;
            var upSlope = XYZ.BasisZ - normal * normal.DotProduct(XYZ.BasisZ);
            return upSlope.GetLength() < 1e-9 ? null : upSlope.Normalize();
        }

        /// <summary>
        /// The cylindrical face through the arc: the side of the arc's region extruded 100 feet
        /// along its axis, centred on the arc.
        /// </summary>
        public static CylindricalFace GetCylindricalFaceOnArc(Arc arc)
        {
            if (arc == null) return null;
            var axis = arc.Normal;
            var lowered = arc.CreateTransformed(Transform.CreateTranslation(axis.Negate() * 50));
            var profile = new CurveLoop();
            profile.Append(lowered);
            profile.Append(Line.CreateBound(lowered.GetEndPoint(1), lowered.GetEndPoint(0)));
            var solid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { profile }, axis, 100);
            return solid.Faces.Cast<Face>().OfType<CylindricalFace>().FirstOrDefault();
        }
    }
}
