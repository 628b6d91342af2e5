/*
 * Builds a view model of three filter slots for binding in a UI, each offering the same set of
 * filters to choose from. The static factory gives each slot its own list object holding the same
 * filter instances, so changing one slot's list leaves the others as they are. The first two slots
 * default their boolean operation to And, while the third has its boolean-operation control
 * collapsed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BraveNo.Common.Filtering.Model
{
    using BraveNo.Common.Filtering.Interfaces;
    using BraveNo.Revit.WPFStyles.Base;

    public class FilteringBy3ViewModel<T, TSource, TValue> : BindableBase
    {
        private FilterVmModelExtended<T, TSource, TValue> _filter1;
        private FilterVmModelExtended<T, TSource, TValue> _filter2;
        private FilterVmModelExtended<T, TSource, TValue> _filter3;

        public FilterVmModelExtended<T, TSource, TValue> Filter1
        {
            get => _filter1;
            set => SetProperty(ref _filter1, value);
        }

        public FilterVmModelExtended<T, TSource, TValue> Filter2
        {
            get => _filter2;
            set => SetProperty(ref _filter2, value);
        }

        public FilterVmModelExtended<T, TSource, TValue> Filter3
        {
            get => _filter3;
            set => SetProperty(ref _filter3, value);
        }

        /// <summary>
        /// Returns null when filters is null or when building the slots throws. An empty list still
        /// yields a view model whose slots offer nothing.
        /// </summary>
        public static FilteringBy3ViewModel<T, TSource, TValue> ConstructFilteringViewModel(List<IFilterBy<T, TSource, TValue>> filters)
        {
            try
            {
                if (filters != null)
                {
                    FilteringBy3ViewModel<T, TSource, TValue> vm = new FilteringBy3ViewModel<T, TSource, TValue>()
                    {
                        Filter1 = new FilterVmModelExtended<T, TSource, TValue>()
                        {
                            AvailableFilters = filters.Select(x => x).ToList(),
                            CurrentBooleanOperation = FilterBooleanOperation.And
                        },
                        Filter2 = new FilterVmModelExtended<T, TSource, TValue>()
                        {
                            AvailableFilters = filters.Select(x => x).ToList(),
                            CurrentBooleanOperation = FilterBooleanOperation.And
                        },
                        Filter3 = new FilterVmModelExtended<T, TSource, TValue>()
                        {
                            AvailableFilters = filters.Select(x => x).ToList(),
                            BooleanOperationVisibility = Visibility.Collapsed
                        }
                    };

                    return vm;
                }
            }
            catch { }
            return null;
        }
    }
}
