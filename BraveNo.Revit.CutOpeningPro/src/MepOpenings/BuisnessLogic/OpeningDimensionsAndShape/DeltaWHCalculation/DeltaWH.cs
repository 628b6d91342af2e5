/*
 * Holds the width (W) and height (H) offsets that DeltaHWProvider fills in. Both stay 0 unless
 * set.
 */
namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DeltaWHCalculation
{
    public class DeltaWH
    {
        public double W { get; set; }
        public double H { get; set; }
    }
}
