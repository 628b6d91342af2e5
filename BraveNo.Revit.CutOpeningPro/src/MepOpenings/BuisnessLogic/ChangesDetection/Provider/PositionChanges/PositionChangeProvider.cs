/*
 * Reports ChangePosition when an opening has moved away from both the point where it was inserted
 * and the cutting element's stored location line.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.Revit.CutOpeningPro;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.PositionChanges
{
    /// <summary>
    /// Provide changes when opening and hosted element move away from cutting element.
    /// </summary>
    public class PositionChangeProvider
        : IChangesProvider, IValueProvider<ElementPair, List<ElementChangeType>>
    {
        #region Fields

        private CutDocumentManager _docH;
        #endregion Fields

        #region Properties
        #endregion Properties

        #region Constructor

        public PositionChangeProvider(CutDocumentManager docH)
        {
            _docH = docH;
        }

        #endregion Constructor

        #region Methods

        public List<ElementChangeType> Provide(ElementPair item)
        {
            var result = new List<ElementChangeType>();
            try
            {
                // Both conditions are needed. A point still within 0.0001 of the inserted point,
                // or one lying on the cutting element's line, gives no change, so an opening that
                // slid along the line is not reported. Any exception leaves the list empty.
                var currLocP = LocationUtils.GetLocationPointPoint(item.oElement);
                if (!PointUtils.IsTwoPointsEqualByDoubleComparison(currLocP, item.InsertedPoint.GetXYZ(), 0.0001) &&
                    !CurveUtils.IsPointOnCurve(item.CuttingElement.LocationLine.GetGeometryLine(), currLocP))
                {
                    result.Add(ElementChangeType.ChangePosition);
                }
            }
            catch
            {
            }
            return result;
        }

        #endregion Methods
    }
}
