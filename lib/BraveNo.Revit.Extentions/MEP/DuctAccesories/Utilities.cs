using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;

using BraveNo.MepUtils;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;

namespace BraveNo.Revit.Extentions.MEP.DuctAccesories
{
    /// <summary>
    /// Places duct accessories (dampers) into ducts.
    /// </summary>
    public static class Utilities
    {
        private const double Tolerance = 1e-6;

        /// <summary>
        /// Breaks the duct at the point and places the accessory there, turned to the duct and of
        /// its size; each duct part is cut back to the accessory and joined to it. newMepCurvePart
        /// is the new duct part.
        /// </summary>
        public static FamilyInstance InsertAccesory(Document doc, FamilySymbol accesoryType, XYZ point, MEPCurve mepCurve, ref MEPCurve newMepCurvePart)
        {
            Line line = (mepCurve.Location as LocationCurve)?.Curve as Line;
            MepCurveWHVectors vectors = MepCurveWidthHeightVectors.GetMepCurveWHVectorsByPositiveDirection(mepCurve);
            if (line == null || vectors == null)
            {
                return null;
            }
            if (!accesoryType.IsActive)
            {
                accesoryType.Activate();
            }
            newMepCurvePart = doc.GetElement(MechanicalUtils.BreakCurve(doc, mepCurve.Id, point)) as MEPCurve;
            FamilyInstance accesory = doc.Create.NewFamilyInstance(point, accesoryType, StructuralType.NonStructural);
            doc.Regenerate();
            CorrectPosition(doc, accesory, point);
            RotateAccesoryByMepCurveVectors(doc, accesory, point, vectors, line.Direction);
            ConnectorUtils.SetDimentionsByMepCurveConnector(accesory, vectors.Connector);
            foreach (MEPCurve part in new[] { mepCurve, newMepCurvePart })
            {
                // The part keeps its direction; only its end at the point moves.
                Curve curve = ((LocationCurve)part.Location).Curve;
                XYZ start = curve.GetEndPoint(0);
                XYZ end = curve.GetEndPoint(1);
                bool startAtPoint = start.DistanceTo(point) < end.DistanceTo(point);
                Connector accesoryEnd = ConnectorUtils.GetConnectorNearest(ConnectorUtils.GetConnectors(accesory), startAtPoint ? end : start);
                ((LocationCurve)part.Location).Curve = startAtPoint ? Line.CreateBound(accesoryEnd.Origin, end) : Line.CreateBound(start, accesoryEnd.Origin);
                ConnectorUtils.GetConnectorNearest(ConnectorUtils.GetConnectors(part), accesoryEnd.Origin).ConnectTo(accesoryEnd);
            }
            return accesory;
        }

        /// <summary>
        /// Moves the accessory so that the middle between its connectors lies on the point.
        /// </summary>
        public static void CorrectPosition(Document doc, FamilyInstance accesory, XYZ point)
        {
            List<Connector> connectors = ConnectorUtils.GetConnectors(accesory);
            if (connectors.Count < 2)
            {
                return;
            }
            XYZ middle = (connectors[0].Origin + connectors[1].Origin) / 2;
            if (!middle.IsAlmostEqualTo(point, Tolerance))
            {
                ElementTransformUtils.MoveElement(doc, accesory.Id, point - middle);
            }
        }

        /// <summary>
        /// Turns the accessory about the point: the line between its connectors along the
        /// direction, then its connectors' height along the curve's height vector.
        /// </summary>
        public static void RotateAccesoryByMepCurveVectors(Document doc, FamilyInstance accesory, XYZ point, MepCurveWHVectors vectors, XYZ direction)
        {
            Line connectorLine = ConnectorUtils.GetLineBetweenTwoConnector(accesory);
            if (connectorLine == null)
            {
                return;
            }
            XYZ along = connectorLine.Direction;
            double angle = along.AngleTo(direction);
            // A symmetric accessory turned end for end is the same, so only a slanted line is turned.
            if (angle > Tolerance && angle < Math.PI - Tolerance)
            {
                ElementTransformUtils.RotateElement(doc, accesory.Id, Line.CreateUnbound(point, along.CrossProduct(direction).Normalize()), angle);
            }
            Connector connector = ConnectorUtils.GetConnectors(accesory).First();
            if (connector.Shape != ConnectorProfileType.Round && vectors?.HeigthVector != null)
            {
                double turn = connector.CoordinateSystem.BasisY.AngleOnPlaneTo(vectors.HeigthVector, direction);
                if (Math.Abs(Math.Sin(turn)) > Tolerance)
                {
                    ElementTransformUtils.RotateElement(doc, accesory.Id, Line.CreateUnbound(point, direction), turn);
                }
            }
        }

        /// <summary>
        /// True when the curve still reaches past the point the accessory's end takes after a
        /// move to meanPoint (minCutoffDistance from it along positionVector).
        /// </summary>
        public static bool CheckIfPipeWillStillHaveSomeDistanceAfterDamperMove(Line linePipe, XYZ meanPoint, XYZ positionVector, double minCutoffDistance)
        {
            double reach = Math.Max((linePipe.GetEndPoint(0) - meanPoint).DotProduct(positionVector), (linePipe.GetEndPoint(1) - meanPoint).DotProduct(positionVector));
            return reach - minCutoffDistance > Tolerance;
        }
    }
}
