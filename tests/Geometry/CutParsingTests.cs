using System;
using System.Linq;
using Autodesk.Revit.DB;
using BraveNo.GeometryAnalyzer.Enums;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.CleanCuts;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.Cuts.MortiseCuts;
using BraveNo.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes;
using BraveNo.GeometryAnalyzer.Models;
using Xunit;

namespace Tests.Geometry
{
    /// <summary>
    /// 007: a beam is parsed into its sides, then a cut of it into a machining operation.
    /// </summary>
    public class CutParsingTests
    {
        /// <summary>A beam along +X, 10 long, 0.5 wide (y) and 1 high (z), its axis on the X axis.</summary>
        private static IParsedElement ParsedBeam(Document doc)
        {
            var beam = new FamilyInstance(doc) { Location = new LocationCurve(Line.CreateBound(XYZ.Zero, new XYZ(10, 0, 0))) };
            beam.AddGeometry(Solid.CreateBox(new BoundingBoxXYZ { Min = new XYZ(0, -0.25, -0.5), Max = new XYZ(10, 0.25, 0.5) }));
            return new BeamParserOnlyBoundigPlanesProvider().Construct(null).Parse(beam);
        }

        [Fact]
        public void A_rounded_tenon_detail_gives_a_mortise_on_the_nearest_side()
        {
            var doc = new Document();
            IParsedElement beam = ParsedBeam(doc);
            // 0.1 below the top face, 3 from the start, 0.3 from the front (the reference side).
            var tenon = new FamilyInstance(doc) { Location = new LocationPoint(new XYZ(3, 0.05, 0.4)) };
            tenon.AddParameter("CNC Command", "Tenon");
            tenon.AddParameter("CNC Shape", 1);
            tenon.AddParameter("CNC Length", 0.6);
            tenon.AddParameter("CNC Width", 0.2);
            tenon.AddParameter("CNC Depth", 0.3);
            tenon.AddParameter("CNC Corner radius", 0.1);

            var cut = (MortiseCut)new MortiseByTenonDetailCutParser(null)
                .Calculate(beam, new CutInfo { Type = CutType.RoundedTenonMortise, CuttingElement = tenon }).Single();

            Assert.Equal(10, beam.L_by_Solids, 9);
            Assert.Equal(CutPosition.Top, cut.Position);
            Assert.Equal(CutType.RoundedTenonMortise, cut.Type);
            Assert.Equal(0.4, cut.CutDepth, 9);
            Assert.Equal(3, cut.DistanceFromStart1, 9);
            Assert.Equal(0.3, cut.DistanceFromReferenceSide, 9);
            Assert.Equal(0.6, cut.CutLenght, 9);
            Assert.Equal(Math.PI / 2, cut.Angle, 9);
            // Another cut type is not this parser's.
            Assert.Empty(new MortiseByTenonDetailCutParser(null).Calculate(beam, new CutInfo { Type = CutType.Cut, CuttingElement = tenon }));
        }

        [Fact]
        public void A_square_end_cut_is_measured_at_the_beam_end()
        {
            var doc = new Document();
            IParsedElement beam = ParsedBeam(doc);
            Transform t = null;
            FaceInfo end = FaceInfo.GetFacesAll(beam.E, ref t, true, null, ViewDetailLevel.Fine).Single(f => f.N.IsAlmostEqualTo(XYZ.BasisX));

            var cut = (MachineOperation)new CleanCutParserWUP()
                .Calculate(beam, new CutInfo { Type = CutType.Cut, Position = CutPosition.Right, CutFaces = { end } }).Single();

            Assert.Equal(Math.PI / 2, cut.Angle, 9);
            Assert.Equal(Math.PI / 2, cut.Bevel, 9);
            Assert.Equal(10, cut.DistanceFromStart1, 9);
            Assert.True(new XYZ(10, -0.25, 0.5).IsAlmostEqualTo(cut.InsertionPoint, 1e-9));
            Assert.Equal(1, cut.CutWidth, 9);
        }
    }
}
