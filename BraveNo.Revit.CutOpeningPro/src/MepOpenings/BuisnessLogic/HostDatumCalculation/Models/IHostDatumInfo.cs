/*
 * Contract for a read-write bundle of a DocumentInfo, a Revit Element, a list of FaceInfo and a
 * string-keyed dictionary of extra values.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using BraveNo.ElementExtentions;
using BraveNo.GeometryAnalyzer.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models
{
    public interface IHostDatumInfo
    {
        DocumentInfo DocInfo { get; set; }
        Element E { get; set; }
        List<FaceInfo> Faces { get; set; }

        Dictionary<string, object> AdditionalData { get; set; }
    }
}
