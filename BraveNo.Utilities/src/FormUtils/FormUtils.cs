using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BraveNo.Utilities
{
    public static class FormUtilities
    {
        /// <summary>
        /// When a form of the name is open, brings it to the front (restoring it when minimized) and
        /// returns true.
        /// </summary>
        public static bool CheckIfFormIsAlreadyOpenAndBringToFron(string formName)
        {
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Name == formName);
            if (form == null)
            {
                return false;
            }
            if (form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }
            form.BringToFront();
            form.Activate();
            return true;
        }
    }

    public static class GuiControlUtils
    {
        /// <summary>
        /// The control of the name among the children of the parent, searched at every depth; null
        /// when there is none.
        /// </summary>
        public static Control GetControlByName(Control parent, string name)
        {
            return parent.Controls.Find(name, true).FirstOrDefault();
        }

        /// <summary>
        /// The width in pixels of the widest text when drawn in the font.
        /// </summary>
        public static int GetBiggestWidthFromList(List<string> texts, Graphics graphics, Font font)
        {
            return texts.Count == 0 ? 0 : texts.Max(x => (int)Math.Ceiling(graphics.MeasureString(x ?? "", font).Width));
        }

        /// <summary>
        /// The index of the last separator of the menu items; -1 when there is none.
        /// </summary>
        public static int GetLastMenuSeparatorIndex(ToolStripItemCollection items)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i] is ToolStripSeparator)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Row and cell helpers of data grid views, also as extensions.
    /// </summary>
    public static class DgvUtils
    {
        public static List<DataGridViewRow> GetDataGridViewRows(this DataGridView grid)
        {
            return grid.Rows.Cast<DataGridViewRow>().Where(x => !x.IsNewRow).ToList();
        }

        /// <summary>
        /// The rows that are selected or hold a selected cell, in grid order.
        /// </summary>
        public static List<DataGridViewRow> GetSelectedRows(this DataGridView grid)
        {
            var indexes = new HashSet<int>(grid.SelectedCells.Cast<DataGridViewCell>().Select(x => x.RowIndex));
            indexes.UnionWith(grid.SelectedRows.Cast<DataGridViewRow>().Select(x => x.Index));
            return GetDataGridViewRows(grid).Where(x => indexes.Contains(x.Index)).ToList();
        }

        /// <summary>
        /// The columns that are selected or hold a selected cell, in display order.
        /// </summary>
        public static List<DataGridViewColumn> GetSelectedColumns(this DataGridView grid)
        {
            var indexes = new HashSet<int>(grid.SelectedCells.Cast<DataGridViewCell>().Select(x => x.ColumnIndex));
            indexes.UnionWith(grid.SelectedColumns.Cast<DataGridViewColumn>().Select(x => x.Index));
            return grid.Columns.Cast<DataGridViewColumn>().Where(x => indexes.Contains(x.Index)).OrderBy(x => x.DisplayIndex).ToList();
        }

        /// <summary>
        /// The cell of the column with that name, the name compared without case when ignoreCase is set.
        /// </summary>
        public static DataGridViewCell Cell(this DataGridViewCellCollection cells, string columnName, bool ignoreCase)
        {
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return cells.Cast<DataGridViewCell>().FirstOrDefault(c => string.Equals(c.OwningColumn.Name, columnName, comparison));
        }

        /// <summary>
        /// The rows whose cell of the column shows the value (compared as text).
        /// </summary>
        public static List<DataGridViewRow> FindRowsByColumnsAndValue(this DataGridView grid, string columnName, object value)
        {
            string text = value?.ToString();
            return GetDataGridViewRows(grid).Where(x => x.Cells[columnName].Value?.ToString() == text).ToList();
        }

        /// <summary>
        /// Commits a combo box cell's choice at once, so the value changes without leaving the cell.
        /// </summary>
        public static void DataGridViewComboBox_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            var grid = (DataGridView)sender;
            if (grid.IsCurrentCellDirty)
            {
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Opens a clicked combo box cell's list at once.
        /// </summary>
        public static void DataGridViewComboBox_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            var grid = (DataGridView)sender;
            grid.CurrentCell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            grid.BeginEdit(true);
            if (grid.EditingControl is ComboBox combo)
            {
                combo.DroppedDown = true;
            }
        }
    }
}
