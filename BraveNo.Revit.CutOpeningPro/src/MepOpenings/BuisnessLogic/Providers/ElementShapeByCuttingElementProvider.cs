/*
 * Chooses the opening shape for a pair from its cutting element alone. IFC elements are mapped
 * from their IFC shape data, and other elements are passed with their model element to
 * GlobalParametersOpenings.GetMepCurveOpeningShape.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.Common.StorageClasses;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    public class ElementShapeByCuttingElementProvider : IValueProvider<ElementPair, OpeningShape>
    {
        public OpeningShape Provide(ElementPair item)
        {
            if (item.CuttingElement.IsIFCElement)
            {
                // For IFC elements, only a rectangular shape maps to Rectangle. Every other shape,
                // including unknown ones, maps to Round.
                if (item.CuttingElement.IFCElementData.Shape != Shape.rectangular)
                {
                    return OpeningShape.Round;
                }
                else
                {
                    return OpeningShape.Rectangle;
                }
            }
            else
            {
                // The host element is never read here, so the result depends only on the cutting
                // element's oElement.
                return GlobalParametersOpenings.GetMepCurveOpeningShape(item.CuttingElement.oElement);
            }
        }
    }
}
