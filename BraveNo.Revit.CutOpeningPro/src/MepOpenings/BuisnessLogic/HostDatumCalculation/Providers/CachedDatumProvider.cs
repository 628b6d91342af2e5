/*
 * Wraps another datum provider and remembers each non-null datum by the host's
 * UniqueGuidByLinkInstance, so later pairs with the same host receive the same datum object
 * without recomputation.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Providers
{
    public class CachedDatumProvider : IValueProvider<ElementPair, IHostDatumInfo>
    {
        private readonly IValueProvider<ElementPair, IHostDatumInfo> _datumProvider;

        /// <summary>
        /// Lives as long as this provider; entries are never removed.
        /// </summary>
        private readonly Dictionary<string, IHostDatumInfo> _cached = new Dictionary<string, IHostDatumInfo>();

        public CachedDatumProvider(IValueProvider<ElementPair, IHostDatumInfo> datumProvider)
        {
            _datumProvider = datumProvider;
        }

        public IHostDatumInfo Provide(ElementPair item)
        {
            if (item?.HostElement?.oElement != null)
            {
                // The key ignores the other element of the pair, so every pair sharing a host
                // shares one datum instance, and any change made to it is seen by all of them.
                if (_cached.ContainsKey(item.HostElement.UniqueGuidByLinkInstance) && _cached[item.HostElement.UniqueGuidByLinkInstance] != null)
                {
                    return _cached[item.HostElement.UniqueGuidByLinkInstance];
                }
                else
                {
                    IHostDatumInfo hostDatumInfo = _datumProvider?.Provide(item);
                    // Null results are not stored, so a host whose datum failed is retried on
                    // every call.
                    if(hostDatumInfo != null)
                    {
                        _cached[item.HostElement.UniqueGuidByLinkInstance] = hostDatumInfo;
                        return hostDatumInfo;
                    }
                }
            }
            return null;
        }
    }
}
