/*
 * Shows the depth offset input only for beam openings: Beams map to Visible, and every other
 * category, listed or not, maps to Collapsed. Convert casts the bound value to the category enum
 * and switches on it. ProvideValue returns the converter itself, so XAML can use it directly as a
 * markup extension.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;



namespace BraveNo.Revit.CutOpeningPro.Services.Converters
{
    public class ElementCategoryToVisibilityForDepthOffset : MarkupExtension, IValueConverter
    {
        #region Constructor

        public ElementCategoryToVisibilityForDepthOffset()
        {
        }
        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            try
            {

                // Unboxing null or a value of another type throws here; the empty catch turns that
                // into Collapsed, so a bad binding hides the field rather than failing.
                var openingCategory = (Enums.ElementCategory)value;
                switch (openingCategory)
                {

                    // Beams is the only case that reaches Visible.
                    case Enums.ElementCategory.Beams:
                        return Visibility.Visible;
                    case Enums.ElementCategory.RectangularDuct:
                    case Enums.ElementCategory.OvalDuct:
                    case Enums.ElementCategory.PipesFireProtection:
                    case Enums.ElementCategory.PipesPlumbing:
                    case Enums.ElementCategory.PipesSanitary:
                    case Enums.ElementCategory.PipesHydronic:
                    case Enums.ElementCategory.CableTrays:
                    case Enums.ElementCategory.Conduits:
                    case Enums.ElementCategory.IfcElement:
                    case Enums.ElementCategory.PipesOther:
                        return Visibility.Collapsed;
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
            // Only source-to-target bindings are supported; writing back throws.
            throw new NotSupportedException("Not implemented");
        }
        #endregion


        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
