/*
 * Turns a list of parameter descriptions into the filter kinds a user can pick from. Each call to
 * Provide builds its own set of filter objects, then walks the parameters. For each parameter it
 * either puts a filter straight into the output list or adds a typed filter (int, double, text or
 * element id) to the sub-filter list of the shared multi-value filter. The multi-value filter sits
 * in the same array as its candidates, so adding parameterFilterBy[5] to the output adds the
 * multi-value filter itself. After the loop, filter kinds with no sub-filters are removed, and a
 * non-empty multi-value list gets the empty filter appended.
 */
using BraveNo.BimCore.Enumerations;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.BimCore.Models.Parameters;
using BraveNo.BimCore.Resources.BraveNo.BimCore;
using BraveNo.Common.Filtering.Implementations.FilterCriteria;
using BraveNo.Common.Filtering.Implementations.FiltersBy;
using BraveNo.Common.Filtering.Impplementations;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.ValueConverter.Implementations;
using BraveNo.Common.ValueConverter.Interfaces;
using BraveNo.Common.ValueProviders.Implementations;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BraveNo.BimCore.Filtering
{
    /// <summary>
    /// Chooses which filter kinds to offer for a set of parameters. The multi-value filter gathers
    /// the typed sub-filters that suit each parameter's type.
    /// </summary>
    public class AvailableFiltersByParamInfoProvider : IValueProvider<IEnumerable<ParamInfo>, IEnumerable<IFilterBy<Element, Parameter, object>>>
    {
        /// <summary>
        /// Document holder. Provide reads only its Language, to decide the second argument passed
        /// to the text filter.
        /// </summary>
        private readonly DocumentContainer _docH;
        private readonly bool _taskLenght = true;

        /// <summary>
        /// docH must not be null, because Provide dereferences it to read Language when it builds
        /// the array.
        /// </summary>
        public AvailableFiltersByParamInfoProvider(DocumentContainer docH, bool taskLenght = true)
        {
            this._docH = docH;
            this._taskLenght = taskLenght;
        }

        /// <summary>
        /// The result keeps first-insertion order. Filters are appended as parameters ask for them,
        /// the empty filter after the first usable parameter, and the multi-value filter at the end
        /// if it is not already present. An empty input gives an empty list.
        /// </summary>
        public IEnumerable<IFilterBy<Element, Parameter, object>> Provide(IEnumerable<ParamInfo> input)
        {
            // Null input gives null rather than an empty list.
            if(input == null)
            {
                return null;
            }

            // Compares values as strings by equality and starts with no sub-filters. The loop
            // gathers the chosen typed filters in its AvailableFiltersByParamInfo, and the same
            // instance is element 5 of the array below.
            MultiValuesFilterBy<Element, Parameter> multiValuesFilterBy = new MultiValuesFilterBy<Element, Parameter>("Значения фильтра")
            {
                Filterer = new DocumentBasedFilteringVisitor(),
                Description = "",
                Criterion = EqualityCriterion<Element, Parameter>.CreateForStorageType(Autodesk.Revit.DB.StorageType.String),
                GroupLimit = 300,
                AvailableFiltersByParamInfo = new List<IFilterBy<Element, Parameter, object>>()
            };

            // Its label comes from the localized resource class, while the other filters are given
            // literal names.
            CheckBoxFilterBy<Element, Parameter> checkBoxFilterBy = new CheckBoxFilterBy<Element, Parameter>(Ac_BimCore_MuiResource_en_US.FilterCapabilityCheckBox);

            // Positions matter: the code below picks filters by index (1 int, 2 double, 3 text, 4
            // element id, 5 multi-value, last empty). Reordering this array changes which filters
            // are offered.
            IFilterBy<Element, Parameter, object>[] parameterFilterBy = new IFilterBy<Element, Parameter, object>[]
            {
                checkBoxFilterBy,
                new IntFilterBy<Element, Parameter>("Целые числа"),
                new DoubleFilterBy<Element, Parameter>("Числа"),
                new TextFilterBy<Element, Parameter>("Текст", _docH.Language != null),
                new ElementIdFilterBy<Element, Parameter>("Id элемента"),
                multiValuesFilterBy,
                new EmptyFilterBy<Element, Parameter>()
            };

            // Output list, filled in the order in which filters are first requested. Parameters
            // only ever add to it; removals happen after the loop.
            List<IFilterBy<Element, Parameter, object>> availableFiltersByParamInfo = new List<IFilterBy<Element, Parameter, object>>();

            // State carried between iterations lives only in the output list and in the
            // multi-value sub-filter list, so every Add is guarded by a Contains or Exists check
            // to keep repeated parameter kinds from adding twice.
            foreach(ParamInfo p in input)
            {
                // Entries without a Revit parameter are skipped entirely, so they also never cause
                // the empty filter to be added.
                if (p.P == null) continue;

                // The Revit parameter type picks the branch. Only types not listed here reach the
                // default branch, which decides by storage type, converter and display group
                // instead.
                switch (p.P.Definition.ParameterType)
                {
                    // A yes/no parameter adds the checkbox filter to the output. It is dropped
                    // again at the end if its own sub-filter list is empty.
                    case ParameterType.YesNo: {

                        // Added without a duplicate check. The removal step after the loop decides
                        // whether it stays.
                        availableFiltersByParamInfo.Add(checkBoxFilterBy);
                        break;                        
                    }
                    case ParameterType.Integer: {

                        // This scans parameterFilterBy and adds its int filter to the multi-value
                        // list once.
                        foreach(var availableFilterBy in parameterFilterBy)
                        {
                            // The type test matches the IntFilterBy at index 1. Contains compares
                            // by reference, so a second integer parameter adds nothing more.
                            if(availableFilterBy is IntFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);                            
                        }
                        // The multi-value filter is not put into the output here. The step after
                        // the loop adds it once its list is non-empty.
                        break;

                    }

                    case ParameterType.Number: {

                        // As with integers, the double filter from parameterFilterBy is taken
                        // over once.
                        foreach (var availableFilterBy in parameterFilterBy)
                        {
                            if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                        }
                        break;
                    }

                    // Length, angle, currency, area, volume and the HVAC types further down run
                    // the same scan as Number, so they all share the one double filter at index 2.
                    case ParameterType.Length:
                    {
                        foreach (var availableFilterBy in parameterFilterBy)
                        {
                            if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                        }
                        break;
                    }

                    case ParameterType.Angle: {

                        foreach (var availableFilterBy in parameterFilterBy)
                        {
                            if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                        }
                        break;
                    }

                    case ParameterType.Currency: {

                        foreach (var availableFilterBy in parameterFilterBy)
                        {
                            if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                        }
                        break;
                    }

                    case ParameterType.Area: {

                        foreach (var availableFilterBy in parameterFilterBy)
                        {
                            if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                        }
                        break;
                    }

                    case ParameterType.Volume: {

                        foreach (var availableFilterBy in parameterFilterBy)
                        {
                            if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                        }
                        break;
                    }

                    // Density and friction parameters add no filter of their own.
                    case ParameterType.HVACDensity: {
                        break;
                    }
                    case ParameterType.HVACFriction: {
                        break;
                    }
                    // Power and the HVAC branches that follow add only the double filter to the
                    // multi-value list, never a filter to the output directly.
                    case ParameterType.HVACPower: {

                        foreach (var availableFilterBy in parameterFilterBy)
                        {
                            if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                        }
                        break;
                    }

                    case ParameterType.HVACPowerDensity: {

                        foreach (var availableFilterBy in parameterFilterBy)
                        {
                            if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                        }
                        break;
                    }

                    case ParameterType.HVACPressure: {

                        foreach (var availableFilterBy in parameterFilterBy)
                        {
                            if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                        }
                        break;
                    }
                    case ParameterType.HVACRoughness: {

                        foreach (var availableFilterBy in parameterFilterBy)
                        {
                            if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                        }
                        break;
                    }

                    case ParameterType.HVACTemperature: {

                        foreach (var availableFilterBy in parameterFilterBy)
                        {
                            if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                        }
                        break;
                    }

                    case ParameterType.HVACVelocity: {

                        foreach (var availableFilterBy in parameterFilterBy)
                        {
                            if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                        }
                        break;
                    }
                    default: {

                        // Editable parameters, type/family parameters and element id storage reach
                        // the typed branches; other read-only parameters get only the empty
                        // filter.
                        if (p.IsReadOnly == false || p.BiP == BuiltInParameter.ELEM_FAMILY_PARAM || p.BiP == BuiltInParameter.ELEM_TYPE_PARAM || p.ParamStorageType == StorageType.ElementId)
                        {
                            // Integer storage: with no converter, the raw int filter is enough and
                            // this branch does not put the multi-value filter in the output. With
                            // a converter, the multi-value filter goes into the output, but it
                            // gets sub-filters only for column parameters.
                            if (p.ParamStorageType == StorageType.Integer)
                            {
                                // Raw integers without a converter take the int filter of
                                // parameterFilterBy once.
                                if (p.ValueConverterFromApi is EmptyValueConverter)
                                {
                                    foreach (var availableFilterBy in parameterFilterBy)
                                    {
                                        if (availableFilterBy is IntFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                            multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                                    }

                                    break;
                                }

                                // Filters are deduplicated by name, so one shared instance is
                                // added however many parameters ask for it.
                                if(availableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy[5].Name) == false)
                                {
                                    availableFiltersByParamInfo.Add(parameterFilterBy[5]);
                                }

                                // Example: an editable integer column with an
                                // ElementIdToElementNameConverter adds the multi-value filter to
                                // the output, and adds the int filter (index 1) and the element id
                                // filter (index 4) to its list. The same parameter outside the
                                // Column group adds only the multi-value filter, which is removed
                                // after the loop unless another parameter fills its list.
                                if (p.DisplayGroup == DisplayGroupType.Column && p.ValueConverterFromApi is EmptyValueConverter == false)
                                {
                                    if (multiValuesFilterBy.AvailableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy[1].Name) == false)
                                    {
                                        multiValuesFilterBy.AvailableFiltersByParamInfo.Add(parameterFilterBy[1]);
                                    }

                                    // Values converted from element ids also get the element id
                                    // filter.
                                    if (p.DisplayGroup == DisplayGroupType.Column && p.ValueConverterFromApi is ElementIdToElementNameConverter)
                                    {
                                        if(multiValuesFilterBy.AvailableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy[4].Name) == false)
                                        {
                                            multiValuesFilterBy.AvailableFiltersByParamInfo.Add(parameterFilterBy[4]);
                                        }
                                    }
                                }

                                // Stops here so an integer parameter never reaches the string or
                                // element id checks below.
                                break;
                            }

                            // Double storage mirrors the integer branch, using the double filter
                            // at index 2 in place of the int filter at index 1.
                            if (p.ParamStorageType == StorageType.Double)
                            {
                                if (p.ValueConverterFromApi is EmptyValueConverter)
                                {
                                    foreach (var availableFilterBy in parameterFilterBy)
                                    {
                                        if (availableFilterBy is DoubleFilterBy<Element, Parameter> && multiValuesFilterBy.AvailableFiltersByParamInfo.Contains(availableFilterBy) == false)
                                            multiValuesFilterBy.AvailableFiltersByParamInfo.Add(availableFilterBy);
                                    }

                                    break;
                                }

                                if (availableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy[5].Name) == false)
                                {
                                    availableFiltersByParamInfo.Add(parameterFilterBy[5]);
                                }

                                if (p.DisplayGroup == DisplayGroupType.Column && p.ValueConverterFromApi is EmptyValueConverter == false)
                                {
                                    if (multiValuesFilterBy.AvailableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy[2].Name) == false)
                                    {
                                        multiValuesFilterBy.AvailableFiltersByParamInfo.Add(parameterFilterBy[2]);
                                    }

                                    if (p.DisplayGroup == DisplayGroupType.Column && p.ValueConverterFromApi is ElementIdToElementNameConverter)
                                    {
                                        if (multiValuesFilterBy.AvailableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy[4].Name) == false)
                                        {
                                            multiValuesFilterBy.AvailableFiltersByParamInfo.Add(parameterFilterBy[4]);
                                        }
                                    }
                                }
                                break;
                            }

                            // Strings and element ids fall through to the shared break below, not
                            // stopping at each branch.
                            if (p.ParamStorageType == StorageType.String)
                            {
                                // A string parameter always puts the multi-value filter in the
                                // output, but gives it the text filter at index 3 only when the
                                // parameter is a column.
                                if (availableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy[5].Name) == false)
                                {
                                    availableFiltersByParamInfo.Add(parameterFilterBy[5]);
                                }

                                if (p.DisplayGroup == DisplayGroupType.Column)
                                {
                                    if (multiValuesFilterBy.AvailableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy[3].Name) == false)
                                    {
                                        multiValuesFilterBy.AvailableFiltersByParamInfo.Add(parameterFilterBy[3]);
                                    }
                                }
                            }

                            // Element id storage gets here even when read-only, because the
                            // condition of the default branch admits it explicitly. Column
                            // parameters of this kind receive both the text filter and the element
                            // id filter.
                            if (p.ParamStorageType == StorageType.ElementId)
                            {
                                if (availableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy[5].Name) == false)
                                {
                                    availableFiltersByParamInfo.Add(parameterFilterBy[5]);
                                }

                                if (p.DisplayGroup == DisplayGroupType.Column)
                                {
                                    if (multiValuesFilterBy.AvailableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy[3].Name) == false)
                                    {
                                        multiValuesFilterBy.AvailableFiltersByParamInfo.Add(parameterFilterBy[3]);
                                    }

                                    if (multiValuesFilterBy.AvailableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy[4].Name) == false)
                                    {
                                        multiValuesFilterBy.AvailableFiltersByParamInfo.Add(parameterFilterBy[4]);
                                    }
                                }
                            }

                            // Ends the default branch for parameters that passed the condition.
                            // The break after the if covers read-only parameters that pass
                            // nothing, so they add only the empty filter below.
                            break;
                        }
                        break;
                    }
                }

                // The empty filter is always added after the first parameter with a non-null P.
                if(availableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy.Last().Name) == false)
                {
                    availableFiltersByParamInfo.Add(parameterFilterBy.Last());
                }
            }

            // Filter kinds that collected no sub-filters are removed, so the user never sees an
            // empty choice.
            if(checkBoxFilterBy.AvailableFiltersByParamInfo.Any() == false)
            {
                // Remove uses reference equality and drops at most one occurrence. If the checkbox
                // filter was never added, it does nothing.
                availableFiltersByParamInfo.Remove(checkBoxFilterBy);
            }

            if(multiValuesFilterBy.AvailableFiltersByParamInfo.Any() == false)
            {
                // A string or converted parameter can put the multi-value filter in the output
                // while no column parameter fills its list. This removes it in that case.
                availableFiltersByParamInfo.Remove(multiValuesFilterBy);
            }
            else
            {
                // Needed because the Integer, Number and other typed branches fill the sub-filter
                // list without putting the multi-value filter itself into the output.
                if (availableFiltersByParamInfo.Contains(multiValuesFilterBy) == false)
                {
                    availableFiltersByParamInfo.Add(multiValuesFilterBy);
                }

                // A non-empty multi-value filter always offers the empty filter as one of its
                // options.
                if (multiValuesFilterBy.AvailableFiltersByParamInfo.Exists(x => x.Name == parameterFilterBy.Last().Name) == false)
                {
                    multiValuesFilterBy.AvailableFiltersByParamInfo.Add(parameterFilterBy.Last());
                }
            }
            // Example: a single Length parameter leaves the output as [empty] and the multi-value
            // list as [double] after the loop. The final steps turn these into output [empty,
            // multi-value] and list [double, empty].
            return availableFiltersByParamInfo;
        }
    }
}
