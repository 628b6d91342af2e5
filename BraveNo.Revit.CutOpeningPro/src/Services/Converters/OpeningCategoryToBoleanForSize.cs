/*
 * Converts an opening's element category to a Visibility value rather than a boolean: the five
 * pipe categories give Visible, and all others give Hidden. Hidden, unlike Collapsed, keeps the
 * element's layout space, so surrounding controls do not shift when it hides. ProvideValue returns
 * the instance for inline XAML use.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace BraveNo.Revit.CutOpeningPro.Services.Converters
{
    class OpeningCategoryToBoleanForSize : MarkupExtension, IValueConverter
    {
        #region Constructor

        public OpeningCategoryToBoleanForSize()
        {
        }
        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {

                // A null or non-category value throws here and is caught, giving Hidden.
                var openingCategory = (Enums.ElementCategory)value;
                switch (openingCategory)
                {

                    // Conduits are grouped with ducts, trays and beams below, so among
                    // round-section categories only pipes are Visible.
                    case Enums.ElementCategory.PipesFireProtection:
                    case Enums.ElementCategory.PipesPlumbing:
                    case Enums.ElementCategory.PipesSanitary:
                    case Enums.ElementCategory.PipesHydronic:
                    case Enums.ElementCategory.PipesOther:
                        return Visibility.Visible;
                    case Enums.ElementCategory.RectangularDuct:
                    case Enums.ElementCategory.RoundDuct:
                    case Enums.ElementCategory.OvalDuct:
                    case Enums.ElementCategory.CableTrays:
                    case Enums.ElementCategory.Conduits:
                    case Enums.ElementCategory.Beams:
                        return Visibility.Hidden;
                    default:
                        return Visibility.Hidden;
                }

            }
            catch
            {
            }
            return Visibility.Hidden;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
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
