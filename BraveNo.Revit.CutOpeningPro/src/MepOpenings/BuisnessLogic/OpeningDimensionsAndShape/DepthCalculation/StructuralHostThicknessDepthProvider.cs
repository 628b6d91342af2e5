/*
 * Reads the depth from the "HostThickness" entry of the insertion data's own additional data, not
 * the host datum's. It returns 0 when the item, its insertion data or the dictionary is null, or
 * when the key is absent.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DepthCalculation
{
    /// <summary>
    /// глубина для структурных колонн, рам, фундаментов.
    /// </summary>
    public class StructuralHostThicknessDepthProvider : IValueProvider<OpeningCreationData, double>
    {
        public double Provide(OpeningCreationData item)
        {
            if (item?.InsertionData?.AdditionalData?.ContainsKey("HostThickness") == true)
                return (double)item.InsertionData.AdditionalData["HostThickness"];
            return 0.0;
        }
    }
}
