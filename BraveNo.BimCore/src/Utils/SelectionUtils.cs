/*
 * Reads the current selection from a UIDocument and wraps each selected element; the valid variant
 * also drops entries whose element or category id is the invalid id.
 */
using BraveNo.BimCore.Models.BimElement;
using BraveNo.ElementUtils;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.BimCore.Utils
{
    public class SelectionUtils
    {
        public static IEnumerable<ElementAndDocInstance> GetValidSelectedElements(UIDocument uiDocument)
        {
            // The filter runs lazily over GetSelectedElements, so the selection is read when the
            // result is first enumerated.
            return GetSelectedElements(uiDocument)
                         .Where(e => e?.E?.Id != ElementId.InvalidElementId && e?.E?.Category?.Id != ElementId.InvalidElementId);
        }

        public static IEnumerable<ElementAndDocInstance> GetSelectedElements(UIDocument uiDocument)
        {
            var ids = uiDocument.Selection.GetElementIds();
            if (!ids.IsNullOrEmpty())
            {
                foreach (var id in ids)
                {
                    // Invalid ids are skipped; E is whatever GetElement returns for the id.
                    if (id != ElementId.InvalidElementId)
                        yield return new ElementAndDocInstance()
                        {
                            E = uiDocument.GetElement(id),
                        };
                }
            }
        }
    }
}
