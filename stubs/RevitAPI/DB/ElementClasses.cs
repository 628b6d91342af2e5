// Stand-in for the host's API (Revit): the element classes (instances, host objects, MEP curves, views, levels...).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Instance : Element
    {
        public Instance(Document document) : base(document) { }

        /// <summary>The instance's placement: its location point and rotation about Z.</summary>
        public virtual Transform GetTransform()
        {
            XYZ origin = (Location as LocationPoint)?.Point ?? (Location as LocationCurve)?.Curve.GetEndPoint(0) ?? XYZ.Zero;
            double rotation = (Location as LocationPoint)?.Rotation ?? 0;
            XYZ x = new XYZ(Math.Cos(rotation), Math.Sin(rotation), 0);
            return new Transform(origin, x, XYZ.BasisZ.CrossProduct(x), XYZ.BasisZ);
        }

        public Transform GetTotalTransform() => GetTransform();
    }

    public partial class FamilyInstance : Instance
    {
        internal ElementId hostId = ElementId.InvalidElementId;
        internal ElementId superComponentId = ElementId.InvalidElementId;

        public FamilyInstance(Document document) : base(document) { }

        public FamilySymbol Symbol
        {
            get => Document.GetElement(GetTypeId()) as FamilySymbol;
            set => TypeId = value.Id;
        }

        public Element Host
        {
            get => Document.GetElement(hostId);
            set => hostId = value?.Id ?? ElementId.InvalidElementId;
        }

        public Reference HostFace { get; set; }

        public Element SuperComponent
        {
            get => Document.GetElement(superComponentId);
            set => superComponentId = value?.Id ?? ElementId.InvalidElementId;
        }

        public Structure.StructuralType StructuralType { get; set; } = Structure.StructuralType.NonStructural;
        public bool FacingFlipped { get; set; }
        public bool HandFlipped { get; set; }

        /// <summary>Stand-in: the host face's normal, the Z axis of an instance placed on a face (null: placed upright).</summary>
        public XYZ HostFaceNormal { get; set; }

        /// <summary>Stand-in: the direction given when placed on a face, its X axis before rotation.</summary>
        public XYZ ReferenceDirection { get; set; }

        private XYZ Normal => HostFaceNormal ?? XYZ.BasisZ;

        private XYZ BaseHand
        {
            get
            {
                if (Location is LocationCurve curve) return (curve.Curve.GetEndPoint(1) - curve.Curve.GetEndPoint(0)).Normalize();
                double rotation = (Location as LocationPoint)?.Rotation ?? 0;
                if (HostFaceNormal == null) return new XYZ(Math.Cos(rotation), Math.Sin(rotation), 0);
                return Transform.CreateRotation(HostFaceNormal, rotation).OfVector(ReferenceDirection ?? Plane.CreateByNormalAndOrigin(HostFaceNormal, XYZ.Zero).XVec);
            }
        }

        public XYZ HandOrientation => HandFlipped ? BaseHand.Negate() : BaseHand;
        public XYZ FacingOrientation => FacingFlipped ? Normal.CrossProduct(BaseHand).Negate() : Normal.CrossProduct(BaseHand);

        /// <summary>An instance on a face keeps its rotation about the face normal and turns its axes instead.</summary>
        internal override void ApplyTransform(Transform transform)
        {
            double rotation = (Location as LocationPoint)?.Rotation ?? 0;
            base.ApplyTransform(transform);
            if (HostFaceNormal == null) return;
            ((LocationPoint)Location).Rotation = rotation;
            HostFaceNormal = transform.OfVector(HostFaceNormal);
            if (ReferenceDirection != null) ReferenceDirection = transform.OfVector(ReferenceDirection);
        }

        public bool flipFacing()
        {
            Document.CheckModifiable();
            FacingFlipped = !FacingFlipped;
            return true;
        }

        public bool flipHand()
        {
            Document.CheckModifiable();
            HandFlipped = !HandFlipped;
            return true;
        }

        public override Transform GetTransform()
        {
            Transform transform = base.GetTransform();
            return new Transform(transform.Origin, HandOrientation, FacingOrientation, Normal);
        }
    }

    public partial class HostObject : Element
    {
        public HostObject(Document document) : base(document) { }
    }

    public partial class HostObjAttributes : ElementType
    {
        public HostObjAttributes(Document document) : base(document) { }

        public double Width { get; set; }

        public CompoundStructure GetCompoundStructure() => new CompoundStructure(Width);
    }

    public partial class CompoundStructure
    {
        private readonly double width;

        internal CompoundStructure(double width) { this.width = width; }

        public double GetWidth() => width;
    }

    public partial class CurtainGrid
    {
        internal CurtainGrid() { }
    }

    public partial class Wall : HostObject
    {
        public Wall(Document document) : base(document) { BuiltInCategory = BuiltInCategory.OST_Walls; }

        public WallType WallType => Document.GetElement(GetTypeId()) as WallType;
        public bool Flipped { get; set; }
        public double Width => WallType?.Width ?? 0;

        /// <summary>The exterior side: Z × the wall's direction, reversed when flipped.</summary>
        public XYZ Orientation
        {
            get
            {
                Curve curve = (Location as LocationCurve)?.Curve;
                if (curve == null) return XYZ.BasisY;
                XYZ side = XYZ.BasisZ.CrossProduct((curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize());
                return Flipped ? side.Negate() : side;
            }
        }

        public CurtainGrid CurtainGrid => WallType?.Kind == WallKind.Curtain ? new CurtainGrid() : null;

        public void Flip()
        {
            Document.CheckModifiable();
            Flipped = !Flipped;
        }
    }

    public partial class WallType : HostObjAttributes
    {
        public WallType(Document document) : base(document) { BuiltInCategory = BuiltInCategory.OST_Walls; }

        public WallKind Kind { get; set; }
    }

    public partial class FaceWall : HostObject
    {
        public FaceWall(Document document) : base(document) { }
    }

    public partial class CeilingAndFloor : HostObject
    {
        public CeilingAndFloor(Document document) : base(document) { }
    }

    public partial class Floor : CeilingAndFloor
    {
        public Floor(Document document) : base(document) { BuiltInCategory = BuiltInCategory.OST_Floors; }
    }

    public partial class RoofBase : HostObject
    {
        public RoofBase(Document document) : base(document) { BuiltInCategory = BuiltInCategory.OST_Roofs; }
    }

    public partial class RoofType : HostObjAttributes
    {
        public RoofType(Document document) : base(document) { BuiltInCategory = BuiltInCategory.OST_Roofs; }
    }

    /// <summary>A duct, pipe, cable tray or conduit: a location curve with a section and two end connectors.</summary>
    public partial class MEPCurve : Element
    {
        public MEPCurve(Document document) : base(document) { }

        public double Diameter { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public ConnectorProfileType Shape { get; set; } = ConnectorProfileType.Round;

        public ConnectorManager ConnectorManager => new ConnectorManager(this);
    }

    public partial class InsulationLiningBase : Element
    {
        public InsulationLiningBase(Document document) : base(document) { }

        public ElementId HostElementId { get; set; } = ElementId.InvalidElementId;
        public double Thickness { get; set; }
    }

    public partial class ConnectorManager
    {
        private readonly Element owner;

        internal ConnectorManager(Element owner) { this.owner = owner; }

        public Element Owner => owner;

        /// <summary>The curve's two end connectors, their Z axes pointing out of the curve.</summary>
        public ConnectorSet Connectors
        {
            get
            {
                if (owner is FamilyInstance instance) return instance.FamilyConnectors();
                var set = new ConnectorSet();
                Curve curve = (owner.Location as LocationCurve)?.Curve;
                if (curve == null) return set;
                for (int end = 0; end < 2; end++)
                {
                    XYZ point = curve.GetEndPoint(end);
                    XYZ outward = (point - curve.GetEndPoint(1 - end)).Normalize();
                    Plane plane = Plane.CreateByNormalAndOrigin(outward, point);
                    set.Insert(new Connector(owner, end, new Transform(point, plane.XVec, plane.YVec, outward)));
                }
                return set;
            }
        }
    }

    public partial class Connector
    {
        internal Connector(Element owner, int id, Transform coordinateSystem)
        {
            Owner = owner; Id = id; CoordinateSystem = coordinateSystem;
        }

        public Element Owner { get; }
        public int Id { get; }
        public Transform CoordinateSystem { get; }
        public XYZ Origin => CoordinateSystem.Origin;
        public ConnectorProfileType Shape => Owner is MEPCurve curve ? curve.Shape : ((FamilyInstance)Owner).Symbol.ConnectorShape;
        public double Radius { get => Size(0); set => SetSize(0, value); }
        public double Width { get => Size(1); set => SetSize(1, value); }
        public double Height { get => Size(2); set => SetSize(2, value); }
    }

    public partial class ConnectorSet : System.Collections.IEnumerable
    {
        private readonly List<Connector> items = new List<Connector>();

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Connector item) { items.Add(item); return true; }
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public partial class DirectShape : Element
    {
        public DirectShape(Document document) : base(document) { }
    }

    /// <summary>An instance of a linked model; its document is opened from the link's path.</summary>
    public partial class RevitLinkInstance : Instance
    {
        public RevitLinkInstance(Document document) : base(document) { }

        public Document LinkDocument { get; set; }

        public Document GetLinkDocument() => LinkDocument;
    }

    public partial class Level : Element
    {
        public Level(Document document) : base(document) { }

        public double Elevation { get; set; }
        public double ProjectElevation => Elevation;
    }

    public partial class Material : Element
    {
        public Material(Document document) : base(document) { BuiltInCategory = BuiltInCategory.OST_Materials; }

        public Color Color { get; set; }
    }

    public partial class View : Element
    {
        public View(Document document) : base(document) { }

        public int Scale { get; set; } = 100;
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Fine;
        public bool IsTemplate => false;
    }

    public partial class TableView : View
    {
        public TableView(Document document) : base(document) { }
    }

    public partial class ViewSchedule : TableView
    {
        public ViewSchedule(Document document) : base(document) { }
    }

    public partial class SchedulableField
    {
        public SchedulableField(ElementId parameterId) { ParameterId = parameterId; }

        public ElementId ParameterId { get; }
    }

    public partial class ScheduleSortGroupField
    {
        public ScheduleSortGroupField(ScheduleSortOrder sortOrder) { SortOrder = sortOrder; }

        public ScheduleSortOrder SortOrder { get; set; }
    }

    public partial class FillPatternElement : Element
    {
        public FillPatternElement(Document document) : base(document) { }
    }

    public partial class LinePattern
    {
        public LinePattern(string name) { Name = name; }

        public string Name { get; set; }
    }

    public partial class LinePatternElement : Element
    {
        public LinePatternElement(Document document) : base(document) { }

        public LinePattern GetLinePattern() => new LinePattern(Name);

        public static LinePattern GetLinePattern(Document document, ElementId id) => (document.GetElement(id) as LinePatternElement)?.GetLinePattern();
    }

    public partial class FilledRegionType : ElementType
    {
        public FilledRegionType(Document document) : base(document) { }

        public ElementId ForegroundPatternId { get; set; } = ElementId.InvalidElementId;
        public ElementId BackgroundPatternId { get; set; } = ElementId.InvalidElementId;
        public Color ForegroundPatternColor { get; set; }
        public Color BackgroundPatternColor { get; set; }
    }

    public partial class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }

        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public bool IsValid => true;
    }

    /// <summary>A binding of a project parameter to categories.</summary>
    public abstract partial class Binding { }

    /// <summary>A rectangle in screen pixels.</summary>
    public partial class Rectangle
    {
        public Rectangle(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Duct : MEPCurve
    {
        public Duct(Document document) : base(document) { BuiltInCategory = BuiltInCategory.OST_DuctCurves; }
    }

    public partial class SpatialElement : Element
    {
        public SpatialElement(Document document) : base(document) { }
    }

    public partial class Space : SpatialElement
    {
        public Space(Document document) : base(document) { }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public partial class Pipe : MEPCurve
    {
        public Pipe(Document document) : base(document) { BuiltInCategory = BuiltInCategory.OST_PipeCurves; }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public partial class CableTray : MEPCurve
    {
        public CableTray(Document document) : base(document) { BuiltInCategory = BuiltInCategory.OST_CableTray; Shape = ConnectorProfileType.Rectangular; }
    }

    public partial class Conduit : MEPCurve
    {
        public Conduit(Document document) : base(document) { BuiltInCategory = BuiltInCategory.OST_Conduit; }
    }
}
