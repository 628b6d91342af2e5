using System;
using System.Windows.Forms;
using BraveNo.Utilities.AppDomainUtils;
using BelvaTro.Revit.SmartBrowser.Properties;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using Ac.Mui;

namespace BelvaTro.Revit.SmartBrowser.Forms
{
    /// <summary>
    /// Asks what a purge deletes. OK saves the choice (PurgeSettings.xml), which the next run
    /// shows again.
    /// </summary>
    public class CleanSettingsForm : Form
    {
        public const string SettingsFile = "PurgeSettings.xml";

        internal CheckBox checkBoxMaterials = new CheckBox { Name = "checkBoxMaterials", AutoSize = true };
        internal CheckBox checkBoxFillPatterns = new CheckBox { Name = "checkBoxFillPatterns", AutoSize = true };
        internal CheckBox checkBoxLinePatterns = new CheckBox { Name = "checkBoxLinePatterns", AutoSize = true };
        internal CheckBox checkBoxSubCategories = new CheckBox { Name = "checkBoxSubCategories", AutoSize = true };
        internal CheckBox checkBoxDeleteUnusedItems = new CheckBox { Name = "checkBoxDeleteUnusedItems", AutoSize = true };
        internal Button buttonOK = new Button { Name = "buttonOK", DialogResult = DialogResult.OK };
        internal Button buttonCancel = new Button { Name = "buttonCancel", DialogResult = DialogResult.Cancel };

        public PurgeSettingsXML CleanSettings { get; private set; }

        public CleanSettingsForm()
        {
            Name = "CleanSettingsForm";
            Text = Localization.GetString("CleanSettingsForm", "Purge");
            checkBoxMaterials.Text = Localization.GetString("checkBoxMaterials", "Materials");
            checkBoxFillPatterns.Text = Localization.GetString("checkBoxFillPatterns", "Fill patterns");
            checkBoxLinePatterns.Text = Localization.GetString("checkBoxLinePatterns", "Line patterns");
            checkBoxSubCategories.Text = Localization.GetString("checkBoxSubCategories", "Subcategories");
            checkBoxDeleteUnusedItems.Text = Localization.GetString("checkBoxDeleteUnusedItems", "Only unused items");
            buttonOK.Text = Localization.GetString("buttonOK", "OK");
            buttonCancel.Text = Localization.GetString("buttonCancel", "Cancel");
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.AddRange(new Control[] { checkBoxMaterials, checkBoxFillPatterns, checkBoxLinePatterns, checkBoxSubCategories, checkBoxDeleteUnusedItems, buttonOK, buttonCancel });
            Controls.Add(panel);
            AutoSize = true;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterScreen;

            PurgeSettingsXML saved = null;
            try
            {
                saved = ApplicationData.DeserializeXml(typeof(PurgeSettingsXML), SettingsFile, Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70) as PurgeSettingsXML;
            }
            catch { }
            CleanSettings = saved ?? new PurgeSettingsXML();
            checkBoxMaterials.Checked = CleanSettings.Materials;
            checkBoxFillPatterns.Checked = CleanSettings.FillPatterns;
            checkBoxLinePatterns.Checked = CleanSettings.LinePatterns;
            checkBoxSubCategories.Checked = CleanSettings.SubCategories;
            checkBoxDeleteUnusedItems.Checked = CleanSettings.DeleteUnusedItems;
            buttonOK.Click += ButtonOK_Click;
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            CleanSettings = new PurgeSettingsXML
            {
                Materials = checkBoxMaterials.Checked,
                FillPatterns = checkBoxFillPatterns.Checked,
                LinePatterns = checkBoxLinePatterns.Checked,
                SubCategories = checkBoxSubCategories.Checked,
                DeleteUnusedItems = checkBoxDeleteUnusedItems.Checked
            };
            try
            {
                ApplicationData.SerializeXml(CleanSettings, SettingsFile, Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70);
            }
            catch { }
        }
    }
}
