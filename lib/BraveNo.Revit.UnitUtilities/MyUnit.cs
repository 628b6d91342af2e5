using System;
using System.Globalization;
using System.Text.RegularExpressions;

using Autodesk.Revit.DB;

namespace BraveNo.Revit.UnitUtilities
{
    /// <summary>
    /// Converts between the API's internal units (feet, radians) and the values a user sees and
    /// types in the document's display units.
    /// </summary>
    public static class MyUnit
    {
        private static readonly Regex FeetInches = new Regex(
            @"^\s*(?:(?<ft>-?\d+(?:\.\d+)?)\s*')?\s*-?\s*(?:(?<in>\d+(?:\.\d+)?)?\s*(?:(?<num>\d+)\s*/\s*(?<den>\d+))?\s*""?)?\s*$");

        /// <summary>
        /// False for the undefined and custom unit types, which have no display units.
        /// </summary>
        public static bool IsValidUnitType(UnitType unitType)
        {
            return unitType != UnitType.UT_Undefined && unitType != UnitType.UT_Custom;
        }

        /// <summary>
        /// The value in the document's display units of unitType, rounded to their accuracy, with
        /// the unit symbol when appendUnits; decimals overrides the accuracy.
        /// </summary>
        public static string ConvertFromApiToVisibleStringValue(double value, Document doc, UnitType unitType, bool appendUnits = false, int? decimals = null)
        {
            return ConvertFromApiToVisibleStringValue(value, doc, unitType, out _, appendUnits, decimals);
        }

        /// <summary>
        /// As above; invalid tells that the unit type has no display units and the raw value was
        /// written.
        /// </summary>
        public static string ConvertFromApiToVisibleStringValue(double value, Document doc, UnitType unitType, out bool invalid, bool appendUnits, int? decimals = null)
        {
            invalid = doc == null || !IsValidUnitType(unitType);
            if (invalid)
            {
                return value.ToString(CultureInfo.CurrentCulture);
            }
            var options = doc.GetUnits().GetFormatOptions(unitType);
            var shown = UnitUtils.ConvertFromInternalUnits(value, options.DisplayUnits);
            var places = decimals ?? DecimalPlaces(options.Accuracy);
            var text = Math.Round(shown, places).ToString("F" + places, CultureInfo.CurrentCulture);
            return appendUnits ? text + " " + GetLenghtUnitsSymbol(options.DisplayUnits) : text;
        }

        /// <summary>
        /// Reads a value typed in the document's display units (a trailing unit symbol is ignored,
        /// feet-inch text is read as such) into internal units; 0 when it cannot be read.
        /// </summary>
        public static double ConvertToApiFromVisibleStringValue(string text, Document doc, UnitType unitType)
        {
            var result = false;
            return ConvertToApiFromVisibleStringValue(text, doc, unitType, ref result);
        }

        /// <summary>
        /// As above; result tells whether the text could be read.
        /// </summary>
        public static double ConvertToApiFromVisibleStringValue(string text, Document doc, UnitType unitType, ref bool result)
        {
            result = false;
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }
            if (IsFractionalValue(text))
            {
                result = FeetInches.IsMatch(text);
                return result ? ConvertFractionalStringToApi(text) : 0;
            }
            var number = Regex.Match(text, @"^\s*[-+]?\d*[.,]?\d+(?:[eE][-+]?\d+)?");
            if (!number.Success || !double.TryParse(number.Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            {
                return 0;
            }
            result = true;
            return CovertToAPI(value, doc, unitType);
        }

        /// <summary>
        /// A value in the document's display units of unitType, in internal units.
        /// </summary>
        public static double CovertToAPI(double value, Document doc, UnitType unitType)
        {
            if (doc == null || !IsValidUnitType(unitType))
            {
                return value;
            }
            return CovertToAPI(value, doc.GetUnits().GetFormatOptions(unitType).DisplayUnits);
        }

        public static double CovertToAPI(double value, DisplayUnitType displayUnitType)
        {
            return UnitUtils.ConvertToInternalUnits(value, displayUnitType);
        }

        public static double CovertBetweenValues(double value, DisplayUnitType from, DisplayUnitType to)
        {
            return UnitUtils.ConvertFromInternalUnits(UnitUtils.ConvertToInternalUnits(value, from), to);
        }

        /// <summary>
        /// The value in displayUnitType, rounded to the accuracy the document uses for unitType
        /// when round (up to the next step when roundUp).
        /// </summary>
        public static double ConvertFromApiWithRounding(double value, DisplayUnitType displayUnitType, UnitType unitType, Document doc, bool round, bool roundUp)
        {
            var shown = UnitUtils.ConvertFromInternalUnits(value, displayUnitType);
            if (!round || doc == null || !IsValidUnitType(unitType))
            {
                return shown;
            }
            var accuracy = doc.GetUnits().GetFormatOptions(unitType).Accuracy;
            var steps = shown / accuracy;
            return (roundUp ? Math.Ceiling(Math.Round(steps, 9)) : Math.Round(steps)) * accuracy;
        }

        /// <summary>
        /// True for feet-inch text such as 1' 6" or 3 1/2".
        /// </summary>
        public static bool IsFractionalValue(string text)
        {
            return text != null && (text.Contains("'") || text.Contains("\"") || text.Contains("/"));
        }

        /// <summary>
        /// Feet-inch text in feet; 0 when it cannot be read.
        /// </summary>
        public static double ConvertFractionalStringToApi(string text)
        {
            var match = FeetInches.Match(text ?? string.Empty);
            if (!match.Success)
            {
                return 0;
            }
            double feet = match.Groups["ft"].Success ? double.Parse(match.Groups["ft"].Value, CultureInfo.InvariantCulture) : 0;
            double inches = match.Groups["in"].Success ? double.Parse(match.Groups["in"].Value, CultureInfo.InvariantCulture) : 0;
            if (match.Groups["num"].Success && double.Parse(match.Groups["den"].Value, CultureInfo.InvariantCulture) != 0)
            {
                inches += double.Parse(match.Groups["num"].Value, CultureInfo.InvariantCulture) / double.Parse(match.Groups["den"].Value, CultureInfo.InvariantCulture);
            }
            return feet + Math.Sign(feet == 0 ? 1 : feet) * inches / 12.0;
        }

        /// <summary>
        /// The symbol of a length unit ("mm", "m", "ft" …); empty for other units.
        /// </summary>
        public static string GetLenghtUnitsSymbol(DisplayUnitType displayUnitType)
        {
            switch (displayUnitType)
            {
                case DisplayUnitType.DUT_MILLIMETERS: return "mm";
                case DisplayUnitType.DUT_CENTIMETERS: return "cm";
                case DisplayUnitType.DUT_METERS: return "m";
                case DisplayUnitType.DUT_METERS_CENTIMETERS: return "m";
                case DisplayUnitType.DUT_DECIMAL_FEET: return "ft";
                case DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES: return "'";
                case DisplayUnitType.DUT_DECIMAL_INCHES: return "in";
                case DisplayUnitType.DUT_FRACTIONAL_INCHES: return "\"";
                default: return string.Empty;
            }
        }

        private static int DecimalPlaces(double accuracy)
        {
            if (accuracy <= 0 || accuracy >= 1)
            {
                return 0;
            }
            return (int)Math.Ceiling(-Math.Log10(accuracy) - 1e-9);
        }
    }
}
