using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace BraveNo.Revit.Extentions.BID
{
    /// <summary>
    /// Asks the user for categories of a document in a checked list.
    /// </summary>
    public class ModifyElementsCategories
    {
        private readonly Document _document;

        public ModifyElementsCategories(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// Categories checked when the list opens; null checks none.
        /// </summary>
        public List<ElementId> CategoryIds { get; set; }
        public bool MultiSelect { get; set; }
        public bool retrieveCategoriesWichOnlyAllowParameterBinding { get; set; }
        /// <summary>
        /// List every category, not only those with elements in the model.
        /// </summary>
        public bool DoNotCheckForElementsInModel { get; set; }
        public List<Category> SelectedCategories { get; private set; } = new List<Category>();

        /// <summary>
        /// True when the user closes the list with OK; SelectedCategories then holds the checked
        /// categories (only the first one unless MultiSelect).
        /// </summary>
        public bool PromptSelectCategoryWithCategoryGroupingTabs()
        {
            var categories = _document.Settings.Categories.Cast<Category>()
                .Where(c => !retrieveCategoriesWichOnlyAllowParameterBinding || c.AllowsBoundParameters)
                .Where(c => DoNotCheckForElementsInModel || new FilteredElementCollector(_document).OfCategoryId(c.Id).WhereElementIsNotElementType().GetElementCount() > 0)
                .OrderBy(c => c.Name).ToList();

            using (var form = new Form { Name = "ModifyElementsCategories", Text = "Categories", StartPosition = FormStartPosition.CenterScreen, Width = 340, Height = 420 })
            {
                var list = new CheckedListBox { Name = "checkedListBoxCategories", Dock = DockStyle.Fill, CheckOnClick = true };
                var ok = new Button { Name = "buttonOK", Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                foreach (Category category in categories)
                {
                    list.Items.Add(category.Name, CategoryIds != null && CategoryIds.Contains(category.Id));
                }
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                if (form.ShowDialog() != DialogResult.OK) return false;
                SelectedCategories = list.CheckedIndices.Cast<int>().Select(i => categories[i]).Take(MultiSelect ? int.MaxValue : 1).ToList();
                return true;
            }
        }
    }
}
