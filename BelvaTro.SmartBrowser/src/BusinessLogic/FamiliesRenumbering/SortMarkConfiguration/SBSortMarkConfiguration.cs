/*
 * Holds a sort-mark configuration and builds the objects that load and manage such configurations
 * as XML files in a per-category folder. The configuration carries a mark parameter, filter rules,
 * group/number/sort parameter lists, ordered numbering parts and a sort direction.
 * GetAllConfigurations loads configurations from the folder through AvailableConfigsProvider and
 * returns just the deserialized items. ConstructRepositoryManager wires the same folder into a
 * RepositoryManager, together with the filter picked by ConstructLoadedConfigsFilter and a factory
 * for a default configuration. Both paths resolve the folder through
 * GetActiveConfigurationsLocation, so the category string alone decides which files are involved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using BraveNo.CommonControls.Filtering.Implementations.Persistance;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.Services;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.ViewModels;
using BraveNo.Common.UI;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Common;
using BraveNo.Repository.Configuration;
using BraveNo.Repository.Configuration.Interfaces;
using BraveNo.Repository.Data.Factory.Implemantations;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Repositories.Interfaces;

using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Mui;
using BelvaTro.SmartBrowser.Models.Services.FilterByProviders;
using BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.Views;
using BraveNo.Utilities;
using Prism.Events;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration
{
    /// <summary>
    /// Read and written as XML through the repository and reader factories set up in the static
    /// methods below.
    /// </summary>
    public class SBSortMarkConfiguration : IConfiguration
    {
        public string GUID { get; set; }
        public string ConfigurationName { get; set; }
        public ParameterData MarkParameter { get; set; }
        public FilteringRules FilterRules { get; set; } = new FilteringRules();
        /// <summary>
        /// Public fields, each initialized to an empty list, so a newly constructed configuration
        /// has no null collections.
        /// </summary>
        public List<ParameterData> ParamsGroupBy = new List<ParameterData>();
        public List<ParameterData> ParamsNumberBy = new List<ParameterData>();
        public List<ParameterData> ParamsSortBy = new List<ParameterData>();
        
        /// <summary>
        /// Ordered parts making up the mark; NumberingPart equality compares only Parameter.
        /// </summary>
        public List<NumberingPart<ParameterData>> SortMarkParts = new List<NumberingPart<ParameterData>>();

        public ListSortDirection SortDirection { get; set; }

        public static async Task<List<SBSortMarkConfiguration>> GetAllConfigurations(string category)
        {
            List<SBSortMarkConfiguration> configs = new List<SBSortMarkConfiguration>();
            // Any exception from locating the folder or loading files is swallowed, and the list
            // is returned as filled so far.
            try
            {
                var configurationsLocation = GetActiveConfigurationsLocation(category);

                IFactory<IRepository<SBSortMarkConfiguration>, string> repositoryFactory =
                    new XmlRepositoryFullReaderFactory<SBSortMarkConfiguration>();

                var customUIConstruction = await new AvailableConfigsProvider<SBSortMarkConfiguration>(
                    configurationsLocation,
                    repositoryFactory, true).Provide();

                if (!customUIConstruction.IsNullOrEmptyIList())
                    foreach (var dns in customUIConstruction)
                    {
                        // Only the deserialized item is kept; the file wrapper around it is
                        // discarded.
                        configs.Add(dns.Item);
                    }
            }
            catch (Exception)
            {
                // Ignored
            }


            return configs;
        }

        /// <summary>
        /// Builds the manager view model for one category's folder. selectedParam decides both
        /// which loaded files pass the filter and the MarkParameter of the default configuration.
        /// </summary>
        public static RepositoryManager<SBSortMarkConfiguration> ConstructRepositoryManager(
            string category,
            IEventAggregator eventAggregator,
            ParameterData selectedParam)
        {
            var configurationsLocation = GetActiveConfigurationsLocation(category);

            // This one repository instance is passed both to the current-repository provider and
            // to the manager, so both use the same folder.
            IDirectoryRepository<SBSortMarkConfiguration> repository =
                new XmlDirectoryRepository<SBSortMarkConfiguration>(configurationsLocation,
                    new XmlFullReaderFactory<SBSortMarkConfiguration>());

            IFactory<IRepository<SBSortMarkConfiguration>, string> repositoryFactory =
                new XmlRepositoryFullReaderFactory<SBSortMarkConfiguration>();

            IProviderAsync<List<DeserializedObjectFromFile<SBSortMarkConfiguration>>> availableConfigsProvider =
                new AvailableConfigsProvider<SBSortMarkConfiguration>(
                    configurationsLocation,
                    repositoryFactory, true);

            var currentRepositoryProvider = new CurrentRepositoryProvider<SBSortMarkConfiguration>(
                repository,
                new XmlRepositoryFullReaderFactory<CurrentRepository>());

            var defaultConfigurationFactory = new DefaultSBSortMarkConfigurationConfigFactory(selectedParam);

            RepositoryManager<SBSortMarkConfiguration> viewModel = new RepositoryManager<SBSortMarkConfiguration>(configurationsLocation,
                currentRepositoryProvider,
                availableConfigsProvider,
                ConstructLoadedConfigsFilter(selectedParam),
                defaultConfigurationFactory,
                repository,
                repositoryFactory,
                eventAggregator, true);

            // Initialize runs here, so the returned manager is already initialized.
            viewModel.Initialize();

            return viewModel;
        }

        /// <summary>
        /// A parameter whose Guid differs from ByConfigParamGuid gets
        /// EqualToSelectedParameterConfigsChecker. The ByConfigParamGuid parameter falls back to
        /// NonEmptyParameterConfigsChecker. So does a null selectedParam, whose Guid access throws
        /// inside the try and is caught.
        /// </summary>
        public static IValueProvider<List<DeserializedObjectFromFile<SBSortMarkConfiguration>>, List<DeserializedObjectFromFile<SBSortMarkConfiguration>>> ConstructLoadedConfigsFilter(
            ParameterData selectedParam)
        {
            try
            {
                if (selectedParam.Guid !=
                    AdditionalCalculatedParameterDataUtils.ByConfigParamGuid)
                    return new EqualToSelectedParameterConfigsChecker(selectedParam);
            }
            catch
            {
                // ignored
            }

            return new NonEmptyParameterConfigsChecker();
        }
        /// <summary>
        /// Example: category "Walls" gives the configurations folder path followed by
        /// Configurations\Common\Walls; Path.Combine throws on a null category.
        /// </summary>
        public static string GetActiveConfigurationsLocation(string category)
        {
            return Path.Combine(ConfigurePathsUtils.GetConfigurationsFolderPath(), "Configurations", "Common", category);
        }
    }

    /// <summary>
    /// Supplies the RepositoryManager with a default configuration bound to the selected parameter.
    /// </summary>
    public class DefaultSBSortMarkConfigurationConfigFactory : IFactory<SBSortMarkConfiguration>
    {
        private ParameterData _param;

        public DefaultSBSortMarkConfigurationConfigFactory(ParameterData param)
        {
            _param = param;
        }

        public SBSortMarkConfiguration Construct()
        {
            // Every default gets the same fixed GUID and a name looked up by key with "Default
            // Configuration" as fallback, so defaults for different parameters share one identity.
            return new SBSortMarkConfiguration()
            {
                MarkParameter = _param,
                ConfigurationName = SmartBrowserMui.GetString("globalCaptionDefaultConfiguration", "Default Configuration"),
                GUID = "05ECF9B5-A10E-4A4D-A292-06EBCA9E5E1A"
            };
        }
    }
}
