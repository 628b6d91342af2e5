using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using BraveNo.ElementExtentions;
using BraveNo.Revit.Extentions.BIDGUI;
using BraveNo.Revit.CutOpeningPro.Forms.MenuControllers;
using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using Xunit;

namespace Tests.BidGui
{
    /// <summary>
    /// The openings add-in's element grid (UcBidData) filled as its forms fill it: elements of a
    /// stand-in document, grouped in the tree, shown, filtered and edited through its menus, its
    /// column and grouping choices kept in the settings folder.
    /// </summary>
    [Collection("WinForms")]
    public class BidDataGridTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "bidgui-" + Guid.NewGuid().ToString("N"));
        private readonly Document _doc = new Document();
        private readonly List<Form> _forms = new List<Form>();

        public BidDataGridTests()
        {
            var l1 = new Level(_doc) { Name = "L1" };
            var l2 = new Level(_doc) { Name = "L2" };
            var wallType = new WallType(_doc) { Name = "Generic 200", FamilyName = "Basic Wall" };
            var ductType = new ElementType(_doc) { Name = "Radius Elbows", FamilyName = "Rectangular Duct", BuiltInCategory = BuiltInCategory.OST_DuctCurves };
            foreach (var (level, mark) in new[] { (l1, "W1"), (l1, "W2"), (l2, "W3") })
                Add(new Wall(_doc), wallType, level, mark);
            foreach (var mark in new[] { "D1", "D2" })
                Add(new Duct(_doc), ductType, l1, mark);
        }

        private static void Add(Element element, ElementType type, Level level, string mark)
        {
            element.TypeId = type.Id;
            element.LevelId = level.Id;
            element.AddParameter("Mark", mark);
            element.AddParameter("Comments", "");
        }

        public void Dispose()
        {
            _forms.ForEach(f => f.Dispose());
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Sets up the grid as the openings forms' show managers do and shows it.
        /// </summary>
        private UcBidData ShowGrid()
        {
            var bidData = new UcBidData { Dock = DockStyle.Fill, LibraryLocation = _folder, AllowMultiCategory = true };
            var form = new Form { Width = 900, Height = 500 };
            form.Controls.Add(bidData);
            _forms.Add(form);
            bidData.DocumentHolder = new DocumentContainer(new UIApplication(_doc.Application) { ActiveUIDocument = new UIDocument(_doc) });
            bidData.BidDataHolder.DocumentHolder = bidData.DocumentHolder;
            bidData.BidDataHolder.HiddenColumns = new List<string> { "Document", "Id" };
            bidData.BidDataHolder.FormDefaultGrouping = new Dictionary<string, List<string>> { { "Common", new List<string> { "Category", "Level", "Family", "Type" } } };
            bidData.BidDataHolder.FormDefaultParameters = new List<ParameterInfo>();
            // The reader form's menus, set up as its show manager does.
            var commands = new BidDataMenuCommands_Reader { BidData = bidData };
            bidData.InitializeCommandsManager(commands);
            bidData.InitializeContentControllers(false, false, false, "sp_Test.xml", "grouping_Test.xml", "");
            bidData.BidDataHolder.AllElements = ElementInfoCS.ConvertElementsToElementInfoCSList(_doc,
                new FilteredElementCollector(_doc).WhereElementIsNotElementType().Where(e => e is Wall || e is Duct).ToList(), true, null, null, false);
            bidData.BidDataHolder.BuildTable(true, false);
            form.Show();
            bidData.UpdateTree();
            Application.DoEvents();
            return bidData;
        }

        private static List<string> Shown(UcBidData bidData, string column) =>
            bidData.dataGridView.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value?.ToString()).ToList();

        private static void Click(UcBidData bidData, string command) =>
            ((ToolStripMenuItem)bidData.CommandsController.contextMenuStrip.Items[command]).PerformClick();

        [Fact]
        public void Rows_are_grouped_shown_by_node_and_filtered_by_the_selected_cells()
        {
            var bidData = ShowGrid();

            TreeNode root = bidData.treeView.Nodes[0];
            Assert.Equal(new[] { "Ducts", "Walls" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            TreeNode walls = root.Nodes[1];
            Assert.Equal(new[] { "L1", "L2" }, walls.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("Generic 200", walls.Nodes[0].Nodes[0].Nodes[0].Text);
            Assert.Equal(5, bidData.dataGridView.Rows.Count);
            Assert.False(bidData.dataGridView.Columns["Id"].Visible);

            bidData.treeView.SelectedNode = walls;
            Assert.Equal(new[] { "W1", "W2", "W3" }, Shown(bidData, "Mark").OrderBy(m => m));

            // Filter by the level of the first wall, then by its mark; removing the filter shows all again.
            bidData.dataGridView.CurrentCell = bidData.dataGridView.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Level"].Value == "L1").Cells["Level"];
            Click(bidData, GlobalConstants.menuItemFilterBySelectedData);
            Assert.Equal(new[] { "W1", "W2" }, Shown(bidData, "Mark").OrderBy(m => m));
            bidData.dataGridView.CurrentCell = bidData.dataGridView.Rows[1].Cells["Mark"];
            string mark = (string)bidData.dataGridView.CurrentCell.Value;
            Click(bidData, GlobalConstants.menuItemFilterBySelectedData);
            Assert.Equal(new[] { mark }, Shown(bidData, "Mark"));
            Click(bidData, GlobalConstants.menuItemRemoveFilter);
            Assert.Equal(3, bidData.dataGridView.Rows.Count);

            // The node and filter shown survive a rebuild of the tree, as after openings are inserted.
            bidData.dataGridView.CurrentCell = bidData.dataGridView.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Level"].Value == "L1").Cells["Level"];
            Click(bidData, GlobalConstants.menuItemFilterBySelectedData);
            bidData.FilterAndSortControl.CollectUiData();
            bidData.UpdateTree();
            Assert.Equal(5, bidData.dataGridView.Rows.Count);
            bidData.FilterAndSortControl.SetUiData();
            Assert.Equal("Walls", bidData.treeView.SelectedNode.Text);
            Assert.Equal(new[] { "W1", "W2" }, Shown(bidData, "Mark").OrderBy(m => m));
            Click(bidData, GlobalConstants.menuItemRemoveFilter);

            bidData.dataGridView.CurrentCell = bidData.dataGridView.Rows[0].Cells["Mark"];
            Click(bidData, GlobalConstants.menuItemSort);
            Assert.Equal(new[] { "W1", "W2", "W3" }, Shown(bidData, "Mark"));
            Click(bidData, GlobalConstants.menuItemSort);
            Assert.Equal(new[] { "W3", "W2", "W1" }, Shown(bidData, "Mark"));
        }

        [Fact]
        public void A_value_edited_in_the_grid_is_written_to_the_element_and_the_table()
        {
            var bidData = ShowGrid();
            bidData.BidDataHolder.SelectedParameters = new List<ParameterInfo> { new ParameterInfo("Comments", StorageType.String) };
            bidData.BidDataHolder.AddMissingValues();
            bidData.UpdateTree();
            Application.DoEvents();

            DataGridViewRow row = bidData.dataGridView.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Mark"].Value == "D2");
            bidData.dataGridView.CurrentCell = row.Cells["Comments"];
            Assert.True(bidData.dataGridView.BeginEdit(true));
            bidData.dataGridView.EditingControl.Text = "fire damper";
            Assert.True(bidData.dataGridView.EndEdit());

            Element duct = new FilteredElementCollector(_doc).OfClass(typeof(Duct)).First(e => e.LookupParameter("Mark").AsString() == "D2");
            Assert.Equal("fire damper", duct.LookupParameter("Comments").AsString());
            Assert.Equal("fire damper", bidData.BidDataHolder.DT.Rows.Cast<System.Data.DataRow>()
                .Single(r => (string)r["Mark"] == "D2")["Comments"]);
        }

        [Fact]
        public void Chosen_columns_and_grouping_are_kept_in_the_settings_folder()
        {
            var bidData = ShowGrid();
            bidData.FormContentController.SaveSelectedParameters(new List<ParameterInfo> { new ParameterInfo("Comments", StorageType.String) });
            bidData.SetGroupFields(new List<string> { "Level" });
            Assert.True(File.Exists(Path.Combine(_folder, "grouping_Test.xml")));

            var again = ShowGrid();

            Assert.Equal(new[] { "Level" }, again.GroupFields);
            Assert.Equal(new[] { "L1", "L2" }, again.treeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "Comments" }, again.BidDataHolder.SelectedParameters.Select(p => p.Name));
            Assert.True(again.BidDataHolder.DT.Columns.Contains("Comments"));
        }

        [Fact]
        public void The_section_box_follows_the_selected_rows_while_checked()
        {
            var view = new View3D(_doc);
            foreach (var (mark, min, max) in new[] { ("W1", new XYZ(0, 0, 0), new XYZ(1, 1, 3)), ("W3", new XYZ(5, -2, 3), new XYZ(6, 0, 6)) })
                new FilteredElementCollector(_doc).OfClass(typeof(Wall)).Single(w => w.LookupParameter("Mark").AsString() == mark)
                    .set_BoundingBox(null, new BoundingBoxXYZ { Min = min, Max = max });
            var bidData = ShowGrid();
            bidData.InitializeDynamicSectionBox("section-box-test", true);

            var rows = bidData.dataGridView.Rows.Cast<DataGridViewRow>().ToList();
            bidData.dataGridView.CurrentCell = rows.First(r => (string)r.Cells["Mark"].Value == "W3").Cells["Mark"];

            BoundingBoxXYZ box = view.GetSectionBox();
            Assert.Equal(new[] { 5.0, -2, 3, 6, 0, 6 }, new[] { box.Min.X, box.Min.Y, box.Min.Z, box.Max.X, box.Max.Y, box.Max.Z });

            bidData.checkBoxSectionBox.Checked = false;
            bidData.dataGridView.CurrentCell = rows.First(r => (string)r.Cells["Mark"].Value == "W1").Cells["Mark"];
            Assert.Same(box, view.GetSectionBox());
        }
    }
}
