using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelvaTro.Revit.SmartBrowser.Forms;

namespace BelvaTro.Revit.SmartBrowser.SubCategoryManager
{
    /// <summary>
    /// Lists the subcategories of a category of the active document and adds new ones to it: those
    /// picked from the subcategory data for the category that it lacks, and a typed name. The
    /// caller holds the transaction: OK keeps what was added, Cancel drops it.
    /// </summary>
    public class SubCategoryDataForm : Form
    {
        private readonly Document _document;
        private readonly Category _category;
        private readonly List<string> _data;

        internal ListBox listBoxSubCategories = new ListBox { Name = "listBoxSubCategories", Width = 260, Height = 160 };
        internal ListBox listBoxData = new ListBox { Name = "listBoxData", Width = 260, Height = 160, SelectionMode = SelectionMode.MultiExtended };
        internal TextBox textBoxName = new TextBox { Name = "textBoxName", Width = 260 };
        internal Button buttonAdd = new Button { Name = "buttonAdd" };
        internal Button buttonOK = new Button { Name = "buttonOK", DialogResult = DialogResult.OK };
        internal Button buttonCancel = new Button { Name = "buttonCancel", DialogResult = DialogResult.Cancel };

        /// <summary>
        /// INVALID takes the category of the family being edited.
        /// </summary>
        public SubCategoryDataForm(UIApplication uiApp, BuiltInCategory category)
        {
            Document doc = _document = uiApp.ActiveUIDocument.Document;
            _category = category == BuiltInCategory.INVALID && doc.IsFamilyDocument
                ? doc.OwnerFamily.FamilyCategory
                : doc.Settings.Categories.get_Item(category);

            Name = "SubCategoryDataForm";
            Text = Localization.GetString("SubCategoryDataForm", "Subcategories") + (_category != null ? " - " + _category.Name : "");
            buttonAdd.Text = Localization.GetString("buttonAdd", "Add");
            buttonOK.Text = Localization.GetString("buttonOK", "OK");
            buttonCancel.Text = Localization.GetString("buttonCancel", "Cancel");
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.AddRange(new Control[] { listBoxSubCategories, listBoxData, textBoxName, buttonAdd, buttonOK, buttonCancel });
            Controls.Add(panel);
            AutoSize = true;
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterScreen;
            buttonAdd.Click += ButtonAdd_Click;
            _data = _category == null ? new List<string>() : ReadData(_category.Name);
            FillList();
        }

        private void FillList()
        {
            listBoxSubCategories.Items.Clear();
            if (_category == null) return;
            foreach (Category subCategory in _category.SubCategories)
            {
                listBoxSubCategories.Items.Add(subCategory.Name);
            }
            listBoxData.Items.Clear();
            listBoxData.Items.AddRange(_data.Where(n => !_category.SubCategories.Contains(n)).ToArray());
        }

        /// <summary>
        /// The subcategories of the category in the data that the load configuration names
        /// (SubCategoriesConfiguration.xml; none: the data shipped in the program's Data folder): a
        /// tab-separated text whose first line names its columns, CategoryName and SubCategoryName
        /// among them.
        /// </summary>
        private static List<string> ReadData(string categoryName)
        {
            string path = FormBrowserOptions.Read(SBGlobalConstants.File_DataLoadConfigurationFile).Path;
            if (string.IsNullOrWhiteSpace(path) && CurrentComponent.ProgramDataFolder != null)
            {
                path = Path.Combine(CurrentComponent.ProgramDataFolder, SBGlobalConstants.GetSubcategoriesFileNameByRegionalSettings(CurrentComponent.ProgramDataFolder));
            }
            if (!File.Exists(path)) return new List<string>();
            List<string[]> rows = File.ReadAllLines(path).Select(l => l.Split('\t').Select(v => v.Trim()).ToArray()).ToList();
            string[] header = rows.FirstOrDefault() ?? new string[0];
            int category = Array.IndexOf(header, SBGlobalConstants.txtCategoryName), name = Array.IndexOf(header, SBGlobalConstants.txtSubCategoryName);
            if (category < 0 || name < 0) return new List<string>();
            return rows.Skip(1).Where(r => r.Length > Math.Max(category, name) && r[category] == categoryName && r[name].Length > 0)
                .Select(r => r[name]).Distinct().ToList();
        }

        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            List<string> names = listBoxData.SelectedItems.Cast<string>().Concat(new[] { textBoxName.Text.Trim() }).Where(n => n.Length > 0).ToList();
            if (_category == null || names.Count == 0) return;
            try
            {
                foreach (string name in names)
                {
                    _document.Settings.Categories.NewSubcategory(_category, name);
                }
                textBoxName.Text = "";
                FillList();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
