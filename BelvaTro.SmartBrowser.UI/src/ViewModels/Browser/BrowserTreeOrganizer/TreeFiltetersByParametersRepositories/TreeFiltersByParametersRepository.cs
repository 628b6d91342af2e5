/*
 * Turns the type parameters of a library family into a name-sorted list of filter choices for the
 * browser tree. Each parameter is paired with a filter factory that shares the document container
 * given at construction.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Dto;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Factories;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.HelperViewModels;
using BraveNo.Utilities;
using BraveNo.Utilities.Comparers;
using System.Collections.Generic;
using System.Linq;


namespace BelvaTro.SmartBrowser.UI.ViewModels.Browser.BrowserTreeOrganizer.TreeFiltetersByParametersRepositories
{
    public class TreeFiltersByParametersRepository :

        IValueProvider<LibraryRepositoryViewModel, List<FilterFactoryDisplayModel>>
    {
        #region FIELDS

        /// <summary>
        /// Set once by the constructor and handed to every FamilyTypeParameterFilterFactory built
        /// in Provide.
        /// </summary>
        private DocumentContainer _docH;

        #endregion FIELDS

        #region CONSTRUCTORS

        public TreeFiltersByParametersRepository(DocumentContainer docH)
        {
            _docH = docH;
        }

        #endregion

        #region METHODS AND DELEGATES 

        /// <summary>
        /// A null libVm gives an empty list, never null.
        /// </summary>
        public List<FilterFactoryDisplayModel> Provide(LibraryRepositoryViewModel libVm)
        {
            List<FilterFactoryDisplayModel> valueFilterFactoryDisplayModels = new List<FilterFactoryDisplayModel>();
            // Any exception ends the loop early. Models added before it stay in the list and are
            // still sorted and returned.
            try
            {
                if (libVm != null)
                {
                    // Each extracted ParameterData yields exactly one display model, so duplicate
                    // parameters produce duplicate entries.
                    ParameterData[] liType = oFamilyUtils.ExtractAllTypeParameters(libVm.Lib.Family);
                    foreach (ParameterData pData in liType)
                    {
                        // The display model is keyed by the parameter GUID and shows NameSource.
                        // It is tagged as a family parameter value filter.
                        FilterFactoryDisplayModel filterTypeParam = new FilterFactoryDisplayModel(pData.ParameterGUID,
                                                                                        pData.NameSource,
                                                                                        new FamilyTypeParameterFilterFactory(_docH, pData),
                                                                                        FilterSource.FamilyParameterValue);
                        valueFilterFactoryDisplayModels.Add(filterTypeParam);
                    }
                }
            }
            catch { }

            // Sorting is skipped for an empty list. OrderBy is stable, so entries with equal names
            // keep their extraction order.
            if (!CollectionUtils.IsNullOrEmptyIList(valueFilterFactoryDisplayModels))
            {
                valueFilterFactoryDisplayModels = valueFilterFactoryDisplayModels.OrderBy(x => x.Name, new AlphanumComparatorFast<string>(false)).ToList();
            }

            return valueFilterFactoryDisplayModels;
        }

        #endregion

    }
}
