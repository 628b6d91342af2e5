using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Revit.CutOpeningPro;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using Xunit;

namespace Tests.Openings
{
    /// <summary>
    /// Job 7 behind its WinForms grid: a window of the linked architectural model found in the
    /// structural wall behind it, an opening put there and recorded.
    /// </summary>
    public class StructuralOpeningJobsTests
    {
        [Fact]
        public void A_linked_window_gets_an_opening_in_the_structural_wall_behind_it_once()
        {
            var doc = new Document { DisplayUnitSystem = DisplayUnit.METRIC };
            var uiApp = new UIApplication(doc.Application) { ActiveUIDocument = new UIDocument(doc) };
            var level = new Level(doc) { Name = "Level 1" };
            var concrete = new WallType(doc) { Width = 0.6, Name = "Concrete 180", FamilyName = "Basic Wall" };
            var structural = Wall(doc, concrete, level, 0.6);
            structural.AddParameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT, 1);
            Wall(doc, concrete, level, -5);

            // The architectural model, linked 10 ft along X: a window in its wall at y = 0.
            var arch = new Document();
            var archLevel = new Level(arch) { Name = "Level 1" };
            var archWall = Wall(arch, new WallType(arch) { Width = 0.5, Name = "Brick", FamilyName = "Basic Wall" }, archLevel, 0);
            var windowType = new FamilySymbol(arch) { Family = new Family(arch) { Name = "Window", FamilyBuiltInCategory = BuiltInCategory.OST_Windows }, Name = "1200x1500", BuiltInCategory = BuiltInCategory.OST_Windows };
            var window = new FamilyInstance(arch) { Symbol = windowType, BuiltInCategory = BuiltInCategory.OST_Windows, Host = archWall, LevelId = archLevel.Id, Location = new LocationPoint(new XYZ(5, 0, 3)) };
            window.AddParameter(BuiltInParameter.GENERIC_WIDTH, 4.0);
            window.AddParameter(BuiltInParameter.GENERIC_HEIGHT, 5.0);
            window.AddGeometry(Solid.CreateBox(new BoundingBoxXYZ { Min = new XYZ(3, -0.25, 0.5), Max = new XYZ(7, 0.25, 5.5) }));
            var link = new RevitLinkInstance(doc) { LinkDocument = arch, Location = new LocationPoint(new XYZ(10, 0, 0)) };

            // The structural openings' type: a window family of the project.
            var openingType = new FamilySymbol(doc) { Family = new Family(doc) { Name = "Structural Opening", FamilyBuiltInCategory = BuiltInCategory.OST_Windows }, Name = "Opening", BuiltInCategory = BuiltInCategory.OST_Windows };

            ModelDataAnalyzerOld model = Analyzer(uiApp);
            Assert.True(model.ExtractStructuralPairs());
            ElementPair pair = Assert.Single(model.InsertedPairs);
            Assert.Same(window, pair.CuttingElement.oElement);
            Assert.Same(structural, pair.HostElement.oElement);
            Assert.Equal(link.UniqueId, pair.CuttingElement.LinkedDocInstancesGUID);

            // FormStructuralOpenings' insert for the row, then the pairs stored.
            var result = ElementChangeTypeResult.None;
            model.DocManager.StartTransaction("Structural openings");
            Assert.True(pair.InsertUpdateStructuralOpening(model, openingType, ref result));
            model.DocManager.CommitTransaction();
            model.DocManager.StartTransaction("Store");
            StructuralElementPairCollection.SaveElementPairs(doc, model.InsertedPairs);
            model.DocManager.CommitTransaction();

            var opening = (FamilyInstance)pair.oElement;
            Assert.Equal(ElementChangeTypeResult.Inserted, result);
            Assert.Same(structural, opening.Host);
            Assert.True(new XYZ(15, 0.6, 3).IsAlmostEqualTo(((LocationPoint)opening.Location).Point), ((LocationPoint)opening.Location).Point.ToString());
            Assert.Equal(opening.Id.IntegerValue, Assert.Single(StructuralElementPairCollection.ReadElementPairCollectionForDocument(doc)).Id);

            // Found again: the stored opening, no new pair.
            model = Analyzer(uiApp);
            Assert.True(model.ExtractStructuralPairs());
            Assert.Same(opening, Assert.Single(model.InsertedPairs).oElement);
        }

        private static Wall Wall(Document doc, WallType type, Level level, double y)
        {
            var wall = new Wall(doc) { TypeId = type.Id, LevelId = level.Id, Location = new LocationCurve(Line.CreateBound(new XYZ(0, y, 0), new XYZ(30, y, 0))) };
            wall.AddGeometry(Solid.CreateBox(new BoundingBoxXYZ { Min = new XYZ(0, y - type.Width / 2, 0), Max = new XYZ(30, y + type.Width / 2, 10) }));
            return wall;
        }

        /// <summary>
        /// The model data as StructuralOpeningsShowManger sets it up: the insertion settings first.
        /// </summary>
        private static ModelDataAnalyzerOld Analyzer(UIApplication uiApp)
        {
            return new ModelDataAnalyzerOld(new CutDocumentManager(uiApp, false)) { StructuralOpeningsInsertionConfig = new DefaultSettingsFactory().Construct() };
        }
    }
}
