/*
 * Implements IGroupingManager by forwarding lookups of a Revit space's group elements to RvtGroup.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using BraveNo.Revit.Extentions.InsertElements.Grouping;
using BraveNo.Revit.Extentions.InsertElements.VirtualGrid.Grouping;

namespace BraveNo.Revit.Extentions.InsertElements.VirtualGrid
{
    public class VirtualGridGroupingManager : IGroupingManager
    {
        /// <summary>
        /// Arguments pass through unchanged, so any filtering or error handling happens in
        /// RvtGroup.
        /// </summary>
        public List<FamilyInstance> GetGroupElementsVG(Space space, string groupID) => RvtGroup.GetGroupElementsVG(space, groupID);
    }
}
