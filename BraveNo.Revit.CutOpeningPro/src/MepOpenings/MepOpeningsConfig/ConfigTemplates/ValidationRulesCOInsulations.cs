/*
 * Checks a typed insulation thickness for a WPF binding by turning the text into a length through
 * the bound Revit document. It rejects the input if it cannot be read, if it is below zero, or if
 * it equals a thickness already held by another row. The other rows come from otherInsulations,
 * which may be one of four typed row collections (duct, pipe, cable tray or conduit). For any
 * other type the list stays empty, so the duplicate check never fails. A null value always passes.
 */
using Autodesk.Revit.DB;
using Ac.Mui;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Revit.UnitUtilities;
using BraveNo.Revit.WPFStyles.ObservableCollections;
using BraveNo.Utilities;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigTemplates
{
    public class ValidationRulesCOInsulations : ValidationRule
    {
        /// <summary>
        /// Held as object and cast with "as" in Validate, so anything other than a Document reaches
        /// the unit conversions as null.
        /// </summary>
        public object projectDocument { get; set; }
        /// <summary>
        /// Expected to be one of the four ObservableCollectionWithItemChangeEvent row types tested
        /// in Validate; if it is null or another type, no other thicknesses are collected.
        /// </summary>
        public object otherInsulations { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value != null)
            {
                string InsulationSValue = value.ToString();
                Document projectDoc = projectDocument as Document;

                List<double> allInsulations = new List<double>();

                if (otherInsulations != null)
                {
                    if (otherInsulations is ObservableCollectionWithItemChangeEvent<InsulationDuctVM>)
                    {
                        // Rows whose IsSelectedCellEdited is true are left out, so their thickness
                        // is never treated as a clash.
                        allInsulations = (otherInsulations as ObservableCollectionWithItemChangeEvent<InsulationDuctVM>).Where(ins => ins.IsSelectedCellEdited == false).Select(ins => ins.Insulation).ToList();
                    }
                    else if (otherInsulations is ObservableCollectionWithItemChangeEvent<InsulationPipeVM>)
                    {
                        allInsulations = (otherInsulations as ObservableCollectionWithItemChangeEvent<InsulationPipeVM>).Where(ins => ins.IsSelectedCellEdited == false).Select(ins => ins.Insulation).ToList();
                    }
                    else if (otherInsulations is ObservableCollectionWithItemChangeEvent<InsulationCableTrayVM>)
                    {
                        allInsulations = (otherInsulations as ObservableCollectionWithItemChangeEvent<InsulationCableTrayVM>).Where(ins => ins.IsSelectedCellEdited == false).Select(ins => ins.Insulation).ToList();
                    }
                    else if (otherInsulations is ObservableCollectionWithItemChangeEvent<InsulationConduitVM>)
                    {
                        allInsulations = (otherInsulations as ObservableCollectionWithItemChangeEvent<InsulationConduitVM>).Where(ins => ins.IsSelectedCellEdited == false).Select(ins => ins.Insulation).ToList();
                    }
                }

                bool result = true;
                // First attempt reads the text as a formatted length; the conversion reports
                // success through the ref flag.
                var inputValue = MyUnit.ConvertToApiFromVisibleStringValue(InsulationSValue, projectDoc, UnitType.UT_Length, ref result);
                if (result == false)
                {
                    // Fallback path: inputValue starts at -1, so the input stays rejected if
                    // neither branch below produces a number.
                    inputValue = -1;
                    if (MyUnit.IsFractionalValue(InsulationSValue))
                    {
                        // A fractional value must come out above zero to pass, while the
                        // plain-number branch below also accepts zero.
                        inputValue = MyUnit.ConvertFractionalStringToApi(InsulationSValue);
                        if (inputValue > 0)
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        double doubleValue;
                        // This overload parses with the current thread culture, not the
                        // cultureInfo argument.
                        bool isDouble = double.TryParse(InsulationSValue, out doubleValue);
                        if (isDouble)
                        {
                            inputValue = MyUnit.CovertToAPI(doubleValue, projectDoc, UnitType.UT_Length);
                            if (inputValue > 0 || inputValue.IsDoublesEqual(0))
                            {
                                result = true;
                            }
                        }
                    }
                }

                // Also covers the first path, which may succeed with a negative length; a value
                // equal to zero under IsDoublesEqual is kept.
                if (result && inputValue < 0 && !inputValue.IsDoublesEqual(0))
                    result = false;

                // The duplicate test uses the tolerant IsDoublesEqual rather than ==.
                if (result && allInsulations.Any(x => x.IsDoublesEqual(inputValue)))
                    result = false;

                if (result == false)
                {
                    // Every failure, whether unreadable, negative or duplicate, gets this one
                    // message.
                    return new ValidationResult(false, "Please enter non repeated and positive insulation thickness");
                }
            }
            return new ValidationResult(true, null);
        }

    }
}
