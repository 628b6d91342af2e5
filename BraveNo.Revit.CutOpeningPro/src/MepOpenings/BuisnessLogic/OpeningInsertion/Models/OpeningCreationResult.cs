/*
 * Holds the outcome of creating one opening: the placed element and its dimensions and shape, or
 * an exclusion category and reason when nothing was placed.
 */
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using Autodesk.Revit.DB;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models
{
    public class OpeningCreationResult
    {
        public Element Instance { get; set; }
        public DimensionsAndShape DimAndShape { get; set; }
        public ExcludeCategory CreationResultExcludeCategory { get; set; }
        public ExcludeReason CreationResultExcludeReason { get; set; }

        /// <summary>
        /// True only when there is an instance, the category is the enum's zero value and the
        /// reason is NotExcluded.
        /// </summary>
        internal bool IsValid()
        {
            return Instance != null && CreationResultExcludeCategory == 0 && CreationResultExcludeReason == ExcludeReason.NotExcluded;
        }
    }
}
