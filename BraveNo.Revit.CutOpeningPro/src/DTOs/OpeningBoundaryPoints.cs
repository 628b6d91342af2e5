/*
 * Groups the boundary points found on the insertion side and on the opposite side of the element
 * pair it belongs to, and merges them when asked.
 */
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using GeometryAnalyzerModels = BraveNo.GeometryAnalyzer.Models;
using BraveNo.Utilities;

namespace BraveNo.Revit.CutOpeningPro.DTOs
{
    public class OpeningBoundaryPoints
    {
        public ElementPair Pair { get; set; }

        public GeometryAnalyzerModels.BoundaryPoints InsertionSide { get; set; }

        public GeometryAnalyzerModels.BoundaryPoints OpositeSide { get; set; }

        /// <summary>
        /// Builds a new list on each read, with the insertion-side points first and then the
        /// opposite-side points. A side that is missing or has no points adds nothing, so two
        /// missing sides give an empty list.
        /// </summary>
        public List<XYZ> AllPoints
        {
            get
            {
                var result = new List<XYZ>();
                if (!CollectionUtils.IsNullOrEmptyIList(this.InsertionSide?.AllPoints))
                {
                    result.AddRange(this.InsertionSide.AllPoints);
                }
                if (!CollectionUtils.IsNullOrEmptyIList(this.OpositeSide?.AllPoints))
                {
                    result.AddRange(this.OpositeSide.AllPoints);
                }
                return result;
            }
        }
    }
}
