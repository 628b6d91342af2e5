using Autodesk.Revit.DB;

namespace BraveNo.Geometry.Extensions
{
    public static class PointExtensions
    {
        public static XYZ GetMiddlePoint(XYZ p1, XYZ p2)
        {
            return PointUtils.GetMiddlePoint(p1, p2);
        }
    }
}
