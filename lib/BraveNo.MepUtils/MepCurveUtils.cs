using System.Linq;

using Autodesk.Revit.DB;

namespace BraveNo.MepUtils
{
    public static class MepCurveUtils
    {
        /// <summary>
        /// The thickness of the insulation on an MEP curve (or of an insulation itself); 0 without.
        /// </summary>
        public static double GetInsullationThickness(this Element element)
        {
            if (element is InsulationLiningBase insulation)
            {
                return insulation.Thickness;
            }
            if (element == null)
            {
                return 0;
            }
            return new FilteredElementCollector(element.Document).OfClass(typeof(InsulationLiningBase)).Cast<InsulationLiningBase>()
                .FirstOrDefault(x => x.HostElementId == element.Id)?.Thickness ?? 0;
        }

        /// <summary>
        /// The MEP curve an insulation lies on.
        /// </summary>
        public static Element GetMepCurveElement(InsulationLiningBase insulation)
        {
            return insulation?.Document.GetElement(insulation.HostElementId);
        }

        /// <summary>
        /// The diameter of a round MEP curve; null for other shapes and elements. withInsulation
        /// adds the insulation on both sides.
        /// </summary>
        public static double? GetPipeOuterDiameter(this Element element, bool withInsulation)
        {
            var diameter = GetPipeInnerDiameter(element);
            if (diameter == null)
            {
                return null;
            }
            return withInsulation ? diameter + 2 * GetInsullationThickness(element) : diameter;
        }

        /// <summary>
        /// The diameter of a round MEP curve; null for other shapes and elements.
        /// </summary>
        public static double? GetPipeInnerDiameter(Element element)
        {
            return element is MEPCurve curve && curve.Shape == ConnectorProfileType.Round ? curve.Diameter : (double?)null;
        }
    }
}
