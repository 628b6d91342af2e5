/*
 * Contract for something that holds a list of display models and returns the selected value of
 * type T.
 */
namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.Services
{
    using BraveNo.Common.Model;
    using System.Collections.Generic;

    public interface ISimpleListParameterSelectionProvider<T>
    {
        List<DisplayModel<T>> AvailableParameters { get; set; }
        T Provide();
    }
}
