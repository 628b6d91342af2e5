using Autodesk.Revit.DB;

namespace BraveNo.Geometry
{
    /// <summary>
    /// A point found on an element, with what else the search found there.
    /// </summary>
    public class PointAndElement
    {
        public XYZ Point { get; set; }
        public Element Element { get; set; }
        public object AdditionalData { get; set; }

        public PointAndElement(XYZ point, Element element, object additionalData)
        {
            Point = point;
            Element = element;
            AdditionalData = additionalData;
        }
    }

    /// <summary>
    /// A point found on a face.
    /// </summary>
    public class PointAndFace
    {
        public XYZ Point { get; set; }
        public Face Face { get; set; }

        public PointAndFace(XYZ point, Face face)
        {
            Point = point;
            Face = face;
        }
    }
}

namespace BraveNo.Geometry.Comparers
{
    /// <summary>
    /// Orders points by their position along a direction.
    /// </summary>
    public class XYZ_ByDirectionComparer : System.Collections.Generic.IComparer<XYZ>
    {
        private readonly XYZ _direction;

        public XYZ_ByDirectionComparer(XYZ direction)
        {
            _direction = direction;
        }

        public int Compare(XYZ x, XYZ y)
        {
            return x.DotProduct(_direction).CompareTo(y.DotProduct(_direction));
        }
    }
}
