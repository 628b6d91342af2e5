/*
 * Chooses how a cutting element's dimensions are obtained: IFC elements take them from their
 * IFCElementData, all others from the element itself via GetDimmensions. No caching happens here;
 * DimensionsInfoCachedProvider wraps it.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.Common.StorageClasses;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    public class DimensionsInfoProvider : IValueProvider<ElementPair, DimensionsInfo>
    {

        public DimensionsInfo Provide(ElementPair item)
        {
            if (!item.CuttingElement.IsIFCElement)
            {
                return DimensionsInfo.GetDimmensions(item.CuttingElement);
            }
            else
            {
                return DimensionsInfo.InitDimentions(item.CuttingElement.IFCElementData);
            }
        }
    }
}
