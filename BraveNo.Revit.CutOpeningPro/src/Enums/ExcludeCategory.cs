/*
 * Groups exclusions into display categories, each with a Localized caption key and English text.
 * None is 0 and the default, and it shares its caption key with ElementCategory.None. Values 1 to
 * 6 are general groups. Values 7 to 12 mirror some of those groups, but their captions add a
 * request to buy the standard version. Numbers are explicit, so they stay stable if members are
 * reordered.
 */
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace BraveNo.Revit.CutOpeningPro.Enums
{
    public enum ExcludeCategory
    {
        [Localized("globalCaptptionNone", "None")]
        None = 0,
        [Localized("globalCaptionRejectedByConfig", "Rejected by configuration")]
        RejectedByConfiguration = 1,
        [Localized("globalCaptionMissingConfigurations", "Missing configurations")]
        MissingConfiguration = 2,
        [Localized("globalCaptionNotFoundInModel", "Not found elements")]
        NotFoundInModel = 3,
        /// <summary>
        /// The caption says "Invalid intersections", which differs from the member name
        /// NotSupportedIntersection.
        /// </summary>
        [Localized("globalCaptionInvalidIntersection", "Invalid intersections")]
        NotSupportedIntersection = 4,
        [Localized("globalCaptionNotSupportedElements", "Not supported elements")]
        NotSupportedElement = 5,
        [Localized("globalCaptionInvalidReport", "Pairs with errors")]
        Invalid = 6,
        /// <summary>
        /// From here to 12, each member's caption ends with the standard-version request.
        /// NotSupportedIntersectionFree at 12 is the Free counterpart of NotSupportedIntersection
        /// at 4.
        /// </summary>
        [Localized("globalCaptionNotSupportedLinkedCuttingElementsFree", "Linked cutting elements are not supported. Please consider purchasing standard version of this software.")]
        NotSupportedLinkedCuttingElementFree = 7,
        [Localized("globalCaptionNotSupportedLinkedHostElementsFree", "Linked host elements are not supported. Please consider purchasing standard version of this software.")]
        NotSupportedLinkedHostElementFree = 8,
        [Localized("globalCaptionNotSupportedCuttingElementsFree", "Not supported cutting elements. Please consider purchasing standard version of this software.")]
        NotSupportedCuttingElementFree = 9,
        [Localized("globalCaptionNotSupportedIfcCuttingElementsFree", "Not supported IFC cutting elements. Please consider purchasing standard version of this software.")]
        NotSupportedIfcCuttingElementFree = 10,
        [Localized("globalCaptionNotSupportedHostElementsFree", "Not supported host elements. Please consider purchasing standard version of this software.")]
        NotSupportedHostElementFree = 11,
        [Localized("globalCaptionInvalidIntersectionFree", "Invalid intersections. Please consider purchasing standard version of this software.")]
        NotSupportedIntersectionFree = 12,
    }
}
