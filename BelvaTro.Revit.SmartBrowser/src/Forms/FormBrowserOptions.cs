using System;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.UI;
using BraveNo.Utilities.AppDomainUtils;
using BelvaTro.Revit.SmartBrowser.Properties;
using BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete;

namespace BelvaTro.Revit.SmartBrowser.Forms
{
    /// <summary>
    /// The browser's library options: the user's library (XMLDataLoadConfiguration.xml) and, when
    /// the company tab is shown, the company's (XMLCompanyDataLoadConfiguration.xml). OK saves
    /// what was initialized.
    /// </summary>
    public class FormBrowserOptions : Form
    {
        internal TextBox textBoxLibraryPath = new TextBox { Name = "textBoxLibraryPath", Width = 360 };
        internal CheckBox checkBoxExportDWFX = new CheckBox { Name = "checkBoxExportDWFX", AutoSize = true };
        internal TextBox textBoxCompanyLibraryPath = new TextBox { Name = "textBoxCompanyLibraryPath", Width = 360, Enabled = false };
        internal Button buttonOK = new Button { Name = "buttonOK", DialogResult = DialogResult.OK };
        internal Button buttonCancel = new Button { Name = "buttonCancel", DialogResult = DialogResult.Cancel };

        private DataLoadConfigurationFields _user;
        private DataLoadConfigurationFields _company;

        public FormBrowserOptions(UIApplication uiApp)
        {
            Name = "FormBrowserOptions";
            Text = Localization.GetString("FormBrowserOptions", "Options");
            checkBoxExportDWFX.Text = Localization.GetString("checkBoxExportDWFX", "Export DWFX previews");
            buttonOK.Text = Localization.GetString("buttonOK", "OK");
            buttonCancel.Text = Localization.GetString("buttonCancel", "Cancel");
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.AddRange(new Control[] { textBoxLibraryPath, checkBoxExportDWFX, textBoxCompanyLibraryPath, buttonOK, buttonCancel });
            Controls.Add(panel);
            AutoSize = true;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterScreen;
            buttonOK.Click += ButtonOK_Click;
        }

        public void InitializeBrowserOptions()
        {
            _user = Read(SBGlobalConstants.File_XMLDataLoadConfigurationFile);
            textBoxLibraryPath.Text = _user.Path ?? "";
            checkBoxExportDWFX.Checked = _user.exportDWFX;
        }

        public void InitializeBrowserOptionsCompany()
        {
            _company = Read(SBGlobalConstants.File_XMLDataLoadConfigurationCompanyFile);
            textBoxCompanyLibraryPath.Text = _company.Path ?? "";
            textBoxCompanyLibraryPath.Enabled = true;
        }

        /// <summary>
        /// The configuration saved in the file; a new one when there is none or it can't be read.
        /// </summary>
        internal static DataLoadConfigurationFields Read(string fileName)
        {
            try
            {
                var read = ApplicationData.DeserializeXml(typeof(DataLoadConfigurationFields), fileName, Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70) as DataLoadConfigurationFields;
                if (read != null) return read;
            }
            catch { }
            return new DataLoadConfigurationFields();
        }

        internal static void Save(DataLoadConfigurationFields configuration, string fileName)
        {
            ApplicationData.SerializeXml(configuration, fileName, Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70);
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            if (_user != null)
            {
                _user.Path = textBoxLibraryPath.Text;
                _user.exportDWFX = checkBoxExportDWFX.Checked;
                Save(_user, SBGlobalConstants.File_XMLDataLoadConfigurationFile);
            }
            if (_company != null)
            {
                _company.Path = textBoxCompanyLibraryPath.Text;
                Save(_company, SBGlobalConstants.File_XMLDataLoadConfigurationCompanyFile);
            }
        }
    }
}
