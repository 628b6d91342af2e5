/*
 * Caches width/height vectors per cutting element, keyed by UniqueGuidByLinkInstance, in front of
 * a WHProvider created for the given document manager.
 */
using System.Collections.Generic;
using System.Windows;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    public class WHCachedProvider :
        IValueProvider<ElementPair, MepCurveWHVectors>
    {
        private IValueProvider<ElementPair, MepCurveWHVectors> _provider;
        private CutDocumentManager _docH;
        private Dictionary<string, MepCurveWHVectors> _cached = new Dictionary<string, MepCurveWHVectors>();
        public WHCachedProvider(CutDocumentManager docH)
        {
            _docH = docH;
            _provider = new WHProvider(_docH);
        }

        public MepCurveWHVectors Provide(ElementPair item)
        {
            // A null cached entry counts as a miss, so an element whose vectors came back null is
            // computed again on the next call.
            if (_cached.ContainsKey(item.CuttingElement.UniqueGuidByLinkInstance) && _cached[item.CuttingElement.UniqueGuidByLinkInstance] != null)
            {
                return _cached[item.CuttingElement.UniqueGuidByLinkInstance];
            }

            var info = _provider?.Provide(item);

            // The result is stored even when it is null, replacing any earlier entry for the same
            // key.
            _cached[item.CuttingElement.UniqueGuidByLinkInstance] = info;

            return info;
        }
    }
}
