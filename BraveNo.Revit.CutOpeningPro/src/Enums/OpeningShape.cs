/*
 * Two localized shapes numbered from 1, so a zero default matches neither.
 */
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace BraveNo.Revit.CutOpeningPro.Enums
{
    public enum OpeningShape
    {
        [Localized("globalCaptionRound", "Round")]
        Round = 1,
        [Localized("globalCaptionRectangle", "Rectangle")]
        Rectangle = 2,
    }
}
