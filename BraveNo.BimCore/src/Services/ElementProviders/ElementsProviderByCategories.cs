/*
 * Streams elements from several documents lazily. All of them are tested against one collector
 * filter built from the stored categories. Each element is wrapped as an ElementAndDocInstance
 * that carries the document's link instance.
 */
using BraveNo.BimCore.Models.BimElement;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.BimCore.Services.ElementProviders
{
    public class ElementsProviderByCategories : IValueProvider<List<DocumentInfo>, IEnumerable<IBimElement>>
    {
        private List<BuiltInCategory> Categories;

        private readonly IValueProvider<List<BuiltInCategory>, ElementFilter> _collectorFilterProvider;

        public ElementsProviderByCategories(List<BuiltInCategory> categories,
            IValueProvider<List<BuiltInCategory>, ElementFilter> collectorFilterProvider)
        {
            Categories = categories;
            _collectorFilterProvider = collectorFilterProvider;
        }

        /// <summary>
        /// Provide is an iterator, so nothing runs until enumeration starts, and each new
        /// enumeration builds the filter again.
        /// </summary>
        public IEnumerable<IBimElement> Provide(List<DocumentInfo> documentInfos)
        {
            ElementFilter elementFilter = _collectorFilterProvider.Provide(Categories);

            foreach (DocumentInfo docInfo in documentInfos)
            {
                // Each document gets its own collector, but all of them reuse the same filter.
                FilteredElementCollector collector = new FilteredElementCollector(docInfo.Doc);
                IEnumerator<Element> elementsEnumeration = collector.WherePasses(elementFilter).GetEnumerator();

                while (elementsEnumeration.MoveNext())
                {
                    yield return new ElementAndDocInstance()
                    {
                        E = elementsEnumeration.Current,
                        DocInst = docInfo.LinkDocInst
                    };
                }

                // This runs only after all of a document's elements have been enumerated.
                collector.Dispose();
            }
        }
    }
}
