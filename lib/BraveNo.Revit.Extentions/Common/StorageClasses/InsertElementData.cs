using System.Xml.Serialization;
using Autodesk.Revit.DB;

using BraveNo.Geometry;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;

namespace BraveNo.Revit.Extentions.Common.StorageClasses
{
    /// <summary>
    /// Section profile of an element read from its geometry.
    /// </summary>
    public enum Shape
    {
        round,
        rectangular,
        oval,
    }

    /// <summary>
    /// What an opening needs of an element known only by its geometry (an IFC or DirectShape
    /// element): its axis end points, section shape and sizes, and width/height directions. Stored
    /// with a pair are the category, shape and sizes; the element, points and directions are read
    /// again from the model.
    /// </summary>
    public class InsertElementData
    {
        [XmlIgnore]
        public Element CreatedFrom { get; set; }

        public BuiltInCategory Category { get; set; }

        [XmlIgnore]
        public PointsPair LocationPoints { get; set; }

        public Shape Shape { get; set; }

        /// <summary>Diameter of a round section, else its first side.</summary>
        public double Dimention0 { get; set; }

        /// <summary>Second side of the section.</summary>
        public double Dimention1 { get; set; }

        [XmlIgnore]
        public MepCurveWHVectors WHVectors { get; set; }
    }
}
