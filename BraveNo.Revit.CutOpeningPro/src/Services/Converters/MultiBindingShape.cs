/*
 * Passes an array of EnumerationMember values through a multi-binding, returning a fresh array
 * with the same members so the target sees a new object each time Convert runs. Only values[0] is
 * read; the other bound values are ignored, although a change to any of them still re-runs
 * Convert.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace BraveNo.Revit.CutOpeningPro.Services.Converters
{
    public class MultiBindingShape : MarkupExtension, IMultiValueConverter
    {
        #region Constructor

        public MultiBindingShape()
        {
        }
        #endregion

        #region IValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // If values[0] is not an EnumerationMember array, the as-cast yields null, ToList
                // throws, and the catch returns values[0] unchanged.
                var enumCollection = (values[0] as EnumerationMember[]).ToList();

                return enumCollection.ToArray();
            }
            catch
            {
                // ignored
            }
            return values[0];
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Not implemented");
        }
        #endregion


        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
