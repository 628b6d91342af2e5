/*
 * Returns null insertion data for every element pair. It ends the insertion-data chain, so pairs
 * whose host is none of the tested kinds get nothing to place.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers
{
    public class EmptyInsertionDataProvider : IValueProvider<ElementPair, IOpeningInsertionData>
    {
        public IOpeningInsertionData Provide(ElementPair item)
        {
            return null;
        }
    }
}
