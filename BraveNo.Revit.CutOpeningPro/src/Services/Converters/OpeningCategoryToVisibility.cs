/*
 * Maps an ElementCategory to Visibility for WPF bindings. The Visible case list matches the Round
 * list in OpeningCategoryToOpeningShape, so an element is shown exactly where that converter
 * reports a round opening. Every other category, and any value that fails the cast, gives
 * Collapsed.
 */
using BraveNo.Revit.CutOpeningPro.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace BraveNo.Revit.CutOpeningPro.Services.Converters
{
    internal class OpeningCategoryToVisibility : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null or non-ElementCategory value throws on unboxing and is caught below,
                // which yields Collapsed.
                var oCategory = (ElementCategory)value;
                switch (oCategory)
                {
                    case ElementCategory.RoundDuct:
                    case ElementCategory.PipesFireProtection:
                    case ElementCategory.PipesPlumbing:
                    case ElementCategory.PipesSanitary:
                    case ElementCategory.PipesHydronic:
                    case ElementCategory.Conduits:
                    case ElementCategory.PipesOther:
                        return Visibility.Visible;
                    case ElementCategory.RectangularDuct:
                    case ElementCategory.OvalDuct:
                    case ElementCategory.CableTrays:
                    case ElementCategory.Beams:
                        return Visibility.Collapsed;
                    default:
                        // Unlisted categories fall here and are hidden, the same as the
                        // rectangular group above.
                        return Visibility.Collapsed;
                }
            }
            catch { }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way, and writing back through a binding throws
            // NotSupportedException.
            throw new NotSupportedException("Not implemented");
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
