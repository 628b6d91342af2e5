using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.Analyzers;

namespace BraveNo.ElementUtils
{
    /// <summary>
    /// Location and section of structural framing (beams): section sizes come from the "b" (width)
    /// and "h" (height) parameters of the beam or its type.
    /// </summary>
    public static class BeamUtils
    {
        private const double Tolerance = 1e-9;

        public static Curve GetLocationCurveForBeam(Element beam)
        {
            return (beam?.Location as LocationCurve)?.Curve;
        }

        /// <summary>
        /// The beam's axis through the middle of its section: the location curve (on the beam's
        /// top) lowered by half the height when fromTop; the location curve itself otherwise.
        /// </summary>
        public static Curve GetCenterline(Element beam, bool fromTop)
        {
            var curve = GetLocationCurveForBeam(beam);
            var h = GetH(beam);
            if (curve == null || !fromTop || h == null)
            {
                return curve;
            }
            return curve.CreateTransformed(Transform.CreateTranslation(-XYZ.BasisZ * (h.Value / 2)));
        }

        /// <summary>
        /// The unit direction of the beam's location line; null without one.
        /// </summary>
        public static XYZ GetBeamLocationLineVector(Element beam)
        {
            var curve = GetLocationCurveForBeam(beam);
            return curve == null ? null : (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
        }

        /// <summary>
        /// The section's width direction (horizontal, across the beam) and height direction.
        /// </summary>
        public static void GetSideVectors(Element beam, ref XYZ widthVector, ref XYZ heightVector)
        {
            var direction = GetBeamLocationLineVector(beam);
            if (direction == null)
            {
                return;
            }
            var across = XYZ.BasisZ.CrossProduct(direction);
            widthVector = across.IsZeroLength() ? XYZ.BasisX : across.Normalize();
            heightVector = direction.CrossProduct(widthVector).Normalize();
        }

        /// <summary>
        /// True when the line runs along the beam's location line.
        /// </summary>
        public static bool CheckLocationLineColinearityWithBeamLocationLine(Line line, Element beam)
        {
            var direction = GetBeamLocationLineVector(beam);
            return direction != null && line != null && line.Direction.CrossProduct(direction).GetLength() < 1e-6;
        }

        public static double? GetH(Element beam) => Size(beam, "h");

        public static double? GetB(Element beam) => Size(beam, "b");

        private static double? Size(Element beam, string name)
        {
            if (beam == null)
            {
                return null;
            }
            var parameter = beam.LookupParameter(name) ?? beam.Document.GetElement(beam.GetTypeId())?.LookupParameter(name);
            return parameter != null && parameter.StorageType == StorageType.Double && parameter.AsDouble() > Tolerance ? parameter.AsDouble() : (double?)null;
        }

        /// <summary>
        /// Where the line enters and leaves the beam: the first and last of its crossings with the
        /// beam's faces along the line, with those faces (in the beam's own coordinates).
        /// </summary>
        public static void GetOuterIntersectionDataFromBeam(UIApplication uiApp, Element beam, Line line,
            ref List<XYZ> intersectingPoints, ref List<Tuple<Face, Transform>> intersectingFaces)
        {
            var hits = new List<Tuple<XYZ, Face>>();
            foreach (Solid solid in SolidUtilities.GetVisibleSolids(beam, Transform.Identity))
            {
                foreach (Face face in solid.Faces)
                {
                    hits.AddRange(IntersectionUtils.FindIntersectionMethod(line, face).Select(p => Tuple.Create(p, face)));
                }
            }
            intersectingPoints = new List<XYZ>();
            intersectingFaces = new List<Tuple<Face, Transform>>();
            if (hits.Count == 0)
            {
                return;
            }
            var ordered = hits.OrderBy(h => (h.Item1 - line.Origin).DotProduct(line.Direction)).ToList();
            foreach (var hit in new[] { ordered.First(), ordered.Last() }.Distinct())
            {
                intersectingPoints.Add(hit.Item1);
                intersectingFaces.Add(Tuple.Create(hit.Item2, Transform.Identity));
            }
        }
    }
}
