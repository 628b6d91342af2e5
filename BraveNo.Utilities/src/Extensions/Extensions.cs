using System;
using System.Text;

namespace BraveNo.Utilities.Extensions
{
    /// <summary>
    /// Comparisons of dates.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Equal to the second (a date written as text keeps no fractions).
        /// </summary>
        public static bool AreEqual(this DateTime date, DateTime other)
        {
            return date.ToString("yyyyMMddHHmmss") == other.ToString("yyyyMMddHHmmss");
        }
    }

    /// <summary>
    /// Text helpers.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// "GenericModel" gives "Generic Model"; a run of capitals stays together ("HVACZone" gives "HVAC Zone").
        /// </summary>
        public static string AddSpacesBeforeUppers(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            StringBuilder result = new StringBuilder(text.Length * 2);
            result.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                bool upper = char.IsUpper(text[i]);
                bool afterLower = !char.IsUpper(text[i - 1]) && text[i - 1] != ' ';
                bool beforeLower = i + 1 < text.Length && char.IsLower(text[i + 1]) && char.IsUpper(text[i - 1]);
                if (upper && (afterLower || beforeLower))
                {
                    result.Append(' ');
                }
                result.Append(text[i]);
            }
            return result.ToString();
        }
    }
}
