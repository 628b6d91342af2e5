/*
 * Fills in an element pair in place with the data later steps need for an opening. This covers IFC
 * insert data, insulation thickness, shape, dimensions, width/height vectors and a location line
 * in host coordinates. Provide runs these steps in order and returns the same pair early when a
 * step fails. Host and IFC failures also set ExcludeCategory and ExcludeReason. An unsupported
 * location curve or missing width/height vectors return the pair without setting them. The
 * sub-providers are created once in the constructor, so one instance serves every pair it is
 * given.
 */
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using BraveNo.Revit.CutOpeningPro.Models.Categories;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.InsertElements.InsertElements;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using Autodesk.Revit.DB;
using System;
using BraveNo.ElementUtils.StorageClasses;
using BraveNo.Geometry;
using BraveNo.Revit.Extentions.Common.StorageClasses;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing
{
    public class PairInfoFillerProvider :
        IValueProvider<ElementPair, ElementPair>
    {
        private CutDocumentManager _docH;
        private IValueProvider<ElementPair, CategoryInfo> _categoryInfoProvider;
        private IValueProvider<ElementPair, OpeningShape> _shapeProvider;
        private IValueProvider<ElementPair, DimensionsInfo> _dimensionsProvider;
        private IValueProvider<ElementPair, MepCurveWHVectors> _whVectorsProvider;
        private IValueProvider<ElementPair, Curve> _locationCurveProvider;
        private IValueProvider<ElementPair, InsertElementData> _ifcInsertElementDataProvider;

        /// <summary>
        /// These delegates are bound in the constructor to ElementPairUtils methods. They convert
        /// the location curve and the width/height vectors before the results are stored on the
        /// pair.
        /// </summary>
        private Func<ElementPair, Curve, Curve> _transformPairLcFunc;
        private Func<ElementPair, XYZ, XYZ> _transformPairVecFunc;

        public PairInfoFillerProvider(CutDocumentManager docH)
        {
            _docH = docH;
            _categoryInfoProvider = new Providers.CategoryInfoProvider();
            _shapeProvider = new ElementShapeByCuttingElementCachedProvider();
            _dimensionsProvider = new DimensionsInfoCachedProvider();
            _whVectorsProvider = new WHCachedProvider(docH);
            _locationCurveProvider = new LocationCurveCachedProvider(docH);
            _ifcInsertElementDataProvider = new IfcInsertElementDataCachedProvider(docH);

            _transformPairVecFunc = ElementPairUtils.GetTransformeHostCoordinates;
            _transformPairLcFunc = ElementPairUtils.GetTransformeLcToHostCoordinates;
        }

        public ElementPair Provide(ElementPair pair)
        {
            // IFC cutting elements need their insert data before anything else. Without it the
            // pair is marked as an unsupported cutting element and returned unchanged otherwise.
            if (pair.CuttingElement.IsIFCElement)
            {
                if (!FillIfcElementData(pair))
                    return pair;
            }

            // Insulation thickness is filled before the host check, so it is set even on pairs
            // whose host is later rejected.
            ElementPairUtils.FillInsulationThicness(pair, pair.CuttingElement.oElement);

            if (!IsValidHost(pair))
                return pair;

            Curve lc = _locationCurveProvider.Provide(pair);

            // Only straight curves pass this check. A failed check returns the pair without
            // setting any exclude value.
            if (!IsValidLocationCurve(lc))
                return pair;

            pair.ElementForm = _shapeProvider.Provide(pair);
            // CurrentElementForm starts out equal to the computed ElementForm.
            pair.CurrentElementForm = pair.ElementForm;
            pair.Dimentions = _dimensionsProvider.Provide(pair);

            MepCurveWHVectors vectors = _whVectorsProvider.Provide(pair);

            // When no vectors are found, WHV, the transformed vectors and the location line stay
            // unset, and no exclude value is recorded.
            if (vectors == null)
                return pair;

            pair.WHV = vectors;
            // The raw vectors are kept in WHV, and the transformed copies go to WidthVector and
            // HeightVector.
            pair.WidthVector = new XYZPoint(_transformPairVecFunc(pair, pair.WHV.WidthVector));
            pair.HeightVector = new XYZPoint(_transformPairVecFunc(pair, pair.WHV.HeigthVector));

            var transformedLc = _transformPairLcFunc(pair, lc);
            // Only endpoints 0 and 1 of the transformed curve are kept. A two-point HermiteSpline
            // is therefore stored as the straight segment between its ends.
            pair.CuttingElement.LocationLine = new LinePoints(CurveUtils.GetEndPoint(transformedLc, 0), CurveUtils.GetEndPoint(transformedLc, 1));

            return pair;
        }

        /// <summary>
        /// Accepts a Line, or a HermiteSpline with exactly two control points. A spline with three
        /// control points fails because its Count is 3, and so does any other curve type, such as
        /// an Arc.
        /// </summary>
        private bool IsValidLocationCurve(Curve lc)
        {
            if (lc is HermiteSpline)
            {
                return (lc as HermiteSpline)?.ControlPoints?.Count == 2;
            }
            return lc is Line;
        }

        private bool IsValidHost(ElementPair pair)
        {
            if (pair.HostElement.oElement is FaceWall)
            {
                pair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                pair.ExcludeReason = ExcludeReason.HostIsFaceWall;
                return false;
            }

            // A host in the category with id -2001300 is accepted only when the element is a
            // Floor. Any other element in that category is rejected as an unsupported host.
            if (pair.HostElement.oElement.Category.Id.IntegerValue == -2001300 && !(pair.HostElement.oElement is Floor))
            {
                pair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                pair.ExcludeReason = ExcludeReason.NotSupportedHost;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the IFC insert data on the cutting element and returns whether that data exists.
        /// When WHVectors are present, a rectangular shape maps to Rectangle and any other shape
        /// maps to Oval, and the element category is then recomputed from the pair.
        /// </summary>
        private bool FillIfcElementData(ElementPair pair)
        {
            pair.CuttingElement.IFCElementData = _ifcInsertElementDataProvider.Provide(pair);

            if (pair.CuttingElement.IFCElementData == null)
            {
                pair.ExcludeCategory = ExcludeCategory.NotSupportedElement;
                pair.ExcludeReason = ExcludeReason.NotSupportedCuttingElement;
            }
            else
            {
                if (pair.CuttingElement.IFCElementData.WHVectors != null)
                {
                    var shape = pair.CuttingElement.IFCElementData.Shape;

                    if (shape == Shape.rectangular)
                    {
                        pair.CuttingElement.ProfileShape = CuttingElement.PipeProfileShape.Rectangle;
                    }
                    else
                        pair.CuttingElement.ProfileShape = CuttingElement.PipeProfileShape.Oval;

                    pair.CuttingElement.ElementCategory = GlobalParametersOpenings
                        .GetElementCategoryEnumByPelreLiaCutElement(pair);
                }
            }

            return pair.CuttingElement.IFCElementData != null;
        }
    }
}
