/*
 * Memoizes DimensionsInfoProvider results per cutting element, keyed by UniqueGuidByLinkInstance,
 * so every pair sharing a cutting element gets the same DimensionsInfo regardless of its host.
 * Entries stay for the instance's lifetime.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    public class DimensionsInfoCachedProvider : IValueProvider<ElementPair, DimensionsInfo>
    {
        private Dictionary<string, DimensionsInfo> _cached = new Dictionary<string, DimensionsInfo>();
        private IValueProvider<ElementPair, DimensionsInfo> _provider;
        public DimensionsInfoCachedProvider()
        {
            _provider = new DimensionsInfoProvider();
        }
        public DimensionsInfo Provide(ElementPair item)
        {

            // Null results are stored but not trusted: a cached null fails the second check, so it
            // is computed again next time.
            if (_cached.ContainsKey(item.CuttingElement.UniqueGuidByLinkInstance)
                && _cached[item.CuttingElement.UniqueGuidByLinkInstance] != null)
            {
                return _cached[item.CuttingElement.UniqueGuidByLinkInstance];
            }
            else
            {
                DimensionsInfo info = _provider?.Provide(item);
                _cached[item.CuttingElement.UniqueGuidByLinkInstance] = info;
                return info;
            }
        }
    }
}
