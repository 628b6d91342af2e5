/*
 * Five explicitly numbered outcome values, where None is 0 and the default.
 */
namespace BraveNo.Revit.CutOpeningPro.Enums
{
    public enum ElementChangeTypeResult
    {
        None = 0,
        Inserted = 1,
        Updated = 2,
        Unjoined = 3,
        FailedToChangeType = 4,
    }
}
