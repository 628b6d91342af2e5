using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace BraveNo.Revit.Extentions.InsertElements.VirtualGrid.Grouping
{
    /// <summary>
    /// Groups placed family instances by the model group they belong to.
    /// </summary>
    public static class RvtGroup
    {
        /// <summary>
        /// The family instances of the space's document that stand in the space (by their
        /// location point) and belong to the model group whose id is groupID; empty when the
        /// space or id is missing.
        /// </summary>
        public static List<FamilyInstance> GetGroupElementsVG(Space space, string groupID)
        {
            if (space == null || string.IsNullOrWhiteSpace(groupID))
            {
                return new List<FamilyInstance>();
            }
            return new FilteredElementCollector(space.Document)
                .OfClass(typeof(FamilyInstance))
                .Cast<FamilyInstance>()
                .Where(x => x.GroupId != null && x.GroupId.IntegerValue.ToString() == groupID.Trim())
                .Where(x => x.Location is LocationPoint point && space.IsPointInSpace(point.Point))
                .ToList();
        }
    }
}
