using System.Linq;
using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    public static class RoofUtilities
    {
        /// <summary>
        /// The roof's up-slope direction: the steepest way up its largest top face; null for a
        /// flat roof.
        /// </summary>
        public static XYZ GetSlopeArrowDirection(RoofBase roof)
        {
            return roof == null ? null : HostObjectUtilities.GetTopFaceUpSlope(roof);
        }
    }
}
