/*
 * Datum for a host described by a single face list and a location curve rather than interior and
 * exterior layers; StructuralFramingDatumProvider fills it. SymbolGeometryTransform is the
 * transform whose inverse that provider applies to bring the curve direction into the faces'
 * coordinates, and it defaults to identity.
 */
using BraveNo.GeometryAnalyzer.Models;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models
{
    public class StructuralColumnDatumInfo : IHostDatumInfo
    {
        public BraveNo.ElementExtentions.DocumentInfo DocInfo { get; set; }
        public Autodesk.Revit.DB.Element E { get; set; }
        public List<FaceInfo> Faces { get; set; } = new List<FaceInfo>();
        public GeometryAnalyzer.ValueObjects.FrameVectorBase Vectors { get; set; }
        public Dictionary<string, object> AdditionalData { get; set; } = new Dictionary<string, object>();
        public Autodesk.Revit.DB.Curve LC { get; set; }
        public Autodesk.Revit.DB.Transform SymbolGeometryTransform { get; set; } = Autodesk.Revit.DB.Transform.Identity;
    }
}
