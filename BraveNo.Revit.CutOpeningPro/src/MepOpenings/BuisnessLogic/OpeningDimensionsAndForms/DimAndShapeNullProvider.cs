/*
 * Provider that returns null for every item, so callers get no dimensions or shape and must handle
 * a null result.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms
{
     public class DimAndShapeNullProvider : IValueProvider<OpeningCreationData, DimensionsAndShape>
     {
          public DimensionsAndShape Provide(OpeningCreationData item)
          {
               return null;
          }
     }
}
