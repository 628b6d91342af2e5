using System;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.UI;
using BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete;

namespace BelvaTro.Revit.SmartBrowser.Forms
{
    /// <summary>
    /// The general configuration (GeneralConfigurationFile.xml): whether the external browser
    /// starts with the host. OK saves it.
    /// </summary>
    public class GeneralConfigurationForm : Form
    {
        internal CheckBox checkBoxStartExternalSmartBrowserAutomaticaly = new CheckBox { Name = "checkBoxStartExternalSmartBrowserAutomaticaly", AutoSize = true };
        internal Button buttonOK = new Button { Name = "buttonOK", DialogResult = DialogResult.OK };
        internal Button buttonCancel = new Button { Name = "buttonCancel", DialogResult = DialogResult.Cancel };

        private readonly DataLoadConfigurationFields _configuration;

        public GeneralConfigurationForm(UIApplication uiApp)
        {
            Name = "GeneralConfigurationForm";
            Text = Localization.GetString("GeneralConfigurationForm", "General configuration");
            checkBoxStartExternalSmartBrowserAutomaticaly.Text = Localization.GetString("checkBoxStartExternalSmartBrowserAutomaticaly", "Start the external browser with the host");
            buttonOK.Text = Localization.GetString("buttonOK", "OK");
            buttonCancel.Text = Localization.GetString("buttonCancel", "Cancel");
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.AddRange(new Control[] { checkBoxStartExternalSmartBrowserAutomaticaly, buttonOK, buttonCancel });
            Controls.Add(panel);
            AutoSize = true;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterScreen;
            buttonOK.Click += ButtonOK_Click;

            _configuration = FormBrowserOptions.Read(SBGlobalConstants.File_GeneralConfigurationFile);
            checkBoxStartExternalSmartBrowserAutomaticaly.Checked = _configuration.StartExternalSmartBrowserAutomaticaly;
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            _configuration.StartExternalSmartBrowserAutomaticaly = checkBoxStartExternalSmartBrowserAutomaticaly.Checked;
            FormBrowserOptions.Save(_configuration, SBGlobalConstants.File_GeneralConfigurationFile);
        }
    }
}
