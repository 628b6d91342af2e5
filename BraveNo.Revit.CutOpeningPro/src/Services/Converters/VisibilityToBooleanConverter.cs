/*
 * Converts between Visibility and bool for a two-way WPF binding. The first Convert after creation
 * returns false whatever the input, and the first ConvertBack after that returns Visible whatever
 * the input. After these two calls, Visible maps to true and false maps to Collapsed.
 */
using BraveNo.Global;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace BraveNo.Revit.CutOpeningPro.Services.Converters
{
    public class VisibilityToBooleanConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// One-shot state per instance, moving ToggleFirstStatus to ToggleSecondStatus to None. For
        /// example, Convert(Visible) gives false, the next Convert(Visible) gives true, the first
        /// ConvertBack(false) gives Visible, and later ConvertBack(false) calls give Collapsed.
        /// </summary>
        private State _togleState = State.ToggleFirstStatus;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (_togleState == State.ToggleFirstStatus)
            {
                _togleState = State.ToggleSecondStatus;
                return false;
            }
            // There is no try block here, so a value that is not a Visibility throws.
            return ((Visibility)value) == Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (_togleState == State.ToggleSecondStatus)
            {
                _togleState = State.None;
                return Visibility.Visible;
            }
            return (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public override object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
