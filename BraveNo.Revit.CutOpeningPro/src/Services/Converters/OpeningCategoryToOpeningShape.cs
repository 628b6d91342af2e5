/*
 * Maps an ElementCategory to an OpeningShape for WPF bindings: RoundDuct, Conduits and the five
 * Pipes categories give Round, and every other category gives Rectangle.
 */
using BraveNo.Revit.CutOpeningPro.Enums;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace BraveNo.Revit.CutOpeningPro.Services.Converters
{
    internal class OpeningCategoryToOpeningShape : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Unboxing null, or a value that cannot be unboxed to ElementCategory, throws
                // here. The empty catch then falls through to the Rectangle return, so a bad bound
                // value shows a rectangle.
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
                        return OpeningShape.Round;
                    case ElementCategory.RectangularDuct:
                    case ElementCategory.OvalDuct:
                    case ElementCategory.CableTrays:
                    case ElementCategory.Beams:
                        return OpeningShape.Rectangle;
                    // A category not listed above also gets Rectangle, so only the Round case list
                    // decides the result.
                    default:
                        return OpeningShape.Rectangle;
                }
            }
            catch { }
            return OpeningShape.Rectangle;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way, and a binding that writes back gets NotSupportedException.
            throw new NotSupportedException("Not implemented");
        }

        /// <summary>
        /// Returning the instance itself lets XAML use the converter inline as a markup extension,
        /// with no resource entry.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
