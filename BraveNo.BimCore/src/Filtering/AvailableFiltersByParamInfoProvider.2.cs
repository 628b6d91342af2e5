/*
 * Turns parameter descriptions into the filters a user can pick from, one per parameter. Provide
 * is a lazy iterator. It always yields an empty filter first, then walks the parameters sorted by
 * name. For each one it builds an element filter whose comparers, value provider, checker and
 * converters come from the parameter. A fixed set of built-in parameter ids, Yes/No parameters and
 * element-id parameters are overridden to use pass-through checking and conversion. The id-based
 * ones read their values as strings.
 */
using BraveNo.BimCore.Models.Parameters;
using BraveNo.Common.Filtering.Interfaces;
using BraveNo.Common.Filtering.Implementations.CriteriaComparers;
using BraveNo.Common.Filtering.Implementations.FiltersBy;
using BraveNo.Common.ValueConverter.Implementations;
using BraveNo.Common.ValueProviders.Implementations.ParameterValues.ParameterValueProviders;
using BraveNo.Common.ValueProviders.Implementations.ParameterValues.String;
using BraveNo.Common.ValueProviders.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BraveNo.Common.ValueChecking.Implementations;
using BraveNo.Common.ValueChecking.Interfaces;
using BraveNo.Common.ValueConverter.Interfaces;
using BraveNo.ElementExtentions;

namespace BraveNo.BimCore.Filtering {
    public class AvailableFiltersByParamInfoProvider : IValueProvider<IEnumerable<ParamInfo>, IEnumerable<
      IFilterBy<Element, Parameter, object>>> {
        private DocumentContainer _docH;


        private List<ICriteriaComparer<Element, Parameter, object>> _emptyCriterias =
          new List<ICriteriaComparer<Element, Parameter, object>> {
            new EmptyCriteriaComparer<Element, Parameter>(),
        };

        /// <summary>
        /// Built once per provider and handed by reference to every filter in the fixed-id case, so
        /// all those filters share one comparer list.
        /// </summary>
        private List<ICriteriaComparer<Element, Parameter, object>> _stringCriterias =
          (List<ICriteriaComparer<Element, Parameter, object>>)
          CriteriaProvider<Element, Parameter>.GetAllStringCriteriaComparers();

        private List<ICriteriaComparer<Element, Parameter, object>> _doubleCriterias =
          (List<ICriteriaComparer<Element, Parameter, object>>)
          CriteriaProvider<Element, Parameter>.GetAllDoubleCriteriaComparers();

        private List<ICriteriaComparer<Element, Parameter, object>> _booleanCriterias =
          (List<ICriteriaComparer<Element, Parameter, object>>)
          CriteriaProvider<Element, Parameter>.GetAllYesNoCriterias();


        public AvailableFiltersByParamInfoProvider(DocumentContainer docH) { _docH = docH; }


        /// <summary>
        /// Nothing runs until the result is enumerated, and each enumeration builds new filter
        /// objects. A null input yields only the empty filter.
        /// </summary>
        public IEnumerable<IFilterBy<Element, Parameter, object>> Provide(IEnumerable<ParamInfo> parameters) {
            yield return new EmptyFilterBy<Element, Parameter>();

            // One pass-through converter and one checker are shared by every overridden filter
            // within a single enumeration.
            IValueConverter<object, object> emptyValueConverter = new EmptyValueConverter();
            IValueCheckForObject emptyCheck = new EmptyValueChecker();
            if (parameters != null) {
                // OrderBy is stable, so parameters with equal names keep their input order. For
                // example, inputs B, A yield the empty filter, then A, then B.
                parameters = parameters.OrderBy(x => x.Name);
                foreach (var param in parameters) {
                    ElementFilterBy<Element, Parameter> filter = null;
                    switch (param.BiP) {
                        // These nine built-in parameter ids are filtered as text whatever their
                        // storage type: string comparers, a string value provider wrapping the
                        // parameter's inner provider, and pass-through checking and conversion.
                        case (BuiltInParameter)(-1152364):
                        case (BuiltInParameter)(-1152362):
                        case (BuiltInParameter)(-1152361):
                        case (BuiltInParameter)(-1005163):
                        case (BuiltInParameter)(-1001550):
                        case (BuiltInParameter)(-1001503):
                        case (BuiltInParameter)(-1001381):
                        case (BuiltInParameter)(-1001119):
                        case (BuiltInParameter)(-1001006):
                            filter = new ElementFilterBy<Element, Parameter>() {
                                Name = param.NameSource,
                                Guid = param.Guid,
                                Criterias = _stringCriterias,
                                ValueProvider = new StringAsValueProviders(
                                  param.ParameterProvider.ParameterProvider),
                                CriteriaValueChecker = emptyCheck,
                                CriteriaValueConverterToApi = emptyValueConverter,
                                CriteriaValueConverterFromApi = emptyValueConverter,
                            };
                            break;
                        default:
                            // Every other parameter takes its comparers from its storage and
                            // parameter type, and its provider, checker and converters straight
                            // from the ParamInfo.
                            filter = new ElementFilterBy<Element, Parameter>() {
                                Name = param.NameSource,
                                Guid = param.Guid,
                                Criterias = GetAvailableCriterias(param),
                                ValueProvider = param.ParameterProvider,
                                CriteriaValueChecker = param.ValueChecker,
                                CriteriaValueConverterToApi = param.ValueConverterToApi,
                                CriteriaValueConverterFromApi = param.ValueConverterFromApi,
                            };
                            break;
                    }

                    if (filter != null) {
                        // Yes/No criteria skip checking and conversion, so the criterion reaches
                        // the comparers as entered. The comparers chosen above are kept.
                        if (param.Type == ParameterType.YesNo) {
                            filter.CriteriaValueChecker = emptyCheck;
                            filter.CriteriaValueConverterToApi = emptyValueConverter;
                            filter.CriteriaValueConverterFromApi = emptyValueConverter;
                        }
                        // Element-id parameters are read as strings. This runs after the switch
                        // and the Yes/No override, so it replaces whatever value provider was set
                        // earlier. Comparers are left unchanged.
                        if (param.ParamStorageType == StorageType.ElementId) {
                            filter.ValueProvider = new StringAsValueProviders(param.ParameterProvider.ParameterProvider);
                            filter.CriteriaValueChecker = emptyCheck;
                            filter.CriteriaValueConverterToApi = emptyValueConverter;
                            filter.CriteriaValueConverterFromApi = emptyValueConverter;
                        }
                        yield return filter;
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to the shared factory, keyed on storage type and parameter type, to pick the
        /// comparers valid for this parameter.
        /// </summary>
        private List<ICriteriaComparer<Element, Parameter, object>> GetAvailableCriterias(ParamInfo param) {
            return BraveNo.CommonControls.Filtering.Implementations.FiltersBy.ElementFilterByFactory.GetCriterias(
              param.ParamStorageType, param.Type);
        }
    }
}
