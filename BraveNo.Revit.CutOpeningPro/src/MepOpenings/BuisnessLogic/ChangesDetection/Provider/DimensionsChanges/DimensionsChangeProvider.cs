/*
 * Detects whether an opening's size parameters differ from the sizes recorded when it was
 * inserted. Provide reads b and h from a rectangular opening, or D from a round one, and compares
 * them with InsertedDimentions using DoubleUtilities.IsDoublesEqual. The result is a list holding
 * ChangeDimension or nothing. A null opening element, or any exception while reading or comparing,
 * also gives an empty list, the same as no change.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndForms;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using BraveNo.Utilities;
using BraveNo.ElementExtentions;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.DimensionsChanges
{
    /// <summary>
    /// Provide change dimensions of opening.
    /// </summary>
    public class DimensionsChangeProvider
        : IChangesProvider, IValueProvider<ElementPair, List<ElementChangeType>>
    {
        #region Fields

        private CutDocumentManager _docH;

        #endregion Fields

        #region Properties
        #endregion Properties

        #region Constructor

        public DimensionsChangeProvider(
            CutDocumentManager docH)
        {
            _docH = docH;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Compares current size parameters against the sizes stored at insertion; other shapes are
        /// never reported.
        /// </summary>
        public List<ElementChangeType> Provide(ElementPair item)
        {
            var result = new List<ElementChangeType>();
            try
            {
                var changed = ElementChangeType.None;

                // A missing or non-double parameter leaves its value at 0, which reads as a change
                // unless the stored size is also 0.
                double dim1 = 0;
                double dim2 = 0;

                // With no opening element both sizes stay 0 and no comparison runs, so the list
                // comes back empty.
                if (item.oElement != null)
                {
                    if (item.CurrentElementForm == OpeningShape.Rectangle)
                    {
                        // Width b maps to Dim2 and height h to Dim1.
                        var b = item.oElement.GetParameter(GlobalParametersOpenings.b_ParameterName);
                        var h = item.oElement.GetParameter(GlobalParametersOpenings.h_ParameterName);
                        // Only a Double parameter is read; any other storage type keeps the 0
                        // default.
                        if (b != null && b.StorageType == StorageType.Double)
                        {
                            dim2 = b.GetParameterValueAsDoubleNotNullable();
                        }
                        if (h != null && h.StorageType == StorageType.Double)
                        {
                            dim1 = h.GetParameterValueAsDoubleNotNullable();
                        }
                        // One mismatch is enough: stored Dim2 1.0 and Dim1 0.5 against current b
                        // 1.0 and h 0.6 fail the second test and give ChangeDimension.
                        if (!DoubleUtilities.IsDoublesEqual(dim2, item.InsertedDimentions.Dim2) ||
                            !DoubleUtilities.IsDoublesEqual(dim1, item.InsertedDimentions.Dim1))
                        {
                            changed = ElementChangeType.ChangeDimension;
                        }
                    }
                    else if (item.CurrentElementForm == OpeningShape.Round)
                    {
                        Parameter d = item.oElement.GetParameter(GlobalParametersOpenings.D_ParameterName);
                        // Only a Double parameter is read; otherwise dim1 stays 0 and is compared
                        // as 0.
                        if (d != null && d.StorageType == StorageType.Double)
                        {
                            dim1 = d.GetParameterValueAsDoubleNotNullable();
                        }

                        // Round openings compare against ActualDim1, not Dim1.
                        if (!DoubleUtilities.IsDoublesEqual(dim1, item.InsertedDimentions.ActualDim1))
                        {
                            changed = ElementChangeType.ChangeDimension;
                        }
                    }
                }
                // At most one entry is added, since both branches set the same single
                // ChangeDimension value.
                if (changed != ElementChangeType.None)
                {
                    result.Add(changed);
                }
            }
            catch
            {
            }
            // An exception thrown after changed was set still returns the empty list, because the
            // add step is skipped.
            return result;
        }

        #endregion Methods
    }
}
