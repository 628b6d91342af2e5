using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Common.Excecutors.Implementations;
using BraveNo.Common.Ordering.Implementations;
using Xunit;

namespace Tests.Vendor
{
    public class OrderingAndExecutorTests
    {
        [Fact]
        public void Elements_are_ordered_by_id_and_the_empty_order_keeps_the_list()
        {
            var doc = new Document();
            var walls = Enumerable.Range(0, 4).Select(_ => (Element)new Wall(doc)).ToList();
            var shuffled = new List<Element> { walls[2], walls[0], walls[3], walls[1] };

            Assert.Equal(walls, new OrderByElementsId().Order(shuffled));
            Assert.Equal(walls[2], shuffled[0]);
            Assert.Same(shuffled, new OrderByElementsEmpty().Order(shuffled));
            Assert.Null(new OrderByElementsId().Order(null));
        }

        [Fact]
        public void The_action_executor_runs_one_task_per_idle_moment_and_drains_after_dispose()
        {
            var uiApp = new UIApplication(new Application());
            var executor = new ActionExecutor(uiApp);
            var done = new List<int>();
            executor.Execute(() => done.Add(1));
            executor.Execute(() => throw new System.InvalidOperationException());
            executor.Execute(() => done.Add(3));
            executor.Execute(() => done.Add(4));

            uiApp.RaiseIdling();
            Assert.Equal(new[] { 1 }, done);
            uiApp.RaiseIdling();
            uiApp.RaiseIdling();
            Assert.Equal(new[] { 1, 3 }, done);

            executor.Dispose();
            uiApp.RaiseIdling();
            Assert.Equal(new[] { 1, 3, 4 }, done);
            executor.Execute(() => done.Add(5));
            uiApp.RaiseIdling();
            Assert.Equal(new[] { 1, 3, 4 }, done);
        }
    }
}
