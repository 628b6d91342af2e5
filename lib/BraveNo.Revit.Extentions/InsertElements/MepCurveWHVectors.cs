using Autodesk.Revit.DB;

namespace BraveNo.Revit.Extentions.InsertElements.InsertElements
{
    /// <summary>
    /// Width and height directions of an opening or an MEP curve's section; BasisVector is the
    /// direction along the curve and Connector the end connector the vectors were read from.
    /// </summary>
    public class MepCurveWHVectors
    {
        public MepCurveWHVectors()
        {
        }

        public MepCurveWHVectors(XYZ widthVector, XYZ heigthVector)
        {
            WidthVector = widthVector;
            HeigthVector = heigthVector;
        }

        public XYZ WidthVector { get; set; }

        public XYZ HeigthVector { get; set; }

        public XYZ BasisVector { get; set; }

        public Connector Connector { get; set; }
    }
}
