using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using BraveNo.Revit.Extentions.BIDGUI.BidDataTableBuilder;

namespace BraveNo.Revit.Extentions
{
    /// <summary>
    /// The grid's grouping ("bid") columns and the parameters a schedule holds but cannot filter by.
    /// </summary>
    public static class GlobalConstantsBid
    {
        /// <summary>
        /// Names of the grouping columns every grid row gets from its element.
        /// </summary>
        public static readonly List<string> BidGroupingParameters =
            BidDataBidGroupingConstants.GetBidGroupingParameterInfos(true).Select(p => p.Name).ToList();

        /// <summary>
        /// Ids of the parameters that can be schedule fields but not schedule filters.
        /// </summary>
        public static readonly List<int> ScheduleNoFiltersparameters = new List<int>
        {
            (int)BuiltInParameter.ELEM_FAMILY_PARAM, (int)BuiltInParameter.ELEM_TYPE_PARAM, (int)BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM
        };
    }
}
