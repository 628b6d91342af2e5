/*
 * Turns any bound value into display text through TranslationUtilities.GetMultilanguageString. It
 * works as its own markup extension by returning itself from ProvideValue.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using BraveNo.Revit.Extentions.Utilities;

namespace BraveNo.Revit.CutOpeningPro.Services.Converters
{
    public class EnumTranslate : MarkupExtension, IValueConverter
    {
        #region Constructor

        public EnumTranslate()
        {

        }
        #endregion

        #region IValueConverter 

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return TranslationUtilities.GetMultilanguageString(value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // UnsetValue tells WPF the converter produced no value, so a two-way binding leaves
            // its source unchanged instead of receiving the text.
            return DependencyProperty.UnsetValue;
        }
        #endregion

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
