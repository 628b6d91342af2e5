using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementUtils;

namespace BraveNo.Common.ValueProviders.Implementations.ElementValues;

/// <summary>
/// Класс, предоставляющий элементы определенного типа из документа
/// </summary>
public class ElementsProviderOfType : IValueProvider<Document, List<Element>>
{
    /// <summary>
    /// The type is fixed at construction, so every Provide call on one instance asks the given
    /// document for the same element class.
    /// </summary>
    private readonly Type _type;

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="type">Тип элементов</param>
    public ElementsProviderOfType(Type type)
    {
        // The type is stored unchecked, so a null value surfaces only when Provide runs.
        _type = type;
    }

    /// <summary>
    /// Получить список элементов
    /// </summary>
    /// <param name="doc"> Документ </param>
    /// <returns> Список элементов </returns>
    public List<Element> Provide(Document doc)
    => doc.GetElementsOfCategoryClass(_type);
}
