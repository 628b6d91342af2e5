/*
 * Turns a list of built-in categories into the filter-by options that apply to the parameters
 * found on elements of those categories. Each call builds a ParamInfosByCategoriesProvider from
 * the stored document container, collector filter provider and multi-element filter. Its parameter
 * list goes into AvailableFiltersByParamInfoProvider, and the result is returned as a list. Any
 * exception produces a one-item list holding an EmptyFilterBy instead.
 */
using BraveNo.BimCore.Services.Parameters;
using BraveNo.Common.Filtering.Implementations.FiltersBy;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.BimCore.Filtering
{
    public class AvailableFiltersByParamInfoFromCategoriesProvider : IValueProvider<List<BuiltInCategory>, List<IFilterBy<Element, Parameter, object>>>
    {
        private readonly DocumentContainer _docH;
        private readonly IValueProvider<List<BuiltInCategory>, ElementFilter> _collectorFilterProvider;
        private readonly IFilter<Element> _multiElementsFilter;

        public AvailableFiltersByParamInfoFromCategoriesProvider(
            DocumentContainer docH,
            IValueProvider<List<BuiltInCategory>, ElementFilter> collectorFilterProvider,
            IFilter<Element> multiElementsFilter            
            )
        {
            _docH = docH;
            _collectorFilterProvider = collectorFilterProvider;
            _multiElementsFilter = multiElementsFilter;
        }

        public List<IFilterBy<Element, Parameter, object>> Provide(List<BuiltInCategory> categories)
        {
            try
            {
                // Passes null for both the not-counting-categories filter and the parameter
                // filter.
                var parameterInfoProvider = new ParamInfosByCategoriesProvider(
                    _docH,
                    _collectorFilterProvider,
                    _multiElementsFilter,
                    null,
                    null
                );
                var filtersByParamInfo = new AvailableFiltersByParamInfoProvider(_docH);

                // ToList forces the lazily built parameter sequence inside the try, so failures
                // during enumeration are caught as well.
                return filtersByParamInfo.Provide(parameterInfoProvider.Provide(categories)).ToList();
            }
            catch { }

            // This fallback means a failure still returns a list with one entry, never null or
            // empty.
            return new List<IFilterBy<Element, Parameter, object>>() { new EmptyFilterBy<Element, Parameter>() };
        }
    }
}
