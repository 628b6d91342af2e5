using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ac.Mui;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    /// <summary>
    /// Asks a formula for a parameter: starts with the formula the selected cells have, lists the parameters the
    /// formula may use (a double click puts the name in at the cursor). ResultFormula holds the formula on OK.
    /// </summary>
    public class FormFormulaManager : Form
    {
        private readonly TextBox _textBoxFormula = new TextBox { Dock = DockStyle.Top };
        private readonly ListBox _listBoxParameters = new ListBox { Dock = DockStyle.Fill };

        public FormFormulaManager(string title, List<string> formulas, ParameterData parameter, List<ParameterData> usableParameters)
        {
            Text = title + " - " + parameter.ParameterName;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 300);
            if (formulas != null && formulas.Count > 0)
                _textBoxFormula.Text = formulas[0];
            foreach (ParameterData p in usableParameters)
                if (!_listBoxParameters.Items.Contains(p.ParameterName))
                    _listBoxParameters.Items.Add(p.ParameterName);
            _listBoxParameters.DoubleClick += (s, e) =>
            {
                if (_listBoxParameters.SelectedItem == null) return;
                int at = _textBoxFormula.SelectionStart;
                _textBoxFormula.Text = _textBoxFormula.Text.Insert(at, _listBoxParameters.SelectedItem.ToString());
                _textBoxFormula.SelectionStart = at + _listBoxParameters.SelectedItem.ToString().Length;
            };
            var ok = new Button { Text = Localization.GetString("buttonOK", "OK"), DialogResult = DialogResult.OK };
            var cancel = new Button { Text = Localization.GetString("buttonCancel", "Cancel"), DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(_listBoxParameters);
            Controls.Add(_textBoxFormula);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string ResultFormula => _textBoxFormula.Text.Trim();
    }
}
