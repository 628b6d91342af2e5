/*
 * Turns a detail family instance that cuts a beam into at most one block-house half-lap cut. The
 * detail's connector location must lie inside the beam's bounding planes (tolerance 0.017), or the
 * detail must be a subcomponent of the beam. The detail normal then picks the beam side plane used
 * as the lap side, which must not be the top. Position, insertion point and distances come from
 * the beam geometry, and the numbered and shift values are read as parameters on the cutting
 * element. Any failed check or exception yields an empty list.
 */
using Autodesk.Revit.DB;
using BraveNo.ElementUtils;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.Enums;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using BraveNo.GeometryAnalyzer.GeometryParsers.Cuts;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using BraveNo.GeometryAnalyzer.Models;
using System;
using System.Collections.Generic;

namespace BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.BlockHouseCuts
{
    public class BlockHouseHalfLapBTLByDetailParser : ICutParser
    {

        public List<ICut> Calculate(IParsedElement element, CutInfo cutInfo)
        {
            try
            {
                FamilyInstance detail = cutInfo?.CuttingElement as FamilyInstance;

                // A null cutInfo, another cut type or a cutting element that is not a
                // FamilyInstance skips all work and falls through to the empty list at the end.
                if (cutInfo != null && cutInfo.Type == CutType.BlockHouseHalfLapBTLByDetail && detail != null)
                {

                    List<ICut> cuts = new List<ICut>();
                    // When the detail yields no connector-based location point, the still-empty
                    // list is returned.
                    XYZ pointByConnectPosition = detail.GetLocationPointByConnector();
                    if (pointByConnectPosition != null)
                    {
                        var beamInstance = element.E as FamilyInstance;
                        // The subcomponent check is only evaluated when the point lies outside the
                        // bounding planes by more than the 0.017 tolerance.
                        if (element.BP.IsPointInside(pointByConnectPosition, true, 0.017) || beamInstance.IsSubcomponent(detail))
                        {
                            XYZ detailLenghtDir = detail.GetDetailLenghtDirection();
                            XYZ detailWidthDir = detail.GetDetailWidthDirection();
                            XYZ detailNormal = detail.GetDetailNormal();

                            
                            // The side plane whose normal makes the smallest angle with the detail
                            // normal becomes the lap side; the beam's right-side normal is passed
                            // as a second reference direction.
                            var lapSidePlane = element.BP.FindSidePlaneBySmallestAngleToDir(detailNormal, element.BP.Right.Normal);
                            if (lapSidePlane != null)
                            {
                                CutPosition position = element.BP.FindPositionByNormal(lapSidePlane.Normal);
                                // A lap side that resolves to the top position produces no cut.
                                if (position != CutPosition.Top)
                                {
                                    Plane referenceSide = null;
                                    Plane referenceSideOp = null;

                                    // Both planes bordering the lap side are needed; if either is
                                    // missing, no cut is added.
                                    element.BP.FindLeftRightSidePlanesForCutPossition(lapSidePlane, out referenceSide, out referenceSideOp);
                                    if (referenceSide != null && referenceSideOp != null)
                                    {
                                        BlockHouseHalfLapBTL cut = new BlockHouseHalfLapBTL(null);
                                        cut.CutData = cutInfo;
                                        cut.Type = CutType.BlockHouseHalfLapBTLByDetail;

                                        cut.Position = position;
                                        cut.InsertionPoint = pointByConnectPosition;
                                        cut.DistanceFromStart1 = CutParsingHelperUtils.DistanceFromStart(pointByConnectPosition, element.BP.StartPlaneForDistance);
                                        // Perpendicular distance from the insertion point to its
                                        // projection on referenceSideOp, the opposite plane, not
                                        // on referenceSide.
                                        cut.DistanceFromReferenceSide = pointByConnectPosition.DistanceTo(referenceSideOp.PointProjectionOnPlane(pointByConnectPosition));
                                        
                                        // P04, P05 and P19 are read as integers with default 0 and
                                        // the rest as doubles. The trailing ?? 0 only acts when
                                        // cutInfo is null, which the check above already excludes.
                                        cut.P03 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P03").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.P04 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P04").GetParameterValueAsInteger(0) ?? 0;
                                        cut.P05 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P05").GetParameterValueAsInteger(0) ?? 0;

                                        cut.P08 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P08").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.P09 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P09").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.P10 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P10").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.P11 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P11").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.P12 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P12").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.P13 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P13").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.P14 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P14").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.P15 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P15").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.P16 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P16").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.P17 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P17").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.P18 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P18").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.P19 = cutInfo?.CuttingElement.GetParameter_InstanceOrType("P19").GetParameterValueAsInteger(0) ?? 0;

                                        #region Shift
                                        // The two shift values are read by their display names in
                                        // the same way as the numbered parameters.
                                        cut.Lap3Shift = cutInfo?.CuttingElement.GetParameter_InstanceOrType("Lap 3 Shift").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        cut.Lap4Shift = cutInfo?.CuttingElement.GetParameter_InstanceOrType("Lap 4 Shift").GetParameterValueAsDoubleNotNullable() ?? 0;
                                        #endregion

                                        cuts.Add(cut);
                                    }
                                }
                            }
                        }
                    }

                    // Returned even when empty, so a rejected detail gives callers an empty list
                    // rather than null.
                    return cuts;
                }
            }
            catch { }

            // Reached for rejected input and after any exception swallowed by the catch above.
            return new List<ICut>();
        }

    }
}
