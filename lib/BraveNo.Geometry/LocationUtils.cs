using Autodesk.Revit.DB;

namespace BraveNo.Geometry
{
    /// <summary>
    /// Element locations; null where the element has no location of the kind asked for.
    /// </summary>
    public static class LocationUtils
    {
        public static XYZ GetLocationPointPoint(this Element element)
        {
            return (element?.Location as LocationPoint)?.Point;
        }

        public static LocationPoint GetLocationPoint(this Element element)
        {
            return element?.Location as LocationPoint;
        }

        public static LocationCurve GetLocationCurve(this Element element)
        {
            return element?.Location as LocationCurve;
        }

        public static Curve GetLocationCurveCurve(this Element element)
        {
            return GetLocationCurve(element)?.Curve;
        }

        public static Curve GetLocationCurveCurveAsCopy(this Element element)
        {
            return GetLocationCurveCurve(element)?.Clone();
        }

        public static Line GetLocationCurveLine(this Element element)
        {
            return GetLocationCurveCurve(element) as Line;
        }

        /// <summary>
        /// The project position (shared coordinates) of a model point of the document.
        /// </summary>
        public static ProjectPosition GetProjectPositionForPoint(Document document, XYZ point)
        {
            return document.ActiveProjectLocation.GetProjectPosition(point);
        }
    }
}
