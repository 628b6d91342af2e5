/*
 * Orders Revit elements by the integer value of their ElementId into a new list, leaving the input
 * untouched.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.Ordering.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Ac.Mui;

namespace BraveNo.Common.Ordering.Implementations
{
    public class OrderByElementsId : IOrderBy<List<Element>>
    {
        public List<Element> Order(List<Element> items)
        {
            // Null input gives null; for example, ids 305, 12 and 77 come out as 12, 77, 305.
            if (items == null)
            {
                return null;
            }
            return items.OrderBy(x => x.Id.IntegerValue).ToList();
        }

        public string Name { get; set; } = Localization.GetString("globalCaptionOrderByID", "ID");

        public string Guid { get; set; } = "7ED87C8E-D77D-470C-8C4D-5C4E72BBACC6";
    }
}
