/*
 * Gathers the parameter descriptions available for a set of categories or for a given set of
 * elements. Both providers first reduce the elements to one per key from
 * CategoryFamilyAssemblyGroupGuidProvider. They then ask ElementsParametersInfoProviderLazy for
 * the instance, type and family parameters of those representatives, keep the first ParamInfo per
 * Guid, and sort by Name. ParamInfo values are built against the container's main document, using
 * value providers and equality comparers made per parameter. The comparer factory here picks an
 * equality check from each parameter's storage type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.CollectionExtensions;
using BraveNo.Utilities.Comparers;
using BraveNo.ElementExtentions;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Common.ValueProviders.Implementations.Generic;
using Autodesk.Revit.DB;
using BraveNo.BimCore.Services.ElementIdProviders;
using BraveNo.BimCore.Services.ElementProviders;
using BraveNo.BimCore.Enums;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.Filtering.Implementations.CriteriaComparers;
using BraveNo.BimCore.Models.Parameters;
using BraveNo.Common.ValueProviders.Implementations.ParameterValues;

namespace BraveNo.BimCore.Services.Parameters
{
    public class ParamInfosByCategoriesProvider : IValueProvider<List<BuiltInCategory>, IEnumerable<ParamInfo>>
    {
        DocumentContainer _docH;
       IFactory<IProvider<IEnumerable<IBimElement>>,
        List<BuiltInCategory>> _elementsCollectorByCategoriesFactory;
        IValueProvider<Tuple<Parameter, ParameterSource>, ParamInfo>
            _paramInfoProvider;
        IValueProvider<Element, IEnumerable<Parameter>>
            _instanceParametersProvider;
        IValueProvider<Element, IEnumerable<Parameter>>
            _typeParametersProvider;
        IValueProvider<Element, IEnumerable<Parameter>>
           _familyParametersProvider;
        /// <summary>
        /// Null parameter providers fall back to the element instance and type providers, and the
        /// family parameter provider is always the default one. Elements are collected from every
        /// document in AllDocumentsInfo, while ParamInfo objects are created against docH.Doc
        /// alone.
        /// </summary>
        public ParamInfosByCategoriesProvider
            (DocumentContainer docH,
            IValueProvider<List<BuiltInCategory>, ElementFilter> collectorFilterProvider,
            IFilter<Element> multiElementsFilter,
            IValueProvider<Element, IEnumerable<Parameter>> instanceParametersProvider=null,
            IValueProvider<Element, IEnumerable<Parameter>> typeParametersProvider=null)
        {
            _docH = docH;
            _paramInfoProvider = new ParamInfoProvider(_docH.Doc,
                new ParameterValueProviderFactory(), 
                new ParameterValueEqaulityComparerFactory());

            if (instanceParametersProvider != null)
                _instanceParametersProvider = instanceParametersProvider;
            else
                _instanceParametersProvider = new ElementInstanceParametersProvider();

            if (typeParametersProvider != null)
                _typeParametersProvider = typeParametersProvider;
            else
                _typeParametersProvider = new ElementTypeParametersProvider();

            _familyParametersProvider = new FamilyParametersProvider();

            _elementsCollectorByCategoriesFactory
                = new ElementsProviderByCategoryWithFilterFactory
                (docH.AllDocumentsInfo, collectorFilterProvider, multiElementsFilter);
        }

        /// <summary>
        /// Returns null only if the constructed provider returns null. Otherwise the list is fully
        /// built here, so element collection and parameter reading all run during this call.
        /// </summary>
        public IEnumerable<ParamInfo> 
            Provide(List<BuiltInCategory> categories)
        {
            var e = _elementsCollectorByCategoriesFactory.Construct(categories).Provide();
            if (e != null)
            {
                CategoryFamilyAssemblyGroupGuidProvider elementGuidProvider =
                  new CategoryFamilyAssemblyGroupGuidProvider();

                // Only the first element for each key from CategoryFamilyAssemblyGroupGuidProvider
                // goes on to parameter reading. Later elements with the same key contribute no
                // parameters.
                var leDistinct 
                    = e.DistinctByExt(x => elementGuidProvider.Provide(x))?.ToList();

                var elementsParametersInfoProviderLazy
                    = new ElementsParametersInfoProviderLazy
                    (_paramInfoProvider, _instanceParametersProvider, 
                    _typeParametersProvider, _familyParametersProvider);

                var parametersLazy = elementsParametersInfoProviderLazy.Provide(leDistinct);
                // A parameter that appears on several representatives is kept once, as the first
                // ParamInfo met for its Guid. AlphanumComparatorIvariantCultureInfo then orders
                // the survivors by Name.
                return parametersLazy.DistinctByExt(x => x.Guid)
                    .OrderBy(x => x.Name, new AlphanumComparatorIvariantCultureInfo<string>())
                    .ToList();
            }
            return null;

        }

    }

    public class ParamInfosByElementsProvider 
        : IValueProvider<IEnumerable<IBimElement>, 
            IEnumerable<ParamInfo>>
    {
        DocumentContainer _docH;
        IValueProvider<Tuple<Parameter, ParameterSource>, ParamInfo>
            _paramInfoProvider;
        IValueProvider<Element, IEnumerable<Parameter>>
            _instanceParametersProvider;
        IValueProvider<Element, IEnumerable<Parameter>>
            _typeParametersProvider;
        IValueProvider<Element, IEnumerable<Parameter>>
           _familyParametersProvider;
        public ParamInfosByElementsProvider
            (DocumentContainer docH)
        {
            _docH = docH;
            _paramInfoProvider = new ParamInfoProvider(_docH.Doc, 
                new ParameterValueProviderFactory(), 
                new ParameterValueEqaulityComparerFactory());

            _instanceParametersProvider = new ElementInstanceParametersProvider();

            _typeParametersProvider = new ElementTypeParametersProvider();

            _familyParametersProvider = new FamilyParametersProvider();


        }

        /// <summary>
        /// Runs the same pipeline as the category-based provider, but over caller-supplied
        /// elements. Element deduplication runs at call time because of ToList. Parameter reading,
        /// Guid deduplication and ordering stay deferred, and they repeat each time the returned
        /// sequence is enumerated.
        /// </summary>
        public IEnumerable<ParamInfo>
            Provide(IEnumerable<IBimElement> items)
        {

                CategoryFamilyAssemblyGroupGuidProvider elementGuidProvider =
                  new CategoryFamilyAssemblyGroupGuidProvider();

                var leDistinct
                    = items.DistinctByExt(x => elementGuidProvider.Provide(x))?.ToList();

                var elementsParametersInfoProviderLazy
                    = new ElementsParametersInfoProviderLazy
                    (_paramInfoProvider, _instanceParametersProvider,
                    _typeParametersProvider, _familyParametersProvider);

                var parametersLazy = elementsParametersInfoProviderLazy.Provide(leDistinct);
                return parametersLazy.DistinctByExt(x => x.Guid)
                    .OrderBy(x => x.Name, new AlphanumComparatorIvariantCultureInfo<string>());


        }

    }

    /// <summary>
    /// Chooses how two parameter values are compared, by storage type. Double and Integer both get
    /// IsDoubleEqual, ElementId gets IsEqualByElementIdByParamValueProvider, and String gets
    /// IsStringEqual. A null parameter or any other storage type keeps the EmptyCriteriaComparer
    /// assigned first.
    /// </summary>
    public class ParameterValueEqaulityComparerFactory
    : IFactory<ICriteriaComparer<Element, Parameter, object>,
    Parameter>
    {
        public ICriteriaComparer<Element, Parameter, object>
            Construct(Parameter p)
        {
            ICriteriaComparer<Element, Parameter, object>
                eqComp = new EmptyCriteriaComparer<Element, Parameter>();

            if (p != null)
            {
                switch (p.StorageType)
                {
                    case StorageType.Double:
                        eqComp =
                             new DoubleComparers.IsDoubleEqual<Element, Parameter>();
                        break;
                    case StorageType.Integer:
                        eqComp =
                             new DoubleComparers.IsDoubleEqual<Element, Parameter>();
                        break;
                    case StorageType.ElementId:
                        eqComp = new IsEqualByElementIdByParamValueProvider();
                        break;
                    case StorageType.String:
                        eqComp =
                             new StringComparers.IsStringEqual<Element, Parameter>();
                        break;
                    default:
                        break;
                }
            }
            return eqComp;
        }
    }
}
