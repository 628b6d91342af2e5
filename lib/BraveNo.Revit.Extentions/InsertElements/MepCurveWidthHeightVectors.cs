using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using BraveNo.Geometry;

namespace BraveNo.Revit.Extentions.InsertElements.InsertElements
{
    /// <summary>
    /// Width and height vectors of an MEP curve's section, read from its end connectors (a
    /// connector's BasisX is the section's width, BasisY its height, BasisZ points out of the curve).
    /// </summary>
    public static class MepCurveWidthHeightVectors
    {
        /// <summary>
        /// The vectors seen along the curve from its start to its end.
        /// </summary>
        public static MepCurveWHVectors GetMepCurveWHVectors(MEPCurve mepCurve)
        {
            var connectors = GetEndConnectors(mepCurve);
            if (connectors.Count < 2)
            {
                return null;
            }
            return ByDirection(connectors, connectors[0].Origin.GetVector(connectors[1].Origin).Normalize());
        }

        /// <summary>
        /// The vectors seen along the curve in its positive direction, whichever end it starts at.
        /// </summary>
        public static MepCurveWHVectors GetMepCurveWHVectorsByPositiveDirection(Element element)
        {
            var connectors = GetEndConnectors(element as MEPCurve);
            if (connectors.Count < 2)
            {
                return null;
            }
            return ByDirection(connectors, VectorUtils.GetVectorOfCurveByToPositiveDirection(connectors[0].Origin, connectors[1].Origin));
        }

        /// <summary>
        /// The vectors of the connector at the curve's start point as they are.
        /// </summary>
        public static MepCurveWHVectors GetMepCurveWHVectorsByConnectorOnStartPoint(MEPCurve mepCurve)
        {
            var start = GetEndConnectors(mepCurve).FirstOrDefault();
            if (start == null)
            {
                return null;
            }
            return new MepCurveWHVectors(start.CoordinateSystem.BasisX, start.CoordinateSystem.BasisY)
            {
                BasisVector = start.CoordinateSystem.BasisZ.Negate(),
                Connector = start
            };
        }

        // The end connector pointing along the direction, its width and height negated.
        private static MepCurveWHVectors ByDirection(List<Connector> connectors, XYZ direction)
        {
            var connector = connectors.Find(x => VectorUtils.IsVectorsEqual(direction, x.CoordinateSystem.BasisZ, 0.0001));
            if (connector == null)
            {
                return null;
            }
            return new MepCurveWHVectors(connector.CoordinateSystem.BasisX.Negate(), connector.CoordinateSystem.BasisY.Negate())
            {
                BasisVector = direction,
                Connector = connector
            };
        }

        // The curve's two end connectors (ids 0 and 1), start first.
        private static List<Connector> GetEndConnectors(MEPCurve mepCurve)
        {
            if (mepCurve == null)
            {
                return new List<Connector>();
            }
            return mepCurve.ConnectorManager.Connectors.Cast<Connector>().Where(x => x.Id == 0 || x.Id == 1).OrderBy(x => x.Id).ToList();
        }
    }
}
