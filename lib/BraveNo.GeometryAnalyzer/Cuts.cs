using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;
using BraveNo.GeometryAnalyzer.Analyzers;
using BraveNo.GeometryAnalyzer.Enums;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.CutByDetailAdditionalFacesParsers;
using BraveNo.GeometryAnalyzer.Models;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.GeometryAnalyzer.GeometryParsers.Cuts
{
    /// <summary>
    /// A machining operation parsed from a beam.
    /// </summary>
    public interface ICut
    {
        CutType Type { get; }
    }

    /// <summary>
    /// Turns one cut of a beam into machining operations.
    /// </summary>
    public interface ICutParser
    {
        List<ICut> Calculate(IParsedElement element, CutInfo cut);
    }

    public interface ICutByDetailAdditionalFacesParser : IValueProvider<CutByDetailAdditionalFacesParserArgs, List<FaceInfo>>
    {
    }

    public static class CutParsingHelperUtils
    {
        /// <summary>
        /// How far the point lies from the beam's start plane.
        /// </summary>
        public static double DistanceFromStart(this XYZ point, Plane startPlane)
        {
            return startPlane.DistanceTo(point);
        }
    }
}

namespace BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts
{
    /// <summary>
    /// Reading of CNC detail families: the command in their "CNC Command" parameter, their
    /// insertion point and their length (hand), width (facing) and normal directions.
    /// </summary>
    public static class CncDetailExtensions
    {
        public static string GetDetailCommandName(this Element detail, bool lookInType)
        {
            Parameter p = lookInType ? detail.GetParameter_InstanceOrType("CNC Command") : detail.GetParameter("CNC Command");
            return p?.AsString();
        }

        /// <summary>
        /// The point the detail is placed by: its location point.
        /// </summary>
        public static XYZ GetLocationPointByConnector(this FamilyInstance detail)
        {
            return detail.GetLocationPointPoint();
        }

        public static XYZ GetDetailLenghtDirection(this FamilyInstance detail)
        {
            return detail.HandOrientation;
        }

        public static XYZ GetDetailWidthDirection(this FamilyInstance detail)
        {
            return detail.FacingOrientation;
        }

        public static XYZ GetDetailNormal(this FamilyInstance detail)
        {
            return detail.HandOrientation.CrossProduct(detail.FacingOrientation);
        }

        /// <summary>
        /// Round when the "CNC Shape" parameter is 1, rectangular otherwise.
        /// </summary>
        public static TenonShape GetShapeFromCNCShapeParameter(this FamilyInstance detail)
        {
            return detail.GetParameter_InstanceOrType("CNC Shape").GetParameterValueAsInteger(0) == 1 ? TenonShape.Round : TenonShape.Rectangular;
        }

        /// <summary>
        /// True when the detail is nested in the beam; throws for a null beam.
        /// </summary>
        public static bool IsSubcomponent(this FamilyInstance beam, FamilyInstance detail)
        {
            return detail?.SuperComponent != null && detail.SuperComponent.Id == beam.Id;
        }
    }
}

namespace BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.TenonCuts
{
    public static class TenonByDetailCutParser
    {
        /// <summary>
        /// True for a "tenon" detail with a corner radius parameter.
        /// </summary>
        public static bool IsRoundedTenon(FamilyInstance detail)
        {
            return detail != null && detail.GetDetailCommandName(true)?.ToLower() == "tenon" && detail.GetParameter_InstanceOrType("CNC Corner radius") != null;
        }
    }
}

namespace BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.RoundHoleCuts
{
    public static class DrillCutByDetailParser
    {
        /// <summary>
        /// The "drill" details nested in the detail, as drill cuts.
        /// </summary>
        public static List<CutInfo> ExtractDrillDetailsCuts(FamilyInstance detail)
        {
            return detail.GetSubComponentIds().Select(id => detail.Document.GetElement(id))
                .Where(e => e.GetDetailCommandName(true)?.ToLower() == "drill")
                .Select(e => new CutInfo() { Type = CutType.DrillByDetail, CuttingElement = e }).ToList();
        }
    }
}

namespace BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes
{
    /// <summary>
    /// A machining operation: the common measures of all cuts.
    /// </summary>
    public class MachineOperation : BraveNo.GeometryAnalyzer.GeometryParsers.Cuts.ICut
    {
        public MachineOperation()
        {
        }

        public MachineOperation(CutInfo cutData)
        {
            CutData = cutData;
        }

        public CutInfo CutData { get; set; }
        public CutType Type { get; set; }
        public CutPosition Position { get; set; }
        public XYZ InsertionPoint { get; set; }
        public double DistanceFromStart1 { get; set; }
        public double DistanceFromReferenceSide { get; set; }
        public double Angle { get; set; }
        public double Bevel { get; set; }
        public double CutDepth { get; set; }
        public double CutWidth { get; set; }
        public Plane CutPositionPlane { get; set; }
        public Plane LeftSidePlane { get; set; }
        public Plane RightSidePlane { get; set; }

        // Clean cut (end cut) measures.
        public XYZ InsertionPointTopSide { get; set; }
        public XYZ InsertionPointOnOpositeSide { get; set; }
        public XYZ InsertionPointOnOpositeSideTopSide { get; set; }
        public double DistanceFromStartOnOposideSide { get; set; }
        public double CutAngleInRespectToRightSide { get; set; }
        public double DepthByOppositeSide { get; set; }
        public double CutWidthByOppositeSide { get; set; }
    }

    public class MortiseCut : MachineOperation
    {
        public TenonShape Shape { get; set; }
        public double CutLenght { get; set; }
        public double CornerRadius { get; set; }
    }

    public class DovetailMortise : MachineOperation
    {
        public double CrossMeas { get; set; }
        public double Rotation { get; set; }
        public double CutLength { get; set; }
        public VectorDirection Orientation { get; set; }
    }

    public class FreeContourCut : MachineOperation
    {
        public FreeContourCut(CutInfo cutData) : base(cutData)
        {
        }

        public ProfileByVectors ProfileContour { get; set; }
    }

    /// <summary>
    /// A block-house half lap with its BTL parameters.
    /// </summary>
    public class BlockHouseHalfLapBTL : MachineOperation
    {
        public BlockHouseHalfLapBTL(CutInfo cutData) : base(cutData)
        {
        }

        public double P03 { get; set; }
        public int P04 { get; set; }
        public int P05 { get; set; }
        public double P08 { get; set; }
        public double P09 { get; set; }
        public double P10 { get; set; }
        public double P11 { get; set; }
        public double P12 { get; set; }
        public double P13 { get; set; }
        public double P14 { get; set; }
        public double P15 { get; set; }
        public double P16 { get; set; }
        public double P17 { get; set; }
        public double P18 { get; set; }
        public int P19 { get; set; }
        public double Lap3Shift { get; set; }
        public double Lap4Shift { get; set; }
    }
}
