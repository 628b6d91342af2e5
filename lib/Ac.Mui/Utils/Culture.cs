using System.Globalization;
using System.Threading;

namespace Ac.Mui.Utils
{
    /// <summary>
    /// The thread culture the process had when this class was first used, and the number format
    /// changes made on top of it.
    /// </summary>
    public static class Culture
    {
        private static readonly CultureInfo OriginalCulture;
        private static readonly CultureInfo OriginalUICulture;

        static Culture()
        {
            OriginalCulture = Thread.CurrentThread.CurrentCulture;
            OriginalUICulture = Thread.CurrentThread.CurrentUICulture;
        }

        public static void ResetCurrentCultureToOriginal()
        {
            Thread.CurrentThread.CurrentCulture = OriginalCulture;
            Thread.CurrentThread.CurrentUICulture = OriginalUICulture;
        }

        /// <summary>
        /// Keeps the current culture but writes and reads numbers with '.' as the decimal separator.
        /// </summary>
        public static void SetEnglishDecimalNumberFormat()
        {
            CultureInfo culture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ".";
            culture.NumberFormat.NumberGroupSeparator = ",";
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
