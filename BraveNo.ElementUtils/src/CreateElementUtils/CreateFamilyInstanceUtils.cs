using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace BraveNo.ElementUtils.CreateElementUtils
{
    /// <summary>
    /// Places family instances; the symbol is activated first. Needs an open transaction.
    /// </summary>
    public static class CreateFamilyInstanceUtils
    {
        /// <summary>
        /// On a face given by reference (of the project or, through a link reference, of a link).
        /// </summary>
        public static FamilyInstance NewFamilyInstance(Document doc, Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            Activate(symbol);
            return doc.Create.NewFamilyInstance(reference, location, referenceDirection, symbol);
        }

        public static FamilyInstance NewFamilyInstance(Document doc, Face face, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            Activate(symbol);
            return doc.Create.NewFamilyInstance(face, location, referenceDirection, symbol);
        }

        public static FamilyInstance NewFamilyInstance(Document doc, XYZ location, FamilySymbol symbol, StructuralType structuralType)
        {
            Activate(symbol);
            return doc.Create.NewFamilyInstance(location, symbol, structuralType);
        }

        /// <summary>
        /// In a host (a wall …) on a level.
        /// </summary>
        public static FamilyInstance NewFamilyInstance(Document doc, XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType)
        {
            Activate(symbol);
            return doc.Create.NewFamilyInstance(location, symbol, host, level, structuralType);
        }

        private static void Activate(FamilySymbol symbol)
        {
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }
        }
    }
}
