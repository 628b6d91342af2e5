using System.Collections.Generic;
using System.Windows;
using BraveNo.Revit.WPFStyles.Base;

namespace BraveNo.Common.Filtering.Model
{
    using BraveNo.Common.Filtering.Interfaces;

    public enum FilterBooleanOperation
    {
        And = 0,
        Or = 1
    }

    /// <summary>
    /// One filter row: the filters offered and how the row joins the next one.
    /// </summary>
    public class FilterVmModelExtended<T, TSource, TValue> : BindableBase
    {
        private List<IFilterBy<T, TSource, TValue>> _availableFilters;
        private FilterBooleanOperation _currentBooleanOperation;
        private Visibility _booleanOperationVisibility = Visibility.Visible;

        public List<IFilterBy<T, TSource, TValue>> AvailableFilters
        {
            get => _availableFilters;
            set => SetProperty(ref _availableFilters, value);
        }

        public FilterBooleanOperation CurrentBooleanOperation
        {
            get => _currentBooleanOperation;
            set => SetProperty(ref _currentBooleanOperation, value);
        }

        public Visibility BooleanOperationVisibility
        {
            get => _booleanOperationVisibility;
            set => SetProperty(ref _booleanOperationVisibility, value);
        }
    }
}
