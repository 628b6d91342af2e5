using System.Linq;

using Autodesk.Revit.DB;

namespace BraveNo.Revit.Extentions.MEP.Common
{
    public static class HangersManager
    {
        /// <summary>
        /// The section profile of an MEP curve (an insulation gives its curve's); fromConnector reads
        /// it from the element's first end connector instead. Invalid for other elements.
        /// </summary>
        public static ConnectorProfileType GetShape(this Element element, bool fromConnector)
        {
            if (element is InsulationLiningBase insulation)
            {
                element = insulation.Document.GetElement(insulation.HostElementId);
            }
            if (!(element is MEPCurve curve))
            {
                return ConnectorProfileType.Invalid;
            }
            if (fromConnector)
            {
                var connector = curve.ConnectorManager.Connectors.Cast<Connector>().FirstOrDefault();
                if (connector != null)
                {
                    return connector.Shape;
                }
            }
            return curve.Shape;
        }
    }
}
