/*
 * WPF converter, created inline from XAML through its markup extension, that tells whether the
 * unit type derived from a bound part's parameter display units is one MyUnit accepts as valid.
 */
using BraveNo.Revit.UnitUtilities;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.Converters
{
    public class IsParameterValidUnitsPartsControlConverter : MarkupExtension, IValueConverter
    {
        public IsParameterValidUnitsPartsControlConverter()
        {

        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var item = value as NumberingPart<Models.FamilyLibrary.ParameterData>;
                if (item != null)
                {
                    // Anything thrown by IsValidUnitType or by reading the parameter is swallowed
                    // below, so the binding sees false instead of a failure.
                    return MyUnit.IsValidUnitType(item.Parameter.UnitTypeByDisplayUnitType);
                }
            }
            catch
            { }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion runs only from part to flag.
            throw new NotSupportedException("Not implemented");
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
