/*
 * Reports ChangedOpeningType when the family and type name stored in the pair differs from the
 * name ElementInfoUtils builds for the opening element now.
 */
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.TypeChanges
{
    /// <summary>
    /// Провайдер изменений, отвечающий за анализ на изменения в типоразмере вырезающего
    /// элемента
    /// </summary>
    public class FamilyTypeChangeProvider : IChangesProvider
    {
        /// <summary>
        /// Менеджер открытых в рем документов
        /// </summary>
        private CutDocumentManager _docH;

        public FamilyTypeChangeProvider(CutDocumentManager docH)
        {
            _docH = docH;
        }

        public List<ElementChangeType> Provide(ElementPair item)
        {
            var retList = new List<ElementChangeType>();
            try
            {
                // A blank stored name leaves nothing to compare, so no change is reported. An
                // exception while reading the current name also yields an empty list.
                if (!string.IsNullOrWhiteSpace(item.FamilyAndType) &&
                    item.FamilyAndType != ElementInfoUtils.GetFamilyAndTypeName(item.oElement, true))
                {
                    retList.Add(ElementChangeType.ChangedOpeningType);
                }
            }
            catch { }            
            return retList;
        }
    }
}
