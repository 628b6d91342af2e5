using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace BraveNo.Revit.CutOpeningPro.Enums
{
    /// <summary>
    /// How to calculate insertion dimensions (Used for <see cref="OpeningSizeBy.Nominal"/> 
    /// configurations and <see cref="OpeningSizeBy.Outer"/>
    /// (even if not MEP elements and not Revit style)) 
    /// for round opening intersecting rectangular cutting element.
    /// </summary>
    public enum RoundDimmensionPriority
    {
        [Localized("globalCaptionDiameter", "Diameter")]
        Diameter = 1
    }
}
