/*
 * Packs a multi-binding of element category, a double and a Revit Document into one
 * DoubleOpeningShapeDocument, deriving the opening shape from the category. ProvideValue returns
 * the converter itself for inline XAML use. Only the forward direction is supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using BraveNo.Revit.CutOpeningPro.DTOs;
using Autodesk.Revit.DB;


namespace BraveNo.Revit.CutOpeningPro.Services.Converters
{
    public class NewCOFromToEntryConverter : MarkupExtension, IMultiValueConverter
    {
        #region Constructor

        public NewCOFromToEntryConverter()
        {
        }
        #endregion

        #region IValueConverter Members



        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Exactly three values are required, none null or unset, and the third must be a
                // Document; otherwise the neutral result at the end is returned.
                if (values.Length == 3 && values[0] != null && values[0] != DependencyProperty.UnsetValue
                    && values[1] != null && values[1] != DependencyProperty.UnsetValue && values[2] != null &&
                    values[2] != DependencyProperty.UnsetValue && values[2] is Document)
                {

                    // Rectangle is the default, and only the seven round-section categories below
                    // switch to Round. For example, RectangularDuct, Beams or an unlisted category
                    // keep Rectangle.
                    var openingShape = Enums.OpeningShape.Rectangle;
                    var openingElementCat = (Enums.ElementCategory)values[0];
                    switch (openingElementCat)
                    {

                        case Enums.ElementCategory.RoundDuct:
                        case Enums.ElementCategory.PipesFireProtection:
                        case Enums.ElementCategory.PipesPlumbing:
                        case Enums.ElementCategory.PipesSanitary:
                        case Enums.ElementCategory.PipesHydronic:
                        case Enums.ElementCategory.Conduits:
                        case Enums.ElementCategory.PipesOther:
                            openingShape = Enums.OpeningShape.Round;
                            break;
                    }

                    // The cast to double unboxes values[1], so it must be a boxed double; a boxed
                    // int or a string throws, and the catch supplies the fallback.
                    return new DoubleOpeningShapeDocument((double)values[1], openingShape, (values[2] as Document)); ;
                }
            }
            catch
            {
                // ignored
            }
            // Neutral result: zero value, rectangular shape and no document.
            return new DoubleOpeningShapeDocument(0, Enums.OpeningShape.Rectangle, null); ;
        }
        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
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
