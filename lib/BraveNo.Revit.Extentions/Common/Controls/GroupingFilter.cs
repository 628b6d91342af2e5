using System.Collections.Generic;
using BraveNo.Utilities.AppDomainUtils;

namespace BraveNo.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// A grid's grouping file (in the application data folder) and the fields it may group by.
    /// </summary>
    public class GroupingFilter
    {
        public GroupingFilter(string fileName, List<string> fields)
        {
            FileName = fileName;
            Fields = fields ?? new List<string>();
        }

        public string FileName { get; }
        public List<string> Fields { get; }

        /// <summary>
        /// The saved grouping; none (no file name, no file) gives an empty one.
        /// </summary>
        public ElementFilterSelected DeserializeSelected()
        {
            ElementFilterSelected selected = string.IsNullOrEmpty(FileName) ? null
                : ApplicationData.DeserializeXml(typeof(ElementFilterSelected), FileName, true) as ElementFilterSelected;
            return selected ?? new ElementFilterSelected();
        }

        public void SerializeSelected(ElementFilterSelected selected)
        {
            if (!string.IsNullOrEmpty(FileName))
                ApplicationData.SerializeXml(selected, FileName);
        }
    }
}
