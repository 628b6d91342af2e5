using System.Collections.Generic;

namespace BraveNo.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The controller a browser grid is initialised with; each browser derives its own.
    /// </summary>
    public class BidBrowserControler
    {
        /// <summary>The fields the grid may be grouped by (its shown columns, set by the grid).</summary>
        public List<string> GroupingFields { get; set; } = new List<string>();

        /// <summary>The file in the application data folder that keeps the grid's grouping.</summary>
        public virtual string GroupingFileName => null;

        /// <summary>
        /// The grouping file with the fields on offer, and the grouping saved in it.
        /// </summary>
        public void GetFilter(out GroupingFilter filter, out ElementFilterSelected selected)
        {
            filter = new GroupingFilter(GroupingFileName, GroupingFields);
            selected = filter.DeserializeSelected();
        }
    }
}
