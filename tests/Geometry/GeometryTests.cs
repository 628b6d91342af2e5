using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.GeometryParsers.BeamParsers.Implementations;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.GeometryAnalyzer.Providers.FrameVectorsProviders;
using BraveNo.GeometryAnalyzer.ValueObjects;
using Xunit;

namespace Tests.Geometry
{
    /// <summary>
    /// The geometry the openings rest on: a wrong sign or axis here puts an opening in the wrong
    /// place.
    /// </summary>
    public class GeometryTests
    {
        private static void Near(XYZ expected, XYZ actual) => Assert.True(expected.IsAlmostEqualTo(actual, 1e-6), $"{expected} != {actual}");

        /// <summary>A wall along +X, 0.5 thick (y from -0.25 to 0.25), 10 long, 3 high.</summary>
        private static Wall NewWall()
        {
            var wall = new Wall(new Document()) { Location = new LocationCurve(Line.CreateBound(XYZ.Zero, new XYZ(10, 0, 0))) };
            wall.AddGeometry(Solid.CreateBox(new BoundingBoxXYZ { Min = new XYZ(0, -0.25, 0), Max = new XYZ(10, 0.25, 3) }));
            return wall;
        }

        [Fact]
        public void A_point_is_projected_along_the_normal_of_a_sloped_plane()
        {
            Plane plane = PlaneUtils.NewPlane(new XYZ(0, 1, 1), new XYZ(0, 0, 1), true);
            XYZ point = new XYZ(2, 3, 4);

            XYZ projected = plane.PointProjectionOnPlane(point);

            Assert.True(PlaneUtils.IsPointOnPlane(projected, plane));
            Assert.True(VectorUtils.IsCollinearVectors(point - projected, plane.Normal, 1e-9));
            Assert.True(point.IsPointInFrontOfPlaneByNormal(plane, false));
            Assert.False(point.IsPointInFrontOfPlaneByNormal(PlaneUtils.NewPlane(plane.Normal.Negate(), plane.Origin), true));
            // Widths laid on the face keep their sense: X stays X, Z turns up the slope.
            Near(XYZ.BasisX, XYZ.BasisX.GetVectorOnPlane(plane));
            Near(new XYZ(0, -1, 1).Normalize(), XYZ.BasisZ.GetVectorOnPlane(plane));
        }

        [Fact]
        public void A_bound_line_meets_a_plane_only_between_its_ends()
        {
            Plane plane = PlaneUtils.NewPlane(XYZ.BasisZ, new XYZ(0, 0, 2));
            Line shortLine = Line.CreateBound(new XYZ(1, 1, 0), new XYZ(1, 1, 1));

            Assert.Null(IntersectionUtils.CurvePlaneIntersection(shortLine, plane, false));
            Near(new XYZ(1, 1, 2), IntersectionUtils.CurvePlaneIntersection(shortLine, plane, true));
            Near(new XYZ(1, 1, 2), plane.Intersect(LineUtils.NewLineUnbound(new XYZ(1, 1, 5), XYZ.BasisZ.Negate()), true));
            Assert.Null(IntersectionUtils.CurvePlaneIntersection(Line.CreateBound(XYZ.Zero, XYZ.BasisX), plane, true));
        }

        [Fact]
        public void A_duct_through_a_wall_meets_its_exterior_face_on_the_exterior_side()
        {
            Wall wall = NewWall();
            Line duct = Line.CreateBound(new XYZ(5, -5, 1.5), new XYZ(5, 5, 1.5));
            List<Face> faces = null;

            List<XYZ> hits = duct.FindIntersectionsMethod(wall, ref faces);

            Assert.Equal(2, hits.Count);
            Assert.Equal(new[] { -0.25, 0.25 }, hits.Select(p => Math.Round(p.Y, 9)).OrderBy(y => y));
            Assert.Equal(2, faces.Count);
            // The wall's exterior is Z x its direction, +Y; its exterior face is hit at y = 0.25.
            List<FaceInfo> exterior = FaceInfo.GetFacesInfo(wall, LayerType.Exterior);
            Near(XYZ.BasisY, exterior.Single().N);
            Near(new XYZ(5, 0.25, 1.5), FaceInfo.FindIntersections(duct, exterior).Single().Item2.Single());
            // A duct passing beside the wall hits no face.
            Assert.Empty(IntersectionUtils.FindIntersectionMethod(Line.CreateBound(new XYZ(11, -5, 1.5), new XYZ(11, 5, 1.5)), exterior.Single().F));
        }

