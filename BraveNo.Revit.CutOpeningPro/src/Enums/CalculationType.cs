/*
 * Three localized choices numbered from 1, so a default value of 0 matches no named member.
 */
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace BraveNo.Revit.CutOpeningPro.Enums
{
    public enum CalculationType
    {
        [Localized("globalCaptionCalculationTypeBottom", "Bottom")]
        Bottom = 1,
        [Localized("globalCaptionCalculationTypeCenter", "Center")]
        Center = 2,
        [Localized("globalCaptionCalculationTypeTop", "Top")]
        Top = 3,
    }
}
