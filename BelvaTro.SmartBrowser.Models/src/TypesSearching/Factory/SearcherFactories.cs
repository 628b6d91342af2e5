using System.Collections.Generic;
using System.Linq;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.Factory
{
    /// <summary>
    /// Makes the searcher of families for a search model.
    /// </summary>
    public class FamilyModelSearcherFactory : IFactory<ISearcher<oFamily>, SearchModel>
    {
        public ISearcher<oFamily> Construct(SearchModel model)
        {
            return new ModelSearcher<oFamily>(model, model.SearchCriteria ?? string.Empty,
                (m, arg) => m.FamilyValueGetterFactory.FamilyValueGetterFactory.Construct(arg));
        }
    }

    /// <summary>
    /// Makes the searcher of a family's types for a search model; a source of the family alone
    /// keeps every type.
    /// </summary>
    public class FamilyTypeModelSearcherFactory : IFactory<ISearcher<oType>, SearchModel>
    {
        public ISearcher<oType> Construct(SearchModel model)
        {
            return new ModelSearcher<oType>(model, model.SearchCriteria ?? string.Empty,
                (m, arg) => m.FamilyValueGetterFactory.TypeValueGetterFactory?.Construct(arg));
        }
    }

    /// <summary>
    /// Keeps the items of which a value meets the criteria, and the inner search (given this
    /// search's criteria as its argument) keeps as well.
    /// </summary>
    internal class ModelSearcher<T> : ISearcher<T>
    {
        private readonly SearchModel _model;
        private readonly IManyFactory<object, T> _getter;
        private readonly ISearchFilter<object> _filter;
        private readonly ModelSearcher<T> _inner;

        public ModelSearcher(SearchModel model, object argument, System.Func<SearchModel, object, IManyFactory<object, T>> getterFactory)
        {
            _model = model;
            _getter = getterFactory(model, argument);
            _filter = model.SearchFilterFactory?.Factory.Construct(null);
            if (model.InnerSearch != null)
            {
                _inner = new ModelSearcher<T>(model.InnerSearch, model.SearchCriteria ?? string.Empty, getterFactory);
            }
        }

        public IEnumerable<T> Search(IEnumerable<T> items)
        {
            IEnumerable<T> found = items?.Where(Matches).ToList() ?? new List<T>();
            return _inner == null ? found : _inner.Search(found);
        }

        private bool Matches(T item)
        {
            return _getter == null || _filter == null
                || _getter.Construct(item).Any(v => _filter.MeetsCriteria(v, _model.SearchCriteria));
        }
    }
}
