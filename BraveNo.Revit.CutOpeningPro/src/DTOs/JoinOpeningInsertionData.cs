/*
 * Holds the data for inserting one opening over several joined openings: an insertion point and
 * plane, a face reference, the host, the overall boundary, the boundary points of each pair and
 * the pairs themselves. It only stores values, and other code fills and reads it.
 */
using BraveNo.BimCore.Models.BimElement;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using Extentions = BraveNo.Revit.Extentions;
using GeometryAnalyzerModels = BraveNo.GeometryAnalyzer.Models;

namespace BraveNo.Revit.CutOpeningPro.DTOs
{
    public class JoinOpeningInsertionData
    {
        public FamilySymbol FS { get; set; }

        public XYZ Point { get; set; }

        public XYZ N { get; set; }

        public Level L { get; set; }

        public Reference FaceReference { get; set; }

        public Face F { get; set; }

        public Plane InsertionPlane { get; set; }

        public ElementAndDocInstance Host { get; set; }

        /// <summary>
        /// Starts as an empty list so entries can be added without creating it first; Pairs has no
        /// initializer and stays null until assigned.
        /// </summary>
        public List<OpeningBoundaryPoints> OpeningsBoundaryPoints { get; set; } = new List<OpeningBoundaryPoints>();

        public GeometryAnalyzerModels.BoundaryPoints Boundary { get; set; }

        public List<ElementPair> Pairs { get; set; }

        private List<XYZ> _openingBoundaryPointsPoints;

        public Extentions.InsertElements.InsertElements.MepCurveWHVectors WHVectors { get; internal set; }
    }
}