        [Fact]
        public void A_walls_bounding_planes_hold_the_points_of_the_wall_only()
        {
            Wall wall = NewWall();
            FrameVectorBase frame = new HostObjectFrameVectorsProviderChainedFactory().Construct().Provide(wall);
            var faces = FaceInfo.GetFacesInfo(wall, LayerType.Exterior).Concat(FaceInfo.GetFacesInfo(wall, LayerType.Interior)).ToList();

            BoundingPlanes planes = new BoundingPlanesParser().Parse(frame.GetPV(frame.Normal), faces, Transform.Identity);

            Near(XYZ.BasisY, frame.Normal);
            Assert.True(planes.IsPointInside(new XYZ(5, 0.25, 1.5)));
            Assert.False(planes.IsPointInside(new XYZ(11, 0, 1.5)));
            Assert.False(planes.IsPointInside(new XYZ(5, 0, 3.5)));
            Assert.False(planes.IsPointInside(new XYZ(5, 0.5, 1.5)));
        }

        [Fact]
        public void A_line_crosses_an_element_box_as_a_solid_only_where_it_passes_through()
        {
            Solid box = NewWall().GetBoundingBox().GetBoundingBoxAsSolid();

            Curve through = box.IntersectWithCurve(Line.CreateBound(new XYZ(5, -5, 1.5), new XYZ(5, 5, 1.5)), new SolidCurveIntersectionOptions()).Single();
            Assert.Equal(0.5, through.Length, 9);
            Assert.Empty(box.IntersectWithCurve(Line.CreateBound(new XYZ(5, -5, 3.5), new XYZ(5, 5, 3.5)), new SolidCurveIntersectionOptions()));
        }

        [Fact]
        public void Faces_given_in_symbol_coordinates_are_hit_in_model_coordinates()
        {
            // The unit square on x = 0 (normal -X) of a symbol placed at (10, 0, 0) turned a quarter about Z.
            PlanarFace face = PlanarFace.Create(new List<IList<XYZ>> { new List<XYZ> { XYZ.Zero, new XYZ(0, 0, 1), new XYZ(0, 1, 1), new XYZ(0, 1, 0) } });
            Transform placement = Transform.CreateTranslation(new XYZ(10, 0, 0)) * Transform.CreateRotation(XYZ.BasisZ, Math.PI / 2);
            var info = new FaceInfo(face, null, null, placement);

            Near(XYZ.BasisY.Negate(), info.N);
            Line line = Line.CreateBound(new XYZ(9.5, -3, 0.5), new XYZ(9.5, 3, 0.5));
            Near(new XYZ(9.5, 0, 0.5), FaceInfo.FindIntersections(line, new List<FaceInfo> { info }).Single().Item2.Single());
            Assert.Empty(FaceInfo.FindIntersections(Line.CreateBound(new XYZ(8.5, -3, 0.5), new XYZ(8.5, 3, 0.5)), new List<FaceInfo> { info }));
        }

        [Fact]
        public void The_angle_on_a_plane_turns_the_first_vector_onto_the_second_about_the_normal()
        {
            Assert.Equal(Math.PI / 2, AngleUtils.GetAngleOnPlane(XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ), 9);
            Assert.Equal(3 * Math.PI / 2, AngleUtils.GetAngleOnPlane(XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ.Negate()), 9);
            // The opening inserter rotates the facing by this angle about the insertion normal.
            XYZ normal = new XYZ(1, 2, 3).Normalize(), facing = normal.CrossProduct(XYZ.BasisX).Normalize(), height = normal.CrossProduct(facing);
            double angle = AngleUtils.GetAngleOnPlane(facing, height, normal, true, false, false);
            Near(height, Transform.CreateRotation(normal, angle).OfVector(facing));
        }

        [Fact]
        public void Limiting_planes_give_the_corners_bottom_left_top_left_top_right_bottom_right()
        {
            Plane insertion = PlaneUtils.NewPlane(XYZ.BasisY, XYZ.Zero);
            var corners = new BoundingPlanes(PlaneUtils.NewPlane(XYZ.BasisX, XYZ.Zero), PlaneUtils.NewPlane(XYZ.BasisX, new XYZ(2, 0, 0)),
                PlaneUtils.NewPlane(XYZ.BasisZ, new XYZ(0, 0, 1)), PlaneUtils.NewPlane(XYZ.BasisZ, XYZ.Zero)).GetCornerPointsOfPlanesIntersectingPlane(insertion);

            Near(XYZ.Zero, corners[0]);
            Near(new XYZ(0, 0, 1), corners[1]);
            Near(new XYZ(2, 0, 1), corners[2]);
            Near(new XYZ(2, 0, 0), corners[3]);
            Line meet = insertion.PlanePlaneIntersection(PlaneUtils.NewPlane(XYZ.BasisZ, new XYZ(0, 0, 1)));
            Near(new XYZ(7, 0, 1), meet.GetPointProjected(new XYZ(7, 4, 1)));
        }
    }
}
