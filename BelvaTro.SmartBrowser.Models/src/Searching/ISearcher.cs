using System.Collections.Generic;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching
{
    /// <summary>
    /// Picks the items that match a search.
    /// </summary>
    public interface ISearcher<T>
    {
        IEnumerable<T> Search(IEnumerable<T> items);
    }

    /// <summary>
    /// A search without criteria: every item matches.
    /// </summary>
    public class EmptySearcher<T> : ISearcher<T>
    {
        public IEnumerable<T> Search(IEnumerable<T> items)
        {
            return items;
        }
    }
}
