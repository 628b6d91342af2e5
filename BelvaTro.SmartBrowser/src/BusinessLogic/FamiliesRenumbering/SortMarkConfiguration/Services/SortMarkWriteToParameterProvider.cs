/*
 * Parameter selection provider that lets the user pick one parameter, from a list supplied at
 * construction, in a list-view dialog and returns the pick.
 */
using BraveNo.Common.Model;
using BraveNo.CommonControls.UI.GetValueViews;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Mui;
using System.Collections.Generic;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.Services
{
    public class SortMarkWriteToParameterProvider : ISimpleListParameterSelectionProvider<ParameterData>
    {
        /// <summary>
        /// Public setter: replacing the list after construction changes what the next Provide call
        /// offers.
        /// </summary>
        public List<DisplayModel<ParameterData>> AvailableParameters { get; set; }

        public SortMarkWriteToParameterProvider(List<DisplayModel<ParameterData>> availableParameters)
        {
            AvailableParameters = availableParameters;
        }

        public ParameterData Provide()
        {
            // A new dialog and view model are built on each call, so nothing is kept between
            // selections.
            var select = new SelectItemWithListViewShower<ParameterData>(new SelectItemViewModel<ParameterData>(AvailableParameters),
                SmartBrowserMui.GetString("globalCaptionSelectParameterToEnterValue", "Select parameter to enter calculated value"), true);
            // Widened by 100 units over its default size before it opens.
            select.Window.Width += 100;
            return select.Show();
        }
    }
}
