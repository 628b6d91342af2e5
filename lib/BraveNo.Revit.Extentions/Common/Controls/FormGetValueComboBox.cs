using System;
using System.Drawing;
using System.Windows.Forms;

using Ac.Mui;

namespace BraveNo.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Asks one value, picked from a list (comboBoxValues, filled by the caller) or typed
    /// (tbValue) or ticked (checkBoxValue); the caller hides the parts it does not use.
    /// ReturnValueObject holds the picked item's value, else the typed text.
    /// </summary>
    public class FormGetValueComboBox : Form
    {
        public Label labelValueSelectComboBox = new Label { Dock = DockStyle.Top, AutoSize = true };
        public ComboBox comboBoxValues = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        public Label labelValue = new Label { Dock = DockStyle.Top, AutoSize = true };
        public TextBox tbValue = new TextBox { Dock = DockStyle.Top };
        public CheckBox checkBoxValue = new CheckBox { Dock = DockStyle.Top };

        public FormGetValueComboBox(string title, Type valueType)
        {
            ValueType = valueType;
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(250, 123);
            var ok = new Button { Text = Localization.GetString("buttonOK", "OK"), Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            ok.Click += (s, e) => ReturnValueObject = comboBoxValues.Visible && comboBoxValues.SelectedIndex >= 0
                ? comboBoxValues.SelectedValue ?? comboBoxValues.Text
                : checkBoxValue.Visible ? (object)checkBoxValue.Checked : tbValue.Text;
            Controls.Add(checkBoxValue);
            Controls.Add(tbValue);
            Controls.Add(labelValue);
            Controls.Add(comboBoxValues);
            Controls.Add(labelValueSelectComboBox);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public Type ValueType { get; }

        public object ReturnValueObject { get; private set; }
    }
}
