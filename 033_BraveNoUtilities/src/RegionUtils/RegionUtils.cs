using System.Globalization;

namespace BraveNo.Utilities
{
    public static class RegionalUtilsHelper
    {
        /// <summary>
        /// The geographical id of the machine's region (176 is the Netherlands).
        /// </summary>
        public static int GetMachineCurrentLocationGeoID()
        {
            return RegionInfo.CurrentRegion.GeoId;
        }
    }

    public static class RegionUtils
    {
        /// <summary>
        /// The two-letter language of the current culture, e.g. "nl".
        /// </summary>
        public static string GetCurrentCultureInfoTwoLettersForLanguageSet()
        {
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }
    }
}
