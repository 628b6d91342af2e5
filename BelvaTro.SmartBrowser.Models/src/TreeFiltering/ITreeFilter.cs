using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.CollectionExtensions;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering {
    /// <summary>
    /// One node key of the library tree: the value items are grouped by and its text.
    /// </summary>
    public interface ITreeFilter<T> {
        string TextValue { get; }

        object FilterValue { get; }

        /// <summary>
        /// Finds the types of a family that the node stands for (null when it stands for whole families).
        /// </summary>
        ISearcher<oType> TypeSearcher { get; }

        string GUID { get; set; }

        Maybe<ITreeFilter<T>> GetSuperFilter();
    }

    /// <summary>
    /// Gives the filters an item is grouped under at one level of the tree.
    /// </summary>
    public interface IFilterFactory<T> {
        System.Collections.Generic.List<ITreeFilter<T>> Construct(T item);
    }
}
