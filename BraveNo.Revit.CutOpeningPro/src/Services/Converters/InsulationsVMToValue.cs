/*
 * Prepares an insulation list for display from a three-part multi-binding: a collection of duct,
 * pipe, cable tray or conduit insulation view models, the Revit Document, and an element category.
 * Convert checks the shapes of those inputs, copies the collection into a List, formats each
 * item's Insulation value as a length string, and returns that list. A failed check, an empty
 * collection or any exception ends in an empty List<InsulationDuctVM> instead. ProvideValue
 * returns the instance, so the converter can be written inline in XAML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;

using BraveNo.Revit.UnitUtilities;
using Autodesk.Revit.DB;


namespace BraveNo.Revit.CutOpeningPro.Services.Converters
{
    public class InsulationsVMToValue : MarkupExtension, IMultiValueConverter
    {
        #region Constructor

        public InsulationsVMToValue()
        {
        }
        #endregion

        #region IValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // values[0] must be one of the four supported collection types. Fewer or more than
                // three values, a different binding order, or an unset value skips straight to the
                // empty fallback.
                if (values.Length == 3 &&
                    values[0] != null && values[0] != DependencyProperty.UnsetValue &&
                    (values[0] is WPFStyles.ObservableCollections.ObservableCollectionWithItemChangeEvent<InsulationDuctVM> ||
                     values[0] is WPFStyles.ObservableCollections.ObservableCollectionWithItemChangeEvent<InsulationPipeVM> ||
                     values[0] is WPFStyles.ObservableCollections.ObservableCollectionWithItemChangeEvent<InsulationCableTrayVM> ||
                     values[0] is WPFStyles.ObservableCollections.ObservableCollectionWithItemChangeEvent<InsulationConduitVM>)
                    )
                {
                    // Without a Document nothing is formatted, so a missing or unset second value
                    // also yields the empty list.
                    if (values[1] != null && values[1] != DependencyProperty.UnsetValue && values[1] is Document)
                    {
                        var doc = values[1] as Document;
                        if (doc != null)
                        {


                            if (values[0] is WPFStyles.ObservableCollections.ObservableCollectionWithItemChangeEvent<InsulationDuctVM>)
                            {
                                // ToList gives a new List holding the collection's items, and that
                                // list is what the binding receives. A zero count falls through to
                                // the empty fallback rather than returning the empty copy.
                                var collection = (values[0] as WPFStyles.ObservableCollections.ObservableCollectionWithItemChangeEvent<InsulationDuctVM>)?.ToList();
                                if (collection != null && collection.Count>0)
                                {
                                    collection.ForEach(x =>
                                    {
                                         // Formats the raw Insulation value through MyUnit as a
                                         // length string for this document and stores it on
                                         // InsulationDisplay.
                                         x.InsulationDisplay = MyUnit.ConvertFromApiToVisibleStringValue(x.Insulation, doc, UnitType.UT_Length, true);
                                    });
                                    // Duct and pipe items also get the bound category. values[2]
                                    // is unboxed per item, so a non-category third value throws
                                    // here after the display strings are already set; the catch
                                    // then returns the empty list.
                                    collection.ForEach(x => { x.ElementCat = (Enums.ElementCategory)values[2]; });
                                    return collection;
                                }
                               
                               
                            }
                            else if (values[0] is WPFStyles.ObservableCollections.ObservableCollectionWithItemChangeEvent<InsulationPipeVM>)
                            {
                                var collection = (values[0] as WPFStyles.ObservableCollections.ObservableCollectionWithItemChangeEvent<InsulationPipeVM>)?.ToList(); 
                                if (collection != null && collection.Count > 0)
                                {
                                    collection.ForEach(x =>
                                    {
                                        x.InsulationDisplay = MyUnit.ConvertFromApiToVisibleStringValue(x.Insulation, doc, UnitType.UT_Length, true);
                                    });
                                    collection.ForEach(x => { x.ElementCat = (Enums.ElementCategory)values[2]; });
                                    return collection;
                                }

                            }
                            else if (values[0] is WPFStyles.ObservableCollections.ObservableCollectionWithItemChangeEvent<InsulationCableTrayVM>)
                            {
                                var collection = (values[0] as WPFStyles.ObservableCollections.ObservableCollectionWithItemChangeEvent<InsulationCableTrayVM>)?.ToList();
                                if (collection != null && collection.Count > 0)
                                {
                                    collection.ForEach(x =>
                                    {
                                        // Cable tray and conduit items get only the display
                                        // string: their ElementCat is not touched and values[2] is
                                        // not read, so any third value works for these branches.
                                        x.InsulationDisplay = MyUnit.ConvertFromApiToVisibleStringValue(x.Insulation, doc, UnitType.UT_Length, true);
                                    });
                                    return collection;
                                }
                            }

                            else if (values[0] is WPFStyles.ObservableCollections.ObservableCollectionWithItemChangeEvent<InsulationConduitVM>)
                            {
                                var collection = (values[0] as WPFStyles.ObservableCollections.ObservableCollectionWithItemChangeEvent<InsulationConduitVM>)?.ToList();
                                if (collection != null && collection.Count > 0)
                                {
                                    collection.ForEach(x =>
                                    {
                                        x.InsulationDisplay = MyUnit.ConvertFromApiToVisibleStringValue(x.Insulation, doc, UnitType.UT_Length, true);
                                    });
                                    return collection;
                                }
                            }
                                

                        }

                    }
                }
            }
            catch
            {
                // ignored
            }
            // Fallback for every failed check or exception; the element type is InsulationDuctVM
            // whichever collection type was bound.
            return new List<InsulationDuctVM>();
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Writing back hands the same value to every source binding, one copy per target type.
            return Enumerable.Repeat<object>(value, targetTypes.Length).ToArray();
        }
        #endregion
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
