/*
 * Two localized sizing choices, where ByOffset is 0 and therefore the default value.
 */
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace BraveNo.Revit.CutOpeningPro.Enums
{
    public enum OpeningSizeType
    {
        [Localized("globalCaptionApplyCutOffset", "Apply cut offset")]
        ByOffset = 0, 
        [Localized("globalCaptionPredefinedSize", "Predefined Size")]
        DefinedSize = 1,
    }
}
