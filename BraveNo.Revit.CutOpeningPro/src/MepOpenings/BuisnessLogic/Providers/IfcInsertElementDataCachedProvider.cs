/*
 * Memoizes IfcInsertElementDataProvider results per cutting element, keyed by
 * UniqueGuidByLinkInstance. The document manager passed in is handed to the wrapped provider at
 * construction. Pairs sharing a cutting element share one InsertElementData.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.Common.StorageClasses;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    public class IfcInsertElementDataCachedProvider : IValueProvider<ElementPair, InsertElementData>
    {
        private CutDocumentManager _docH;
        private Dictionary<string, InsertElementData> _cached = new Dictionary<string, InsertElementData>();
        private IValueProvider<ElementPair, InsertElementData> _provider;
        public IfcInsertElementDataCachedProvider(CutDocumentManager docH)
        {
            _docH = docH;
            _provider = new IfcInsertElementDataProvider(docH);
        }
        public InsertElementData Provide(ElementPair item)
        {

            // Only non-null entries are served from the cache; a null result is stored, then
            // computed again on the next request for the same key, because the indexer overwrites
            // the entry.
            if (_cached.ContainsKey(item.CuttingElement.UniqueGuidByLinkInstance)
                && _cached[item.CuttingElement.UniqueGuidByLinkInstance] != null)
            {
                return _cached[item.CuttingElement.UniqueGuidByLinkInstance];
            }
            else
            {
                InsertElementData data = _provider?.Provide(item);
                _cached[item.CuttingElement.UniqueGuidByLinkInstance] = data;
                return data;
            }
        }
    }
}
