using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ac.Mui;

namespace BraveNo.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Lets the user check the fields a grid is grouped by (outermost first, in list order) and saves
    /// them in the grouping file.
    /// </summary>
    public class FormConfgirueFilterModify2 : Form
    {
        private readonly GroupingFilter _filter;
        private readonly ElementFilterSelected _selected;

        public readonly CheckedListBox checkedListBoxFields = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        public readonly Button buttonOK = new Button { Dock = DockStyle.Bottom };

        public FormConfgirueFilterModify2(GroupingFilter filter, ElementFilterSelected selected, string caption)
        {
            _filter = filter;
            _selected = selected ?? new ElementFilterSelected();
            Text = caption;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 400);
            foreach (string field in _selected.Fields.Where(f => _filter.Fields.Contains(f)))
                checkedListBoxFields.Items.Add(field, true);
            foreach (string field in _filter.Fields.Where(f => !_selected.Fields.Contains(f)))
                checkedListBoxFields.Items.Add(field, false);
            buttonOK.Text = Localization.GetString("buttonOK", "OK");
            buttonOK.Click += (s, e) =>
            {
                _selected.Fields = checkedListBoxFields.CheckedItems.Cast<string>().ToList();
                _filter.SerializeSelected(_selected);
                DialogResult = DialogResult.OK;
            };
            Controls.Add(checkedListBoxFields);
            Controls.Add(buttonOK);
            AcceptButton = buttonOK;
        }
    }
}
