using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace BraveNo.Revit.CutOpeningPro.Enums
{
    /// <summary>
    /// How to calculate insertion dimensions (Used for <see cref="OpeningSizeBy.Nominal"/> 
    /// configurations and <see cref="OpeningSizeBy.Outer"/> (even if not MEP elements and not Revit style)) 
    /// for rectangle with round duct/pipe intersection, where height and diameter are not the same.
    /// </summary>
    public enum RecDimmensionPriority
    {
        [Localized("globalCaptionBoth", "Both")]
        Both = 1,
        [Localized("globalCaptionHeight", "Height")]
        Height,
        [Localized("globalCaptionWidth", "Width")]
        Width
    }
}
