/*
 * Produces the machining for a rounded tenon detail on the beam it enters: one mortise cut built
 * from the tenon's own parameters, followed by any drill cuts nested in the same detail. Calculate
 * accepts only cut infos of type RoundedTenonMortise whose element passes
 * TenonByDetailCutParser.IsRoundedTenon. It calls CreateMortiseCutFromElement, then passes each
 * drill detail found by DrillCutByDetailParser.ExtractDrillDetailsCuts to the injected drill
 * parser. Results are concatenated with the mortise first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.GeometryAnalyzer.Enums;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.TenonCuts;
using Autodesk.Revit.DB;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.RoundHoleCuts;
using BraveNo.ElementUtils;
using BraveNo.Utilities;
using BraveNo.GeometryAnalyzer.GeometryParsers.Cuts;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;

namespace BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.MortiseCuts
{
    public class MortiseByTenonDetailCutParser : ICutParser
    {
        /// <summary>
        /// Parser that receives each extracted drill detail; when it is null, drill cuts are
        /// skipped and only the mortise is returned.
        /// </summary>
        ICutParser _drillByDetailParser;
        public MortiseByTenonDetailCutParser(ICutParser drillByDetailParser)
        {
            _drillByDetailParser = drillByDetailParser;
        }

        /// <summary>
        /// An exception at any step, including inside the drill parser, discards the cuts already
        /// collected and returns an empty list.
        /// </summary>
        public List<ICut> Calculate(IParsedElement beam, CutInfo cut)
        {
            try
            {
                if (cut != null && cut.Type == CutType.RoundedTenonMortise && cut.CuttingElement != null && TenonByDetailCutParser.IsRoundedTenon(cut.CuttingElement as FamilyInstance))
                {
                    var cuts = new List<ICut>();

                    var meortiseCut = CreateMortiseCutFromElement(beam, cut.CuttingElement as FamilyInstance);
                    // A null mortise is left out, but drill cuts are still gathered.
                    if (meortiseCut != null)
                    {
                        cuts.Add(meortiseCut);
                    }

                    if (_drillByDetailParser != null)
                    {
                        var cIFamilyInstancesInfo = DrillCutByDetailParser.ExtractDrillDetailsCuts(cut.CuttingElement as FamilyInstance);
                        if (!CollectionUtils.IsNullOrEmptyIList(cIFamilyInstancesInfo))
                        {
                            foreach (var c in cIFamilyInstancesInfo)
                            {
                                cuts.AddRange(_drillByDetailParser.Calculate(beam, c));
                            }
                        }
                    }

                    return cuts;


                }

            }
            catch
            {
                //do nothing
            }

            return new List<ICut>();
        }


        /// <summary>
        /// Creates new mortise cut from element properties
        /// </summary>
        /// <param name="tenon"></param>
        /// <param name="beamM"></param>
        /// <returns></returns>
        public static MortiseCut CreateMortiseCutFromElement(IParsedElement beamM, FamilyInstance tenon)
        {
            // Returns null unless beam and tenon are given, the location point exists, "CNC
            // Length" is nonzero, and a nearest side plane with a known position and both side
            // planes is found; exceptions also give null.
            try
            {
                if (beamM != null && tenon != null)
                {
                    var locationPoint = tenon.GetLocationPointByConnector();
                    var lenght = tenon.GetParameter_InstanceOrType("CNC Length").GetParameterValueAsDoubleNotNullable();
                    if (locationPoint != null && !DoubleUtilities.IsDoublesEqual(0, lenght))
                    {
                        // The face nearest to the tenon's connector-based location point becomes
                        // the cut face.
                        Plane cutPlane = beamM.BP.FindNearestSidePlaneToPoint(locationPoint);

                        if (cutPlane != null)
                        {
                            var cutPosition = beamM.BP.FindPositionByNormal(cutPlane.Normal);
                            if (cutPosition != CutPosition.None)
                            {
                                Plane leftPlane = null;
                                Plane rightPlane = null;
                                beamM.BP.FindLeftRightSidePlanesForCutPossition(cutPlane, out leftPlane, out rightPlane);
                                if (leftPlane != null && rightPlane != null)
                                {
                                    var cut = new MortiseCut()
                                    {
                                        Position = cutPosition,
                                        Shape = tenon.GetShapeFromCNCShapeParameter(),
                                    };

                                    // Only a round shape keeps the rounded type; any other shape
                                    // read from the CNC shape parameter makes a slot mortise.
                                    cut.Type = cut.Shape == TenonShape.Round ? CutType.RoundedTenonMortise : CutType.SlotTenonMortise;
                                    cut.InsertionPoint = locationPoint;
                                    cut.CutLenght = lenght;
                                    cut.CutWidth = tenon.GetParameter_InstanceOrType("CNC Width").GetParameterValueAsDoubleNotNullable();
                                    cut.CornerRadius = tenon.GetParameter_InstanceOrType("CNC Corner radius").GetParameterValueAsDoubleNotNullable();
                                    // Depth is counted from the cut face, so the point's offset
                                    // from that face is added to "CNC Depth"; a point 0.05 from
                                    // the face with depth 0.3 gives 0.35.
                                    var offset = locationPoint.DistanceTo(cutPlane, false);
                                    cut.CutDepth = offset + tenon.GetParameter_InstanceOrType("CNC Depth").GetParameterValueAsDoubleNotNullable();

                                    cut.DistanceFromStart1 = locationPoint.DistanceFromStart(beamM.BP.StartPlaneForDistance);
                                    // The reference side distance is the point's distance to its
                                    // projection on the right side plane.
                                    cut.DistanceFromReferenceSide = locationPoint.DistanceTo(rightPlane.PointProjectionOnPlane(locationPoint));

                                    cut.CutPositionPlane = cutPlane;
                                    cut.LeftSidePlane = leftPlane;
                                    cut.RightSidePlane = rightPlane;

                                    XYZ detailLenghDirection = tenon.GetDetailLenghtDirection();

                                    // The angle is taken between the detail's length direction and
                                    // the left side normal, on the plane of the cut face.
                                    cut.Angle = AngleUtils.GetAngleOnPlane(detailLenghDirection, leftPlane.Normal, cutPlane.Normal, false, false, false);

                                    return cut;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return null;
        }
    }
}
