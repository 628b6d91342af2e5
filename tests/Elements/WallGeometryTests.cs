using System;
using Autodesk.Revit.DB;
using BraveNo.ElementUtils;
using Xunit;

namespace Tests.Elements
{
    /// <summary>
    /// The faces of a wall that openings are placed on: a wrong side would put an opening on the
    /// other face of the wall.
    /// </summary>
    public class WallGeometryTests
    {
        private static Wall NewWall(Document doc, Curve curve, bool flipped)
        {
            var type = new WallType(doc) { Width = 1 };
            return new Wall(doc) { TypeId = type.Id, Location = new LocationCurve(curve), Flipped = flipped };
        }

        [Fact]
        public void Exterior_and_interior_curves_lie_on_the_wall_sides()
        {
            var doc = new Document();
            var wall = NewWall(doc, Line.CreateBound(XYZ.Zero, new XYZ(10, 0, 0)), false);
            var flipped = NewWall(doc, Line.CreateBound(XYZ.Zero, new XYZ(10, 0, 0)), true);

            Assert.Equal(1, HostObjectUtilities.GetHostThickness(wall));
            Assert.Equal(0.5, WallUtilities.GetWallExteriorLocationCurve(wall).GetEndPoint(0).Y, 9);
            Assert.Equal(-0.5, WallUtilities.GetWallInteriorLocationCurve(wall).GetEndPoint(1).Y, 9);
            Assert.Equal(-0.5, WallUtilities.GetWallExteriorLocationCurve(flipped).GetEndPoint(0).Y, 9);

            // An arc wall whose exterior faces its centre: the exterior arc is the smaller one.
            var arcWall = NewWall(doc, Arc.Create(new XYZ(10, 0, 0), new XYZ(-10, 0, 0), new XYZ(0, 10, 0)), false);
            Assert.Equal(9.5, ((Arc)WallUtilities.GetWallExteriorLocationCurve(arcWall)).Radius, 9);
            Assert.Equal(10.5, ((Arc)WallUtilities.GetWallInteriorLocationCurve(arcWall)).Radius, 9);
        }
    }
}
