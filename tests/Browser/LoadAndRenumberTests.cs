using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering;
using BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration;
using BelvaTro.SmartBrowser.BusinessLogic.FamilyLoadManagers;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Models.Services.FilterByProviders;
using BraveNo.CommonControls.Filtering.Implementations.Persistance;
using BraveNo.Repository.Data.Factory.Implemantations;
using Prism.Events;
using Xunit;

namespace Tests.Browser
{
    /// <summary>
    /// Loading library families into the project, and SortMark renumbering a category's families.
    /// </summary>
    public class LoadAndRenumberTests : IDisposable
    {
        private readonly BrowserLibraryFixture _lib = new BrowserLibraryFixture();

        public void Dispose() => _lib.Dispose();

        [Fact]
        public void A_family_and_then_a_single_type_are_loaded_into_the_project_and_a_loaded_family_is_not_overwritten()
        {
            _lib.WriteFamily("Wide door.rfa", "OST_Doors", 700, 900);
            _lib.WriteFamily("Window.rfa", "OST_Windows", 600, 1200);
            _lib.Run(ReaderMode.Read);
            string project = Path.Combine(_lib.Root, "Project.rvt");
            new XElement("model", new XAttribute("kind", "project"), new XAttribute("units", "METRIC")).Save(project);
            _lib.DocH.UiApp.OpenAndActivateDocument(project);
            // Start-up names the component; the manager's transactions take its name.
            BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.SetComponentDisplayName("Smart Browser");
            Document doc = _lib.DocH.Doc;
            var families = _lib.Load().Family;
            oFamily door = families.Single(f => f.FamilyName == "Wide door"), window = families.Single(f => f.FamilyName == "Window");
            var manager = new FamilyModelManager(_lib.DocH, _lib.Dialogs);
            Func<string, string[]> symbols = name => new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .Where(s => s.Family.Name == name).Select(s => s.Name).OrderBy(n => n).ToArray();

            manager.Load(door);
            Assert.Equal(new[] { "700 mm", "900 mm" }, symbols("Wide door"));

            // One type: only it is loaded, and it is offered for placement.
            manager.LoadType(window, window.Types.Single(t => t.Name == "1200 mm"));
            Assert.Equal(new[] { "1200 mm" }, symbols("Window"));
            Assert.Equal("1200 mm", _lib.DocH.UiApp.ActiveUIDocument.PostedPlacementType.Name);

            // The door's 700 mm type gets another width in its file; loading that type again keeps
            // the project's family as it was.
            Func<double?> width700 = () => new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .Single(s => s.Family.Name == "Wide door" && s.Name == "700 mm").LookupParameter("Width").AsDouble();
            double? before = width700();
            XDocument file = XDocument.Load(door.Path);
            file.Root.Elements("familyType").Single(t => (string)t.Attribute("name") == "700 mm").Element("value").SetAttributeValue("value", 750);
            file.Save(door.Path);
            manager.LoadType(door, door.Types.Single(t => t.Name == "700 mm"));
            Assert.Equal(before, width700());
            Assert.Equal(new[] { "700 mm", "900 mm" }, symbols("Wide door"));
            Assert.Equal("700 mm", _lib.DocH.UiApp.ActiveUIDocument.PostedPlacementType.Name);
        }

