/*
 * Carries the inputs for creating one opening: the computed insertion data, the element pair, and
 * a flag that placement sets for later steps.
 */
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models
{
    public class OpeningCreationData
    {
        public IOpeningInsertionData InsertionData { get; set; }
        public ElementPair Pair { get; set; }

        public bool SetOriginalPointAfterDimensions { get; set; }
    }
}
