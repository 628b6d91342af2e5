/*
 * Two modes, where Insert is 0 and is the default value.
 */
namespace BraveNo.Revit.CutOpeningPro.Enums
{
    public enum WorkMode
    {
        Insert = 0,
        Revision = 1
    }
}
