using System;
using System.Globalization;

namespace BraveNo.Utilities
{
    public static class RegionUtils
    {
        /// <summary>
        /// The date in the current culture's short date pattern.
        /// </summary>
        public static string GetDateInCurrentShortDateFormate(DateTime date)
        {
            return date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The two-letter language of the current culture, e.g. "nl".
        /// </summary>
        public static string GetCurrentCultureInfoTwoLettersForLanguageSet()
        {
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }
    }
}
