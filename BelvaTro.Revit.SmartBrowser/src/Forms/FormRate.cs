using System;
using System.Windows.Forms;
using Ac.Mui;

namespace BelvaTro.Revit.SmartBrowser.Forms
{
    /// <summary>
    /// Asks the user to rate the add-in; Rate opens the review page and closes with OK.
    /// </summary>
    public class FormRate : Form
    {
        public static string ReviewUrl = "http://apps.exchange.autodesk.com/RVT/2013/en/Detail/Index?id=Tools4Revit.com%3asmartbrowser%3aen#add-comment";

        internal Label labelText = new Label { Name = "labelText", AutoSize = true };
        internal Button buttonRate = new Button { Name = "buttonRate", DialogResult = DialogResult.OK };
        internal Button buttonLater = new Button { Name = "buttonLater", DialogResult = DialogResult.Cancel };

        public FormRate()
        {
            Name = "FormRate";
            Text = CurrentComponent.Component.DisplayName;
            labelText.Text = string.Format(Localization.GetString("messagePleaseWriteFeedback", "Please rate {0}."), CurrentComponent.Component.DisplayName);
            buttonRate.Text = Localization.GetString("buttonRate", "Rate");
            buttonLater.Text = Localization.GetString("buttonLater", "Later");
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.AddRange(new Control[] { labelText, buttonRate, buttonLater });
            Controls.Add(panel);
            AutoSize = true;
            CancelButton = buttonLater;
            StartPosition = FormStartPosition.CenterScreen;
            buttonRate.Click += (s, e) => Ac.Gui.Controls.HttpLinkLauncher.OpenLink(ReviewUrl);
        }
    }
}
