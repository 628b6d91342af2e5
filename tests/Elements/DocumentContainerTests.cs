using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.ElementExtentions;
using Xunit;

namespace Tests.Elements
{
    /// <summary>
    /// The current project and its links as DocumentContainer gives them to the add-ins.
    /// </summary>
    public class DocumentContainerTests
    {
        private static DocumentContainer ProjectWithLink(out Document project, out Document linked)
        {
            project = new Document();
            linked = new Document();
            // The link stands at (10, 0, 0), turned a quarter turn about Z.
            new RevitLinkInstance(project) { LinkDocument = linked, Location = new LocationPoint(new XYZ(10, 0, 0)) { Rotation = Math.PI / 2 } };
            var uiApp = new UIApplication(project.Application) { ActiveUIDocument = new UIDocument(project) };
            return new DocumentContainer(uiApp);
        }

        [Fact]
        public void Link_coordinates_are_carried_into_the_project_and_back()
        {
            var container = ProjectWithLink(out var project, out var linked);

            var infos = container.AllDocumentsInfo;
            Assert.Equal(new[] { project, linked }, infos.Select(x => x.Doc));
            Assert.Null(infos[0].LinkDocInst);
            var link = infos[1];

            AssertEqual(new XYZ(10, 1, 0), link.OfPointInMainDocument(new XYZ(1, 0, 0)));
            AssertEqual(new XYZ(0, 1, 0), link.OfVectorInMainDocument(new XYZ(1, 0, 0)));
            AssertEqual(new XYZ(1, 0, 0), link.OfVectorInInstance(new XYZ(0, 1, 0)));
            AssertEqual(new XYZ(1, 0, 0), infos[0].OfPointInMainDocument(new XYZ(1, 0, 0)));
            Assert.Same(link, DocumentInfo.GetLinkedDocument(infos, link.LinkDocInst.UniqueId));
        }

        [Fact]
        public void A_link_placed_twice_is_listed_once_unless_every_instance_is_asked_for()
        {
            ProjectWithLink(out var project, out var linked);
            new RevitLinkInstance(project) { LinkDocument = linked, Location = new LocationPoint(new XYZ(50, 0, 0)) };
            var uiApp = new UIApplication(project.Application) { ActiveUIDocument = new UIDocument(project) };

            Assert.Equal(2, new DocumentContainer(uiApp).AllDocumentsInfo.Count);
            var all = new DocumentContainer(uiApp, true);
            Assert.Equal(3, all.AllDocumentsInfo.Count);
            Assert.Equal(new[] { project, linked }, all.AllDocuments);
            AssertEqual(new XYZ(51, 0, 0), all.AllDocumentsInfo[2].OfPointInMainDocument(new XYZ(1, 0, 0)));
        }

        [Fact]
        public void A_transaction_committed_with_roll_back_leaves_the_project_unchanged()
        {
            var container = ProjectWithLink(out var project, out _);
            var count = new FilteredElementCollector(project).GetElementCount();

            container.StartTransaction("add");
            new Level(project);
            Assert.Equal(TransactionStatus.RolledBack, container.CommitTransaction(true));
            Assert.Equal(count, new FilteredElementCollector(project).GetElementCount());

            container.StartTransaction("add");
            var level = new Level(project);
            Assert.Equal(TransactionStatus.Committed, container.CommitTransaction(false));
            Assert.NotNull(project.GetElement(level.Id));
        }

        private static void AssertEqual(XYZ expected, XYZ actual)
        {
            Assert.True(expected.IsAlmostEqualTo(actual), expected + " expected, got " + actual);
        }
    }
}
