/*
 * Element ordering that leaves the order unchanged and returns the very list it receives, null
 * included; its Name comes from a localization lookup.
 */
using BraveNo.Common.Ordering.Interfaces;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using Ac.Mui;

namespace BraveNo.Common.Ordering.Implementations
{
    public class OrderByElementsEmpty : IOrderBy<List<Element>>
    {
        public List<Element> Order(List<Element> items)
        {
            return items;
        }

        public string Name { get; set; } = Localization.GetString("globalCaptionOrderByEmpty", "none");
        public string Guid { get; set; } = "F44B0DCA-5214-41BA-9697-B65A1672A223";
    }
}
