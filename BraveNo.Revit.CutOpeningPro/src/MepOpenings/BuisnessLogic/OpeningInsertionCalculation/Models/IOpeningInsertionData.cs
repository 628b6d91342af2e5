using System.Collections.Generic;
using Autodesk.Revit.DB;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HostDatumCalculation.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models
{
    /// <summary>
    /// Insertion result for one pair. When it is rejected, InsertionStatusCategory and
    /// InsertionStatus give the report group and the exact reason.
    /// </summary>
    public interface IOpeningInsertionData
    {
        IHostDatumInfo HostDatum { get; set; }
        ExcludeCategory InsertionStatusCategory { get; set; }
        ExcludeReason InsertionStatus { get; set; }

        /// <summary>
        /// False means the cutting element passes only partly through the host. See
        /// ExcludeReason.NotFullIntersection.
        /// </summary>
        bool FullIntersection { get; set; }

        Face InsertionFace { get; set; }

        Face InsertionOppositeFace { get; set; }

        Reference InsertionReference { get; set; }

        /// <summary>
        /// Normal location line intersection point
        /// </summary>
        XYZ InsertionPoint { get; set; }

        /// <summary>
        /// Intersection point of location line normal with face
        /// </summary>
        XYZ IntersectionPoint { get; set; }

        /// <summary>
        /// Possible opening face intersection point with host.
        /// This property is used to rectify opening inserting.
        /// It finds projection point from inserting opening. 
        /// </summary>
        XYZ IntersectionOppositePoint { get; set; }

        /// <summary>
        /// Width and height direction vectors of the opening, expressed on the host.
        /// </summary>
        XYZ WVonHost { get; set; }

        XYZ HVonHost { get; set; }

        XYZ InsertionPointNormal { get; set; }

        Dictionary<string, object> AdditionalData { get; set; }

        /// <summary>
        /// Nearest point found on cutting element location line
        /// </summary>
        XYZ InsertionPointNearest { get; set; }

        /// <summary>
        /// Whether this data can be used to insert an opening.
        /// </summary>
        bool IsValid();
    }
}
