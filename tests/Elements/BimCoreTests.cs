using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.BimCore.Filtering;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.BimCore.Services.ElementFilterProviders;
using BraveNo.BimCore.Services.ElementProviders;
using BraveNo.BimCore.Services.GroupingKeys;
using BraveNo.BimCore.Services.Parameters;
using BraveNo.Common.Filtering.Implementations.FilterCriteria;
using BraveNo.Common.Grouping;
using BraveNo.Common.ValueConverter.Implementations;
using BraveNo.Common.ValueProviders.Implementations.Parameters;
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
        private static FamilyInstance Placed(Document doc, BuiltInCategory category, double z, string comment)
        {
            var instance = new FamilyInstance(doc) { BuiltInCategory = category, Location = new LocationPoint(new XYZ(0, 0, z)) };
            instance.AddParameter("Comments", comment);
            return instance;
        }

        [Fact]
        public void Elements_of_chosen_categories_are_filtered_and_grouped_by_a_parameter_and_by_level()
        {
            var project = new Document();
            new Level(project) { Name = "Ground", Elevation = 0 };
            new Level(project) { Name = "First", Elevation = 10 };
            var door = Placed(project, BuiltInCategory.OST_Doors, 1, "A");
            var window = Placed(project, BuiltInCategory.OST_Windows, 12, "B");
            Placed(project, BuiltInCategory.OST_GenericModel, 1, "A");
            var linked = new Document();
            var linkedDoor = Placed(linked, BuiltInCategory.OST_Doors, 1, "A");
            // The link is raised by 10, so its door stands on the first level of the project.
            new RevitLinkInstance(project) { LinkDocument = linked, Location = new LocationPoint(new XYZ(0, 0, 10)) };
            var docH = new DocumentContainer(new UIApplication(project.Application) { ActiveUIDocument = new UIDocument(project) });

            var elements = new ElementsProviderByCategories(new List<BuiltInCategory> { BuiltInCategory.OST_Doors, BuiltInCategory.OST_Windows },
                new CategoryNotTypeElementsFilterProvider()).Provide(docH.AllDocumentsInfo).ToList();
            Assert.Equal(new[] { door.Id, window.Id, linkedDoor.Id }, elements.Select(x => x.E.Id));

            var comments = new ParamInfosByElementsProvider(docH).Provide(elements).Single(x => x.Name == "Comments");
            comments.ParameterProvider.ParameterProvider = new ParameterByParameterNameProviderAndSharedOrNot(comments.Name, false);
            var filter = new ParameterValueIBimElemFilter
            {
                ValueProvider = comments.ParameterProvider,
                CriteriaComparer = EqualityCriterion<Element, Parameter>.CreateForStorageType(comments.ParamStorageType),
                CriteriaValueConverterToApi = new EmptyValueConverter(),
                Criteria = "A",
            };
            Assert.Equal(new[] { door.Id, linkedDoor.Id }, elements.Where(filter.Belongs).Select(x => x.E.Id));

            var keys = new GroupingKeyProvidersByParamInfoProvider<IBimElement>(new KeyValueFormatterProvider()).Provide(new[] { comments }).ToList();
            keys.Add(new LevelNamebyZKeyProvider<IBimElement>());
            var groups = new Grouper<IBimElement>(new GroupKeyConstructor<IBimElement>(keys)).Group(elements);
            Assert.Equal(new[] { "-A-Ground", "-B-First", "-A-First" }, groups.Select(x => x.Key));
        }
    }
}
