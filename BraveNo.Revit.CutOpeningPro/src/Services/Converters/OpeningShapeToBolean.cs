/*
 * Turns an OpeningShape into a bool for WPF bindings: Rectangle gives true, and Round, any other
 * enum value or a value that cannot be unboxed gives false.
 */
using BraveNo.Revit.CutOpeningPro.Enums;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace BraveNo.Revit.CutOpeningPro.Services.Converters
{
    internal class OpeningShapeToBolean : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null or wrongly typed value throws here. The empty catch then reaches the
                // final false, the same result as Round.
                var oOpeningShape = (OpeningShape)value;
                switch (oOpeningShape)
                {
                    case OpeningShape.Round:
                        return false;
                    case OpeningShape.Rectangle:
                        return true;
                }
            }
            catch { }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way, and a binding writing back throws NotSupportedException.
            throw new NotSupportedException("Not implemented");
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
