/*
 * Two localized sizing bases, Nominal and Outer, starting at 1, so zero matches neither.
 */
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace BraveNo.Revit.CutOpeningPro.Enums
{
    public enum OpeningSizeBy
    {
        [Localized("globalCaptionNominal", "Nominal")]
        Nominal = 1,
        [Localized("globalCaptionOuter", "Outer")]
        Outer = 2,
    }
}
