using System.Collections.Generic;
using System.Linq;
using BraveNo.CollectionExtensions;
using BraveNo.ElementExtentions;
using BraveNo.Repository.Repositories.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Dto;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Factories;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.Factory;
using BelvaTro.SmartBrowser.Mui;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Repositories {
    /// <summary>
    /// The predefined tree levels, each looked up by its GUID.
    /// </summary>
    public class FilterFactoryDisplayModelRepository : IRepositoryWithMaybe<FilterFactoryDisplayModel> {
        public const string CategoryFilterFactoryGUID = "A6F0C3B1-5D2E-4B8F-9C71-2E4D8B0A6C01";
        public const string FamilyNameFilterFactoryGUID = "A6F0C3B1-5D2E-4B8F-9C71-2E4D8B0A6C02";
        public const string FamilyTypeFilterFactoryGUID = "A6F0C3B1-5D2E-4B8F-9C71-2E4D8B0A6C03";
        public const string HostTypeFilterFactoryGUID = "A6F0C3B1-5D2E-4B8F-9C71-2E4D8B0A6C04";
        public const string UnitTypeFilterFactoryGUID = "A6F0C3B1-5D2E-4B8F-9C71-2E4D8B0A6C05";
        public const string OmniClassTitleFilterFactoryGUID = "A6F0C3B1-5D2E-4B8F-9C71-2E4D8B0A6C06";
        public const string VersionFilterFactoryGUID = "A6F0C3B1-5D2E-4B8F-9C71-2E4D8B0A6C07";
        public const string DirectoryFilterFactoryGUID = "A6F0C3B1-5D2E-4B8F-9C71-2E4D8B0A6C08";

        private readonly DocumentContainer _docH;

        public FilterFactoryDisplayModelRepository(DocumentContainer docH) {
            _docH = docH;
        }

        /// <summary>
        /// New models on each call, so a caller's Use flags stay its own.
        /// </summary>
        public List<FilterFactoryDisplayModel> Get() {
            return new List<FilterFactoryDisplayModel> {
                new FilterFactoryDisplayModel(CategoryFilterFactoryGUID, SmartBrowserMui.GetString("globalCaptionCategoryName", "Category"), new CategoryFilterFactory(_docH), FilterSource.System),
                new FilterFactoryDisplayModel(FamilyNameFilterFactoryGUID, SmartBrowserMui.GetString("comboBoxItemSearchFamilyName", "Family Name"), new FamilyNameFilterFactory(_docH), FilterSource.System),
                new FilterFactoryDisplayModel(FamilyTypeFilterFactoryGUID, SmartBrowserMui.GetString("comboBoxItemSearchFamilyType", "Family Type"), new FamilyTypeFilterFactory(_docH, new FamilyTypeModelSearcherFactory()), FilterSource.System),
                new FilterFactoryDisplayModel(HostTypeFilterFactoryGUID, SmartBrowserMui.GetString("globalCaptionHostType", "Host"), new HostTypeFilterFactory(), FilterSource.System),
                new FilterFactoryDisplayModel(UnitTypeFilterFactoryGUID, SmartBrowserMui.GetString("globalCaptionUnitType", "Units"), new UnitTypeFilterFactory(), FilterSource.System),
                new FilterFactoryDisplayModel(OmniClassTitleFilterFactoryGUID, SmartBrowserMui.GetString("globalCaptionOmniClassTitle", "OmniClass Title"), new OmniClassTitleFilterFactory(), FilterSource.System),
                new FilterFactoryDisplayModel(VersionFilterFactoryGUID, SmartBrowserMui.GetString("globalCaptionVersion", "Version"), new VersionFilterFactory(), FilterSource.System),
                new FilterFactoryDisplayModel(DirectoryFilterFactoryGUID, SmartBrowserMui.GetString("globalCaptionDirectory", "Directory"), new DirectoryFilterFactory(), FilterSource.System),
            };
        }

        public Maybe<FilterFactoryDisplayModel> Get(string id) {
            FilterFactoryDisplayModel model = Get().FirstOrDefault(m => m.GUID == id);
            return model == null ? Maybe<FilterFactoryDisplayModel>.None() : Maybe<FilterFactoryDisplayModel>.Some(model);
        }
    }
}
