using System.Linq;

using Autodesk.Revit.DB;

using BraveNo.ElementExtentions;
using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Utilities;

namespace BraveNo.Revit.Extentions.BIDGUI.ElementViewController
{
    /// <summary>
    /// Shows the grid's selected rows in the model: their elements (of the active document) become
    /// the document's selection.
    /// </summary>
    public class ElementViewControl
    {
        private readonly UcBidData _bidData;
        private readonly string _elementInfoColumn;
        private readonly DocumentContainer _documentHolder;

        public ElementViewControl(UcBidData bidData, string elementInfoColumn, DocumentContainer documentHolder)
        {
            _bidData = bidData;
            _elementInfoColumn = elementInfoColumn;
            _documentHolder = documentHolder;
        }

        /// <summary>
        /// Follows the grid selection from now on.
        /// </summary>
        public void InitializeConroller()
        {
            _bidData.dataGridView.SelectionChanged += (s, e) => SelectElementsInProject(false);
        }

        /// <summary>
        /// Selects in the active document the elements of the selected rows (all rows when allRows).
        /// </summary>
        public void SelectElementsInProject(bool allRows)
        {
            var uiDoc = _documentHolder?.ActiveUiDocument;
            if (uiDoc == null) return;
            var rows = allRows ? _bidData.dataGridView.Rows.Cast<System.Windows.Forms.DataGridViewRow>().ToList()
                               : _bidData.dataGridView.GetSelectedRows();
            var ids = rows.Select(r => BidDataUtils.GetElementInfoFromDataGridRow(r, _elementInfoColumn))
                .Where(ei => ei?.Element != null && !_documentHolder.IsElementLinked(ei.Element))
                .Select(ei => ei.Element.Id).Distinct().ToList();
            uiDoc.Selection.SetElementIds(ids);
        }
    }
}
