/*
 * Runs a list of change detectors over one opening pair and merges their findings into one list of
 * change types. A pair with no opening element is reported only as Add, and no detector runs for
 * it. Detectors run in list order, so the factory's ordering decides which one wins. The first
 * detector whose result contains Delete or Unjoin ends the run, and its own result is returned
 * alone, discarding findings gathered before it. Otherwise, if any detector raised
 * CuttingElementNotFound, that suppresses every other finding; else all findings are returned in
 * detector order, with duplicates kept.
 */
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.CuttingElementCheckers;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.DimensionsChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.ElevationChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.HostChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.MepCurveDimensionsChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.OffsetChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.PositionChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.ShapeChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.SystemChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.TypeChanges;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningInsertionCalculation.Providers.HostObjectInsertionCalculation;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider
{
    /// <summary>
    /// Содержит список всех возможных варианты изменений который может обнаруживать плагин,
    /// при анализе связки
    /// </summary>
    public class MepOpeningChangesProvider : IChangesProvider
    {        
        /// <summary>
        /// Менеджер открытых в рем документов
        /// </summary>
        private CutDocumentManager _docH;

        /// <summary>
        /// Набор провайдеров с непосредственной логикой детекции различных типов ситуаций
        /// </summary>
        private List<IChangesProvider> _changesProviders;

        public MepOpeningChangesProvider(CutDocumentManager docH, 
            List<IChangesProvider> changeProviders)
        {
            _docH = docH;                        
            _changesProviders = changeProviders;
        }

        public List<ElementChangeType> Provide(ElementPair item)
        {
            var retList = new List<ElementChangeType>();
            // A null item takes the else branch too, since item?.oElement is then null.
            if (item?.oElement != null)
            {
                // With no detectors configured, an existing element yields an empty list.
                if (!CollectionUtils.IsNullOrEmptyIList(_changesProviders))
                {
                    foreach (var changesProvider in _changesProviders)
                    {
                        var currProvRes = changesProvider.Provide(item);
                        if (!CollectionUtils.IsNullOrEmptyIList(currProvRes))
                        {
                            retList.AddRange(currProvRes);
                            // The early return hands back currProvRes, not retList. Other change
                            // types from the same detector travel with Delete or Unjoin, while
                            // results from earlier detectors are dropped.
                            if (currProvRes.Any(x => x == ElementChangeType.Delete ||
                                                    x == ElementChangeType.Unjoin))
                            {
                                return currProvRes;
                            }
                        }
                    }
                    if (!CollectionUtils.IsNullOrEmptyIList(retList))
                    {
                        if (retList.Any(x => x == ElementChangeType.Delete))
                        {
                            retList.RemoveAll(x => x != ElementChangeType.Delete);
                            return retList;
                        }

                        // For example, [ChangeCutOffset, CuttingElementNotFound, ChangeForm]
                        // becomes [CuttingElementNotFound]. RemoveAll keeps every copy of the kept
                        // value, so two such reports stay as two entries.
                        if (retList.Any(x => x == ElementChangeType.CuttingElementNotFound))
                        {
                            retList.RemoveAll(x => x != ElementChangeType.CuttingElementNotFound);
                            return retList;
                        }

                        if (retList.Any(x => x == ElementChangeType.Unjoin))
                        {
                            retList.RemoveAll(x => x != ElementChangeType.Unjoin);
                            return retList;
                        }
                    }                    
                }
            }
            else
            {
                // Without an opening element nothing can be compared, so Add is the only entry.
                retList.Add(ElementChangeType.Add);
            }
            return retList;
        }
    }
}
