/*
 * Builds the chain that picks how an opening's depth is computed. Construct nests three
 * ChainValueProvider links, each pairing a predicate with a depth provider, and ends with
 * EmptyHostThicknessDepthProvider, which returns 0. The first predicate explicitly rejects
 * structural framing. A beam that fully crosses a simple wall also fails the first predicate and
 * matches the last one through its simple-wall test. The predicate helpers reuse the static
 * classification tests of the insertion data providers, so depth selection and insertion classify
 * pairs in the same way.
 */
using BraveNo.Common.ChainedRules.Implementations;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertion.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;
using BraveNo.Geometry;
using BraveNo.Geometry.Extensions;
using Autodesk.Revit.DB;
using System;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningDimensionsAndShape.DepthCalculation
{
    /// <summary>
    /// Фабрика, возвращающая механизм расчёта глубины вырезаемого отверстия.<br />
    /// Сборка цепочки, определяющей толщину проёма.<br />
    /// - Сначала проверка может ли элемент быть определён как для стен. <br />
    /// - Далее проверка на наличие структуры. <br />
    /// - Проверка на получения данных от методов которые выдернут высоту для полов, потолков<br />
    /// - Пустое значение для всех других случаев.
    /// </summary>
    public class ThicknessChainedProviderFactory : IFactory<IValueProvider<OpeningCreationData, double>>
    {
        /// <summary>
        /// Создание механизма расчёта глубины вырезаемого отверстия.
        /// </summary>
        /// <returns>возвращает механизм определения глубины</returns>
        public IValueProvider<OpeningCreationData, double> Construct()
        {
            ChainValueProvider<OpeningCreationData, double> chainProvider;
            // The links are ordered as follows: a beam partly inside a simple wall, then
            // structural framing, then a simple floor, ceiling, roof, arc wall or simple wall, and
            // finally 0.
            chainProvider = new ChainValueProvider<OpeningCreationData, double>
            {
                Predicate = x => IsSimpleWallAndCuttingElementIsBeamAndNotFullIntersection(x),
                ValueProvider = new ForStructuralInWallIfNotFullDepthProvider(),
                NextValueProvider = new ChainValueProvider<OpeningCreationData, double>
                {
                    Predicate = x => IsStructuralFraming(x),
                    ValueProvider = new StructuralHostThicknessDepthProvider(),
                    NextValueProvider = new ChainValueProvider<OpeningCreationData, double>
                    {
                        Predicate = IsWallFloorCeilingRoof,
                        ValueProvider = new HostThicknessDepthProvider(),
                        NextValueProvider = new EmptyHostThicknessDepthProvider()
                    }
                }
            };
            return chainProvider;
        }
        private bool IsSimpleWallAndCuttingElementIsBeamAndNotFullIntersection(OpeningCreationData arg)
        {
            // Every condition must hold. The pair is not structural framing and is a simple wall,
            // the intersection is not full, and the cutting element is a beam. Both pair vectors
            // and the intersection point must be present, because
            // ForStructuralInWallIfNotFullDepthProvider offsets and projects with them. Since &&
            // short-circuits, InsertionFace.GetNormal() is evaluated only after all earlier checks
            // pass.
            bool value = !IsStructuralFraming(arg) &&
                SimpleWallInsertionDataProvider.IsSimpleWall(arg.Pair) &&
                !arg.InsertionData.FullIntersection &&
                arg.Pair.CuttingElement.ElementCategory == ElementCategory.Beams &&
                arg.Pair.HeightVector != null &&
                arg.Pair.WidthVector != null &&
                arg.InsertionData.IntersectionPoint != null &&
                arg.InsertionData.InsertionFace.GetNormal() != null;

            if (value)
            {
                var localCuttingElementCurve = arg.Pair.CuttingElement.LC.Clone();
                // If both intersection points lie on the beam's curve, the beam spans the wall and
                // no partial depth is needed. The predicate then returns false, and the pair can
                // still match the simple-wall test of IsWallFloorCeilingRoof.
                if (
                    localCuttingElementCurve.IsOnCurve(arg.InsertionData.IntersectionPoint) &&
                    localCuttingElementCurve.IsOnCurve(arg.InsertionData.IntersectionOppositePoint)
                    )
                    value = false;
            }
            return value;
        }
        private bool IsStructuralFraming(OpeningCreationData arg)
        {
            // Uses the same test as StructuralFramingInsertionDataProvider, so the chain treats as
            // framing exactly the pairs that provider does.
            return StructuralFramingInsertionDataProvider.IsStructuralFraming(arg.Pair);
        }
        private bool IsWallFloorCeilingRoof(OpeningCreationData arg)
        {
            // Any one of the three tests suffices. They run left to right and stop at the first
            // true result.
            return SimpleFloorCeilingRoofInsertionDataProvider.IsSimpleFloorCeilingRoof(arg.Pair)
                || ArcWallInsertionDataProvider.IsArcWall(arg.Pair)
                || SimpleWallInsertionDataProvider.IsSimpleWall(arg.Pair);
        }
    }
}
