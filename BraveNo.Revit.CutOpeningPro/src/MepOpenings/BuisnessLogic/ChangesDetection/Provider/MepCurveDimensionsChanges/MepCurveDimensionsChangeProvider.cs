/*
 * Decides whether the MEP element that cuts an opening has changed its insulation thickness or its
 * sizes since they were stored in the pair. A plain pair yields CuttingElementChangedDimensions
 * when either value differs. A joined pair checks its sub-pairs in order and reports Unjoin on the
 * first sub-pair that changed. The result holds at most one entry, and an exception anywhere
 * leaves it empty.
 */
using BraveNo.MepUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.MepCurveDimensionsChanges
{
    /// <summary>
    /// Провайдер изменений, отвечающий за анализ изменений геометрии вырезающего
    /// элемента
    /// </summary>
    class MepCurveDimensionsChangeProvider : IChangesProvider
    {
        /// <summary>
        /// Менеджер открытых в рем документов
        /// </summary>
        private CutDocumentManager _docH;

        public MepCurveDimensionsChangeProvider(CutDocumentManager docH)
        {
            _docH = docH;
        }

        public List<ElementChangeType> Provide(ElementPair item)
        {
            var retList = new List<ElementChangeType>();
            try
            {
                var toRet = ElementChangeType.None;
                // A joined pair is judged through its sub-pairs, and any dimension change in one
                // of them becomes Unjoin instead of CuttingElementChangedDimensions. The loop
                // stops at that sub-pair. If every sub-pair is unchanged, or there are none, toRet
                // ends as None.
                if (item.IsJoined)
                {
                    foreach (var subPair in item.SubElementPairs)
                    {
                        toRet = CheckForMepCurveDimensionsChange(subPair);
                        if (toRet != ElementChangeType.None)
                        {
                            toRet = ElementChangeType.Unjoin;
                            break;
                        }
                    }
                }
                else
                {
                    toRet = CheckForMepCurveDimensionsChange(item);
                }
                if (toRet != ElementChangeType.None)
                {
                    retList.Add(toRet);
                }
            }
            catch { }            
            return retList;
        }

        /// <summary>
        /// Отвечает за индивидуальную проверку на наличие изменений в геометрии
        /// вырезающего элемента переданного типа
        /// </summary>
        /// <param name="item"> Объект, хранящий информацию об исследуемой связке </param>
        private ElementChangeType CheckForMepCurveDimensionsChange(ElementPair item)
        {
            //Обработка системных элементов
            if (item.CuttingElement?.oElement != null &&
                item.OpeningDimensionsType != OpeningSizeType.DefinedSize)
            {
                //Проверка на изменение толщины изоляции
                var currCuttingInsulationThickness =
                    MepCurveUtils.GetInsullationThickness(item.CuttingElement.oElement);
                // Insulation is checked before sizes, so a pair where both changed is reported
                // once, through this first return.
                if (!DoubleUtilities.IsDoublesEqual(currCuttingInsulationThickness,
                                                    item.CuttingElement.InsulationThickness))
                {
                    return ElementChangeType.CuttingElementChangedDimensions;
                }

                //Проверка на изменения в геометрии системной стороны
                var currDimensions = DimensionsInfo.GetDimmensions(item.CuttingElement);
                // Current sizes are taken from the cutting element with
                // DimensionsInfo.GetDimmensions and compared to the saved Dimentions with
                // AreEqualBySizes.
                if (!item.Dimentions.AreEqualBySizes(currDimensions))
                {
                    return ElementChangeType.CuttingElementChangedDimensions;
                }
            }
            // Pairs without a live cutting element, or with OpeningSizeType.DefinedSize, are never
            // reported as changed here.
            return ElementChangeType.None;
        }
    }
}
