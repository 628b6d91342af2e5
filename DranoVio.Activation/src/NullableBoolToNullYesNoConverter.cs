/*
 * Converts a nullable bool binding value into a plain bool, negated when Inverse is set. Because
 * ProvideValue returns the instance itself, XAML can create the converter inline.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace DranoVio.Activation
{
    public class NullableBoolToNullYesNoConverter : MarkupExtension, IValueConverter
    {
        public bool Inverse { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Null, UnsetValue and any non-bool value all give false; a non-bool gets there
                // through the swallowed cast exception. Inverse does not apply in these cases, so
                // null gives false either way.
                if (value != null && value != DependencyProperty.UnsetValue)
                {
                    if (Inverse)
                    {
                        return !(bool)value;
                    }
                    return (bool)value;
                }
            }
            catch
            {
                // ignore
            }
            return false;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if (Inverse)
            {
                return !(bool)value;
            }
            return (bool)value;
        }
    }
}
