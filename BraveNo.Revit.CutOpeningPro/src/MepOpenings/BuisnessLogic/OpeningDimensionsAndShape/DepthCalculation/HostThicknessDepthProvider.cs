/*
 * Returns the value stored under the "HostThickness" key of the host datum's additional data, cast
 * to double. It returns 0 when the item, its insertion data, the host datum or that dictionary is
 * null.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DepthCalculation
{
    /// <summary>
    /// Глубина для стен, потолков или полов.
    /// </summary>
    public class HostThicknessDepthProvider : IValueProvider<OpeningCreationData, double>
    {
        public double Provide(OpeningCreationData item)
        {
            return (double)(item?.InsertionData?.HostDatum?.AdditionalData?["HostThickness"] ?? 0.0);
        }
    }
}
