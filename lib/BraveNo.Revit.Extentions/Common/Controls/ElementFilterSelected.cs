using System.Collections.Generic;
using BraveNo.Utilities.AppDomainUtils;

namespace BraveNo.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The grouping a browser grid was set up with, saved in its grouping file under the name of its setup.
    /// </summary>
    public class ElementFilterSelected
    {
        public string ConfigurationName { get; set; }

        /// <summary>The group fields, outermost first.</summary>
        public List<string> Fields { get; set; } = new List<string>();

        /// <summary>
        /// Stores the setup's name in the grouping file at the path (a missing or unreadable file is left as it is).
        /// </summary>
        public static void SetConfigurationName(string fullPath, string configurationName)
        {
            if (!(ApplicationData.DeserializeXmlFromPath(typeof(ElementFilterSelected), fullPath) is ElementFilterSelected selected))
                return;
            selected.ConfigurationName = configurationName;
            ApplicationData.SerializeXmlWithPath(selected, fullPath);
        }
    }
}
