using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;

namespace BelvaTro.Revit.SmartBrowser.Forms
{
    /// <summary>
    /// Asks which parameters make a type's name, with a prefix and a postfix each; the parameters come in the
    /// order they were ticked.
    /// </summary>
    public class FormNamingConfiguration : Form
    {
        internal DataGridView dataGridView = new DataGridView { Name = "dataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false };
        internal Button buttonOK = new Button { Name = "buttonOK", DialogResult = DialogResult.OK };
        internal Button buttonCancel = new Button { Name = "buttonCancel", DialogResult = DialogResult.Cancel };
        private readonly List<ParameterInfoRename> _ticked = new List<ParameterInfoRename>();

        public FormNamingConfiguration()
        {
            Name = "FormNamingConfiguration";
            Text = Localization.GetString("menuItemRenameTypeNameByConfiguration");
            buttonOK.Text = Localization.GetString("buttonOK", "OK");
            buttonCancel.Text = Localization.GetString("buttonCancel", "Cancel");
            dataGridView.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Select", HeaderText = "" });
            dataGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "Parameter", HeaderText = Localization.GetString("columnHeaderParameter", "Parameter"), ReadOnly = true });
            dataGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "Prefix", HeaderText = Localization.GetString("columnHeaderPrefix", "Prefix") });
            dataGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "Postfix", HeaderText = Localization.GetString("columnHeaderPostfix", "Postfix") });
            dataGridView.CurrentCellDirtyStateChanged += (s, e) => dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            dataGridView.CellValueChanged += dataGridView_CellValueChanged;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { buttonCancel, buttonOK });
            Controls.Add(dataGridView);
            Controls.Add(buttons);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterParent;
            Width = 500;
            Height = 400;
            buttonOK.Click += (s, e) => SelectedParametersForNumbering = _ticked.ToList();
        }

        public List<ParameterInfoRename> AllParameters { get; set; }

        public List<ParameterInfoRename> SelectedParametersForNumbering { get; private set; }

        /// <summary>
        /// One row a parameter of AllParameters.
        /// </summary>
        public void InitializeData()
        {
            dataGridView.Rows.Clear();
            _ticked.Clear();
            foreach (ParameterInfoRename parameter in AllParameters)
            {
                int index = dataGridView.Rows.Add(false, parameter.ParameterInfo.Name, parameter.Prefix, parameter.Postfix);
                dataGridView.Rows[index].Tag = parameter;
            }
        }

        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            DataGridViewRow row = dataGridView.Rows[e.RowIndex];
            var parameter = (ParameterInfoRename)row.Tag;
            if (parameter == null) return;
            string column = dataGridView.Columns[e.ColumnIndex].Name;
            if (column == "Select")
            {
                _ticked.Remove(parameter);
                if (row.Cells["Select"].Value is true)
                    _ticked.Add(parameter);
            }
            else if (column == "Prefix")
                parameter.Prefix = row.Cells["Prefix"].Value?.ToString() ?? "";
            else if (column == "Postfix")
                parameter.Postfix = row.Cells["Postfix"].Value?.ToString() ?? "";
        }
    }
}
