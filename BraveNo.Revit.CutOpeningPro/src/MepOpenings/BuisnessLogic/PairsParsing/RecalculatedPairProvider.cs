/*
 * Rebuilds an element pair from the same cutting and host elements and runs the injected info
 * filler on it. It then copies settings such as form, offsets, marking, elevation and constant
 * opening sizes from the old pair onto the new one.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Pair;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing
{
    public class RecalculatedPairProvider :
        IValueProvider<ElementPair, ElementPair>
    {
        private CutDocumentManager _docH;
        private IValueProvider<ElementPair, ElementPair> _pairInfoFiller;

        public RecalculatedPairProvider(CutDocumentManager docH, IValueProvider<ElementPair, ElementPair> pairInfoFiller)
        {
            _docH = docH;
            _pairInfoFiller = pairInfoFiller;
        }
        public ElementPair Provide(ElementPair item)
        {
            try
            {
                // Starting from a fresh pair drops every value derived earlier, so the geometry is
                // recomputed from the elements as they are now.
                var pair = new ElementPair(item.CuttingElement.oElement, item.CuttingElement.DocInfo, item.HostElement.oElement, item.HostElement.DocInfo);
                pair.CuttingElement.ElementCategory = GlobalParametersOpenings.GetElementCategoryEnumByPelreLiaCutElement(pair);

                pair = _pairInfoFiller.Provide(pair);

                // These copies override the shape the filler has just computed, so the old pair's
                // form choices survive the recalculation.
                pair.ElementForm = item.ElementForm;
                pair.CurrentElementForm = item.CurrentElementForm;

                // Only SizeBy is carried over, and the rest of the dimensions stay as the filler
                // set them. This step is skipped when either pair has no dimensions.
                if (pair.Dimentions != null && item.Dimentions != null)
                {
                    pair.Dimentions.SizeBy = item.Dimentions.SizeBy;
                }

                pair.CutOffset = item.CutOffset;
                pair.AdditionalBottomCutOffset = item.AdditionalBottomCutOffset;
                pair.AdditionalTopCutOffset = item.AdditionalTopCutOffset;
                pair.DepthOffset = item.DepthOffset;
                pair.MarkingValue = item.MarkingValue;
                pair.ProcessedByConfigName = item.ProcessedByConfigName;
                pair.CuttingElement.ExportParameters = item.CuttingElement.ExportParameters;
                pair.CuttingElement.ParametersForCopy = item.CuttingElement.ParametersForCopy;

                pair.ElevationSystem = item.ElevationSystem;
                pair.ElevationPosition = item.ElevationPosition;
                pair.OpeningDimensionsType = item.OpeningDimensionsType;
                pair.OpeningDiameterConst = item.OpeningDiameterConst;
                pair.OpeningHeightConst = item.OpeningHeightConst;
                pair.OpeningWidthConst = item.OpeningWidthConst;
                return pair;
            }
            catch
            {

            }

            // If any step throws, the original item is returned unchanged.
            return item;
        }
    }
}
