using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.ElementExtentions;
using BraveNo.MepUtils;
using BraveNo.Revit.CutOpeningPro.DampersUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Forms.BrowseForFile;
using BraveNo.Revit.CutOpeningPro.Forms.DamperUI;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Persistance.DampersMapping;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using Xunit;

namespace Tests.Openings
{
    /// <summary>
    /// Jobs 9 and 6 behind their WinForms grids: wall types mapped to damper types by connector
    /// shape and kept in the model; a damper put where a duct crosses a mapped wall, recorded, and
    /// moved back to the wall after the duct run moved.
    /// </summary>
    [Collection("WinForms")]
    public class DamperJobsTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "openings-dampers-" + Guid.NewGuid().ToString("N"));
        private readonly Document _doc = new Document { DisplayUnitSystem = DisplayUnit.METRIC };
        private readonly UIApplication _uiApp;
        private readonly WallType _wallType;
        private readonly Wall _wall;
        private readonly Duct _duct;
        private readonly FamilySymbol _rectangular, _round;
        private readonly string _report;
        private InsertModifyDampersShowManger _manager;

        public DamperJobsTests()
        {
            Directory.CreateDirectory(_folder);
            _report = Path.Combine(_folder, "report.html");
            _uiApp = new UIApplication(_doc.Application) { ActiveUIDocument = new UIDocument(_doc) };
            var level = new Level(_doc) { Name = "Level 1" };
            _wallType = new WallType(_doc) { Width = 1, Name = "Fire 300", FamilyName = "Basic Wall" };
            new WallType(_doc) { Name = "Glazing", FamilyName = "Curtain Wall", Kind = WallKind.Curtain };
            // Revit names a wall after its type.
            _wall = new Wall(_doc) { Name = _wallType.Name, TypeId = _wallType.Id, LevelId = level.Id, Location = new LocationCurve(Line.CreateBound(XYZ.Zero, new XYZ(20, 0, 0))) };
            _wall.AddGeometry(Solid.CreateBox(new BoundingBoxXYZ { Min = new XYZ(0, -0.5, 0), Max = new XYZ(20, 0.5, 10) }));
            _duct = new Duct(_doc) { LevelId = level.Id, Shape = ConnectorProfileType.Rectangular, Width = 2, Height = 1, Location = new LocationCurve(Line.CreateBound(new XYZ(5, -5, 5), new XYZ(5, 5, 5))) };
            _duct.AddGeometry(Solid.CreateBox(new BoundingBoxXYZ { Min = new XYZ(4, -5, 4.5), Max = new XYZ(6, 5, 5.5) }));
            _duct.AddParameter((BuiltInParameter)(-1114101), 2.0);
            _duct.AddParameter((BuiltInParameter)(-1114102), 1.0);
            _duct.AddParameter((BuiltInParameter)(-1114118), 0.0);
            var family = new Family(_doc) { Name = "Fire Damper", FamilyBuiltInCategory = BuiltInCategory.OST_DuctAccessory };
            _rectangular = Damper(family, "Rectangular", ConnectorProfileType.Rectangular, 2);
            _round = Damper(family, "Round", ConnectorProfileType.Round, 2);
            Damper(family, "End cap", ConnectorProfileType.Rectangular, 1);
        }

        private FamilySymbol Damper(Family family, string name, ConnectorProfileType shape, int connectors)
        {
            var symbol = new FamilySymbol(_doc) { Family = family, Name = name, BuiltInCategory = BuiltInCategory.OST_DuctAccessory, ConnectorShape = shape };
            symbol.ConnectorOrigins.AddRange(new[] { new XYZ(-0.25, 0, 0), new XYZ(0.25, 0, 0) }.Take(connectors));
            return symbol;
        }

        public void Dispose()
        {
            _manager?.formInserModify?.Dispose();
            _uiApp.RaiseIdling();
            TaskExecutor.SetModellesTaskExecutor(null, InsertModifyDampersShowManger.ModelessDomainName);
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Job 9 as Core.ConfigureDampersByMappingTypes and FormDampersConfiguration's OK do it:
        /// the host types and the damper columns, a damper of each shape picked for the wall type,
        /// the mapping stored.
        /// </summary>
        private MappingInfo MapWallTypeToDampers()
        {
            List<Element> hosts = ElementTypeCollector.GetValidHostingElementTypesFromAllDocuments(_doc);
            Dictionary<ConnectorProfileType, List<Element>> columns = DamperUtils.GroupDampersByShape(DamperUtils.GetDamperElementTypes(_doc));
            // Curtain walls take no damper; the one-connector type fits no duct.
            Assert.Equal(new[] { _wallType.Id }, hosts.Where(h => h is WallType).Select(h => h.Id));
            Assert.Equal(new[] { "Round", "Rectangular" }, columns.Keys.OrderBy(k => k).Select(k => k.ToString()));
            Assert.Equal(new Element[] { _rectangular }, columns[ConnectorProfileType.Rectangular]);
            Assert.Equal(new Element[] { _round }, columns[ConnectorProfileType.Round]);

            ElementInfoCS row = ElementInfoCS.ConvertElementsToElementInfoCSList(_doc, hosts, true, null, null, false).Single(e => e.Id == _wallType.Id.IntegerValue);
            MappingElementInfo mapping = MappingElementInfo.CreateMappingElementInfo(row);
            mapping.mappedTo = columns.SelectMany(c => MappingElementInfo.CreateMappingElementsInfo(c.Key, c.Value)).ToList();
            using (var transaction = new Transaction(_doc, "Map"))
            {
                transaction.Start();
                MappingPersistance.WriteElementPairCollectionForDocument(_doc, new MappingInfo(new List<MappingElementInfo> { mapping }));
                transaction.Commit();
            }
            return MappingPersistance.ReadDampertMappingInfoForDocument(_doc);
        }

        [Fact]
        public void Wall_types_are_mapped_to_damper_types_by_connector_shape_and_the_mapping_is_kept_in_the_model()
        {
            MappingInfo read = MapWallTypeToDampers();

            Assert.Same(_rectangular, read.GetFamilySymbolByConfig(_doc, _wall, (int)ConnectorProfileType.Rectangular));
            Assert.Same(_round, read.GetFamilySymbolByConfig(_doc, _wall, (int)ConnectorProfileType.Round));
            Assert.Null(read.GetFamilySymbolByConfig(_doc, _wall, (int)ConnectorProfileType.Oval));
        }

        /// <summary>
        /// The interference report with the duct crossing the wall, read for dampers as
        /// BrowseInterferenceFileWithReportDampers does.
        /// </summary>
        private ModelDataAnalyzerOld ReadReport()
        {
            File.WriteAllText(_report, "<html><body><table><tr><td></td><td>A</td><td>B</td></tr><tr><td>1</td>"
                + string.Format("<td>Ducts : Rectangular Duct : Mitered Elbows : ID {0}</td><td>Walls : Basic Wall : Fire 300 : ID {1}</td>", _duct.Id.IntegerValue, _wall.Id.IntegerValue)
                + "</tr></table></body></html>");
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            var context = SynchronizationContext.Current;
            try
            {
                SynchronizationContext.SetSynchronizationContext(null);
                return DampersReportReader.Read(_uiApp, InsertModifyDampersShowManger.ModelessDomainName, _report, out _);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        /// <summary>
        /// Job 6 after the report window, as Core goes on: the modeless queue set up, the form built
        /// by its manager over the read data and shown (Mono cannot give it the host's window as
        /// owner, so the test shows it), then its OK button and the idle moment that runs the work.
        /// </summary>
        private void InsertUpdate(ModelDataAnalyzerOld read, MappingInfo mapping)
        {
            TaskExecutor.SetModellesTaskExecutor(InsertModifyDampersShowManger.EnqueueTask, InsertModifyDampersShowManger.ModelessDomainName);
            _manager?.formInserModify?.Dispose();
            _manager = new InsertModifyDampersShowManger(_uiApp);
            Assert.True(_manager.InitFormData(_folder, read, mapping, _report));
            Assert.Equal(Result.Succeeded, _manager.ShowInsertModifyOpeningsForm());
            _manager.formInserModify.Show();
            _uiApp.RaiseIdling();
            MepJobsTests.Told(() =>
            {
                _manager.formInserModify.bidData.ButtonOK.PerformClick();
                _uiApp.RaiseIdling();
            });
        }

        [Fact]
        public void A_damper_is_put_in_the_wall_turned_to_the_duct_recorded_and_moved_back_after_the_duct_run_moved()
        {
            MappingInfo mapping = MapWallTypeToDampers();
            ModelDataAnalyzerOld read = ReadReport();
            Assert.Equal(ElementChangeType.Add, Assert.Single(read.ReadPairs).PairStateType);
            InsertUpdate(read, mapping);

            FamilyInstance damper = new FilteredElementCollector(_doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
            Assert.Same(_rectangular, damper.Symbol);
            Assert.True(new XYZ(5, 0, 5).IsAlmostEqualTo(((LocationPoint)damper.Location).Point), ((LocationPoint)damper.Location).Point.ToString());
            Assert.True(ConnectorUtils.GetLineBetweenTwoConnector(damper).Direction.CrossProduct(XYZ.BasisY).IsZeroLength());
            List<MEPCurve> ducts = DamperUtils.GetStartAndEndMepCurvesForElementWith2Connectors(damper);
            Assert.Equal(2, ducts.Count);
            Assert.Contains(_duct, ducts);
            Assert.Equal(damper.Id.IntegerValue, Assert.Single(DampersCollection.ReadElementPairCollectionForDocument(_doc)).Id);

            // Read again: the crossing holds its damper already.
            read = ReadReport();
            Assert.Empty(read.ReadPairs);
            Assert.Single(read.InsertedPairs);

            // The duct run moves 1 ft along itself: the damper leaves the wall and is moved back.
            using (var transaction = new Transaction(_doc, "Move"))
            {
                transaction.Start();
                foreach (Element moved in ducts.Concat(new Element[] { damper }))
                    ElementTransformUtils.MoveElement(_doc, moved.Id, XYZ.BasisY);
                transaction.Commit();
            }
            InsertUpdate(ReadReport(), mapping);
            Assert.True(new XYZ(5, 0, 5).IsAlmostEqualTo(((LocationPoint)damper.Location).Point), ((LocationPoint)damper.Location).Point.ToString());
        }
    }
}
