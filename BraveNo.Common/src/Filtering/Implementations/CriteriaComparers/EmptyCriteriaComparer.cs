using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.Common.Filtering.Implementations.CriteriaComparers
{
    /// <summary>
    /// Lets every item meet the criteria.
    /// </summary>
    public class EmptyCriteriaComparer<T, TSource> : ICriteriaComparer<T, TSource, object>
    {
        public bool MeetsCriteria(T item, IValueGeterAndSetter<T, TSource, object> valueProvider, object criteria) => true;
    }
}
