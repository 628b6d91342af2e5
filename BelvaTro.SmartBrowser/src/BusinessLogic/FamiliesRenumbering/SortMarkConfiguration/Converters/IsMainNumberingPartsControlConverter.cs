/*
 * WPF value converter that reports whether a bound numbering part is the main calculated part; as
 * its own markup extension, XAML can create it inline without a resource entry. Any value that is
 * not a NumberingPart of ParameterData, including null, yields false, and any exception is
 * swallowed into false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.Converters
{
    public class IsMainNumberingPartsControlConverter : MarkupExtension, IValueConverter
    {
        public IsMainNumberingPartsControlConverter()
        {

        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var item = value as NumberingPart<Models.FamilyLibrary.ParameterData>;
                if (item != null)
                {
                    return item.IsMainCalculatedPart;
                }
            }
            catch
            { }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way use is supported; a binding that tries to write the flag back gets this
            // exception.
            throw new NotSupportedException("Not implemented");
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
