/*
 * Maps an opening's element category to a WPF Visibility for dimension and minimum inputs.
 * Rectangular duct, oval duct, cable trays and beams give Visible, while the round-section
 * categories and anything unlisted give Collapsed. The class is both a value converter and a
 * markup extension. ProvideValue hands back the instance itself, so XAML can use it inline without
 * a resource entry.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace BraveNo.Revit.CutOpeningPro.Services.Converters
{
    class CategoryToVisibilityHideDimAndMin : MarkupExtension, IValueConverter
    {
        #region Constructor

        public CategoryToVisibilityHideDimAndMin()
        {
        }
        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            try
            {

                // A null or non-category value throws on this unboxing cast; the catch swallows it
                // and the method falls through to Collapsed.
                var openingCategory = (Enums.ElementCategory)value;
                switch (openingCategory)
                {

                    case Enums.ElementCategory.RoundDuct:
                    case Enums.ElementCategory.PipesFireProtection:
                    case Enums.ElementCategory.PipesPlumbing:
                    case Enums.ElementCategory.PipesSanitary:
                    case Enums.ElementCategory.PipesHydronic:
                    case Enums.ElementCategory.Conduits:
                    case Enums.ElementCategory.PipesOther:
                        return Visibility.Collapsed;
                    case Enums.ElementCategory.RectangularDuct:
                    case Enums.ElementCategory.OvalDuct:
                    case Enums.ElementCategory.CableTrays:
                    case Enums.ElementCategory.Beams:
                        return Visibility.Visible;
                    default:
                        return Visibility.Collapsed;
                }
            }
            catch
            {
                // ignored
            }
            return Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: any binding that writes back through this converter gets
            // NotSupportedException.
            throw new NotSupportedException("Not implemented");
        }
        #endregion


        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
