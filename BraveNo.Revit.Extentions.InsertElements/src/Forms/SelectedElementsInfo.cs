/*
 * Holds one selected element's id, insertion point, host element and optional facing direction,
 * hand direction and rotation; every property is a plain get/set over its field with no checks, so
 * any value, null included, can be assigned at any time.
 */
using Autodesk.Revit.DB;

namespace BraveNo.Revit.Extentions.Forms
{
    public class SelectedElementsInfo
    {
        ElementId _id;

        XYZ _insertionPoint;

        /// <summary>
        /// Neither constructor checks the host, so it may be null.
        /// </summary>
        Element _host;

        XYZ _facingOrientation;

        XYZ _handOrientation;

        double _rotation;

        public XYZ HandOrientation
        {
            get { return _handOrientation; }
            set { _handOrientation = value; }
        }

        public XYZ FacingOrientation
        {
            get { return _facingOrientation; }
            set { _facingOrientation = value; }
        }

        public double Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        public Element Host
        {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// Leaves FacingOrientation and HandOrientation null and Rotation at 0, so callers reading
        /// those from such an instance must allow for that.
        /// </summary>
        public SelectedElementsInfo(ElementId id, XYZ insertionPoint, Element host)
        {
            _id = id;
            _insertionPoint = insertionPoint;
            _host = host;
        }

        /// <summary>
        /// Sets all six fields exactly as passed.
        /// </summary>
        public SelectedElementsInfo(ElementId id, XYZ insertionPoint, Element host, XYZ facing, double rotation, XYZ handOrientation)
        {
            _id = id;
            _insertionPoint = insertionPoint;
            _host = host;
            _facingOrientation = facing;
            _rotation = rotation;
            _handOrientation = handOrientation;
        }

        public XYZ InsertionPoint
        {
            get { return _insertionPoint; }
            set { _insertionPoint = value; }
        }

        public ElementId Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
