using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace BraveNo.Revit.Extentions.Migrate2013.Schedules
{
    /// <summary>
    /// The fields a schedule of the grid's elements can hold; grid cells of parameters not among
    /// them are coloured as not schedulable.
    /// </summary>
    public class ScheduleColorController
    {
        public List<SchedulableField> SchedulableFields { get; set; }
    }

    /// <summary>
    /// Whether the grid colours the cells of parameters that no schedule can hold.
    /// </summary>
    public static class SchedulableFieldColorController
    {
        public static bool _isChecked;
    }
}
