/*
 * Contract for a wrapped Revit element with its document, instance and identifier.
 */
using Autodesk.Revit.DB;

namespace BraveNo.BimCore.Models.BimElement {
    public interface IBimElement {
        Document Doc { get; }
        Instance DocInst { get; set; }
        Element E { get; set; }
        string UGUID { get; }
    }
}
