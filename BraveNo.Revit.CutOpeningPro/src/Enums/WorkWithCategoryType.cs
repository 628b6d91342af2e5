/*
 * Two choices, where Openings is 0 and is the default value.
 */
namespace BraveNo.Revit.CutOpeningPro.Enums
{
    public enum WorkWithCategoryType
    {
        Openings = 0,
        Dampers = 1
    }
}
