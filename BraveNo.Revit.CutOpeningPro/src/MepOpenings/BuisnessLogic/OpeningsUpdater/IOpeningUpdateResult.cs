/*
 * Contract linking one ElementPair to an ElementChangeTypeResult value, where both properties can
 * be set.
 */
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningsUpdater
{
    public interface IOpeningUpdateResult
    {
        ElementPair Pair { get; set; }
        ElementChangeTypeResult UpdateResult { get; set; }
    }
}
