using System.Drawing;
using System.Windows.Forms;

using Ac.Mui;

namespace BraveNo.Revit.Extentions
{
    /// <summary>
    /// Tells of a failure the host reported while a transaction commits: OK goes on, Ignore goes on
    /// and asks the caller not to tell of such failures again.
    /// </summary>
    public class ErrorHandlingMessage : Form
    {
        public Label labelErrorMessage = new Label { Dock = DockStyle.Fill, Padding = new Padding(8) };

        public ErrorHandlingMessage()
        {
            Text = global::BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName();
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 140);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var ignore = new Button { Text = Localization.GetString("buttonIgnore", "Ignore"), DialogResult = DialogResult.Ignore };
            var ok = new Button { Text = Localization.GetString("buttonOK", "OK"), DialogResult = DialogResult.OK };
            buttons.Controls.Add(ignore);
            buttons.Controls.Add(ok);
            Controls.Add(labelErrorMessage);
            Controls.Add(buttons);
            AcceptButton = ok;
        }
    }
}
