/*
 * Derives an opening's width, height and depth directions from the transform of its family
 * instance. The instance's X axis gives width and its Y axis gives height. The depth direction is
 * the negated Z axis. The result is null for elements that are not family instances, or if reading
 * the transform throws.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Geometry;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData
{
    public class OpeningWhProvider : IValueProvider<ElementPair, MepCurveWHVectors>
    {
        private CutDocumentManager _docH;
        public OpeningWhProvider(CutDocumentManager docH)
        {
            _docH = docH;
        }
        public MepCurveWHVectors Provide(ElementPair item)
        {
            MepCurveWHVectors openingWhVectors = null;
            try
            {
                if (item.oElement is FamilyInstance elem)
                {
                    var locP = LocationUtils.GetLocationPointPoint(elem);
                    Transform trans = elem.GetTransform();
                    // OpeningBoundaryPointsProvider shifts the opposite side along BasisVector, so
                    // negating BasisZ makes the depth offset run against the instance's Z axis.
                    openingWhVectors = new MepCurveWHVectors { WidthVector = trans.BasisX, HeigthVector = trans.BasisY, BasisVector = trans.BasisZ.Negate() };
                }
            }
            catch
            {

            }
            return openingWhVectors;
        }
    }
}
