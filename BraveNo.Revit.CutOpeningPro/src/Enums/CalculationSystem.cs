/*
 * Lists four calculation systems, each with a localization key and an English caption; values
 * start at 1, so a default 0 matches no member.
 */
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace BraveNo.Revit.CutOpeningPro.Enums
{
    public enum CalculationSystem
    {
        [Localized("globalCaptionCalculationSystemShared", "Shared")]
        Shared = 1,
        [Localized("globalCaptionCalculationSystemProject", "Project")]
        Project = 2,
        [Localized("globalCaptionCalculationSystemLevel", "Level")]
        Level = 3,
        [Localized("globalCaptionCalculationSystemLevelAbove", "Level Above")]
        LevelAbove = 4,
    }
}
