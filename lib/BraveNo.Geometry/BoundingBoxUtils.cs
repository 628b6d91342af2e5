using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Bounding boxes and outlines.
    /// </summary>
    public static class BoundingBoxUtils
    {
        /// <summary>
        /// The element's model bounding box; null when it has none.
        /// </summary>
        public static BoundingBoxXYZ GetBoundingBox(this Element element)
        {
            return element?.get_BoundingBox(null);
        }

        /// <summary>
        /// The outline of the box in model coordinates (its transform applied).
        /// </summary>
        public static Outline GetOutline(this BoundingBoxXYZ box)
        {
            if (box == null)
                return null;
            Transform t = box.Transform ?? Transform.Identity;
            XYZ p0 = t.OfPoint(box.Min), p1 = t.OfPoint(box.Max);
            FixBBoxMinMax(ref p0, ref p1);
            return new Outline(p0, p1);
        }

        /// <summary>
        /// The outline spanned by two opposite corners given in any order.
        /// </summary>
        public static Outline GetOutline(Document document, XYZ p0, XYZ p1)
        {
            ArrangePoints4Outline(document?.Application, p0, p1, out XYZ min, out XYZ max);
            return new Outline(min, max);
        }

        /// <summary>
        /// The outline from the point up by distanceUp.
        /// </summary>
        public static Outline GetOutline(XYZ point, double distanceUp)
        {
            return point == null ? null : new Outline(point, point + XYZ.BasisZ * distanceUp);
        }

        /// <summary>
        /// The smallest outline holding all points; null without points.
        /// </summary>
        public static Outline GetOutlineFromPoints(this XYZ[] points)
        {
            if (points == null || points.Length == 0)
                return null;
            var outline = new Outline(points[0], points[0]);
            foreach (XYZ p in points)
                outline.AddPoint(p);
            return outline;
        }

        /// <summary>
        /// The middle of the box in model coordinates.
        /// </summary>
        public static XYZ GetBoundingBoxMidPoint(this BoundingBoxXYZ box)
        {
            Transform t = box.Transform ?? Transform.Identity;
            return t.OfPoint((box.Min + box.Max) / 2);
        }

        /// <summary>
        /// The solid filling the box: its bottom rectangle extruded up to its top.
        /// </summary>
        public static Solid GetBoundingBoxAsSolid(this BoundingBoxXYZ box)
        {
            Transform t = box.Transform ?? Transform.Identity;
            XYZ a = box.Min, b = box.Max;
            var corners = new[] { new XYZ(a.X, a.Y, a.Z), new XYZ(b.X, a.Y, a.Z), new XYZ(b.X, b.Y, a.Z), new XYZ(a.X, b.Y, a.Z) }.Select(t.OfPoint).ToList();
            var loop = new CurveLoop();
            for (int i = 0; i < 4; i++)
                loop.Append(Line.CreateBound(corners[i], corners[(i + 1) % 4]));
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop>() { loop }, t.BasisZ, b.Z - a.Z);
        }

        /// <summary>
        /// Orders the coordinates so that min is below max on each axis.
        /// </summary>
        public static void ArrangePoints4Outline(Application application, XYZ point0, XYZ point1, out XYZ min, out XYZ max)
        {
            min = point0;
            max = point1;
            FixBBoxMinMax(ref min, ref max);
        }

        public static void FixBBoxMinMax(ref XYZ min, ref XYZ max)
        {
            XYZ a = min, b = max;
            min = new XYZ(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
            max = new XYZ(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
        }

        /// <summary>
        /// Grows the outline by the length in the direction.
        /// </summary>
        public static void ExpandOutline(ref Outline outline, XYZ direction, double length)
        {
            XYZ shift = direction.Normalize() * length;
            outline.AddPoint(outline.MinimumPoint + shift);
            outline.AddPoint(outline.MaximumPoint + shift);
        }
    }
}
