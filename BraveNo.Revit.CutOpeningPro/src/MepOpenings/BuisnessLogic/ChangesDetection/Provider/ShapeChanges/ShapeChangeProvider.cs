using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.Providers;
using System.Collections.Generic;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.ChangesDetection.Provider.ShapeChanges
{
    /// <summary>
    /// Провайдер изменений, отвечающий за анализ изменений формы проема и
    /// формы несущего объекта
    /// Форма отверстия определяется по типоразмеру вырезающего элемента
    /// Форма стены определяется видом(Швеллер/Армированная узкая)
    /// </summary>
    public class ShapeChangeProvider : IChangesProvider
    {
        /// <summary>
        /// Менеджер открытых в рем документов
        /// </summary>
        private CutDocumentManager _docH;

        /// <summary>
        /// Поставщик определения формы по вырезающему элементу
        /// </summary>
        private IValueProvider<ElementPair, OpeningShape> _shapeProvider;

        public ShapeChangeProvider(CutDocumentManager docH)
        {
            _docH = docH;
            _shapeProvider = new ElementShapeByOpeningProvider();
        }

        /// <summary>
        /// Reports ChangeForm when the shape recalculated from the pair differs from the stored
        /// CurrentElementForm. Nothing is checked when the opening element is missing.
        /// </summary>
        public List<ElementChangeType> Provide(ElementPair item)
        {
            var retList = new List<ElementChangeType>();
            try
            {
                if (item.oElement != null)
                {
                    var calculatedElementForm = _shapeProvider.Provide(item);
                    if (item.CurrentElementForm != calculatedElementForm)
                    {
                        retList.Add(ElementChangeType.ChangeForm);
                    }
                }
            }
            catch { }            
            // An exception from the shape provider is swallowed, so it reads as "no change".
            return retList;
        }
    }
}
