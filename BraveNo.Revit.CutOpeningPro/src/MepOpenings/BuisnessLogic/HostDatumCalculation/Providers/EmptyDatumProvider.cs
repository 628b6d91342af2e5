/*
 * Final fallback of the datum chain: it ignores the pair and always returns null, marking a host
 * type that no other provider handles.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Providers
{
    public class EmptyDatumProvider : IValueProvider<ElementPair, IHostDatumInfo>
    {
        public IHostDatumInfo Provide(ElementPair item)
        {
            return null;
        }
    }
}
