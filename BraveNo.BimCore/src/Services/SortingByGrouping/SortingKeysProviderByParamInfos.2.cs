/*
 * Turns ParamInfos paired with sort directions into sorting key providers for IBimElement. The
 * entries are first reordered by DisplayGroup, descending, then by the parameter group of their
 * definition. Each entry then gets a ParameterKeyBuilder whose value formatter is chosen from its
 * unit and storage data, plus its direction. Null or empty input returns null rather than an empty
 * sequence.
 */
using BraveNo.BimCore.Models.BimElement;
using BraveNo.BimCore.Models.Parameters;
using BraveNo.BimCore.Services.GroupingKeys;
using BraveNo.Common.Grouping;
using BraveNo.Common.Grouping.Implementations.KeyBuilder;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces.ParamInfoProviders;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.BimCore.Services.SortingByGrouping
{
    public class SortingKeysProviderByParamInfos : IValueProvider<List<Tuple<ParamInfo, System.Data.SqlClient.SortOrder>>, IEnumerable<ISortingKeyProvider<IBimElement>>>
    {
        IValueProvider<KeyValueFormatterProviderInput, IKVFormatter> _kvFormatterProvider;

        public SortingKeysProviderByParamInfos(IValueProvider<KeyValueFormatterProviderInput, IKVFormatter> kvFormatterProvider)
        {
            _kvFormatterProvider = kvFormatterProvider;
        }
        public IEnumerable<ISortingKeyProvider<IBimElement>> Provide(List<Tuple<ParamInfo, System.Data.SqlClient.SortOrder>> parameters)
        {
            if(parameters != null && parameters.Any())
            {
                // OrderBy is stable, so the caller's order survives only among entries that are
                // equal on both keys. Every entry needs a non-null P with a Definition.
                parameters = parameters.OrderByDescending(x => x.Item1.DisplayGroup).ThenBy(x => x.Item1.P.Definition.ParameterGroup).ToList();
                List<ISortingKeyProvider<IBimElement>> sortingKeyProviders = new List<ISortingKeyProvider<IBimElement>>();

                for (int i = 0; i < parameters.Count; i++)
                {
                    // Each formatter is requested separately, from that parameter's display unit,
                    // unit type and storage type.
                    KeyValueFormatterProviderInput input = new KeyValueFormatterProviderInput()
                    {
                        DisplayUnitType = parameters[i].Item1.DUT,
                        UnitType = parameters[i].Item1.UT,
                        ParamStorageType = parameters[i].Item1.ParamStorageType,
                    };

                    sortingKeyProviders.Add(new SortingKeyProvider<IBimElement>(new ParameterKeyBuilder(_kvFormatterProvider.Provide(input)), 
                        (IParameterProvider<IBimElement>)parameters[i].Item1, parameters[i].Item2));
                }

                return sortingKeyProviders;
            }

            // Callers must handle null here; ScheduleElementsProvider does so with a
            // null-conditional ToList.
            return null;
        }
    }
}
