using System.Linq;
using BraveNo.Common.Filtering.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching.Filters.NumericFilters;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching.Filters.TextFilters;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching.Filters.CombinedFilters
{
    /// <summary>
    /// Compares as numbers when both sides are numbers ("600" equals "600.0"), else as text.
    /// </summary>
    public class EqualTextOrNumericSearchFilter : ISearchFilter<object>
    {
        private readonly EqualTextSearchFilter _text;
        private readonly EqualNumericSearchFilter _numeric;

        public EqualTextOrNumericSearchFilter(EqualTextSearchFilter text, EqualNumericSearchFilter numeric)
        {
            _text = text;
            _numeric = numeric;
        }

        public bool MeetsCriteria(object value, object criteria)
        {
            if (NumericSearchFilter.TryGetNumber(value, out _) && NumericSearchFilter.TryGetNumber(criteria, out _))
            {
                return _numeric.MeetsCriteria(value, criteria);
            }
            return _text.MeetsCriteria(value, criteria);
        }
    }

    /// <summary>
    /// Matches what the inner filter does not.
    /// </summary>
    public class InverseSearchFilter : ISearchFilter<object>
    {
        private readonly ISearchFilter<object> _filter;

        public InverseSearchFilter(ISearchFilter<object> filter)
        {
            _filter = filter;
        }

        public bool MeetsCriteria(object value, object criteria)
        {
            return !_filter.MeetsCriteria(value, criteria);
        }
    }

    /// <summary>
    /// Matches what any of the filters does.
    /// </summary>
    public class CompositeOrSearchFilter : ISearchFilter<object>
    {
        private readonly ISearchFilter<object>[] _filters;

        public CompositeOrSearchFilter(ISearchFilter<object>[] filters)
        {
            _filters = filters;
        }

        public bool MeetsCriteria(object value, object criteria)
        {
            return _filters.Any(f => f.MeetsCriteria(value, criteria));
        }
    }
}
