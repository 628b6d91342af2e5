/*
 * WPF converter, created inline from XAML through its markup extension, that tells whether the
 * parameter behind a bound numbering part stores Revit integer values.
 */
using Autodesk.Revit.DB;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.Converters
{
    public class IsParameterOfTypeIntegerPartsControlConverter : MarkupExtension, IValueConverter
    {
        public IsParameterOfTypeIntegerPartsControlConverter()
        {

        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var item = value as NumberingPart<Models.FamilyLibrary.ParameterData>;
                if (item != null)
                {
                    // A part whose Parameter is null throws here, and the empty catch below turns
                    // that, like any other error, into false.
                    return item.Parameter.BuiltInStorageType == StorageType.Integer;
                }
            }
            catch
            { }

            // Reached for null, for values of another type and after any exception.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Not implemented");
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
