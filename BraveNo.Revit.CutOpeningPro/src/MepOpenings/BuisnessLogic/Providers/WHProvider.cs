/*
 * Finds the width and height direction vectors of a pair's cutting element and aligns host-side
 * vectors with them. Provide tries, in order: the connector frames of an MEP curve, the general
 * MEP curve routine, beam side vectors for non-IFC beams, and stored IFC vectors. Anything else
 * gives null. CorrectWHVectorsOnHost is a separate static step that flips the host vectors in
 * insertion data when they point away from pair.WHV.HeigthVector, so pair.WHV must be set before
 * it runs.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using BraveNo.ElementUtils;
using BraveNo.MepUtils;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.Common.StorageClasses;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;
using BraveNo.Geometry;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.UnitUtilities;
using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers
{
    public class WHProvider : IValueProvider<ElementPair, MepCurveWHVectors>
    {
        CutDocumentManager _docH;
        public WHProvider(CutDocumentManager docH)
        {
            _docH = docH;
        }

        public MepCurveWHVectors Provide(ElementPair pair)
        {
            MepCurveWHVectors whv = null;
            if (pair.CuttingElement.oElement != null && pair.CuttingElement.oElement is MEPCurve)
            {

                whv = CalculateCableTrayWhVectors(pair);
            }

            // An MEP curve whose connector routine returned null goes to the general routine here;
            // the beam and IFC branches are only reached by elements that are not MEP curves.
            if (whv == null)
            {
                if (pair.CuttingElement.oElement != null && pair.CuttingElement.oElement is MEPCurve)
                {
                    whv = MepCurveWidthHeightVectors.GetMepCurveWHVectorsByPositiveDirection(pair.CuttingElement.oElement);

                }
                else if (!pair.CuttingElement.IsIFCElement && pair.CuttingElement.oElement != null && (pair.CuttingElement.ElementCategory == ElementCategory.Beams))
                {

                    // Filled through ref by BeamUtils.GetSideVectors; whatever it leaves,
                    // including null, goes into the result.
                    XYZ heightVector = null;
                    XYZ widthVector = null;
                    BeamUtils.GetSideVectors(pair.CuttingElement.oElement, ref widthVector, ref heightVector);

                    whv = new MepCurveWHVectors(widthVector, heightVector);

                }
                else if (pair.CuttingElement.IsIFCElement && pair.CuttingElement.IFCElementData != null)
                {
                    // Taken as stored on the IFC data, with no recalculation.
                    whv = pair.CuttingElement.IFCElementData.WHVectors;
                }
            }

            return whv;

        }

        /// <summary>
        /// Takes the cross-section axes from the frame of the end connector facing the curve's
        /// direction; any missing data or exception gives null.
        /// </summary>
        static MepCurveWHVectors CalculateCableTrayWhVectors(ElementPair pair)
        {
            MepCurveWHVectors whv = null;
            try
            {
                var Connectors = ConnectorUtils.GetConnectors(pair.CuttingElement?.oElement as MEPCurve);
                if (Connectors != null && Connectors.Count > 0)
                {
                    // Connector Ids 0 and 1 are taken as the two ends; if either is absent the
                    // method returns null.
                    var startConnector = Connectors.Find(x => x.Id == 0);
                    var endConnector = Connectors.Find(x => x.Id == 1);
                    if (startConnector != null && endConnector != null)
                    {
                        var dir = VectorUtils.GetVectorOfCurveByToPositiveDirection(startConnector.Origin, endConnector.Origin);

                        // Find returns the first connector whose BasisZ equals dir within 0.0001;
                        // if none does, the result stays null and Provide falls back to the
                        // general routine.
                        var connector = Connectors.Find(x => VectorUtils.IsVectorsEqual(dir, x.CoordinateSystem.BasisZ, 0.0001));

                        if (connector != null)
                        {
                            // Width and height are the negated BasisX and BasisY of that
                            // connector; the direction and the connector itself are also stored on
                            // the result.
                            whv = new MepCurveWHVectors(connector.CoordinateSystem.BasisX.Negate(), connector.CoordinateSystem.BasisY.Negate());
                            whv.BasisVector = dir;
                            whv.Connector = connector;
                        }
                    }
                }
            }
            catch
            {

            }
            return whv;
        }

        public static void CorrectWHVectorsOnHost(IOpeningInsertionData insertionData, ElementPair pair)
        {
            // A failure, such as a null pair.WHV, leaves insertionData unchanged.
            try
            {
                var vh = pair.WHV.HeigthVector;
                // Example: with vh = (0,0,1) and the insertion point at the origin, the plane lies
                // at z = 1000. The test line runs 10000 along HVonHost, so HVonHost = (0,0,1)
                // crosses it at z = 1000 and is kept, while (0,0,-1) never reaches it.
                var plane = PlaneUtils.NewPlane(vh, insertionData.InsertionPoint + vh*1000, true);
                var point = IntersectionUtils.CurvePlaneIntersection(LineUtils.NewLineBound(insertionData.InsertionPoint, insertionData.InsertionPoint + insertionData.HVonHost * 10000), plane, false);
                // No crossing means HVonHost points away from vh's side, so both host vectors are
                // negated together to keep them paired.
                if (point == null)
                {
                    insertionData.HVonHost = insertionData.HVonHost.Negate();
                    insertionData.WVonHost = insertionData.WVonHost.Negate();
                }
            }
            catch { }
        }

    }
}
