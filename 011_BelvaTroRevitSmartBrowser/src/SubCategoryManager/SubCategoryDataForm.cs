using System;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BelvaTro.Revit.SmartBrowser.SubCategoryManager
{
    /// <summary>
    /// Lists the subcategories of a category of the active document and adds new ones to it. The
    /// caller holds the transaction: OK keeps what was added, Cancel drops it.
    /// </summary>
    public class SubCategoryDataForm : Form
    {
        private readonly Document _document;
        private readonly Category _category;

        internal ListBox listBoxSubCategories = new ListBox { Name = "listBoxSubCategories", Width = 260, Height = 160 };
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
            panel.Controls.AddRange(new Control[] { listBoxSubCategories, textBoxName, buttonAdd, buttonOK, buttonCancel });
            Controls.Add(panel);
            AutoSize = true;
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterScreen;
            buttonAdd.Click += ButtonAdd_Click;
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
        }

        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            string name = textBoxName.Text.Trim();
            if (_category == null || name.Length == 0) return;
            try
            {
                _document.Settings.Categories.NewSubcategory(_category, name);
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