        [Fact]
        public void SortMark_renumbers_a_categorys_families_by_the_configured_parts_and_writes_the_marks_into_the_family_files()
        {
            string narrow = _lib.WriteFamily("Narrow door.rfa", "OST_Doors", 600);
            string wide = _lib.WriteFamily("Wide door.rfa", "OST_Doors", 900, 700);
            string window = _lib.WriteFamily("Window.rfa", "OST_Windows", 650);
            _lib.Run(ReaderMode.Read);
            var repository = new FamiliesXmlLibraryRepositoryFactory().Construct(_lib.Location);
            Families lib = repository.Load();
            List<oFamily> doors = lib.Family.FindAll(f => f.CategoryID == (int)BuiltInCategory.OST_Doors);
            ParameterData width = doors[0].Types[0].Parameters.Single(p => p.ParameterName == "Width");
            ParameterData mark = new ParameterData("Mark", null, false, false) { BuiltInStorageType = StorageType.String };
            var renumberer = new LibraryFamiliesRenumberer(_lib.DocH, _lib.Dialogs, new BrowserLibraryFixture.Progress());
            var filters = new AvailableTypeFiltersByParameterDataProvider(_lib.DocH).Provide(new[] { width, mark });

            // No mark parameter chosen: nothing is numbered.
            Assert.Null(renumberer.RenumberElements(new SBSortMarkConfiguration { ParamsSortBy = { width } }, doors, filters));

            // Sorted and numbered by width; the mark is "D-" and the number on two places.
            var config = new SBSortMarkConfiguration { MarkParameter = mark, ParamsSortBy = { width }, ParamsNumberBy = { width } };
            config.SortMarkParts.Add(new NumberingPart<ParameterData>(AdditionalCalculatedParameterDataUtils.ConstructSortMarkNumberParameterData(), true) { Prefix = "D-", Spaces = 2 });
            var marks = renumberer.RenumberElements(config, doors, filters);
            Assert.Equal(new[] { "600 mm D-01", "700 mm D-02", "900 mm D-03" }, marks.MarkedItems.Select(m => m.Element.Name + " " + m.CalculatedMark));

            var numberer = new SortMarkFamiliesNumberer(_lib.DocH, new EventAggregator(), new BrowserViewModelTests.Executor(), _lib.Dialogs, new BrowserLibraryFixture.Progress());
            var result = (NumberingResult)Invoke(numberer, "WriteCalculatedMarks", mark, marks);
            Assert.Equal(new[] { narrow, wide }, result.RenumberedFamilies.Select(f => f.Family.Path));
            Assert.True(result.RenumberedFamilies.All(f => f.IsValid()));
            Assert.Equal(new[] { "600 mm", "900 mm", "700 mm" }, result.RenumberedFamilies.SelectMany(f => f.RenumberedTypes).Select(t => t.Type.Name));

            // The marks are in the family files; the window is untouched.
            Assert.Equal(new[] { "600 mm=D-01" }, Marks(narrow));
            Assert.Equal(new[] { "900 mm=D-03", "700 mm=D-02" }, Marks(wide));
            Assert.Empty(Marks(window));

            // The library is read again from the changed files.
            Invoke(numberer, "UpdateFamiliesInLibrary", repository, lib, result.RenumberedFamilies);
            oFamily saved = _lib.Load().Family.Single(f => f.Path == wide);
            Assert.Equal("D-02", saved.Types.Single(t => t.Name == "700 mm").Parameters.Single(p => p.ParameterName == "Mark").ParameterValue);
        }

        [Fact]
        public void SortMark_writes_the_marks_of_a_family_with_a_type_catalog_into_its_file_its_catalog_and_the_library()
        {
            string door = _lib.WriteFamily("Panel door.rfa", "OST_Doors", 900, 800);
            XDocument file = XDocument.Load(door);
            file.Root.Elements("familyParameter").Single(p => (string)p.Attribute("name") == "Mark").SetAttributeValue("instance", "false");
            file.Save(door);
            string catalog = Path.ChangeExtension(door, ".txt");
            File.WriteAllLines(catalog, new[] { ",Width##LENGTH##MILLIMETERS", "900 mm,900", "800 mm,800" });
            _lib.Run(ReaderMode.Read);
            var repository = new FamiliesXmlLibraryRepositoryFactory().Construct(_lib.Location);
            Families lib = repository.Load();
            ParameterData width = lib.Family[0].Types[0].Parameters.Single(p => p.ParameterName == "Width");
            ParameterData mark = lib.Family[0].Types[0].Parameters.Single(p => p.ParameterName == "Mark");
            var config = new SBSortMarkConfiguration { MarkParameter = mark, ParamsSortBy = { width }, ParamsNumberBy = { width } };
            config.SortMarkParts.Add(new NumberingPart<ParameterData>(AdditionalCalculatedParameterDataUtils.ConstructSortMarkNumberParameterData(), true) { Prefix = "D-" });
            var marks = new LibraryFamiliesRenumberer(_lib.DocH, _lib.Dialogs, new BrowserLibraryFixture.Progress())
                .RenumberElements(config, lib.Family, new AvailableTypeFiltersByParameterDataProvider(_lib.DocH).Provide(new[] { width, mark }));

            var numberer = new SortMarkFamiliesNumberer(_lib.DocH, new EventAggregator(), new BrowserViewModelTests.Executor(), _lib.Dialogs, new BrowserLibraryFixture.Progress());
            var result = (NumberingResult)Invoke(numberer, "WriteCalculatedMarks", mark, marks);
            Assert.Null(result.RenumberedFamilies.Single().RenumberingMessage);
            Assert.Equal(new[] { "900 mm=D-2", "800 mm=D-1" }, Marks(door));
            Assert.Equal(new[] { "900 mm,900,D-2", "800 mm,800,D-1" }, File.ReadAllLines(catalog).Skip(1));

            Invoke(numberer, "UpdateFamiliesInLibrary", repository, lib, result.RenumberedFamilies);
            Assert.Equal(new[] { "D-2", "D-1" }, _lib.Load().Family.Single().Types.Select(t => t.Parameters.Single(p => p.ParameterName == "Mark").ParameterValue));
        }

