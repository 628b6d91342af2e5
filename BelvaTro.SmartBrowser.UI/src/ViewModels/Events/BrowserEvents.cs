using System.Collections.Generic;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.HelperViewModels;
using Prism.Events;

namespace BelvaTro.SmartBrowser.UI.ViewModels.Events
{
    /// <summary>
    /// The active library was chosen again (null: none).
    /// </summary>
    public class FamiliesRepositoryChangedEvent : PubSubEvent<LibraryRepositoryViewModel> { }

    /// <summary>
    /// The families the list shows (a tree branch or a search result).
    /// </summary>
    public class FamilyCollectionChangedEvent : PubSubEvent<IEnumerable<oFamily>> { }

    /// <summary>
    /// The families (or types) picked in the list.
    /// </summary>
    public class FamilySelectionChangedEvent : PubSubEvent<IEnumerable<oFamily>> { }

    /// <summary>
    /// A search over items of type T.
    /// </summary>
    public class SearchEvent<T> : PubSubEvent<SearchData<T>> { }

    public class FamiliesLibraryLoadingStartedEvent : PubSubEvent { }

    public class FamilyLoadingStartedEvent : PubSubEvent { }

    public class FamilyLoadingFinishedEvent : PubSubEvent { }

    public class ReloadCurrentLibraryChangedEvent : PubSubEvent { }

    public class ModifyFamiliesChangedEvent : PubSubEvent<IEnumerable<oFamily>> { }

    public class AddFamiliesToExistingJobChangedEvent : PubSubEvent<IEnumerable<oFamily>> { }

    /// <summary>
    /// A searcher with the settings it runs under.
    /// </summary>
    public class SearchData<T>
    {
        public SearchData(SearchSettings settings, ISearcher<T> searcher)
        {
            Settings = settings ?? new SearchSettings();
            Searcher = searcher;
        }

        public SearchSettings Settings { get; }

        public ISearcher<T> Searcher { get; }
    }
}
