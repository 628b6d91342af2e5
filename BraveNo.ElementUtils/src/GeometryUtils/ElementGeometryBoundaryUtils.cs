using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils.GeometryUtils
{
    /// <summary>
    /// The outermost points of a point set seen in a view whose right is widthVector and whose up
    /// is heightVector.
    /// </summary>
    public class MostDistantPointsInView
    {
        public XYZ Left { get; set; }

        public XYZ Right { get; set; }

        public XYZ Bottom { get; set; }

        public XYZ Top { get; set; }
    }

    public static class ElementGeometryBoundaryUtils
    {
        /// <summary>
        /// The leftmost, rightmost, lowest and highest points along the two directions; null for
        /// no points.
        /// </summary>
        public static MostDistantPointsInView GetMostDistantPoints(IEnumerable<XYZ> points, XYZ widthVector, XYZ heightVector)
        {
            var list = points?.Where(x => x != null).ToList();
            if (list == null || list.Count == 0)
            {
                return null;
            }
            return new MostDistantPointsInView
            {
                Left = list.OrderBy(x => x.DotProduct(widthVector)).First(),
                Right = list.OrderByDescending(x => x.DotProduct(widthVector)).First(),
                Bottom = list.OrderBy(x => x.DotProduct(heightVector)).First(),
                Top = list.OrderByDescending(x => x.DotProduct(heightVector)).First(),
            };
        }
    }
}
