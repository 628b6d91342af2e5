/*
 * Returns the opening shape for a pair and remembers it per cutting element, keyed by
 * UniqueGuidByLinkInstance. Keys not yet stored go to an ElementShapeByCuttingElementProvider
 * built in the constructor.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    /// <summary>
    /// Unlike the other caches, every key found is returned as stored. A missing provider result is
    /// stored as 0, which is no shape.
    /// </summary>
    public class ElementShapeByCuttingElementCachedProvider : IValueProvider<ElementPair, OpeningShape>
    {
        private Dictionary<string, OpeningShape> _cached = new Dictionary<string, OpeningShape>();
        private IValueProvider<ElementPair, OpeningShape> _provider;
        public ElementShapeByCuttingElementCachedProvider()
        {
            _provider = new ElementShapeByCuttingElementProvider();
        }
        public OpeningShape Provide(ElementPair item)
        {
           
            // Only the cutting element forms the key, so pairs that share a cutting element but
            // have different hosts all get the first stored shape.
            if (_cached.ContainsKey(item.CuttingElement.UniqueGuidByLinkInstance))
            {
                return _cached[item.CuttingElement.UniqueGuidByLinkInstance];
            }
            else
            {
                OpeningShape info = _provider?.Provide(item) ?? default(OpeningShape);
                // Storing even a default result means the provider is asked at most once per key.
                _cached[item.CuttingElement.UniqueGuidByLinkInstance] = info;
                return info;
            }
        }
    }
}
