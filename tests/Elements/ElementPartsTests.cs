using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using BraveNo.ElementUtils;
using BraveNo.ElementUtils.RevitUnitUtils;
using BraveNo.Revit.ExcelReader;
using BraveNo.Revit.Extentions.InsertElements.VirtualGrid;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Xunit;

namespace Tests.Elements
{
    /// <summary>
    /// The jobs of the library parts 009, 017 and 020 on stand-in documents and files the tests build.
    /// </summary>
    public class ElementPartsTests
    {
        private static FamilyInstance Instance(Document doc, XYZ point, int groupId)
        {
            return new FamilyInstance(doc) { Location = new LocationPoint(point), GroupId = new ElementId(groupId) };
        }

        [Fact]
        public void Virtual_grid_groups_the_instances_of_one_model_group_inside_the_space()
        {
            var doc = new Document();
            var space = new Space(doc);
            space.set_BoundingBox(null, new BoundingBoxXYZ { Min = XYZ.Zero, Max = new XYZ(10, 10, 3) });
            var inGroup = Instance(doc, new XYZ(2, 2, 1), 500);
            var otherGroup = Instance(doc, new XYZ(3, 3, 1), 600);
            var outside = Instance(doc, new XYZ(12, 2, 1), 500);
            var ungrouped = new FamilyInstance(doc) { Location = new LocationPoint(new XYZ(4, 4, 1)) };

            var grouped = new VirtualGridGroupingManager().GetGroupElementsVG(space, "500");

            Assert.Equal(new[] { inGroup.Id }, grouped.Select(x => x.Id));
            Assert.Empty(new VirtualGridGroupingManager().GetGroupElementsVG(space, " "));
        }

        [Fact]
        public void Border_and_fill_colour_are_read_from_an_excel_range()
        {
            var path = Path.Combine(Path.GetTempPath(), "ereader-" + Guid.NewGuid() + ".xlsx");
            try
            {
                using (var package = new ExcelPackage(new FileInfo(path)))
                {
                    var sheet = package.Workbook.Worksheets.Add("Sheet1");
                    sheet.Cells["A1"].Value = "bordered";
                    sheet.Cells["A1"].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    sheet.Cells["B1"].Value = "filled";
                    sheet.Cells["B1"].Style.Fill.PatternType = ExcelFillStyle.Solid;
                    sheet.Cells["B1"].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.Red);
                    sheet.Cells["C1"].Value = "plain";
                    package.Save();
                }

                using (var workbook = new EReaderWorkbook(path))
                {
                    var sheet = workbook.GetWorksheet("Sheet1");
                    Assert.True(sheet.GetRange("A1").HasBorder());
                    Assert.False(sheet.GetRange("A1").HasFillColor());
                    Assert.True(sheet.GetRange("B1").HasFillColor());
                    Assert.False(sheet.GetRange("B1").HasBorder());
                    Assert.False(sheet.GetRange("C1").HasBorder());
                    Assert.False(sheet.GetRange("C1").HasFillColor());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Parameter_data_types_are_listed_by_label_without_the_unusable_ones()
        {
            var types = UnitTypeEnumerator.GetParameterTypesAndNames();

            Assert.Contains(types, x => x.ParameterType == ParameterType.Length && x.Name == LabelUtils.GetLabelFor(ParameterType.Length));
            Assert.DoesNotContain(types, x => x.ParameterType == ParameterType.Invalid || x.ParameterType == ParameterType.FamilyType);
            Assert.Equal(types.Select(x => x.Name).OrderBy(x => x), types.Select(x => x.Name));
        }

        [Fact]
        public void A_parameter_is_found_under_any_of_its_language_names()
        {
            var doc = new Document();
            var korean = new FamilyInstance(doc);
            korean.AddParameter("컷 옵셋", 0.25);
            var shared = new FamilyInstance(doc);
            shared.AddParameter(new Definition("Schnittversatz", StorageType.Double) { GUID = Guid.NewGuid() }, 0.5);

            // The names as the openings add-in keeps them, the last one ending in a tab.
            const string names = "Cut Offset;Schnittversatz;Odsunięcie Wycięcia;Зазор;컷 옵셋\t";
            Assert.Equal(0.25, ParameterUtils.GetMultiLanguageParameter(korean, names).AsDouble());
            Assert.Null(ParameterUtils.GetMultiLanguageSharedParameter(korean, names));
            Assert.Equal(0.5, ParameterUtils.GetMultiLanguageSharedParameter(shared, names).AsDouble());
            using (var t = new Transaction(doc, "set"))
            {
                t.Start();
                Assert.True(ParameterUtils.SetParameterValue(korean, "컷 옵셋", 1.0));
                Assert.False(ParameterUtils.SetParameterValue(korean.GetParameter("컷 옵셋"), "text"));
                t.Commit();
            }
            Assert.Equal(1.0, korean.GetMultiLanguageParameterValueAsDoubleNotNullable(names));
        }

        [Fact]
        public void Elements_are_filtered_by_a_built_in_parameter_value()
        {
            var doc = new Document();
            var typeA = new WallType(doc) { Name = "A" };
            var typeB = new WallType(doc) { Name = "B" };
            var wallA = new Wall(doc) { TypeId = typeA.Id };
            var wallB = new Wall(doc) { TypeId = typeB.Id };
            wallA.AddParameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT, 1);
            wallB.AddParameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT, 0);

            var ofTypeB = FilteredElementCollectorUtils.GetFilteredElementCollectorByElementFilter(doc,
                ParameterFilterUtils.CreateEqualsFilter(BuiltInParameter.ELEM_TYPE_PARAM, typeB.Id));
            var structural = FilteredElementCollectorUtils.GetFilteredElementCollectorByElementFilter(doc,
                ParameterFilterUtils.CreateEqualsFilter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT, true));

            Assert.Equal(new[] { wallB.Id }, ofTypeB.ToElements().Select(x => x.Id));
            Assert.Equal(new[] { wallA.Id }, structural.ToElements().Select(x => x.Id));
        }
    }
}
