// Stand-in for the host's API (Revit): connectors of family instances (duct accessories), connections
// between connectors and the breaking of a duct in two.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FamilySymbol
    {
        /// <summary>Stand-in: the family's connectors, their origins in the instance's own axes; each points away from the instance origin.</summary>
        public List<XYZ> ConnectorOrigins { get; set; } = new List<XYZ>();

        /// <summary>Stand-in: the shape of the family's connectors.</summary>
        public ConnectorProfileType ConnectorShape { get; set; } = ConnectorProfileType.Round;
    }

    public partial class FamilyInstance
    {
        // Radius, width and height shared by the instance's connectors (as a damper's size parameters).
        internal double[] connectorSizes = new double[3];

        /// <summary>The MEP side of an instance whose family has connectors; null otherwise.</summary>
        public MEPModel MEPModel => Symbol?.ConnectorOrigins.Count > 0 ? new MEPModel(this) : null;

        internal ConnectorSet FamilyConnectors()
        {
            var set = new ConnectorSet();
            Transform placement = GetTransform();
            List<XYZ> origins = Symbol?.ConnectorOrigins ?? new List<XYZ>();
            for (int i = 0; i < origins.Count; i++)
            {
                XYZ z = origins[i].Normalize();
                XYZ x = Math.Abs(z.Z) < 1 - 1e-9 ? XYZ.BasisZ.CrossProduct(z).Normalize() : XYZ.BasisX;
                XYZ y = z.CrossProduct(x);
                set.Insert(new Connector(this, i, new Transform(placement.OfPoint(origins[i]), placement.OfVector(x), placement.OfVector(y), placement.OfVector(z))));
            }
            return set;
        }
    }

    public partial class MEPModel
    {
        private readonly FamilyInstance owner;

        internal MEPModel(FamilyInstance owner) { this.owner = owner; }

        public ConnectorManager ConnectorManager => new ConnectorManager(owner);
    }

    /// <summary>One end of a connection, kept by the element owning the other end.</summary>
    internal sealed partial class ConnectorLink
    {
        internal int Own;
        internal ElementId Other;
        internal int OtherConnector;
    }

    public partial class Element
    {
        internal List<ConnectorLink> connectorLinks = new List<ConnectorLink>();
    }

    public partial class Connector
    {
        // 0 radius, 1 width, 2 height: of the curve, or of the instance's connectors.
        private double Size(int index)
        {
            if (Owner is MEPCurve curve) return index == 0 ? curve.Diameter / 2 : index == 1 ? curve.Width : curve.Height;
            return ((FamilyInstance)Owner).connectorSizes[index];
        }

        private void SetSize(int index, double value)
        {
            Owner.Document.CheckModifiable();
            if (!(Owner is MEPCurve curve)) ((FamilyInstance)Owner).connectorSizes[index] = value;
            else if (index == 0) curve.Diameter = 2 * value;
            else if (index == 1) curve.Width = value;
            else curve.Height = value;
        }

        public bool IsConnected => AllRefs.Size > 0;

        public bool IsConnectedTo(Connector other) =>
            Owner.connectorLinks.Any(l => l.Own == Id && l.Other.IntegerValue == other.Owner.Id.IntegerValue && l.OtherConnector == other.Id);

        public void ConnectTo(Connector other)
        {
            Owner.Document.CheckModifiable();
            if (IsConnectedTo(other)) throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("The connectors are already connected.");
            Owner.connectorLinks.Add(new ConnectorLink { Own = Id, Other = other.Owner.Id, OtherConnector = other.Id });
            other.Owner.connectorLinks.Add(new ConnectorLink { Own = other.Id, Other = Owner.Id, OtherConnector = Id });
        }

        /// <summary>The connectors joined to this one (those of deleted elements left out).</summary>
        public ConnectorSet AllRefs
        {
            get
            {
                var set = new ConnectorSet();
                foreach (ConnectorLink link in Owner.connectorLinks.Where(l => l.Own == Id))
                {
                    Element other = Owner.Document.GetElement(link.Other);
                    ConnectorManager manager = other is MEPCurve curve ? curve.ConnectorManager : (other as FamilyInstance)?.MEPModel?.ConnectorManager;
                    Connector connector = manager?.Connectors.Cast<Connector>().FirstOrDefault(c => c.Id == link.OtherConnector);
                    if (connector != null) set.Insert(connector);
                }
                return set;
            }
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public static partial class MechanicalUtils
    {
        /// <summary>Breaks the duct at the point: it keeps the part from its start, a new duct (returned) the rest and its end's connections.</summary>
        public static ElementId BreakCurve(Document document, ElementId ductId, XYZ ptBreak)
        {
            document.CheckModifiable();
            var duct = (MEPCurve)document.GetElement(ductId);
            Curve curve = ((LocationCurve)duct.Location).Curve;
            if (curve.Distance(ptBreak) > 1e-6) throw new Autodesk.Revit.Exceptions.ArgumentException("The point is not on the duct.");
            XYZ start = curve.GetEndPoint(0), end = curve.GetEndPoint(1);
            var part = (MEPCurve)Activator.CreateInstance(duct.GetType(), document);
            Snapshot.CopyInto(duct, part, skipIdentity: true);
            part.Location = new LocationCurve(Line.CreateBound(ptBreak, end));
            duct.Location = new LocationCurve(Line.CreateBound(start, ptBreak));
            part.connectorLinks.RemoveAll(l => l.Own != 1);
            duct.connectorLinks.RemoveAll(l => l.Own == 1);
            foreach (ConnectorLink link in part.connectorLinks)
                foreach (ConnectorLink back in document.GetElement(link.Other).connectorLinks.Where(l => l.Other.IntegerValue == duct.Id.IntegerValue && l.OtherConnector == 1))
                    back.Other = part.Id;
            return part.Id;
        }
    }
}
