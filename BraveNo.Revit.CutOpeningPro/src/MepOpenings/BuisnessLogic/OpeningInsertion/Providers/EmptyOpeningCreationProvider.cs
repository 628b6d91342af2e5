/*
 * Returns null for every input. It ends the opening-creation chain, so data whose host matched no
 * earlier link produces no opening.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Providers
{
    public class EmptyOpeningCreationProvider : IValueProvider<OpeningCreationData, OpeningCreationResult>
    {
        public OpeningCreationResult Provide(OpeningCreationData item)
        {
            return null;
        }
    }
}
