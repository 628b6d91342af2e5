/*
 * Checks a typed offset for a WPF binding, accepting it only when it converts to a length strictly
 * above zero using the bound Revit document. It tries fractional text first, then a plain number,
 * and then a formatted length string. Unlike the insulation rule, zero is rejected on every path.
 * A null value passes.
 */
using Autodesk.Revit.DB;
using Ac.Mui;
using BraveNo.Revit.UnitUtilities;
using System.Globalization;
using System.Windows.Controls;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigTemplates
{
    public class ValidationRulesCOOffsets : ValidationRule
    {
        /// <summary>
        /// Cast with "as" in Validate, so a non-Document value reaches the conversions as null.
        /// </summary>
        public object projectDocument { get; set; }
        public object otherOffses { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value != null)
            {
                string Offset = value.ToString();
                Document projectDoc = projectDocument as Document;

                bool result = false;
                // Fractional text is checked first, so it never reaches double.TryParse or the
                // formatted-length conversion.
                if (MyUnit.IsFractionalValue(Offset))
                {
                    if (MyUnit.ConvertFractionalStringToApi(Offset) > 0)
                    {
                        result = true;
                    }
                }
                else
                {
                    double doubleValue;
                    // Parses with the current thread culture, not the cultureInfo argument.
                    bool isDouble = double.TryParse(Offset, out doubleValue);
                    if (isDouble)
                    {
                        if (MyUnit.CovertToAPI(doubleValue, projectDoc, UnitType.UT_Length) > 0)
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        // The parse reports success through the ref argument into a separate flag,
                        // so only a converted value above zero passes.
                        bool parsed = false;
                        if (MyUnit.ConvertToApiFromVisibleStringValue(Offset, projectDoc, UnitType.UT_Length, ref parsed) > 0)
                        {
                            result = true;
                        }
                    }
                }

                if (result == false)
                {
                    return new ValidationResult(false, "Please enter non repeated and positive offset value");
                }
            }
            // Reached both for a null value and for accepted input.
            return new ValidationResult(true, null);
        }

    }
}
