using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.BimCore.Filtering;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.BimCore.Models.Parameters;
using BraveNo.BimCore.Services.ElementFilterProviders;
using BraveNo.BimCore.Services.ElementPropertiesProviders;
using BraveNo.BimCore.Services.ElementProviders;
using BraveNo.BimCore.Services.GroupingKeys;
using BraveNo.BimCore.Services.Parameters;
using BraveNo.Common.Filtering.Implementations.FilterCriteria;
using BraveNo.Common.Grouping;
using BraveNo.Common.ValueConverter.Implementations;
using BraveNo.ElementExtentions;
using Xunit;

namespace Tests.Elements
{
    /// <summary>
    /// 026's job: elements of chosen categories over the project and its links, their parameter
    /// columns, filtered and grouped by a parameter value and grouped by level from their height.
    /// </summary>
    public class BimCoreTests
    {
        private static FamilyInstance Placed(Document doc, BuiltInCategory category, double z, string comment, double width)
        {
            var type = new FamilySymbol(doc) { BuiltInCategory = category };
            type.AddParameter("Width", width);
            var instance = new FamilyInstance(doc) { BuiltInCategory = category, TypeId = type.Id, Location = new LocationPoint(new XYZ(0, 0, z)) };
            instance.AddParameter("Comments", comment);
            return instance;
        }

        private static List<IBimElement> DoorsAndWindows(out DocumentContainer docH, out Element[] expected)
        {
            var project = new Document();
            new Level(project) { Name = "Ground", Elevation = 0 };
            new Level(project) { Name = "First", Elevation = 10 };
            var door = Placed(project, BuiltInCategory.OST_Doors, 1, "A", 3);
            var window = Placed(project, BuiltInCategory.OST_Windows, 12, "B", 4);
            Placed(project, BuiltInCategory.OST_GenericModel, 1, "A", 5);
            var linked = new Document();
            var linkedDoor = Placed(linked, BuiltInCategory.OST_Doors, 1, "A", 2.5);
            // The link is raised by 10, so its door stands on the first level of the project.
            new RevitLinkInstance(project) { LinkDocument = linked, Location = new LocationPoint(new XYZ(0, 0, 10)) };
            docH = new DocumentContainer(new UIApplication(project.Application) { ActiveUIDocument = new UIDocument(project) });
            expected = new Element[] { door, window, linkedDoor };
            return new ElementsProviderByCategories(new List<BuiltInCategory> { BuiltInCategory.OST_Doors, BuiltInCategory.OST_Windows },
                new CategoryNotTypeElementsFilterProvider()).Provide(docH.AllDocumentsInfo).ToList();
        }

        /// <summary>Filters the elements on Comments "A" and groups them by Width (and the keys added).</summary>
        private static void AssertFilteredAndGrouped(List<IBimElement> elements, IEnumerable<ParamInfo> columns, Element[] expectedFiltered,
            string[] expectedGroups, params IKeyProvider<IBimElement>[] moreKeys)
        {
            var comments = columns.First(x => x?.Name == "Comments");
            var filter = new ParameterValueIBimElemFilter
            {
                ValueProvider = comments.ParameterProvider,
                CriteriaComparer = EqualityCriterion<Element, Parameter>.CreateForStorageType(comments.ParamStorageType),
                CriteriaValueConverterToApi = new EmptyValueConverter(),
                Criteria = "A",
            };
            Assert.Equal(expectedFiltered.Select(x => x.Id), elements.Where(filter.Belongs).Select(x => x.E.Id));

            var keys = new GroupingKeyProvidersByParamInfoProvider<IBimElement>(new KeyValueFormatterProvider())
                .Provide(new[] { columns.First(x => x?.Name == "Width") }).Concat(moreKeys).ToList();
            var groups = new Grouper<IBimElement>(new GroupKeyConstructor<IBimElement>(keys)).Group(elements);
            Assert.Equal(expectedGroups, groups.Select(x => x.Key));
        }

        [Fact]
        public void Elements_of_chosen_categories_are_filtered_and_grouped_by_their_parameter_columns_and_by_level()
        {
            var elements = DoorsAndWindows(out var docH, out var e);
            Assert.Equal(e.Select(x => x.Id), elements.Select(x => x.E.Id));

            AssertFilteredAndGrouped(elements, new ParamInfosByElementsProvider(docH).Provide(elements), new[] { e[0], e[2] },
                new[] { "-3-Ground", "-4-First", "-2.5-First" }, new LevelNamebyZKeyProvider<IBimElement>());
        }

        [Fact]
        public void Elements_are_filtered_and_grouped_through_the_parameter_infos_of_ParamInfoProvider()
        {
            var elements = DoorsAndWindows(out var docH, out var e);
            var columns = new ElementsParametersInfoProviderLazy(new ParamInfoProvider(docH.Doc, new ParameterValueProviderFactory(), null),
                new ElementInstanceParametersProvider(), new ElementTypeParametersProvider(), new FamilyParametersProvider()).Provide(elements).ToList();

            AssertFilteredAndGrouped(elements, columns, new[] { e[0], e[2] }, new[] { "-3", "-4", "-2.5" });
        }

        [Fact]
        public void Levels_by_height_are_the_project_s_when_the_first_element_is_from_a_link()
        {
            var elements = DoorsAndWindows(out _, out _).OrderBy(x => x.DocInst == null).ToList();
            var levelName = new LevelNamebyZProvider();

            Assert.Equal(new object[] { "First", "Ground", "First" }, elements.Select(levelName.Provide));
        }
    }
}
