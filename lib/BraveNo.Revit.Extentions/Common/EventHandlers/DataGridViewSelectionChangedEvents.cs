using System;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BraveNo.Revit.Extentions.Common.EventHandlers
{
    public static class DataGridViewSelectionChangedEvents
    {
        /// <summary>
        /// Selects in the model the elements of the log window's selected rows (each row's Tag).
        /// </summary>
        public static void LoggerDataGrid_SelectionChanged(object sender, EventArgs e)
        {
            if (!(sender is DataGridView grid))
            {
                return;
            }
            var elements = grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Tag as Element)
                .Where(x => x != null && x.IsValidObject).ToList();
            foreach (var byDocument in elements.GroupBy(x => x.Document))
            {
                new UIDocument(byDocument.Key).Selection.SetElementIds(byDocument.Select(x => x.Id).ToList());
            }
        }
    }
}
