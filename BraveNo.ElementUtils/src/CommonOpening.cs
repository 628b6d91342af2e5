using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using BraveNo.ElementExtentions;
using BraveNo.Geometry;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;

namespace BraveNo.ElementUtils
{
    /// <summary>
    /// Openings and where a cutting line crosses a host. Openings are face-based generic model
    /// instances.
    /// </summary>
    public static class CommonOpening
    {
        public static bool IsOpening(this Element element)
        {
            return element is FamilyInstance && element.Category != null
                && element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel;
        }

        public static bool IsOpening(ElementInfoCS elementInfo)
        {
            return IsOpening(elementInfo?.Element);
        }

        /// <summary>
        /// The points where the line meets the host's faces, and those faces.
        /// </summary>
        public static List<XYZ> FindIntersectionsMethod(Line line, Element host, ref List<Face> intersectingFaces, UIApplication uiApp)
        {
            return line.FindIntersectionsMethod(host, ref intersectingFaces, uiApp);
        }

        /// <summary>
        /// Where the line crosses the planes of the host's faces within those faces: the points, one
        /// each, and the faces crossed.
        /// </summary>
        public static void FindIntersectionDataByPlanes(Element host, ref List<Face> intersectingFaces, Line line, ref List<XYZ> intersectionPoints)
        {
            var faces = new List<Face>();
            var points = new List<XYZ>();
            if (host != null && line != null)
            {
                foreach (Face face in host.GetFacesAll())
                {
                    var hits = IntersectionUtils.FindIntersectionMethod(line, face)
                        .Where(p => !points.Any(x => x.IsAlmostEqualTo(p))).ToList();
                    if (hits.Count > 0)
                    {
                        points.AddRange(hits);
                        faces.Add(face);
                    }
                }
            }
            intersectingFaces = faces;
            intersectionPoints = points;
        }

        public static void FindIntersectionDataByPlanes(UIApplication uiApp, Element host, Line line, ref List<XYZ> intersectionPoints)
        {
            List<Face> faces = null;
            FindIntersectionDataByPlanes(host, ref faces, line, ref intersectionPoints);
        }

        /// <summary>
        /// The value of a face-based instance's rotation that turns its width (hand) direction onto
        /// the given width vector, about the face's normal.
        /// </summary>
        public static double GetFamilyRotateAngle(XYZ widthVector, FamilyInstance familyInstance)
        {
            if (widthVector == null || familyInstance == null)
            {
                return 0;
            }
            XYZ normal = familyInstance.GetTransform().BasisZ;
            XYZ onFace = widthVector - normal * widthVector.DotProduct(normal);
            return onFace.IsZeroLength() ? 0 : familyInstance.HandOrientation.AngleOnPlaneTo(onFace, normal);
        }

        public static double GetFamilyRotateAngle(MepCurveWHVectors vectors, FamilyInstance familyInstance)
        {
            return GetFamilyRotateAngle(vectors?.WidthVector, familyInstance);
        }

        /// <summary>
        /// The face an opening in a roof or floor goes on: of the faces crossed, the upward one
        /// crossed highest; insertionPoint becomes its crossing point. Null without faces.
        /// </summary>
        public static Face GetPointAndFaceForRoofFloor(List<Face> intersectingFaces, List<XYZ> intersectingPoints, ref XYZ insertionPoint)
        {
            if (intersectingFaces == null || intersectingFaces.Count == 0)
            {
                return null;
            }
            var crossings = intersectingFaces
                .Select(f => new { Face = f, Point = intersectingPoints?.FirstOrDefault(p => f.IsPointOnFace(p)) })
                .Where(c => c.Point != null).ToList();
            var top = crossings.Where(c => (c.Face.GetNormal()?.Z ?? 0) > 0).OrderByDescending(c => c.Point.Z).FirstOrDefault()
                ?? crossings.OrderByDescending(c => c.Point.Z).FirstOrDefault();
            if (top == null)
            {
                return intersectingFaces[0];
            }
            insertionPoint = top.Point;
            return top.Face;
        }

        /// <summary>
        /// Of the two faces a cut crosses (first the one it enters), the points the planes through
        /// them are built on and their normal, all in the project's coordinates. Left null without two
        /// planar faces.
        /// </summary>
        public static void ExtractTopBottomFacesForPlaneCreation(List<Tuple<Face, Transform>> intersectingFaces,
            ref XYZ entryFacePoint, ref XYZ exitFacePoint, ref XYZ faceNormal)
        {
            var planar = intersectingFaces?.Where(f => f.Item1 is PlanarFace).ToList();
            if (planar == null || planar.Count < 2)
            {
                return;
            }
            Transform entryTransform = planar[0].Item2 ?? Transform.Identity;
            Transform exitTransform = planar[1].Item2 ?? Transform.Identity;
            entryFacePoint = entryTransform.OfPoint(((PlanarFace)planar[0].Item1).Origin);
            exitFacePoint = exitTransform.OfPoint(((PlanarFace)planar[1].Item1).Origin);
            faceNormal = entryTransform.OfVector(((PlanarFace)planar[0].Item1).FaceNormal);
        }

        /// <summary>
        /// The full width and height of a cut through a host of the given thickness, from the cut's
        /// half width and half height and the run of the cut across (horizontalDelta) and up
        /// (verticalDistance) the host: each half grows with the slant and the run is added.
        /// </summary>
        public static void GetWHRecalculated(double halfWidth, double halfHeight, double horizontalDelta, double verticalDistance,
            double hostThickness, out double height, out double width)
        {
            double w = halfWidth * horizontalDelta / hostThickness;
            width = Math.Sqrt(Math.Pow(halfWidth, 2) + Math.Pow(w, 2)) * 2 + horizontalDelta;
            double halfHeightSlanted = halfHeight;
            if (verticalDistance > 0.001)
            {
                double h = halfHeight * verticalDistance / hostThickness;
                halfHeightSlanted = Math.Sqrt(Math.Pow(halfHeight, 2) + Math.Pow(h, 2));
            }
            height = halfHeightSlanted * 2 + verticalDistance;
        }

        /// <summary>
        /// Where the line, run through the whole column (lengthened past its box at both ends), enters
        /// and leaves it: as BeamUtils.GetOuterIntersectionDataFromBeam; additionalData holds every
        /// crossing with its face, null when there is none.
        /// </summary>
        public static void GetOuterIntersectionDataFromBeamByColumn(UIApplication uiApp, Element host, Line line,
            ref List<XYZ> intersectingPoints, ref List<Tuple<Face, Transform>> intersectingFaces, ref List<PointAndFace> additionalData)
        {
            var box = host?.get_BoundingBox(null);
            double extension = box == null ? 0 : box.Max.DistanceTo(box.Min);
            Line through = extension > 0 ? line.LengthenLine(extension, extension) : line;
            BeamUtils.GetOuterIntersectionDataFromBeam(uiApp, host, through, ref intersectingPoints, ref intersectingFaces);
            var crossings = new List<PointAndFace>();
            foreach (Face face in host.GetFacesAll())
            {
                crossings.AddRange(IntersectionUtils.FindIntersectionMethod(through, face).Select(p => new PointAndFace(p, face)));
            }
            additionalData = crossings.Count == 0 ? null : crossings;
        }
    }
}
