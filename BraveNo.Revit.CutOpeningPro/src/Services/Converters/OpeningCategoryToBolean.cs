/*
 * Returns a boolean for an opening's element category: true for every duct, pipe, cable tray and
 * conduit category listed, false for Beams and for any unlisted value. It is a one-way value
 * converter that also serves as its own markup extension.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace BraveNo.Revit.CutOpeningPro.Services.Converters
{
    class OpeningCategoryToBolean : MarkupExtension, IValueConverter
    {
        #region Constructor

        public OpeningCategoryToBolean()
        {
        }
        #endregion

        #region IValueConverter Members



        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {

                // A null or wrongly typed value makes this cast throw, and the empty catch leaves
                // the method returning false.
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
                        return true;
                    // Rectangular-section categories return true just as the round ones above, so
                    // only Beams and unknown categories produce false.
                    case Enums.ElementCategory.RectangularDuct:
                    case Enums.ElementCategory.OvalDuct:
                    case Enums.ElementCategory.CableTrays:

                        return true;
                    case Enums.ElementCategory.Beams:
                        return false;
                    default:
                        return false;
                }

            }
            catch
            {
            }
            return false;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Not meant for two-way bindings; writing back throws.
            throw new NotSupportedException("Not implemented");
        }
        #endregion


        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
