using System.Data;
using System.Windows.Forms;

using Ac.Mui;

namespace BraveNo.Revit.Extentions.Common.Forms
{
    /// <summary>
    /// Shows a table in a grid with OK and Cancel; each column's visibility, width and header
    /// come from the arrays, by column index.
    /// </summary>
    public class FormShowData : Form
    {
        public DataGridView dataGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
        public Label _msg = new Label { Dock = DockStyle.Top, AutoSize = true };
        public TableLayoutPanel TableLayoutPanel1 = new TableLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, ColumnCount = 2, RowCount = 1 };
        public Button buttonOK = new Button { Text = Localization.GetString("buttonOK", "OK"), DialogResult = DialogResult.OK };
        public Button buttonCancel = new Button { Text = Localization.GetString("buttonCancel", "Cancel"), DialogResult = DialogResult.Cancel };

        /// <summary>
        /// Set once the form is shown.
        /// </summary>
        public bool _isLoded;

        /// <summary>
        /// Opens the form at the mouse instead of over its parent.
        /// </summary>
        public bool SetFormLocationByMouse { get; set; }

        public FormShowData(DataView dataView, string caption, DataGridViewSelectionMode selectionMode, bool[] columnsVisibilityMatrix, int[] columnsWidthsMatrix, string[] columnsHeaderTextsMatrix, bool readOnly)
        {
            Text = caption;
            StartPosition = FormStartPosition.CenterParent;
            TableLayoutPanel1.Controls.Add(buttonOK, 0, 0);
            TableLayoutPanel1.Controls.Add(buttonCancel, 1, 0);
            Controls.Add(dataGrid);
            Controls.Add(_msg);
            Controls.Add(TableLayoutPanel1);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;

            dataGrid.SelectionMode = selectionMode;
            dataGrid.ReadOnly = readOnly;
            dataGrid.DataSource = dataView;
            for (int i = 0; i < dataGrid.Columns.Count; i++)
            {
                if (columnsVisibilityMatrix != null && i < columnsVisibilityMatrix.Length) dataGrid.Columns[i].Visible = columnsVisibilityMatrix[i];
                if (columnsWidthsMatrix != null && i < columnsWidthsMatrix.Length) dataGrid.Columns[i].Width = columnsWidthsMatrix[i];
                if (columnsHeaderTextsMatrix != null && i < columnsHeaderTextsMatrix.Length) dataGrid.Columns[i].HeaderText = columnsHeaderTextsMatrix[i];
            }
            Shown += (s, e) => _isLoded = true;
            Load += (s, e) => { if (SetFormLocationByMouse) BraveNo.Revit.Extentions.Common.Controls.MyGUI.SetFormLocationByMouse(this); };
        }
    }
}
