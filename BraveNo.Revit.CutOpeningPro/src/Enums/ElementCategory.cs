/*
 * Lists the duct, pipe, cable tray, conduit, IFC and beam categories that the code tells apart.
 * None is 0 and so is the default value. Each member carries a Localized attribute with a caption
 * key and English display text. Values are explicit, so reordering the members does not renumber
 * them.
 */
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace BraveNo.Revit.CutOpeningPro.Enums
{
    public enum ElementCategory
    {
        [Localized("globalCaptptionNone", "None")]
        None = 0,
        [Localized("globalCaptionRectangularDuct", "Rectangular Duct")]
        RectangularDuct = 1,
        [Localized("globalCaptionRoundDuct", "Round Duct")]
        RoundDuct = 2,
        [Localized("globalCaptionOvalDuct", "Oval Duct")]
        OvalDuct = 3,
        [Localized("globalCaptionPipesFireProtection", "Pipes: Fire Protection")]
        PipesFireProtection = 4,
        [Localized("globalCaptionPipesPlumbing", "Pipes: Plumbing")]
        PipesPlumbing = 5,
        [Localized("globalCaptionPipesSanitary", "Pipes: Sanitary")]
        PipesSanitary = 6,
        [Localized("globalCaptionPipesHydronic", "Pipes: Hydronic")]
        PipesHydronic = 7,
        [Localized("globalCaptionCableTrays", "Cable Trays")]
        CableTrays = 8,
        [Localized("globalCaptionConduits", "Conduits")]
        Conduits = 9,
        /// <summary>
        /// IfcElement takes 10, and PipesOther follows at 11, so the pipe members are not numbered
        /// in one run.
        /// </summary>
        [Localized("globalCaptionIFCElement", "IFC Element")]
        IfcElement = 10,
        [Localized("globalCaptionPipesOther", "Pipes: Other")]
        PipesOther = 11,
        /// <summary>
        /// Beams is the highest value, 12.
        /// </summary>
        [Localized("globalCaptionBeams", "Beams")]
        Beams = 12,
    }
}
