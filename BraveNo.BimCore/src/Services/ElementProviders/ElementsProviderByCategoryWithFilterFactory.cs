/*
 * Produces lazy sequences of Revit elements wrapped as IBimElement. The factory holds a list of
 * documents, a provider that turns a category list into a Revit ElementFilter, and an optional
 * element filter. Each call to Construct hands all three to a new ElementsProviderByCategory. That
 * provider walks every document and tags each element with its document's link instance, while the
 * view-based provider reads one view and leaves the link instance null. Nothing is collected until
 * the returned sequence is enumerated.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.ElementExtentions;

namespace BraveNo.BimCore.Services.ElementProviders
{
    /*
     * factory
     */
    public class ElementsProviderByCategoryWithFilterFactory
        : IFactory<IProvider<IEnumerable<IBimElement>>,
        List<BuiltInCategory>>
    {
        private List<DocumentInfo> _documentInfos;
        IValueProvider<List<BuiltInCategory>, ElementFilter> _collectorFilterProvider;

        private IFilter<Element> _multiElementsFilter { get; set; }

        public ElementsProviderByCategoryWithFilterFactory(
            List<DocumentInfo> documentInfos,
            IValueProvider<List<BuiltInCategory>, ElementFilter> collectorFilterProvider,
            IFilter<Element> multiElementsFilter)
        {
            _documentInfos = documentInfos;
            _collectorFilterProvider = collectorFilterProvider;
            _multiElementsFilter= multiElementsFilter;
        }

        /// <summary>
        /// Each call returns a new provider bound to the given categories. The stored document list
        /// and filter objects are passed by reference, so every provider built here shares the same
        /// instances.
        /// </summary>
        public IProvider<IEnumerable<IBimElement>> Construct(List<BuiltInCategory> bics)
        {
            return new ElementsProviderByCategory(
                _documentInfos, bics, _collectorFilterProvider,_multiElementsFilter);
        }
    }

    /*
    items provider
    */
    public class ElementsProviderByView : IProvider<IEnumerable<IBimElement>>
    {
        View _view;
        public ElementsProviderByView(View view)
        {
            _view = view;
        }


        public IEnumerable<IBimElement> Provide()
        {
            return Collect();
        }

        /// <summary>
        /// This is an iterator method, so the collector is created only on the first MoveNext, and
        /// a new one is made for each enumeration. WhereElementIsNotElementType keeps element
        /// instances only. DocInst is null because the elements come from the view's own document.
        /// </summary>
        public IEnumerable<IBimElement> Collect()
        {

            FilteredElementCollector collector
                = new FilteredElementCollector(_view.Document, _view.Id);

            var elementsEnumeration =
                collector.WhereElementIsNotElementType().GetEnumerator();
            while (elementsEnumeration.MoveNext())
            {
                yield return new ElementAndDocInstance
                {
                    E = elementsEnumeration.Current,
                    DocInst = null
                };
            }
            collector.Dispose();
        }

    }
    public class ElementsProviderByCategory : IProvider<IEnumerable<IBimElement>>
    {
        List<BuiltInCategory> Categories;
        IValueProvider<List<BuiltInCategory>, ElementFilter> _collectiorFilterProvider;
        private List<DocumentInfo> _documentInfos;
        private IFilter<Element> _multiElementsFilter;

        /// <summary>
        /// This overload leaves _multiElementsFilter null, so Collect then accepts every element
        /// that the category filter passes.
        /// </summary>
        public ElementsProviderByCategory(
            List<DocumentInfo> documentInfos,
            List<BuiltInCategory> categories,
            IValueProvider<List<BuiltInCategory>, ElementFilter> collectiorFilterProvider)
        {
            _documentInfos= documentInfos;
            Categories = categories;
            _collectiorFilterProvider = collectiorFilterProvider;
        }

        public ElementsProviderByCategory(
             List<DocumentInfo> documentInfos,
            List<BuiltInCategory> categories,
            IValueProvider<List<BuiltInCategory>, ElementFilter> collectiorFilterProvider,
            IFilter<Element> multiElementsFilter) : this(documentInfos, categories, collectiorFilterProvider)
        {
            _multiElementsFilter = multiElementsFilter;
        }

        public IEnumerable<IBimElement> Provide()
        {
            return Collect();
        }

        /// <summary>
        /// Runs lazily, once per enumeration. The element filter is reset and the category filter
        /// is built once, before any element is tested. That same ElementFilter is then applied to
        /// each document in list order, so results arrive document by document.
        /// </summary>
        public IEnumerable<IBimElement> Collect()
        {
            _multiElementsFilter?.Reset();

            ElementFilter catFilter
                = _collectiorFilterProvider.Provide(Categories);

            foreach (var docInfo in _documentInfos)
            {
                FilteredElementCollector collector = new FilteredElementCollector(docInfo.Doc);

                var coll = collector.WherePasses(catFilter);

                foreach (var item in coll)
                {
                    // A null filter means no extra filtering; otherwise Belongs decides for each
                    // element.
                    if (_multiElementsFilter==null || 
                        _multiElementsFilter.Belongs(item))
                    {
                        // DocInst records the LinkDocInst of the DocumentInfo the element was
                        // found under, so results from different documents stay distinguishable.
                        yield return new ElementAndDocInstance
                        {
                            E = item,
                            DocInst = docInfo.LinkDocInst
                        };
                    }
                }
                collector.Dispose();
            }

        }
    }
}
