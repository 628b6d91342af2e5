using Autodesk.Revit.DB;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer.Enums;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.GeometryAnalyzer.Models
{
    /// <summary>
    /// Which faces of a host are meant, or which side of it a line met first.
    /// </summary>
    public enum LayerType
    {
        Interior,
        Exterior,
        Top,
        Bottom,
        Flipped,
        Unflipped,
    }

    /// <summary>
    /// The outline of an opening on a plane: corners, extremes, centre and directions.
    /// </summary>
    public class BoundaryPoints
    {
        public double W { get; set; }
        public double H { get; set; }
        public double Depth { get; set; }
        public XYZ BLP { get; set; }
        public XYZ TLP { get; set; }
        public XYZ TRP { get; set; }
        public XYZ BRP { get; set; }
        public XYZ BCP { get; set; }
        public XYZ TCP { get; set; }
        public XYZ C { get; set; }
        public XYZ LeftToRightV { get; set; }
        public XYZ BottomToTop { get; set; }
        public List<XYZ> TessalatedPoints { get; set; }

        /// <summary>
        /// The corners, extremes and tessellated points that are set.
        /// </summary>
        public List<XYZ> AllPoints
        {
            get
            {
                var points = new List<XYZ>() { BLP, TLP, TRP, BRP, BCP, TCP };
                if (TessalatedPoints != null)
                    points.AddRange(TessalatedPoints);
                return points.Where(p => p != null).ToList();
            }
        }

        /// <summary>
        /// A copy with every point moved by the transform and the directions turned by it.
        /// </summary>
        public BoundaryPoints CreateOffseted(Transform transform)
        {
            XYZ P(XYZ p) => p == null ? null : transform.OfPoint(p);
            XYZ V(XYZ v) => v == null ? null : transform.OfVector(v);
            return new BoundaryPoints()
            {
                W = W, H = H, Depth = Depth,
                BLP = P(BLP), TLP = P(TLP), TRP = P(TRP), BRP = P(BRP), BCP = P(BCP), TCP = P(TCP), C = P(C),
                LeftToRightV = V(LeftToRightV), BottomToTop = V(BottomToTop),
                TessalatedPoints = TessalatedPoints?.Select(transform.OfPoint).ToList(),
            };
        }
    }

    /// <summary>
    /// What is known of one cut before it is parsed: its kind, side, the detail element that
    /// makes it and the beam faces it leaves.
    /// </summary>
    public class CutInfo
    {
        public CutType Type { get; set; }
        public CutPosition Position { get; set; }
        public Element CuttingElement { get; set; }
        public List<FaceInfo> CutFaces { get; set; } = new List<FaceInfo>();
    }
}

namespace BraveNo.GeometryAnalyzer.DataClasses
{
    /// <summary>
    /// The space an opening instance takes in its host.
    /// </summary>
    public class HostOpening
    {
        /// <summary>
        /// The outline of the opening's box in model coordinates; null when it has none.
        /// </summary>
        public Outline OpeningOutline { get; private set; }

        public HostOpening(FamilyInstance opening)
        {
            OpeningOutline = opening.GetBoundingBox().GetOutline();
        }
    }
}
