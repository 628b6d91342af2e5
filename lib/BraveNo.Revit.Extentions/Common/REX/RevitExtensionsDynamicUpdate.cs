using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace BraveNo.Revit.Extentions.Common.REX
{
    /// <summary>
    /// The dynamic update of elements the Revit Extensions made, turned off a document while a
    /// command changes it.
    /// </summary>
    public static class RevitExtensionsDynamicUpdate
    {
        private static readonly HashSet<Document> TurnedOff = new HashSet<Document>();

        /// <summary>
        /// Turns the dynamic update off for the document; no updater of the Revit Extensions
        /// runs for it afterwards.
        /// </summary>
        public static void TurnOffRevitExtensionsDynamicUpdate(Document document)
        {
            TurnedOff.Add(document);
        }
    }
}
