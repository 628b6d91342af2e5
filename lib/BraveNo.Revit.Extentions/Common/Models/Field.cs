using System.Collections.Generic;

namespace BraveNo.Revit.Extentions.Common.Models
{
    /// <summary>
    /// A column offered in a grid's grouping selection: its name, Mui code, shown caption and the
    /// groups it is listed under.
    /// </summary>
    public class Field
    {
        public string Name { get; set; }
        public string mlCode { get; set; }
        public string Caption { get; set; }
        public List<string> GroupCollection { get; set; }
    }
}
