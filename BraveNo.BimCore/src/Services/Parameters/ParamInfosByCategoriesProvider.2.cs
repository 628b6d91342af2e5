/*
 * Lists parameter infos for the elements of the given categories across all documents in the
 * container, and separates countable from not-countable built-in parameters. Each call builds an
 * element provider (ElementsProviderByCategory, wrapped with the multi-element filter) and a
 * ParamInfosByElementsProvider that copies the four Consider flags. Which elements are read, and
 * which parameters are kept, depends on whether the multi-element filter accepts the whole
 * category list, whether the filters are empty, and how the categories split between the two
 * filters. Null input, or no path that applies, returns an empty list.
 */
using BraveNo.BimCore.Helpers;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.BimCore.Models.Parameters;
using BraveNo.BimCore.Services.ElementProviders;
using BraveNo.Common.Filtering.Implementations.MultiValues;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.BimCore.Services.Parameters
{
    public class ParamInfosByCategoriesProvider : IValueProvider<List<BuiltInCategory>, IEnumerable<ParamInfo>>
    {
        /// <summary>
        /// The four Consider flags are copied into the element-based provider on each Provide, so
        /// set them before calling.
        /// </summary>
        public bool ConsiderTypeParams { get; set; } = true;

        public bool ConsiderInstanceParams { get; set; } = true;

        public bool ConsiderSharedParams { get; set; } = true;

        public bool ConsiderNotSharedParams { get; set; } = true;

        /// <summary>
        /// Decides whether not-countable parameters can be returned. It starts true, and nothing in
        /// this class changes it.
        /// </summary>
        private bool _takeNotCountableParameters = true;

        private readonly DocumentContainer _docH;
        private readonly IValueProvider<List<BuiltInCategory>, ElementFilter> _collectorFilterProvider;
        private readonly IFilter<Element> _multiElementsFilter;
        /// <summary>
        /// AvailableFiltersByParamInfoFromCategoriesProvider passes null here; the per-category
        /// loop treats a null filter as matching no category.
        /// </summary>
        private readonly IFilter<Element> _notCountingCategoriesFilter;
        private readonly IFilter<Parameter> _parameterFilter;

        public ParamInfosByCategoriesProvider(
            DocumentContainer docH,
            IValueProvider<List<BuiltInCategory>, ElementFilter> collectorFilterProvider, 
            IFilter<Element> multiElementsFilter,
            IFilter<Element> notCountingCategoriesFilter,
            IFilter<Parameter> parameterFilter)
        {
            _docH = docH;
            _collectorFilterProvider = collectorFilterProvider;
            _multiElementsFilter = multiElementsFilter;
            _notCountingCategoriesFilter = notCountingCategoriesFilter;
            _parameterFilter = parameterFilter;
        }              

        public IEnumerable<ParamInfo> Provide(List<BuiltInCategory> input)
        {
            if(input != null)
            {
                IProvider<IEnumerable<IBimElement>> elementsProvider = 
                    new IBimElementsProviderWithFilter(new ElementsProviderByCategory(_docH.AllDocumentsInfo, input, _collectorFilterProvider), _multiElementsFilter);

                IValueProvider<IEnumerable<IBimElement>, IEnumerable<ParamInfo>> providerByElements = new ParamInfosByElementsProvider(_docH)
                {
                    ConsiderTypeParams = this.ConsiderTypeParams,
                    ConsiderInstanceParams = this.ConsiderInstanceParams,
                    ConsiderSharedParams = this.ConsiderSharedParams,
                    ConsiderNotSharedParams = this.ConsiderNotSharedParams
                };

                // When the multi-element filter accepts the whole input list (compared element by
                // element), parameters from all filtered elements are returned with no
                // countability filter.
                if (_multiElementsFilter.Belongs(input, new EnumerableEqualityComparer<BuiltInCategory>()))
                {
                    return providerByElements.Provide(elementsProvider.Provide());
                }
                else if (_notCountingCategoriesFilter.IsEmpty() && _multiElementsFilter.IsEmpty() || !_takeNotCountableParameters)
                {
                    return providerByElements.Provide(elementsProvider.Provide()).
                        Where(x => (x.BiP != BuiltInParameter.INVALID && BuiltInParameterHelper.IsParameterCountable(x.BiP)) || x.BiP == BuiltInParameter.INVALID);
                }

                List<BuiltInCategory> countableCagories = new List<BuiltInCategory>();
                List<BuiltInCategory> notCountableCagories = new List<BuiltInCategory>();

                // Each category goes to one list: a match in the not-counting filter makes it
                // not-countable, otherwise a match in the multi-element filter makes it countable,
                // and a category matching neither is dropped. For input [A, B, C], with A in the
                // not-counting filter and B in the multi-element filter, the lists are [A] and
                // [B], and C is ignored.
                foreach (BuiltInCategory bic in input)
                {
                    if (_notCountingCategoriesFilter?.Belongs(bic) ?? false)
                    {
                        notCountableCagories.Add(bic);
                    }
                    else if (_multiElementsFilter.Belongs(bic))
                    {
                        countableCagories.Add(bic);
                    }
                }

                // If any category is countable, only the countable categories supply elements, and
                // their parameters are returned without a countability filter.
                if (countableCagories.Any())
                {
                    elementsProvider = new IBimElementsProviderWithFilter(
                    new ElementsProviderByCategory(_docH.AllDocumentsInfo, countableCagories, _collectorFilterProvider), _multiElementsFilter);

                    if (notCountableCagories.Any())
                    {
                        elementsProvider = new IBimElementsProviderWithFilter(elementsProvider, _multiElementsFilter);
                    }

                    return providerByElements.Provide(elementsProvider.Provide());
                }

                // Reached only when no category was countable. Elements then come from the whole
                // input without the multi-element wrapper, and only non-built-in parameters and
                // not-countable built-in ones are kept.
                if (notCountableCagories.Any() && _takeNotCountableParameters)
                {
                    if (countableCagories.Any() != true)
                    {
                        elementsProvider = new ElementsProviderByCategory(_docH.AllDocumentsInfo, input, _collectorFilterProvider);
                    }

                    return providerByElements.Provide(elementsProvider.Provide()).
                        Where(x => (x.BiP != BuiltInParameter.INVALID && !BuiltInParameterHelper.IsParameterCountable(x.BiP)) || x.BiP == BuiltInParameter.INVALID);
                }
            }
           
            // Covers null input and inputs in which no category matched either filter.
            return new List<ParamInfo>();
        }
    }
}
