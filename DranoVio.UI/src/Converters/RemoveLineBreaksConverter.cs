/*
 * Turns a menu item or menu group into single-line display text by replacing each
 * Environment.NewLine with a space, and upper-cases the result when the binding's
 * ConverterParameter is "ToUpper".
 */
using System;
using Ac.AppApi.Models.Menu;
using System.Globalization;
using System.Windows.Data;

namespace DranoVio.UI.Converters
{
	public class RemoveLineBreaksConverter : IValueConverter
	{
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DockableMenuItem)
            {
                var returnVal = (value as DockableMenuItem).Text;
                returnVal = returnVal.Replace(Environment.NewLine, " ");
                // The parameter must be exactly the string "ToUpper"; any other value leaves the
                // case unchanged. For example, "Save\r\nAs" becomes "Save As", or "SAVE AS" with
                // the parameter.
                if (parameter as string == "ToUpper")
                {
                    return returnVal.ToUpper();
                }
                return returnVal;
            }
            else if (value is MenuGroupDefinition)
            {
                var returnVal = (value as MenuGroupDefinition).Text;
                returnVal = returnVal.Replace(Environment.NewLine, " ");
                if (parameter as string == "ToUpper")
                {
                    return returnVal.ToUpper();
                }
                return returnVal;
            }
            else return null;
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion works one way only, so the converter suits one-way bindings.
            throw new NotImplementedException();
        }
	}
}
