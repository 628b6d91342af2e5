/*
 * Wraps another element provider and keeps only the elements whose underlying Element passes the
 * multi-element filter.
 */
using BraveNo.BimCore.Models.BimElement;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.BimCore.Services.ElementProviders
{
    public class IBimElementsProviderWithFilter : IProvider<IEnumerable<IBimElement>>
    {
        public IProvider<IEnumerable<IBimElement>> ElementsProvider { get; set; }
        public IFilter<Element> MultiElementsFilter { get; set; }

        public IBimElementsProviderWithFilter(
            IProvider<IEnumerable<IBimElement>> elementsProvider,
            IFilter<Element> multiElementsFilter
            )
        {
            // Both dependencies are required; the exception carries no parameter name.
            if (elementsProvider is null || multiElementsFilter is null)
            {
                throw new ArgumentNullException();
            }
            ElementsProvider = elementsProvider;
            MultiElementsFilter = multiElementsFilter;
        }

        public IEnumerable<IBimElement> Provide()
        {
            IEnumerable<IBimElement> tmpSet = ElementsProvider.Provide();

            // Any() enumerates the inner sequence once to test it. The Where is lazy, so the inner
            // sequence is enumerated again when the caller iterates.
            if (tmpSet != null && tmpSet.Any())
            {
                return tmpSet.Where(x => MultiElementsFilter.Belongs(x.E));
            }
            // A null or empty sequence is returned as it is.
            return tmpSet;
        }
    }
}
