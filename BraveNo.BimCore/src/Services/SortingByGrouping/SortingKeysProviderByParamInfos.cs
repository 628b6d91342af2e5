/*
 * Turns an ordered list of ParamInfo and sort-direction pairs into key providers for
 * SorterByGrouping, one per pair. Each provider reads values through the ParamInfo's parameter
 * accessor and formats them with a formatter chosen for that ParamInfo.
 */
using BraveNo.BimCore.Models.BimElement;
using BraveNo.BimCore.Models.Parameters;
using BraveNo.Common.Grouping;
using System.Collections.Generic;
using System.Linq;


namespace BraveNo.BimCore.Services.SortingByGrouping
{
    public class SortingKeysProviderByParamInfos
    {
        private Common.ValueProviders.Interfaces.IValueProvider<ParamInfo, Common.ValueProviders.Interfaces.IValueProvider<object, object>> _keyValueFormatterProvider;

        public SortingKeysProviderByParamInfos(Common.ValueProviders.Interfaces.IValueProvider<ParamInfo, Common.ValueProviders.Interfaces.IValueProvider<object, object>> keyValueFormatterProvider)
        {
            _keyValueFormatterProvider = keyValueFormatterProvider;
        }
        public IEnumerable<ISortingKeyProvider<IBimElement>> Provide(IEnumerable<System.Tuple<ParamInfo, System.Data.SqlClient.SortOrder>> parameters)
        {
            // Null or empty input yields one EmptyGenericSortingKeyProvider, so SorterByGrouping
            // always gets at least one provider; non-empty input is enumerated twice, by Any and
            // then by foreach.
            if (parameters?.Any() == true)
            {
                foreach (var parameter in parameters)
                {
                    // The key is labelled with NameSource and identified by the ParamInfo's Guid,
                    // and ParameterProvider reads its value. The injected provider picks the
                    // formatter.
                    yield return new ParamInfoSortingKeyProvider(parameter.Item1.NameSource, parameter.Item1.Guid, parameter.Item1.ParameterProvider, parameter.Item2)
                    {
                        KeyValueFormatter = _keyValueFormatterProvider.Provide(parameter.Item1)

                    };
                }
            }
            else
            {
                yield return new EmptyGenericSortingKeyProvider<IBimElement>();
            }
        }
    }
}
