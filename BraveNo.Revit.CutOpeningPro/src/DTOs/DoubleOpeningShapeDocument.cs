/*
 * Bundles an insulation value, an opening shape and a Revit document so they can be passed
 * together. The shape starts as Rectangle, which the parameterless constructor keeps and the other
 * constructor overwrites.
 */
using BraveNo.Revit.CutOpeningPro.Enums;
using Autodesk.Revit.DB;

namespace BraveNo.Revit.CutOpeningPro.DTOs
{
    public class DoubleOpeningShapeDocument
    {
        public double Insulation { get; set; }

        public Document Doc { get; set; }

        public OpeningShape OpeningShape = OpeningShape.Rectangle;

        public DoubleOpeningShapeDocument()
        {
        }

        public DoubleOpeningShapeDocument(
            double insulation,
            OpeningShape openingShape,
            Document doc)
        {
            Insulation = insulation;
            OpeningShape = openingShape;
            Doc = doc;
        }
    }
}
