// Stand-in for the host's API (Revit): creating family instances (Document.Create).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    /// <summary>Places instances of loaded family types; each gets the family's instance parameters and box solids.</summary>
    public partial class Document
    {
        private readonly DB.Document document;

        internal Document(DB.Document document) { this.document = document; }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) =>
            Place(symbol, new LocationPoint(location), null, null, structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            Place(symbol, new LocationPoint(location), null, level, structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType) =>
            Place(symbol, new LocationPoint(location), host, null, structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType) =>
            Place(symbol, new LocationPoint(location), host, level, structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, XYZ referenceDirection, Element host, StructuralType structuralType) =>
            Place(symbol, new LocationPoint(location) { Rotation = Math.Atan2(referenceDirection.Y, referenceDirection.X) }, host, null, structuralType);

        public FamilyInstance NewFamilyInstance(Curve curve, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            Place(symbol, new LocationCurve(curve), null, level, structuralType);

        /// <summary>An instance on the referenced face: its Z axis the face normal, its X axis the reference direction.</summary>
        public FamilyInstance NewFamilyInstance(Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            Element host = document.GetElement(reference.ElementId);
            return OnFace(reference.Target as Face, reference, host, location, referenceDirection, symbol);
        }

        public FamilyInstance NewFamilyInstance(Face face, XYZ location, XYZ referenceDirection, FamilySymbol symbol) =>
            OnFace(face, face.Reference, face.Owner, location, referenceDirection, symbol);

        private FamilyInstance OnFace(Face face, Reference reference, Element host, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            if (face == null) throw new Autodesk.Revit.Exceptions.ArgumentException("The reference is not a face.");
            XYZ normal = face.ComputeNormal(new UV());
            if (face is PlanarFace planar) normal = planar.FaceNormal;
            XYZ direction = (referenceDirection - normal * referenceDirection.DotProduct(normal)).Normalize();
            return Place(symbol, new LocationPoint(location), host, null, StructuralType.NonStructural, i =>
            {
                i.HostFace = reference;
                i.HostFaceNormal = normal;
                i.ReferenceDirection = direction;
            });
        }

        private FamilyInstance Place(FamilySymbol symbol, Location location, Element host, Level level, StructuralType structuralType,
            Action<FamilyInstance> orient = null)
        {
            document.CheckModifiable();
            if (!symbol.IsActive) throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not active.");
            var instance = new FamilyInstance(document)
            {
                Name = symbol.Name, BuiltInCategory = symbol.BuiltInCategory, TypeId = symbol.Id, Location = location,
                Host = host, StructuralType = structuralType, LevelId = level?.Id ?? host?.LevelId ?? ElementId.InvalidElementId,
            };
            orient?.Invoke(instance);
            Family family = symbol.Family;
            if (family?.familyModel != null)
            {
                DB.Document definition = ModelFile.Read(document.Application, family.familyModel, null);
                definition.Close(false);
                FamilyType type = definition.FamilyManager.types.FirstOrDefault(t => t.Name == symbol.Name);
                foreach (FamilyParameter parameter in definition.FamilyManager.parameters.Where(p => p.IsInstance))
                {
                    object value = null;
                    type?.values.TryGetValue(parameter.Definition.Name, out value);
                    instance.AddParameter(parameter.Definition, value);
                }
                Transform placement = instance.GetTransform();
                foreach (Solid solid in definition.elements.Values.SelectMany(e => e.geometry).OfType<Solid>())
                    instance.AddGeometry(Geometry.Transformed(solid, placement, instance));
            }
            return instance;
        }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        public Creation.Document Create => new Creation.Document(this);
    }
}
