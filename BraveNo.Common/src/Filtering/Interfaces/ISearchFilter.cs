namespace BraveNo.Common.Filtering.Interfaces
{
    /// <summary>
    /// Tells whether a value meets the search criteria (contains it, equals it, is greater…).
    /// </summary>
    public interface ISearchFilter<T>
    {
        bool MeetsCriteria(T value, T criteria);
    }
}
