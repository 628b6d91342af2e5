/*
 * Holds the outcome of updating one opening: the element pair involved and the change type result
 * recorded for it.
 */
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    public class OpeningUpdateResult : IOpeningUpdateResult
    {
        public ElementPair Pair { get; set; }
        public ElementChangeTypeResult UpdateResult { get; set; }
    }
}
