/*
 * Builds a fresh CategoryInfo from the cutting element's oElement on every call; the host element
 * is ignored and nothing is cached here.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.Categories;
using BraveNo.Revit.CutOpeningPro.Models.Pair;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    public class CategoryInfoProvider : IValueProvider<ElementPair, CategoryInfo>
    {

        public CategoryInfo Provide(ElementPair item)
        {
            return new CategoryInfo(item.CuttingElement.oElement);
        }
    }
}
