using System.Collections.Generic;
using BraveNo.Revit.Extentions.Common.Controls;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    /// <summary>
    /// Controller of the browser grids: the names of the column and grouping files of the open job
    /// (set when a job is opened or renamed) and the parameters shown when the user has saved none.
    /// </summary>
    public class SB_CommonControlers : BidBrowserControler
    {
        public static string selectedParametersFileName;
        public static string groupingFileName;

        public List<BraveNo.ElementExtentions.ParameterInfo> FormDefaultParameters { get; set; }

        public override string GroupingFileName => groupingFileName;
    }
}
