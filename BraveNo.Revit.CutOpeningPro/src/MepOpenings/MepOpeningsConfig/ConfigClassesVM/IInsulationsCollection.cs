using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Global;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    /// <summary>
    /// Finds the insulation settings that apply to a given pair and action.
    /// </summary>
    public interface IInsulationsCollection
    {
        /// <summary>
        /// Indicator showing if insulation was used instead of actual element size.
        /// </summary>
        bool ShowNotificationCircle { get; set; }

        IInsulation GetApropriateInsulation(ElementPair cutElement, PerformAction action);
    }
}
