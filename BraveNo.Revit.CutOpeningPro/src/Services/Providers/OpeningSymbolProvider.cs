/*
 * Supplies, for a given Revit document, the opening family symbol that CutDocumentManager returns
 * for the rectangular opening shape.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using BraveNo.Revit.CutOpeningPro.Enums;



namespace BraveNo.Revit.CutOpeningPro.Services.Providers
{
    public class OpeningSymbolProvider : IValueProvider<Document, FamilySymbol>
    {
        public FamilySymbol Provide(Document doc)
        {
            return CutDocumentManager.GetOpeningSymbolByOpeningShape(doc, OpeningShape.Rectangle);
        }
    }
}
