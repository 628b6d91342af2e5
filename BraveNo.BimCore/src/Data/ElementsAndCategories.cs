/*
 * Pairs a set of Revit built-in categories with a set of element-and-document instances.
 */
using System.Collections.Generic;
using BraveNo.BimCore.Models.BimElement;
using Autodesk.Revit.DB;

namespace BraveNo.BimCore.Data {
    public class ElementsAndCategories {
        public IEnumerable<BuiltInCategory> Categories { get; set; }
        public IEnumerable<ElementAndDocInstance> Elements { get; set; }
    }
}
