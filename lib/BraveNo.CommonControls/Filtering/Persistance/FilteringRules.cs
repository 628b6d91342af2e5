using System.Collections.Generic;
using System.Linq;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.Filtering.Model;

namespace BraveNo.CommonControls.Filtering.Implementations.Persistance
{
    /// <summary>
    /// The three filter slots of a filtering view as saved in a configuration. An array, because
    /// XmlSerializer would append the read slots to a list that already holds three.
    /// </summary>
    public class FilteringRules
    {
        public PersistedFilterWithBooleanOperation[] Filters { get; set; } = new PersistedFilterWithBooleanOperation[3];

        /// <summary>
        /// True when a slot names a filter.
        /// </summary>
        public bool HasFilters()
        {
            return Filters?.Any(f => !string.IsNullOrEmpty(f?.FilterGuid)) == true;
        }
    }

    /// <summary>
    /// One saved filter slot: the filter it names and how it joins the previous slot.
    /// </summary>
    public class PersistedFilterWithBooleanOperation
    {
        public string FilterGuid { get; set; }
        public FilterBooleanOperation BooleanOperation { get; set; }
    }

    /// <summary>
    /// Copies a filter slot to and from its saved form.
    /// </summary>
    public static class PersitedFilterWithBooleanOperationManager<T, TSource>
    {
        public static void SetValuesByConfig(FilterVmModelExtended<T, TSource, object> filter, PersistedFilterWithBooleanOperation config)
        {
            if (filter != null && config != null)
                filter.CurrentBooleanOperation = config.BooleanOperation;
        }

        public static PersistedFilterWithBooleanOperation Convert(FilterVmModelExtended<T, TSource, object> filter)
        {
            return filter == null ? null : new PersistedFilterWithBooleanOperation { BooleanOperation = filter.CurrentBooleanOperation };
        }
    }

    /// <summary>
    /// Builds the filter that saved rules describe from the filters offered.
    /// </summary>
    public static class FilteringRulesConverterToFilter<T, TSource>
    {
        /// <summary>
        /// Null (nothing filtered out) when no slot names one of the offered filters that can
        /// test an item.
        /// </summary>
        public static IFilter<T> ConstructFilter(FilteringRules rules, List<IFilterBy<T, TSource, object>> availableFilters)
        {
            var filters = rules?.Filters?.Where(f => f != null)
                                .Select(f => availableFilters?.FirstOrDefault(a => a.Guid == f.FilterGuid) as IFilter<T>)
                                .Where(f => f != null).ToList();
            return filters == null || filters.Count == 0 ? null : new AllFilter(filters);
        }

        private class AllFilter : IFilter<T>
        {
            private readonly List<IFilter<T>> _filters;
            public AllFilter(List<IFilter<T>> filters) { _filters = filters; }
            public string Name { get; set; }
            public string Guid { get; set; }
            public bool Belongs(T item) => _filters.All(f => f.Belongs(item));
            public void Reset() => _filters.ForEach(f => f.Reset());
        }
    }
}
