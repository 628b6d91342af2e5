using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider
{
    /// <summary>
    /// Finds the changes of one pair since its opening was placed.
    /// </summary>
    public interface IChangesProvider : IValueProvider<ElementPair, List<ElementChangeType>>
    {
    }
}
