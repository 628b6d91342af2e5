/*
 * Gives the specific reason a pair was excluded, numbered 0 to 33. NotExcluded is 0 and the
 * default. Each member has a Localized caption key and English text. Several members reuse one
 * caption key, so their displayed text is identical even though the values differ. Values are
 * explicit, so adding a member in the middle does not shift the others.
 */
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace BraveNo.Revit.CutOpeningPro.Enums
{
    public enum ExcludeReason
    {
        [Localized("globalCaptionNotExluded", "Not excluded")]
        NotExcluded = 0,
        [Localized("globalCaptionNotSupportedHost", "Not supported Host")]
        NotSupportedHost = 1,
        /// <summary>
        /// The caption shortens the name to "Intersection not found" and drops the location-line
        /// detail.
        /// </summary>
        [Localized("globalCaptionIntersectionNotFoundForLocationLine", "Intersection not found")]
        IntersectionNotFoundForLocationLine = 2,
        [Localized("globalCaptionIntersectingCylindrical", "Not supported cylindrical face intersection")]
        IntersectingCylindrical = 3,
        [Localized("globalCaptionParallelToLocationLine", "Parallel location lines")]
        ParallelToLocationLine = 4,
        [Localized("globalCaptionHostIsFaceWall", "Not supported \"Slanted Wall\" intersection")]
        HostIsFaceWall = 5,
        [Localized("globalCaptionIntersectingRuledFace", "Not supported \"Ruled Face\" intersection")]
        IntersectingRuledFace = 6,
        [Localized("globalCaptionIntersectingHorizontalHostNotVertical", "Vertical element is required for intersection with host")]
        IntersectingHorizontalHostNotVertical = 7,
        [Localized("globalCaptionOpeningIsToSmall", "To small opening")]
        OpeningIsToSmall = 8,
        [Localized("globalCaptionNotSupportedCuttingElement", "Not supported cutting element")]
        NotSupportedCuttingElement = 9,
        [Localized("globalCaptionCutElementOffsetConfigNotFound", "Offset configuration")]
        CutElementOffsetConfigNotFound = 10,
        [Localized("globalCaptionDoesNotMeetInterferenceRequirements", "Full intersection expected")]
        DoesNotMeetInterferenceRequirements = 11,
        [Localized("globalCaptionOffsetInterferenceJoinOpeningsSettingsNotFound", "Offsets, Interference check and Join configurations not found")]
        OffsetInterferenceJoinOpeningsSettingsNotFound = 12,
        [Localized("globalCaptionNoInterferenceSettings", "Intereference configuration")]
        NoInterferenceSettings = 13,
        [Localized("globalCaptionCuttingElementNotFound", "Cutting element not found")]
        CuttingElementNotFound = 14,
        [Localized("globalCaptionHostElementNotFound", "Host element not found")]
        HostElementNotFound = 15,
        [Localized("globalCaptionInsulationNotFound", "Insulation configuration")]
        InsulationNotFound = 16,
        [Localized("globalCaptionNoJoinSettings", "Join configuration")]
        NoJoinSettings = 17,
        [Localized("globalCaptionLinkedCuttingElement", "Linked cutting elements are not supported")]
        LinkedCuttingElementNotSupported = 18,
        [Localized("globalCaptionUnexpectedErrorOccured", "Unexpected error")]
        UnexpectedErrorOccured = 19,
        [Localized("globalCaptionNotMapped", "No mapping data")]
        NoMappingInfo = 20,
        /// <summary>
        /// Uses the same caption key as NotSupportedCuttingElement (9) and
        /// NotSupportedCuttingElementFree (26), so all three read the same on screen.
        /// </summary>
        [Localized("globalCaptionNotSupportedCuttingElement", "Not supported cutting element")]
        CuttingElementNotSupportedInHtmlRead = 21,
        /// <summary>
        /// Uses the same caption key as NotSupportedHost (1) and NotSupportedHostFree (28).
        /// </summary>
        [Localized("globalCaptionNotSupportedHost", "Not supported Host")]
        HostElementNotSupportedInHtmlRead = 22,
        /// <summary>
        /// This caption key matches ExcludeCategory.MissingConfiguration, and the key on the next
        /// member matches ExcludeCategory.RejectedByConfiguration.
        /// </summary>
        [Localized("globalCaptionMissingConfigurations", "Missing configurations")]
        MissingConfiguration = 23,
        [Localized("globalCaptionRejectedByConfig", "Rejected by configuration")]
        RejectedByConfiguration = 24,
        [Localized("globalCaptionLinkedHostElement", "Linked host elements are not supported")]
        LinkedHostElementNotSupported = 25,
        /// <summary>
        /// The three Free members from here to 28 use plain captions without the standard-version
        /// request that the ExcludeCategory Free members carry.
        /// </summary>
        [Localized("globalCaptionNotSupportedCuttingElement", "Not supported cutting element")]
        NotSupportedCuttingElementFree = 26,
        [Localized("globalCaptionNotSupportedIfcCuttingElement", "Not supported IFC cutting element")]
        NotSupportedIfcCuttingElementFree = 27,
        [Localized("globalCaptionNotSupportedHost", "Not supported Host")]
        NotSupportedHostFree = 28,
        [Localized("globalCaptionNotFullIntersection", "Not supported partial intersection")]
        NotFullIntersection = 29,
        [Localized("globalCaptionNotSupportedCurvedElement", "Not supported curved cutting element")]
        NotSupportedCurvedCuttingElement = 30,
        [Localized("globalCaptionCuttingElementSideVectorsNotCalculated", "Cutting element width and height vectors could not be calculated")]
        CuttingElementSideVectorsNotCalculated = 31,
        [Localized("globalCaptionCouldNotParseHostElementGeometry", "Unable to parse host element geometry for insertion calculations")]
        CouldNotParseHostElementGeometry = 32,
        /// <summary>
        /// OutOfRevitBounds is the last and highest value, 33.
        /// </summary>
        [Localized("globalCaptionOutOfRevitBounds", "Out of Revit bounds")]
        OutOfRevitBounds = 33,
    }
}
