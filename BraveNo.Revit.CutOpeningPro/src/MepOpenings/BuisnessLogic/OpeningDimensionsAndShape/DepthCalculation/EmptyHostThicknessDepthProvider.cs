using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DepthCalculation
{
    /// <summary>
    /// Возвращает пустую глубину проёма для случаев, где толщину получить никак нельзя.
    /// </summary>
    public class EmptyHostThicknessDepthProvider : IValueProvider<OpeningCreationData, double>
    {
        /// <summary>
        /// Last link of the thickness chain. It always returns zero depth when no earlier predicate
        /// matched, so callers must accept a zero depth.
        /// </summary>
        public double Provide(OpeningCreationData item)
        {
            return 0;
        }
    }
}
