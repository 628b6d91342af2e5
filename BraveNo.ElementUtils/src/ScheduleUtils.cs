using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    /// <summary>
    /// A schedule's sort field with the field it sorts by.
    /// </summary>
    public class ScheduleSortFieldExtended
    {
        public ScheduleField Field { get; set; }

        public ScheduleSortGroupField SortField { get; set; }
    }

    public static class ScheduleUtils
    {
        /// <summary>
        /// The schedule's sort and group fields in their order, each with its field.
        /// </summary>
        public static List<ScheduleSortFieldExtended> GetScheduleSortFiledsExtended(this ViewSchedule schedule)
        {
            var result = new List<ScheduleSortFieldExtended>();
            var definition = schedule.Definition;
            for (int i = 0; i < definition.GetSortGroupFieldCount(); i++)
            {
                var sortField = definition.GetSortGroupField(i);
                result.Add(new ScheduleSortFieldExtended { Field = definition.GetField(sortField.FieldId), SortField = sortField });
            }
            return result;
        }
    }
}
