/*
 * Memoizes CategoryInfoProvider results per cutting element, keyed by its
 * UniqueGuidByLinkInstance. Pairs that share a cutting element therefore reuse one CategoryInfo
 * even when their hosts differ. The cache lives as long as the instance and is never cleared.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Categories;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    public class CategoryInfoCachedProvider : IValueProvider<ElementPair, CategoryInfo>
    {
        private Dictionary<string, CategoryInfo> _cached = new Dictionary<string, CategoryInfo>();
        private IValueProvider<ElementPair, CategoryInfo> _provider;
        public CategoryInfoCachedProvider()
        {
            _provider = new CategoryInfoProvider();
        }
        public CategoryInfo Provide(ElementPair item)
        {

            // A stored null counts as a miss: the value is computed again and overwritten on the
            // next call for that key.
            if (_cached.ContainsKey(item.CuttingElement.UniqueGuidByLinkInstance)
                && _cached[item.CuttingElement.UniqueGuidByLinkInstance] != null)
            {
                return _cached[item.CuttingElement.UniqueGuidByLinkInstance];
            }
            else
            {
                CategoryInfo info = _provider?.Provide(item);
                _cached[item.CuttingElement.UniqueGuidByLinkInstance] = info;
                return info;
            }
        }
    }
}
