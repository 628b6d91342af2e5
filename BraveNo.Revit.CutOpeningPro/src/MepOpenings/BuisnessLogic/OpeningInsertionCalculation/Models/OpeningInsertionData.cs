/*
 * Carries what was worked out about inserting one opening into a host. That is the host datum, the
 * faces and reference hit, the intersection and insertion points with their normal, the WVonHost
 * and HVonHost vectors, and an exclusion category and reason.
 */
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models
{
    public class OpeningInsertionData : IOpeningInsertionData
    {
        public IHostDatumInfo HostDatum { get; set; }
        /// <summary>
        /// Defaults to true, so a provider must clear it explicitly for a partial intersection.
        /// </summary>
        public bool FullIntersection { get; set; } = true;
        public ExcludeCategory InsertionStatusCategory { get; set; }
        public ExcludeReason InsertionStatus { get; set; }
        public Face InsertionFace { get; set; }
        public Face InsertionOppositeFace { get; set; }
        public Reference InsertionReference { get; set; }
        public XYZ IntersectionPoint { get; set; }
        public XYZ IntersectionOppositePoint { get; set; }
        public XYZ WVonHost { get; set; }
        public XYZ HVonHost { get; set; }
        public XYZ InsertionPointNormal { get; set; }
        public XYZ InsertionPoint { get; set; }
        public XYZ InsertionPointNearest { get; set; }
        /// <summary>
        /// Starts as an empty dictionary, so readers can index it without a null check unless a
        /// setter replaces it.
        /// </summary>
        public Dictionary<string, object> AdditionalData { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// The data is usable only when it is not excluded and both the reference and the
        /// intersection point are set. The faces, the insertion point and FullIntersection are not
        /// checked here.
        /// </summary>
        public bool IsValid()
        {
            return InsertionStatus == ExcludeReason.NotExcluded
                    && InsertionReference != null
                    && IntersectionPoint != null;
        }
    }
}
