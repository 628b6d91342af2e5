/*
 * Contract for an item with a string GUID, an integer Id, and inserted and calculated XYZPoint
 * positions.
 */
using BraveNo.ElementUtils.StorageClasses;

namespace BraveNo.Revit.CutOpeningPro.Models.Interfaces
{
    public interface IPair
    {
        string GUID { get; set; }
        int Id { get; set; }
        XYZPoint InsertedPoint { get; set; }
        XYZPoint CalculatedInsertPoint { get; set; }
    }
}
