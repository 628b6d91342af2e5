using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using BraveNo.Geometry;
using BraveNo.Revit.Extentions.Common.StorageClasses;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;
using BraveNo.Revit.Extentions.Utilities;

namespace BraveNo.Revit.Extentions.IFC
{
    /// <summary>
    /// Opening data of elements known only by their geometry (imported family instances, direct shapes).
    /// </summary>
    public static class IfcGeometry
    {
        /// <summary>
        /// The element's axis, section shape and sizes read from its geometry: the vertices of its
        /// faces measured along its own axes (a family instance's transform, else the model's); the
        /// longest extent is the axis through the middle of the section, the other two are the
        /// sizes (round when a face is cylindrical). Null when it has no geometry. On a failure,
        /// showErrors shows it, and returnNullOnError gives null instead of throwing.
        /// </summary>
        public static InsertElementData GetInsertElementData(Element element, BuiltInCategory category, bool showErrors, bool returnNullOnError)
        {
            try
            {
                List<Face> faces = element.GetFacesAll();
                List<XYZ> points = faces.SelectMany(FaceUtils.GetPointsOfFaceEadges).ToList();
                if (points.Count == 0)
                {
                    return null;
                }
                Transform transform = (element as FamilyInstance)?.GetTransform() ?? Transform.Identity;
                Transform toLocal = transform.Inverse;
                List<XYZ> local = points.Select(toLocal.OfPoint).ToList();
                XYZ min = new XYZ(local.Min(p => p.X), local.Min(p => p.Y), local.Min(p => p.Z));
                XYZ max = new XYZ(local.Max(p => p.X), local.Max(p => p.Y), local.Max(p => p.Z));
                XYZ size = max - min, middle = (min + max) / 2;

                // Axis index 0, 1, 2 = X, Y, Z; the section directions are the other two.
                double[] extents = { size.X, size.Y, size.Z };
                XYZ[] bases = { transform.BasisX, transform.BasisY, transform.BasisZ };
                XYZ[] units = { XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ };
                int axis = Array.IndexOf(extents, extents.Max());
                int width = axis == 0 ? 1 : 0, height = axis == 2 ? 1 : 2;
                XYZ half = units[axis] * (extents[axis] / 2);

                var data = new InsertElementData
                {
                    CreatedFrom = element,
                    Category = category,
                    LocationPoints = new PointsPair(transform.OfPoint(middle - half), transform.OfPoint(middle + half)),
                    Shape = faces.Any(f => f is CylindricalFace) ? Shape.round : Shape.rectangular,
                    Dimention0 = extents[height],
                    Dimention1 = extents[width],
                    WHVectors = new MepCurveWHVectors(bases[width], bases[height]),
                };
                return data;
            }
            catch (Exception ex)
            {
                if (showErrors)
                {
                    MessageBoxUtilities.ShowText(ex.Message, System.Windows.Forms.MessageBoxIcon.Error);
                }
                if (returnNullOnError)
                {
                    return null;
                }
                throw;
            }
        }
    }
}
