using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Points collected per plane, under an index given by the caller.
    /// </summary>
    public class PlaneData
    {
        public class PlaneItem
        {
            public Plane Plane { get; set; }
            public List<XYZ> Points { get; } = new List<XYZ>();
        }

        public SortedDictionary<int, PlaneItem> Items { get; } = new SortedDictionary<int, PlaneItem>();

        public void AddItem(int index, Plane plane, XYZ point)
        {
            if (!Items.TryGetValue(index, out PlaneItem item))
                Items[index] = item = new PlaneItem { Plane = plane };
            item.Points.Add(point);
        }

        /// <summary>
        /// The mean of the distinct points of each plane, in index order.
        /// </summary>
        public List<XYZ> GetMidlePoints()
        {
            return Items.Values.Select(i => PointUtils.GetMeanPoint(i.Points.GetDistinctPoints())).ToList();
        }
    }
}
