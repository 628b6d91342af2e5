using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Ac.Mui;

using Autodesk.Revit.DB;

namespace BraveNo.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Asks one value: text, or a length in the document's units (checked before the dialog
    /// closes). ReturnValueObject holds what was entered.
    /// </summary>
    public class FormGetValue : Form
    {
        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Top };
        private readonly Label _label = new Label { Dock = DockStyle.Top, AutoSize = true };
        private readonly StorageType _storageType = StorageType.String;
        private readonly Units _units;
        private readonly UnitType _unitType = UnitType.UT_Undefined;
        private readonly Type _valueType = typeof(string);

        /// <summary>
        /// Starts with the cell's value.
        /// </summary>
        public FormGetValue(string title, DataGridViewCell cell, StorageType storageType, Units units, UnitType unitType)
            : this(title, typeof(string))
        {
            _storageType = storageType;
            _units = units;
            _unitType = unitType;
            _textBox.Text = cell?.Value?.ToString() ?? "";
        }

        public FormGetValue(string title, Type valueType, string message = null)
        {
            _valueType = valueType;
            Text = title;
            _label.Text = message ?? "";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 80);
            var ok = new Button { Text = Localization.GetString("buttonOK", "OK"), Dock = DockStyle.Bottom };
            ok.Click += (s, e) => Accept();
            Controls.Add(_textBox);
            Controls.Add(_label);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public object ReturnValueObject { get; private set; }

        public string ReturnValue => ReturnValueObject as string;

        public TextBox TexBoxValue => _textBox;

        /// <summary>
        /// Takes the text as the value when it reads as the asked type (for a length: a number, its
        /// units are read by the caller); otherwise the dialog stays open.
        /// </summary>
        public bool Accept()
        {
            string text = _textBox.Text;
            bool valid = true;
            if (_storageType == StorageType.Double && _unitType != UnitType.UT_Undefined)
                valid = Regex.IsMatch(text, @"^\s*[-+]?\d*[.,]?\d+");
            else if (_storageType == StorageType.Double || _valueType == typeof(double))
                valid = double.TryParse(text, out _);
            else if (_storageType == StorageType.Integer || _valueType == typeof(int))
                valid = int.TryParse(text, out _);
            if (!valid) return false;
            ReturnValueObject = text;
            DialogResult = DialogResult.OK;
            return true;
        }
    }
}
