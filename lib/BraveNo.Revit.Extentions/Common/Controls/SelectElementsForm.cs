using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using BraveNo.ElementExtentions;

namespace BraveNo.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Asks which parameters a grid shows: all parameters, or with CheckBoxCommonParameters only the common
    /// ones, ticked where already selected. SelectedParameters keeps the earlier selection's order, newly
    /// ticked ones after it.
    /// </summary>
    public class SelectElementsForm : Form
    {
        private readonly Dictionary<string, ParameterInfo> _allParameters;
        private readonly Dictionary<string, ParameterInfo> _commonParameters;
        private readonly List<string> _selected;
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false };

        public SelectElementsForm(Dictionary<string, ParameterInfo> allParameters, Dictionary<string, ParameterInfo> commonParameters, List<ParameterInfo> selectedParameters)
        {
            _allParameters = allParameters ?? new Dictionary<string, ParameterInfo>();
            _commonParameters = commonParameters ?? _allParameters;
            _selected = (selectedParameters ?? new List<ParameterInfo>()).Select(p => p.Name).ToList();
            Text = Localization.GetString("SelectElementsForm", "Parameters");
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 500);
            CheckBoxCommonParameters = new CheckBox { Text = Localization.GetString("checkBoxCommonParameters", "Common parameters only"), AutoSize = true, Dock = DockStyle.Top };
            CheckBoxCommonParameters.CheckedChanged += (s, e) => FillGrid();
            _grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Select", HeaderText = "", Width = 30 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Parameter", HeaderText = Localization.GetString("columnHeaderParameter", "Parameter"), ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            _grid.CurrentCellDirtyStateChanged += (s, e) => _grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            _grid.CellValueChanged += (s, e) =>
            {
                if (e.RowIndex < 0 || e.ColumnIndex != 0) return;
                string name = (string)_grid.Rows[e.RowIndex].Cells[1].Value;
                _selected.Remove(name);
                if (_grid.Rows[e.RowIndex].Cells[0].Value is true)
                    _selected.Add(name);
            };
            var ok = new Button { Text = Localization.GetString("buttonOK", "OK"), DialogResult = DialogResult.OK };
            var cancel = new Button { Text = Localization.GetString("buttonCancel", "Cancel"), DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(_grid);
            Controls.Add(CheckBoxCommonParameters);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            Load += (s, e) => FillGrid();
        }

        public CheckBox CheckBoxCommonParameters { get; }

        /// <summary>Type parameters shown in blue, instance parameters in black.</summary>
        public bool ColorParameterCellsByType { get; set; }

        public List<ParameterInfo> SelectedParameters => _selected.Where(_allParameters.ContainsKey).Select(n => _allParameters[n]).ToList();

        private void FillGrid()
        {
            _grid.Rows.Clear();
            Dictionary<string, ParameterInfo> shown = CheckBoxCommonParameters.Checked ? _commonParameters : _allParameters;
            foreach (ParameterInfo parameter in shown.Values.OrderBy(p => p.Name))
            {
                int index = _grid.Rows.Add(_selected.Contains(parameter.Name), parameter.Name);
                if (ColorParameterCellsByType && !parameter.Instance)
                    _grid.Rows[index].DefaultCellStyle.ForeColor = Color.Blue;
            }
        }
    }
}