        [Fact]
        public void SortMark_gives_no_mark_to_a_type_lacking_a_value_of_a_mark_part_and_numbers_the_others()
        {
            _lib.WriteFamily("Narrow door.rfa", "OST_Doors", 600);
            _lib.WriteFamily("Wide door.rfa", "OST_Doors", 900);
            _lib.Run(ReaderMode.Read);
            List<oFamily> doors = _lib.Load().Family;
            ParameterData width = doors[0].Types[0].Parameters.Single(p => p.ParameterName == "Width");
            ParameterData code = new ParameterData("Code", "W", false, false) { BuiltInStorageType = StorageType.String };
            doors.Single(f => f.FamilyName == "Wide door").Types[0].Parameters.Add(code);
            ParameterData mark = new ParameterData("Mark", null, false, false) { BuiltInStorageType = StorageType.String };
            var config = new SBSortMarkConfiguration { MarkParameter = mark, ParamsSortBy = { width }, ParamsNumberBy = { width } };
            config.SortMarkParts.Add(new NumberingPart<ParameterData>(code) { Suffix = "-" });
            config.SortMarkParts.Add(new NumberingPart<ParameterData>(AdditionalCalculatedParameterDataUtils.ConstructSortMarkNumberParameterData(), true) { Prefix = "D" });
            var marks = new LibraryFamiliesRenumberer(_lib.DocH, _lib.Dialogs, new BrowserLibraryFixture.Progress())
                .RenumberElements(config, doors, new AvailableTypeFiltersByParameterDataProvider(_lib.DocH).Provide(new[] { width, code, mark }));

            // The narrow door has no Code: it gets no mark rather than a cut-off one.
            Assert.Equal(new[] { "900 mm W-D2" }, marks.MarkedItems.Select(m => m.Element.Name + " " + m.CalculatedMark));
        }

        [Fact]
        public void A_saved_SortMark_configuration_is_read_back_with_its_filters_in_their_slots()
        {
            string file = Path.Combine(_lib.Root, "SortMark.xml");
            var config = new SBSortMarkConfiguration();
            config.FilterRules.Filters[1] = new PersistedFilterWithBooleanOperation { FilterGuid = "width" };
            new XmlRepositoryFullReaderFactory<SBSortMarkConfiguration>().Construct(file).Save(config);
            SBSortMarkConfiguration read = new XmlRepositoryFullReaderFactory<SBSortMarkConfiguration>().Construct(file).Load();
            Assert.Equal(new[] { null, "width", null }, read.FilterRules.Filters.Select(f => f?.FilterGuid));
        }

        private static object Invoke(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        /// <summary>
        /// "type=mark" for each type of the family file that has a Mark value.
        /// </summary>
        private static string[] Marks(string file)
        {
            return XDocument.Load(file).Root.Elements("familyType")
                .SelectMany(t => t.Elements("value").Where(v => (string)v.Attribute("parameter") == "Mark").Select(v => (string)t.Attribute("name") + "=" + (string)v.Attribute("value")))
                .ToArray();
        }
    }
}
