using System;
using System.Globalization;
using BraveNo.Common.Filtering.Interfaces;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching.Filters
{
    /// <summary>
    /// Compares the texts of value and criteria, ignoring case; a null value never matches.
    /// </summary>
    public abstract class TextSearchFilter : ISearchFilter<object>
    {
        public bool MeetsCriteria(object value, object criteria)
        {
            return value != null && Compare(value.ToString().ToLower(), (criteria?.ToString() ?? string.Empty).ToLower());
        }

        protected abstract bool Compare(string value, string criteria);
    }

    /// <summary>
    /// Compares value and criteria as numbers; either one not a number never matches.
    /// </summary>
    public abstract class NumericSearchFilter : ISearchFilter<object>
    {
        public bool MeetsCriteria(object value, object criteria)
        {
            return TryGetNumber(value, out double number) && TryGetNumber(criteria, out double criteriaNumber)
                && Compare(number, criteriaNumber);
        }

        protected abstract bool Compare(double value, double criteria);

        /// <summary>
        /// Reads "12.5" and "12,5" alike.
        /// </summary>
        public static bool TryGetNumber(object value, out double number)
        {
            number = 0;
            if (value == null)
            {
                return false;
            }
            if (value is IConvertible && !(value is string))
            {
                number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return true;
            }
            string text = value.ToString().Trim().Replace(',', '.');
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
    }
}
