using System;
using System.Windows.Forms;
using Ac.Mui;
using BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete;

namespace BelvaTro.Revit.SmartBrowser.Forms
{
    /// <summary>
    /// Where the subcategories to create are read from (SubCategoriesConfiguration.xml): an
    /// outside file, or none for the one shipped with the add-in. OK saves it.
    /// </summary>
    public class LoadSettingsForm : Form
    {
        internal TextBox textBoxSubCategoriesFile = new TextBox { Name = "textBoxSubCategoriesFile", Width = 360 };
        internal Button buttonOK = new Button { Name = "buttonOK", DialogResult = DialogResult.OK };
        internal Button buttonCancel = new Button { Name = "buttonCancel", DialogResult = DialogResult.Cancel };

        private readonly DataLoadConfigurationFields _configuration;

        public LoadSettingsForm()
        {
            Name = "LoadSettingsForm";
            Text = Localization.GetString("LoadSettingsForm", "Subcategories data");
            buttonOK.Text = Localization.GetString("buttonOK", "OK");
            buttonCancel.Text = Localization.GetString("buttonCancel", "Cancel");
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.AddRange(new Control[] { textBoxSubCategoriesFile, buttonOK, buttonCancel });
            Controls.Add(panel);
            AutoSize = true;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterScreen;
            buttonOK.Click += ButtonOK_Click;

            _configuration = FormBrowserOptions.Read(SBGlobalConstants.File_DataLoadConfigurationFile);
            textBoxSubCategoriesFile.Text = _configuration.Path ?? "";
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            _configuration.Path = textBoxSubCategoriesFile.Text;
            FormBrowserOptions.Save(_configuration, SBGlobalConstants.File_DataLoadConfigurationFile);
        }
    }
}
