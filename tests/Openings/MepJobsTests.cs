using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.Repository.Common;
using BraveNo.Revit.CutOpeningPro;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HtmlInterferenceReader;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Revit.CutOpeningPro.MepOpenings.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.InsertModifyOpenings;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.OpeningInterferenceReader;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Persistance.MepOpeningFamilies;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Utilities.AppDomainUtils;
using Xunit;

namespace Tests.Openings
{
    /// <summary>
    /// The MEP openings' jobs on a model of two walls, a floor, two ducts and two pipes, and
    /// Revit's interference report of their clashes.
    /// </summary>
    [Collection("WinForms")]
    public class MepJobsTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "openings-mep-" + Guid.NewGuid().ToString("N"));
        private readonly Document _doc = new Document { DisplayUnitSystem = DisplayUnit.METRIC };
        private readonly UIApplication _uiApp;
        private readonly Wall _wallA, _wallB;
        private readonly Floor _floor;
        private readonly Duct _duct, _duct2;
        private readonly Pipe _pipe, _riser;

        public MepJobsTests()
        {
            Directory.CreateDirectory(_folder);
            _uiApp = new UIApplication(_doc.Application) { ActiveUIDocument = new UIDocument(_doc) };
            var level = new Level(_doc) { Name = "Level 1" };
            var wallType = new WallType(_doc) { Width = 1, Name = "Generic - 300mm" };
            _wallA = Add(new Wall(_doc) { TypeId = wallType.Id, LevelId = level.Id, Location = new LocationCurve(Line.CreateBound(XYZ.Zero, new XYZ(20, 0, 0))) }, new XYZ(0, -0.5, 0), new XYZ(20, 0.5, 10));
            _wallB = Add(new Wall(_doc) { TypeId = wallType.Id, LevelId = level.Id, Location = new LocationCurve(Line.CreateBound(new XYZ(30, 0, 0), new XYZ(30, 20, 0))) }, new XYZ(29.5, 0, 0), new XYZ(30.5, 20, 10));
            var floorType = new HostObjAttributes(_doc) { Width = 1, Name = "Generic 300mm", BuiltInCategory = BuiltInCategory.OST_Floors };
            _floor = Add(new Floor(_doc) { TypeId = floorType.Id, LevelId = level.Id }, new XYZ(0, 0, 10), new XYZ(30, 20, 11));
            _duct = Add(new Duct(_doc) { LevelId = level.Id, Shape = ConnectorProfileType.Rectangular, Location = new LocationCurve(Line.CreateBound(new XYZ(5, -5, 5), new XYZ(5, 5, 5))) }, new XYZ(4, -5, 4.5), new XYZ(6, 5, 5.5));
            _duct2 = Add(new Duct(_doc) { LevelId = level.Id, Shape = ConnectorProfileType.Rectangular, Location = new LocationCurve(Line.CreateBound(new XYZ(8, -5, 5), new XYZ(8, 5, 5))) }, new XYZ(7, -5, 4.5), new XYZ(9, 5, 5.5));
            foreach (var duct in new[] { _duct, _duct2 })
            {
                Size(duct, 2, 1);
                duct.AddParameter((BuiltInParameter)(-1114118), 0.0);
            }
            _pipe = Add(Pipe(0.5, level, new XYZ(25, 10, 4), new XYZ(35, 10, 4)), new XYZ(25, 9.75, 3.75), new XYZ(35, 10.25, 4.25));
            _riser = Add(Pipe(0.5, level, new XYZ(15, 5, 8), new XYZ(15, 5, 13)), new XYZ(14.75, 4.75, 8), new XYZ(15.25, 5.25, 13));
        }

        /// <summary>
        /// A duct's size as Revit gives it: the width and height parameters (insulation thickness beside them).
        /// </summary>
        private static void Size(Duct duct, double width, double height)
        {
            duct.Width = width;
            duct.Height = height;
            Set(duct, (BuiltInParameter)(-1114101), width);
            Set(duct, (BuiltInParameter)(-1114102), height);
        }

        private static void Set(Element element, BuiltInParameter id, double value)
        {
            if (element.get_Parameter(id) == null) element.AddParameter(id, value);
            else element.get_Parameter(id).Set(value);
        }

        /// <summary>
        /// A pipe's diameter as Revit gives it: the diameter and outside diameter parameters.
        /// </summary>
        private Pipe Pipe(double diameter, Level level, XYZ start, XYZ end)
        {
            var pipe = new Pipe(_doc) { LevelId = level.Id, Diameter = diameter, Location = new LocationCurve(Line.CreateBound(start, end)) };
            pipe.AddParameter((BuiltInParameter)(-1140225), diameter);
            pipe.AddParameter((BuiltInParameter)(-1140238), diameter);
            return pipe;
        }

        private static T Add<T>(T element, XYZ min, XYZ max) where T : Element
        {
            element.AddGeometry(Solid.CreateBox(new BoundingBoxXYZ { Min = min, Max = max }));
            return element;
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The interference report as Revit writes it: a numbered row a clash, each cell
        /// "Category : Family : Type : ID n".
        /// </summary>
        private string WriteReport(bool hostFirst)
        {
            string Cell(string category, string family, string type, int id) => string.Format("<td>{0} : {1} : {2} : ID {3}</td>", category, family, type, id);
            var rows = new[]
            {
                Tuple.Create(Cell("Ducts", "Rectangular Duct", "Mitered Elbows", _duct.Id.IntegerValue), Cell("Walls", "Basic Wall", "Generic - 300mm", _wallA.Id.IntegerValue)),
                Tuple.Create(Cell("Ducts", "Rectangular Duct", "Mitered Elbows", _duct2.Id.IntegerValue), Cell("Walls", "Basic Wall", "Generic - 300mm", _wallA.Id.IntegerValue)),
                Tuple.Create(Cell("Pipes", "Pipe Types", "Default", _pipe.Id.IntegerValue), Cell("Walls", "Basic Wall", "Generic - 300mm", _wallB.Id.IntegerValue)),
                Tuple.Create(Cell("Pipes", "Pipe Types", "Default", _riser.Id.IntegerValue), Cell("Floors", "Floor", "Generic 300mm", _floor.Id.IntegerValue)),
                Tuple.Create(Cell("Pipes", "Pipe Types", "Default", 99999), Cell("Walls", "Basic Wall", "Generic - 300mm", _wallA.Id.IntegerValue)),
            };
            string html = "<html><head><title>Interference Report</title></head><body><h1>Interference Report</h1>"
                + "<p>Interference Report Project File: C:\\Projects\\Model.rvt<br>Created: Monday, 14 December 2026 17:00:00</p>"
                + "<table border=\"1\" cellspacing=\"0\" cellpadding=\"5\"><tr><td></td><td align=\"center\"><b>A</b></td><td align=\"center\"><b>B</b></td></tr>"
                + string.Concat(rows.Select((r, i) => "<tr><td>" + (i + 1) + "</td>" + (hostFirst ? r.Item2 + r.Item1 : r.Item1 + r.Item2) + "</tr>"))
                + "</table><p>End of Interference Report</p></body></html>";
            string path = Path.Combine(_folder, "report.html");
            File.WriteAllText(path, html);
            return path;
        }

        /// <summary>
        /// Job 1 from behind the reading window (BrowseInterferenceFileWithDetailedReportExec is
        /// WPF): the report's rows read, the pairs filled, checked and configured, and those
        /// already stored in the model left out, as its ReadPairs does.
        /// </summary>
        private PairsParsingResult ReadReport(out ModelDataAnalyzer modelData, bool hostFirst = false)
        {
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            var context = SynchronizationContext.Current;
            try
            {
                SynchronizationContext.SetSynchronizationContext(null);
                var manager = new CutDocumentManager(_uiApp);
                var read = new MepHtmlParser(manager).ReadHtml(WriteReport(hostFirst));
                var parsed = new NewPairsParser(manager).Provide(read.ValidPairs);
                parsed.AddNonValid(read);
                modelData = new ModelDataAnalyzer(manager) { ReadPairs = parsed.ValidPairs.Concat(parsed.NotFoundElements).ToList() };
                new ConfigurationVM().ProceedCutElements(modelData.ReadPairs);
                modelData.ExtractExistingPairsFromDocument();
                modelData.FilterReadPairsByAlreadyInsertedForHtmRead();
                return parsed;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        private List<ElementPair> ReadReport() => ReadReport(out _).ValidPairs;

        [Fact]
        public void The_report_is_read_into_pairs_and_the_unknown_element_is_not_found()
        {
            var parsed = ReadReport(out var modelData);

            Assert.Equal(new[] { _duct.Id, _duct2.Id, _pipe.Id, _riser.Id }, parsed.ValidPairs.Select(p => p.CuttingElement.oElement.Id));
            Assert.Equal(new[] { _wallA.Id, _wallA.Id, _wallB.Id, _floor.Id }, parsed.ValidPairs.Select(p => p.HostElement.oElement.Id));
            var notFound = Assert.Single(parsed.NotFoundElements);
            Assert.Equal(ExcludeReason.CuttingElementNotFound, notFound.ExcludeReason);
            Assert.Equal(new[] { OpeningShape.Rectangle, OpeningShape.Rectangle, OpeningShape.Round, OpeningShape.Round }, parsed.ValidPairs.Select(p => p.ElementForm).ToArray());
            Assert.Equal(5, modelData.ReadPairs.Count);

            // Where the hosts were picked as A, Revit writes them first: the columns are told from the elements.
            Assert.Equal(parsed.ValidPairs.Select(p => p.CuttingElement.oElement.Id), ReadReport(out _, true).ValidPairs.Select(p => p.CuttingElement.oElement.Id));
        }

        /// <summary>
        /// The insert/modify form as Core opens it behind the licence gate and the WPF file picker
        /// (for revision, without a file), with the shipped default configuration and modal
        /// dialogs and the opening families chosen from the shipped library. The form itself is
        /// not shown: Mono cannot give it the host's window as owner.
        /// </summary>
        private string Library()
        {
            string library = LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent);
            ConfigAppDomain.SetComponentLibaryPath(library);
            return LibraryUtilities.GetLibraryLocation(_doc.DisplayUnitSystem, library, true);
        }

        private InsertModifyOpeningsShowManger ShowForm(string xml, bool revision)
        {
            string metric = Library();
            var config = new SerializedTypeProvider(Path.Combine(metric, "Configs")).GetObjectsAndFileInfoFromPath<ConfigurationVM>(true).Single().Item;
            config.MainSettings.UseModelessDialogs = false;
            var families = SelectedOpeningFamilyNames.OpenConfig(_folder, _doc.DisplayUnitSystem);
            Assert.True(families.ExtractAvailableFamiliesAndCheckSelected(metric));

            TaskExecutor.SetModellesTaskExecutor(null, InsertModifyOpeningsShowManger.ModelessDomainName);
            var show = new InsertModifyOpeningsShowManger(_uiApp, config, xml);
            Assert.True(show.InitFormData(families, metric, revision));
            return show;
        }

        /// <summary>
        /// Job 2: the reader's pairs saved as the reading form saves them, the form over that file
        /// and its Insert button. Gives the stored pairs of the ducts and pipes.
        /// </summary>
        private List<ElementPair> Insert(List<ElementPair> readPairs)
        {
            string xml = Path.Combine(_folder, "pairs.xml");
            ApplicationData.SerializeXml(new ElementPairCollection(readPairs), xml);
            return Insert(xml);
        }

        private List<ElementPair> Insert(string xml)
        {
            var show = ShowForm(xml, false);
            // The summary, then the table has nothing left.
            Assert.Equal(2, Told(() => show.formInsertModify.buttonAgreeAndProceed_Click(null, EventArgs.Empty)).Count);
            show.formInsertModify.Dispose();

            var stored = ElementPairCollection.ReadElementPairCollectionForDocument(_doc);
            new CutDocumentManager(_uiApp).CollectElementsForOpeningElementPairs(stored);
            return new Element[] { _duct, _duct2, _pipe, _riser }.Select(x => stored.Single(p => p.CuttingElement.OriginalId == x.Id.IntegerValue)).ToList();
        }

        [Fact]
        public void Openings_are_inserted_with_the_size_shape_depth_and_position_of_the_crossing()
        {
            var pairs = Insert(ReadReport());

            // The duct's rectangle on wall A's face, its width along the wall; the pipes' circles
            // on wall B and on the floor's top; each as deep as its host.
            AssertOpening(pairs[0], "M_Rectangular Face Opening", new XYZ(5, 0.5, 5), _wallA, ("b", 2), ("h", 1), ("Depth", 1));
            Assert.True(((FamilyInstance)pairs[0].oElement).HandOrientation.IsAlmostEqualTo(XYZ.BasisX) || ((FamilyInstance)pairs[0].oElement).HandOrientation.IsAlmostEqualTo(-XYZ.BasisX));
            AssertOpening(pairs[2], "M_Round Face Opening", new XYZ(29.5, 10, 4), _wallB, ("D", 0.5), ("Depth", 1));
            AssertOpening(pairs[3], "M_Round Face Opening", new XYZ(15, 5, 11), _floor, ("D", 0.5), ("Depth", 1));

            // Read again, the report has nothing left to add.
            ReadReport(out var again);
            Assert.Equal(new[] { ExcludeReason.CuttingElementNotFound }, again.ReadPairs.Select(p => p.ExcludeReason).ToArray());
        }

        /// <summary>
        /// Job 1's end: the reader form as Core opens it over the read report (modal, as the
        /// configuration may ask: Mono cannot give a modeless form the host's window as owner);
        /// its Save, the file named in the save dialog, then the form closed. The insert form
        /// then reads that file.
        /// </summary>
        [Fact]
        public void The_reader_form_saves_the_read_pairs_and_the_insert_form_inserts_them_from_that_file()
        {
            ReadReport(out var modelData);
            string xml = Path.Combine(_folder, "saved pairs.xml");
            var steps = new Queue<Func<System.Windows.Forms.Form, bool>>(new Func<System.Windows.Forms.Form, bool>[]
            {
                f =>
                {
                    if (!(f is FormHtmlReader reader) || reader.bidData.dataGridView.Rows.Count == 0) return false;
                    reader.BeginInvoke((Action)reader.bidData.ButtonOK.PerformClick);
                    return true;
                },
                f =>
                {
                    if (!(f.GetType().GetField("owner", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(f) is System.Windows.Forms.SaveFileDialog)) return false;
                    f.Controls.OfType<System.Windows.Forms.ComboBox>().Where(c => c.GetType() == typeof(System.Windows.Forms.ComboBox)).Skip(1).First().Text = xml;
                    f.Controls.OfType<System.Windows.Forms.Button>().First(b => b.Text == "Save").PerformClick();
                    return true;
                },
                f => f.GetType().Name == "MessageBoxForm" && (f.DialogResult = System.Windows.Forms.DialogResult.OK) == System.Windows.Forms.DialogResult.OK,
                f => f is FormHtmlReader && (f.DialogResult = System.Windows.Forms.DialogResult.Cancel) == System.Windows.Forms.DialogResult.Cancel,
            });
            int ticks = 0;
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    var form = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Visible && f.Modal);
                    if (form != null && steps.Count > 0 && steps.Peek()(form)) steps.Dequeue();
                    else if (form != null && ++ticks > 300) form.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                };
                timer.Start();
                Core.InvokeReaderForm(_uiApp, modelData, new ConfigurationVM { MainSettings = { UseModelessDialogs = false } }, Path.Combine(_folder, "report.html"), Library());
            }

            Assert.Empty(steps);
            var pairs = Insert(xml);
            AssertOpening(pairs[0], "M_Rectangular Face Opening", new XYZ(5, 0.5, 5), _wallA, ("b", 2), ("h", 1), ("Depth", 1));
            AssertOpening(pairs[3], "M_Round Face Opening", new XYZ(15, 5, 11), _floor, ("D", 0.5), ("Depth", 1));
        }

        /// <summary>
        /// Job 3: the revision form over the stored openings finds the changed pair; its Insert
        /// button sends it through the updater.
        /// </summary>
        [Fact]
        public void After_a_duct_is_moved_and_resized_revision_finds_it_and_the_updater_moves_and_resizes_its_opening()
        {
            Insert(ReadReport());
            using (var t = new Transaction(_doc, "Move"))
            {
                t.Start();
                ((LocationCurve)_duct.Location).Curve = Line.CreateBound(new XYZ(7, -5, 6), new XYZ(7, 5, 6));
                Size(_duct, 3, 1.5);
                t.Commit();
            }

            var show = ShowForm(string.Empty, true);
            var changed = Assert.Single(show.formInsertModify.bidData.COData.InsertedPairs, p => p.PairStateType != ElementChangeType.None);
            Assert.Equal(_duct.Id, changed.CuttingElement.oElement.Id);
            Told(() => show.formInsertModify.buttonAgreeAndProceed_Click(null, EventArgs.Empty));
            show.formInsertModify.Dispose();

            AssertOpening(changed, "M_Rectangular Face Opening", new XYZ(7, 0.5, 6), _wallA, ("b", 3), ("h", 1.5), ("Depth", 1));
        }

        /// <summary>
        /// The updaters take the opening out only while they measure: after revision of a duct
        /// resized or moved, its opening is the one inserted, and no other is left beside it.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Revision_keeps_the_opening_of_a_resized_or_moved_duct(bool moved)
        {
            var opening = Insert(ReadReport())[0].oElement;
            using (var t = new Transaction(_doc, "Change"))
            {
                t.Start();
                if (moved) ((LocationCurve)_duct.Location).Curve = Line.CreateBound(new XYZ(6, -5, 5), new XYZ(6, 5, 5));
                else Size(_duct, 3, 1.5);
                t.Commit();
            }

            var show = ShowForm(string.Empty, true);
            Told(() => show.formInsertModify.buttonAgreeAndProceed_Click(null, EventArgs.Empty));
            show.formInsertModify.Dispose();

            Assert.True(opening.IsValidObject);
            Assert.Equal(4, new FilteredElementCollector(_doc).OfClass(typeof(FamilyInstance)).Count());
        }

        /// <summary>
        /// Job 4 through Core, behind the licence gate, on the openings selected in the model.
        /// Gives the stored openings' pairs.
        /// </summary>
        private List<ElementPair> JoinUnjoin(params Element[] selected)
        {
            _uiApp.ActiveUIDocument.Selection.SetElementIds(selected.Select(x => x.Id).ToList());
            var core = new Core { uiApp = _uiApp, action = "CommandJoinUnjoinOpenings", actionParam = "" };
            Assert.Empty(Told(core.StartWithProtection));
            Assert.Equal(Result.Succeeded, core.Result);
            var manager = new CutDocumentManager(_uiApp);
            var stored = ElementPairCollection.ExtractExistingPairsFromDocument(manager);
            manager.CollectElementsForOpeningElementPairs(stored);
            return stored;
        }

        /// <summary>
        /// Join works on openings inserted, saved with the model and opened again.
        /// </summary>
        [Fact]
        public void Two_near_openings_of_a_model_saved_and_opened_again_are_joined_into_one_and_unjoined_again()
        {
            var ids = Insert(ReadReport()).Take(2).Select(p => p.oElement.Id).ToList();
            string path = Path.Combine(_folder, "model.rvt");
            _doc.SaveAs(path);
            _doc.Close(false);
            Document doc = _doc.Application.OpenDocumentFile(path);
            _uiApp.ActiveUIDocument = new UIDocument(doc);
            Element wallA = doc.GetElement(_wallA.Id);
            var singles = ids.Select(doc.GetElement).ToArray();

            var joined = Assert.Single(JoinUnjoin(singles), p => p.IsJoined);
            Assert.All(singles, o => Assert.False(o.IsValidObject));
            Assert.Equal(2, joined.SubElementPairs.Count);
            AssertOpening(joined, "M_Rectangular Face Opening", new XYZ(6.5, 0.5, 5), wallA, ("b", 5), ("h", 1), ("Depth", 1));

            var unjoined = JoinUnjoin(joined.oElement).Where(p => p.HostElement.oElement == wallA).OrderBy(p => ((LocationPoint)p.oElement.Location).Point.X).ToList();
            Assert.False(joined.oElement.IsValidObject);
            Assert.Equal(2, unjoined.Count);
            AssertOpening(unjoined[0], "M_Rectangular Face Opening", new XYZ(5, 0.5, 5), wallA, ("b", 2), ("h", 1), ("Depth", 1));
            AssertOpening(unjoined[1], "M_Rectangular Face Opening", new XYZ(8, 0.5, 5), wallA, ("b", 2), ("h", 1), ("Depth", 1));
        }

        /// <summary>
        /// An unjoin that cannot insert one of the parts again (its duct moved to run beside the wall) keeps
        /// the joined opening and its parts.
        /// </summary>
        [Fact]
        public void A_joined_opening_is_kept_when_a_part_cannot_be_inserted_again()
        {
            var joined = Assert.Single(JoinUnjoin(Insert(ReadReport()).Take(2).Select(p => p.oElement).ToArray()), p => p.IsJoined);
            using (var t = new Transaction(_doc, "Move"))
            {
                t.Start();
                ((LocationCurve)_duct2.Location).Curve = Line.CreateBound(new XYZ(0, -5, 5), new XYZ(20, -5, 5));
                t.Commit();
            }

            _uiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { joined.oElement.Id });
            Assert.Empty(Told(new Core { uiApp = _uiApp, action = "CommandJoinUnjoinOpenings", actionParam = "" }.StartWithProtection));
            Assert.True(joined.oElement.IsValidObject);
            Assert.Equal(2, Assert.Single(ElementPairCollection.ReadElementPairCollectionForDocument(_doc), p => p.IsJoined).SubElementPairs.Count);
        }

        /// <summary>
        /// Job 5 through Core, behind the licence gate, the user confirming: every stored opening
        /// deleted, then the stored pairs.
        /// </summary>
        [Fact]
        public void Delete_all_removes_every_opening_and_the_stored_pairs()
        {
            Insert(ReadReport());
            Assert.Equal(4, new FilteredElementCollector(_doc).OfClass(typeof(FamilyInstance)).Count());

            var core = new Core { uiApp = _uiApp, action = "CommandDeleteAllOpenings", actionParam = "" };
            Assert.Single(CoreTests.Answered(System.Windows.Forms.DialogResult.Yes, core.StartWithProtection));

            Assert.Equal(Result.Succeeded, core.Result);
            Assert.Empty(new FilteredElementCollector(_doc).OfClass(typeof(FamilyInstance)));
            Assert.Null(ElementPairCollection.ReadElementPairCollectionForDocument(_doc));
            Assert.Empty(new FilteredElementCollector(_doc).OfClass(typeof(Autodesk.Revit.DB.ExtensibleStorage.DataStorage)));
        }

        /// <summary>
        /// Runs the action, answering OK to each message box it shows; gives their texts.
        /// </summary>
        internal static List<string> Told(Action action)
        {
            var told = new List<string>();
            var text = typeof(System.Windows.Forms.MessageBox).Assembly.GetType("System.Windows.Forms.MessageBox+MessageBoxForm")
                .GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var box in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => text.DeclaringType.IsInstanceOfType(f)).ToList())
                    {
                        told.Add((string)text.GetValue(box));
                        box.DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                };
                timer.Start();
                action();
            }
            return told;
        }

        private static void AssertOpening(ElementPair pair, string family, XYZ position, Element host, params (string Name, double Value)[] sizes)
        {
            var opening = (FamilyInstance)pair.oElement;
            Assert.Equal(family, opening.Symbol.Family.Name);
            Assert.Same(host, opening.Host);
            Assert.True(position.IsAlmostEqualTo(((LocationPoint)opening.Location).Point), ((LocationPoint)opening.Location).Point.ToString());
            foreach (var size in sizes)
            {
                Assert.Equal(size.Value, opening.LookupParameter(size.Name).AsDouble(), 6);
            }
        }
    }
}
