/*
 * Turns a list of ParamInfo into grouping key providers. Each parameter becomes a
 * ParamInfoKeyProvider built from its NameSource, Guid and ParameterProvider, and an injected
 * formatter provider chooses that key's formatter per parameter. KeyValueFormatterProvider is one
 * such chooser: it rounds double-stored parameters and passes other values through an empty
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.BimCore.Models.Parameters;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Common.Filtering.Interfaces;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using BraveNo.Revit.UnitUtilities;
using BraveNo.Common.Grouping;
using BraveNo.Common.ValueProviders.Implementations;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.BimCore.Services.ElementPropertiesProviders;
using BraveNo.Utilities.Comparers;

namespace BraveNo.BimCore.Services.GroupingKeys
{
    public class GroupingKeyProvidersByParamInfoProvider<T> 
        : IValueProvider<IEnumerable<ParamInfo>, IEnumerable<IKeyProvider<T>>>
        where T: IBimElement
    {
        IValueProvider<ParamInfo, IValueProvider<object, object>> _keyValueFormatterProvider;

        public GroupingKeyProvidersByParamInfoProvider
            (IValueProvider<ParamInfo, IValueProvider<object, object>>
            keyValueFormatterProvider)
        {
            this._keyValueFormatterProvider = keyValueFormatterProvider;
        }

        public IEnumerable<IKeyProvider<T>> Provide(IEnumerable<ParamInfo> parameters)
        {
            // Null or empty input yields a single EmptyGenericKeyProvider, so the result always
            // has at least one key provider. Non-empty input is enumerated twice, once by Any and
            // once by the foreach.
            if (parameters?.Any() == true)
            {
                foreach (var paramInfo in parameters)
                {
                    ParamInfoKeyProvider<T> ikeyCalc 
                        = new ParamInfoKeyProvider<T>
                        (paramInfo.NameSource, paramInfo.Guid, paramInfo.ParameterProvider);
                    ikeyCalc.KeyValueFormatter = _keyValueFormatterProvider.Provide(paramInfo);
                    yield return ikeyCalc;

                }
            }
            else
            {
                yield return new EmptyGenericKeyProvider<T>();
            }
        }
    }

    public class KeyValueFormatterProvider
    : IValueProvider<ParamInfo, IValueProvider<object, object>>
    {
        public IValueProvider<object, object> Provide(ParamInfo paramInfo)
        {

            // A null ParamInfo or a null P falls through to the empty provider, as does any
            // storage type other than Double.
            if (paramInfo?.P?.StorageType == StorageType.Double)
                return new DoubleRoundingValueProvider(4);

            return new GenericEmptyValueProvider<object>();

        }


    }
}
