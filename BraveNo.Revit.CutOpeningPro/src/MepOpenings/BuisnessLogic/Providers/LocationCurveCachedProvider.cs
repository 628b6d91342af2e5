/*
 * Memoizes LocationCurveProvider results per cutting element, keyed by UniqueGuidByLinkInstance,
 * for the lifetime of the instance with no eviction.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    public class LocationCurveCachedProvider : IValueProvider<ElementPair, Curve>
    {
        IValueProvider<ElementPair, Curve> _provider;
        Dictionary<string, Curve> _cached = new Dictionary<string, Curve>();
        public LocationCurveCachedProvider(CutDocumentManager docH)
        {
            _provider = new LocationCurveProvider(docH);
        }
        public Curve Provide(ElementPair item)
        {

            // A stored null is not reused: the inner provider is asked again and its answer
            // overwrites the entry. Different pairs sharing a key get the same cached curve.
            if (_cached.ContainsKey(item.CuttingElement.UniqueGuidByLinkInstance) &&
                _cached[item.CuttingElement.UniqueGuidByLinkInstance] != null)
            {
                return _cached[item.CuttingElement.UniqueGuidByLinkInstance];
            }

            var result = _provider?.Provide(item);
            _cached[item.CuttingElement.UniqueGuidByLinkInstance] = result;
            return result;
        }
    }
}
