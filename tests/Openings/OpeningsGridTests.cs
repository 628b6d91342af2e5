using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.InsertModifyOpenings;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.UC;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Persistance.MepOpeningFamilies;
using BraveNo.Utilities.AppDomainUtils;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.Global;
using BraveNo.Revit.Extentions.BIDGUI;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Revit.Extentions.Common.Controls;
using Xunit;

namespace Tests.Openings
{
    /// <summary>
    /// The insert/modify form's openings grid filled as the program fills it: pairs stored in the
    /// model and pairs of the report's file, shown, grouped, filtered and changed through its menu.
    /// </summary>
    [Collection("WinForms")]
    public class OpeningsGridTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "openings-grid-" + Guid.NewGuid().ToString("N"));
        private readonly Document _doc = new Document();
        private readonly UIApplication _uiApp;
        private readonly List<ElementPair> _read = new List<ElementPair>();
        private readonly Wall[] _walls;
        private readonly List<FamilyInstance> _openings = new List<FamilyInstance>();
        private InsertModifyOpeningsShowManger _manager;

        public OpeningsGridTests()
        {
            Directory.CreateDirectory(_folder);
            _uiApp = new UIApplication(_doc.Application) { ActiveUIDocument = new UIDocument(_doc) };
            var l1 = new Level(_doc) { Name = "L1" };
            var wallType = new WallType(_doc) { Name = "Generic 200", FamilyName = "Basic Wall" };
            _walls = new[] { new Wall(_doc) { TypeId = wallType.Id, LevelId = l1.Id }, new Wall(_doc) { TypeId = wallType.Id, LevelId = l1.Id } };
            var stored = new List<ElementPair>();
            foreach (var (cutting, host) in new (Element, Wall)[] { (new Duct(_doc) { LevelId = l1.Id }, _walls[0]), (new Pipe(_doc) { LevelId = l1.Id }, _walls[1]) })
            {
                var opening = new FamilyInstance(_doc) { BuiltInCategory = BuiltInCategory.OST_GenericModel, LevelId = l1.Id };
                opening.AddParameter("Opening Mark", "");
                _openings.Add(opening);
                stored.Add(new ElementPair(cutting, host) { GUID = opening.UniqueId });
            }
            _read.Add(new ElementPair(new Duct(_doc) { LevelId = l1.Id }, _walls[1]));
            using (var t = new Transaction(_doc, "pairs"))
            {
                t.Start();
                ElementPairCollection.SavePairs(_doc, stored);
                t.Commit();
            }
        }

        public void Dispose()
        {
            _manager.formInsertModify?.Dispose();
            _uiApp.RaiseIdling();
            TaskExecutor.SetModellesTaskExecutor(null, InsertModifyOpeningsShowManger.ModelessDomainName);
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The insert/modify job's form as Core opens it (not PRO: the modeless queue set up, no
        /// configuration passed) over the stored pairs and the report's pair file. The idle moment
        /// shows it owned by the host's window, which Mono cannot do: the test shows it itself.
        /// </summary>
        private UcBidDataCO Open()
        {
            string xml = Path.Combine(_folder, "pairs.xml");
            ApplicationData.SerializeXml(new ElementPairCollection(_read), xml);
            TaskExecutor.SetModellesTaskExecutor(InsertModifyOpeningsShowManger.EnqueueTask, InsertModifyOpeningsShowManger.ModelessDomainName);
            _manager = new InsertModifyOpeningsShowManger(_uiApp, null, xml);
            Assert.True(_manager.InitFormData(new SelectedOpeningFamilyNames(), _folder, false));
            Assert.Equal(FormDialogType.Modeless, _manager.FormDialogType);
            Assert.Equal(Result.Succeeded, _manager.ShowInsertModifyOpeningsForm(false));
            _manager.formInsertModify.Show();
            _uiApp.RaiseIdling();
            return _manager.formInsertModify.bidData;
        }

        private static List<string> Shown(UcBidDataCO grid, string column) =>
            grid.dataGridView.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value?.ToString()).ToList();

        /// <summary>
        /// The menu item, then the idle moment that runs what it queued.
        /// </summary>
        private void Click(UcBidDataCO grid, string command)
        {
            ((ToolStripMenuItem)grid.CommandsController.contextMenuStrip.Items[command]).PerformClick();
            _uiApp.RaiseIdling();
        }

        private List<string> Ids(UcBidDataCO grid) => Shown(grid, "Id");

        private string Id(Element element) => element.Id.IntegerValue.ToString();

        [Fact]
        public void The_pairs_are_grouped_by_state_shown_a_node_at_a_time_and_narrowed_by_a_filter()
        {
            UcBidDataCO grid = Open();

            // Two rows a pair, the host's and the opening's (the duct's while it has none), with the
            // form's own columns; the pair's guid joins them, hidden.
            Assert.Equal(6, grid.dataGridView.Rows.Count);
            Assert.All(grid.dataGridView.Rows.Cast<DataGridViewRow>().GroupBy(r => r.Cells["columnPairGuid"].Value), g => Assert.Equal(2, g.Count()));
            Assert.True(grid.dataGridView.Columns["globalCaptionMarking"].Visible);
            Assert.False(grid.dataGridView.Columns["columnPairGuid"].Visible);
            Assert.Equal(new[] { "Rectangle", "Project" }, new[] { "globalCaptionOpeningShape", "globalElevationCalculationType" }
                .Select(c => Shown(grid, c).Where(v => v != "").Distinct().Single()));

            // The file's pair is to be created; the stored ones, whose ducts no longer cross their
            // walls, to be deleted.
            TreeNode root = grid.treeView.Nodes[0];
            Assert.Equal(new[] { "Create new", "Delete" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            grid.treeView.SelectedNode = root.Nodes[1];
            Assert.Equal(new Element[] { _walls[0], _openings[0], _walls[1], _openings[1] }.Select(Id).OrderBy(i => i), Ids(grid).OrderBy(i => i));
            grid.checkBoxShowHost.Checked = false;
            Assert.Equal(_openings.Select(Id).OrderBy(i => i), Ids(grid).OrderBy(i => i));

            grid.checkBoxShowHost.Checked = true;
            grid.treeView.SelectedNode = root;
            grid.dataGridView.CurrentCell = grid.dataGridView.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Category"].Value == "Generic Models").Cells["Category"];
            Click(grid, GlobalConstants.menuItemFilterBySelectedData);
            Assert.Equal(_openings.Select(Id).OrderBy(i => i), Ids(grid).OrderBy(i => i));
            Click(grid, GlobalConstants.menuItemRemoveFilter);
            Assert.Equal(6, grid.dataGridView.Rows.Count);
        }

        [Fact]
        public void Change_value_writes_the_marking_to_the_openings_of_the_selected_rows()
        {
            UcBidDataCO grid = Open();
            List<DataGridViewRow> rows = grid.dataGridView.Rows.Cast<DataGridViewRow>().Where(r => (string)r.Cells["Category"].Value == "Generic Models").ToList();
            grid.dataGridView.CurrentCell = rows[0].Cells["globalCaptionMarking"];
            rows[1].Cells["globalCaptionMarking"].Selected = true;

            Typed("OP-7", () => Click(grid, GlobalConstants.menuItemChangeValue));

            Assert.All(_openings, o => Assert.Equal("OP-7", o.LookupParameter("Opening Mark").AsString()));
            Assert.Equal(new[] { "", "", "", "OP-7", "", "OP-7" }, Shown(grid, "globalCaptionMarking"));
        }

        [Fact]
        public void A_value_typed_after_a_double_click_on_a_marking_cell_is_written_to_its_opening()
        {
            UcBidDataCO grid = Open();
            DataGridViewRow row = grid.dataGridView.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Category"].Value == "Generic Models");
            grid.dataGridView.CurrentCell = row.Cells["globalCaptionMarking"];

            Typed("OP-9", () => typeof(DataGridView).GetMethod("OnCellDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(grid.dataGridView, new object[] { new DataGridViewCellEventArgs(row.Cells["globalCaptionMarking"].ColumnIndex, row.Index) }));
            _uiApp.RaiseIdling();

            Assert.Equal("OP-9", ((Element)BidDataUtils.GetElementInfoFromDataGridRow(row).Element).LookupParameter("Opening Mark").AsString());
            Assert.Equal("OP-9", row.Cells["globalCaptionMarking"].Value);
        }

        /// <summary>
        /// Runs the action, typing the value into each change-value dialog it opens.
        /// </summary>
        private static void Typed(string value, Action action)
        {
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (FormGetValue form in Application.OpenForms.OfType<FormGetValue>().ToList())
                    {
                        form.TexBoxValue.Text = value;
                        form.Accept();
                    }
                };
                timer.Start();
                action();
            }
        }
    }
}
