using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace BraveNo.MepUtils
{
    public static class ConnectorUtils
    {
        /// <summary>
        /// The connectors of an MEP curve or of a family instance with connectors; empty for other elements.
        /// </summary>
        public static List<Connector> GetConnectors(Element element)
        {
            var connectors = new List<Connector>();
            ConnectorManager manager = element is MEPCurve curve ? curve.ConnectorManager : (element as FamilyInstance)?.MEPModel?.ConnectorManager;
            if (manager != null)
            {
                foreach (Connector connector in manager.Connectors)
                {
                    connectors.Add(connector);
                }
            }
            return connectors;
        }

        /// <summary>
        /// The connector whose origin is nearest the point.
        /// </summary>
        public static Connector GetConnectorNearest(List<Connector> connectors, XYZ point)
        {
            return connectors?.OrderBy(x => x.Origin.DistanceTo(point)).FirstOrDefault();
        }

        /// <summary>
        /// The line from the element's first connector to its second; null with fewer than two.
        /// </summary>
        public static Line GetLineBetweenTwoConnector(Element element)
        {
            var connectors = GetConnectors(element);
            return connectors.Count < 2 ? null : Line.CreateBound(connectors[0].Origin, connectors[1].Origin);
        }

        /// <summary>
        /// The connector with the largest section among the curves' connectors.
        /// </summary>
        public static Connector GetBiggestConnectorForSizeFromMepCurves(List<MEPCurve> curves)
        {
            return curves?.SelectMany(x => GetConnectors(x)).OrderByDescending(Area).FirstOrDefault();
        }

        /// <summary>
        /// True when every connector has the shape and size of source.
        /// </summary>
        public static bool AreDimentionsEqualByMepCurveConnector(Connector source, List<Connector> connectors)
        {
            const double tolerance = 1e-6;
            return connectors.All(x => x.Shape == source.Shape
                && (source.Shape == ConnectorProfileType.Round
                    ? Math.Abs(x.Radius - source.Radius) < tolerance
                    : Math.Abs(x.Width - source.Width) < tolerance && Math.Abs(x.Height - source.Height) < tolerance));
        }

        /// <summary>
        /// Gives every connector the size of source; false when a shape differs or there are none.
        /// </summary>
        public static bool SetDimmensionsByMepCurveConnector(Connector source, List<Connector> connectors)
        {
            if (connectors == null || connectors.Count == 0 || connectors.Any(x => x.Shape != source.Shape))
            {
                return false;
            }
            foreach (Connector connector in connectors)
            {
                if (source.Shape == ConnectorProfileType.Round)
                {
                    connector.Radius = source.Radius;
                }
                else
                {
                    connector.Width = source.Width;
                    connector.Height = source.Height;
                }
            }
            return true;
        }

        /// <summary>
        /// Gives the instance's connectors the size of source.
        /// </summary>
        public static bool SetDimentionsByMepCurveConnector(FamilyInstance instance, Connector source)
        {
            return SetDimmensionsByMepCurveConnector(source, GetConnectors(instance));
        }

        private static double Area(Connector connector)
        {
            return connector.Shape == ConnectorProfileType.Round ? Math.PI * connector.Radius * connector.Radius : connector.Width * connector.Height;
        }
    }
}
