/*
 * Classifies a pair's opening shape by whether the pair's oElement has the parameter named
 * GlobalParametersOpenings.D_ParameterName: present means Round, absent means Rectangle, whatever
 * the parameter's value.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    public class ElementShapeByOpeningProvider : IValueProvider<ElementPair, OpeningShape>
    {
        public OpeningShape Provide(ElementPair item)
        {
            if (ParameterUtils.GetParameter(item.oElement, GlobalParametersOpenings.D_ParameterName) != null)
            {
                return OpeningShape.Round;
            }
            else
            {
                return OpeningShape.Rectangle;
            }
        }
    }
}
