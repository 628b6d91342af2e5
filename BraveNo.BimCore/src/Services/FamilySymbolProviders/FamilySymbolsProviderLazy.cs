/*
 * Lazily yields the FamilySymbol elements of a family by looking up each of its symbol ids in the
 * family's own document. A null family or a null id set yields nothing.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.BimCore.Services.FamilySymbolProviders
{
    public class FamilySymbolsProviderLazy
        : IValueProvider<Family, IEnumerable<FamilySymbol>>
    {
        public IEnumerable<FamilySymbol>
            Provide(Family f)
        {
            var symbolIds = f?.GetFamilySymbolIds();
            if (symbolIds != null)
            {
                foreach (var symbolId in symbolIds)
                {
                    // Because of the as cast, an id whose element is not a FamilySymbol yields
                    // null rather than being skipped.
                    yield return (f.Document.GetElement(symbolId) as FamilySymbol);
                }
            }
        }
    }
}
