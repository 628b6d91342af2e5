/*
 * Builds a fixed catalogue of twelve SearchFilterFactory entries, each pairing a localized caption
 * with a factory for an ISearchFilter<object> and a set of Type flags, and serves them by Guid.
 * The constructor calls Initialize once, which lists the entries and indexes them by ID. After
 * that, the two Get overloads only read the dictionary. Negated captions wrap the matching
 * positive filter in InverseSearchFilter, and the two or-equal comparisons combine a strict
 * comparison with EqualNumericSearchFilter inside a CompositeOrSearchFilter. Every factory lambda
 * ignores its argument and builds a new filter object each time it runs.
 */
using System;
using System.Collections.Generic;
using BraveNo.CollectionExtensions;
using BraveNo.Repository.Repositories.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching.Filters;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching.Filters.TextFilters;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching.Filters.CombinedFilters;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching.Filters.NumericFilters;
using BelvaTro.SmartBrowser.Mui;
using System.Linq;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.Repositories
{
    /// <summary>
    /// Keeps its catalogue in memory from construction on. No member here adds, removes or replaces
    /// entries, so two instances hold equal sets of captions and filter shapes.
    /// </summary>
    public class SearchModelRepository : IGetRepositoryWithMaybe<SearchFilterFactory>
    {
        /// <summary>
        /// Keyed by each entry's ID. ToDictionary throws if two entries share an ID, and that
        /// exception would surface from the constructor.
        /// </summary>
        private IDictionary<Guid, SearchFilterFactory> _searchFilterModels;

        public SearchModelRepository()
        {
            // Runs before any Get call is possible, so _searchFilterModels is already assigned
            // whenever either overload reads it.
            Initialize();
        }

        public List<SearchFilterFactory> Get()
        {
            // Returns a new list on every call, so changes to the result do not touch the
            // repository. Its order follows the dictionary's enumeration, which is not necessarily
            // the order written in Initialize.
            return _searchFilterModels.Values.ToList();
        }

        public Maybe<SearchFilterFactory> Get(string id)
        {
            // Guid.Parse throws on a null or malformed id rather than yielding None. The caller
            // must therefore pass the text of a real Guid, usually one taken from an entry's ID.
            var modelId = Guid.Parse(id);

            // Some is returned only when the parsed key is present. Any other well-formed Guid
            // falls through to None, so a missing id is not an error.
            if (_searchFilterModels.ContainsKey(modelId))
            {
                return Maybe<SearchFilterFactory>.Some(_searchFilterModels[modelId]);
            }

            return Maybe<SearchFilterFactory>.None();
        }

        private void Initialize()
        {
            // Type tells which kinds of value an entry applies to. Text-only entries use
            // StringType and the ordering comparisons use NumericType. Equals and Is not equal set
            // both flags with a bitwise or, because EqualTextOrNumericSearchFilter receives one
            // text and one numeric equality filter.
            var searchFilters = new List<SearchFilterFactory>()
            {
                new SearchFilterFactory()
                {
                    // Each caption comes from SmartBrowserMui.GetString with a resource key and an
                    // English text as its second argument. The lambda never reads o, so every
                    // invocation returns a fresh ContainsSearchFilter, and no state is shared
                    // between searches that use the same entry.
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchContains", "Contains"),
                    Factory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>(
                        (o) => new ContainsSearchFilter()),
                    Type = SearchFilterFactory.FilterType.StringType,
                },
                new SearchFilterFactory()
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchDoesNotContain", "Does not contain"),
                    Factory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>(
                        (o) => new InverseSearchFilter(new ContainsSearchFilter())),
                    Type = SearchFilterFactory.FilterType.StringType,
                },
                new SearchFilterFactory()
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchEquals", "Equals"),
                    Factory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>(
                        (o) => new EqualTextOrNumericSearchFilter(new EqualTextSearchFilter(), new EqualNumericSearchFilter())),
                    Type = SearchFilterFactory.FilterType.StringType | SearchFilterFactory.FilterType.NumericType,
                },
                new SearchFilterFactory()
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchDoesNotEqual", "Is not equal"),
                    Factory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>(
                        (o) => new InverseSearchFilter(new EqualTextOrNumericSearchFilter(new EqualTextSearchFilter(), new EqualNumericSearchFilter()))),
                    Type = SearchFilterFactory.FilterType.StringType | SearchFilterFactory.FilterType.NumericType,
                },
                new SearchFilterFactory()
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchBeginsWith", "Begins with"),
                    Factory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>(
                        (o) => new BeginsWithSearchFilter()),
                    Type = SearchFilterFactory.FilterType.StringType,
                },
                new SearchFilterFactory()
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchDoesNotBeginWith", "Does not begin with"),
                    Factory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>(
                        (o) => new InverseSearchFilter(new BeginsWithSearchFilter())),
                    Type = SearchFilterFactory.FilterType.StringType,
                },
                new SearchFilterFactory()
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchEndsWith", "Ends with"),
                    Factory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>(
                        (o) => new EndsWithSearchFilter()),
                    Type = SearchFilterFactory.FilterType.StringType,
                },
                new SearchFilterFactory()
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchDoesNotEndWith", "Does not end with"),
                    Factory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>(
                        (o) => new InverseSearchFilter(new EndsWithSearchFilter())),
                    Type = SearchFilterFactory.FilterType.StringType,
                },
                new SearchFilterFactory()
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchIsGreaterThan", "Is greater than"),
                    Factory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>(
                        (o) => new GreaterThanSearchFilter()),
                    Type = SearchFilterFactory.FilterType.NumericType,
                },
                new SearchFilterFactory()
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchIsGreaterThanOrEqualsTo", "Is greater than or equal to"),
                    Factory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>(
                        (o) => new CompositeOrSearchFilter(
                            new BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>[]
                            {
                                new GreaterThanSearchFilter(),
                                new EqualNumericSearchFilter(),
                            })),
                    Type = SearchFilterFactory.FilterType.NumericType,
                },
                new SearchFilterFactory()
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchIsLessThan", "Is less than"),
                    Factory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>(
                        (o) => new LessThanSearchFilter()),
                    Type = SearchFilterFactory.FilterType.NumericType,
                },
                new SearchFilterFactory()
                {
                    Name = SmartBrowserMui.GetString("comboBoxItemSearchIsLessThanOrEqualsTo", "Is less than or equal to"),
                    Factory = new Revit.SmartBrowserDock.Common.Construction.QuickFactory<
                        BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>, object>(
                        (o) => new CompositeOrSearchFilter(
                            new BraveNo.Common.Filtering.Interfaces.ISearchFilter<object>[]
                            {
                                new LessThanSearchFilter(),
                                new EqualNumericSearchFilter(),
                            })),
                    Type = SearchFilterFactory.FilterType.NumericType,
                },
            };

            // Turns the list into the lookup used by both Get overloads. The local list is not
            // kept, so the dictionary is the only place the entries live once construction
            // finishes.
            _searchFilterModels = searchFilters.ToDictionary(m => m.ID);
        }
    }
}
