/*
 * Builds the repository that loads and saves the browser's tree filter configuration as XML.
 * Construct resolves one file name in the application data folder and hands that same name to both
 * the XML reader and the XmlFileRepository, together with a factory for the default configuration.
 * DefaultTreeFilters is that factory, and its configuration lists a single category filter.
 */
using AppDomainUtils = BraveNo.Utilities.AppDomainUtils;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Data.Xml.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Repositories.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Dto;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Repositories;
using BraveNo.Utilities;
using System.Collections.Generic;
namespace BelvaTro.SmartBrowser.DAL.FamiliesTreeRepositories
{
    /// <summary>
    /// The filter configuration is kept in an XML file under the application data folder.
    /// DefaultTreeFilters supplies the configuration the repository uses as its default.
    /// </summary>
    public class TreeFilteringRepositoryFactory : IFactory<IRepository<TreeFiltersConfiguration>>
    {
        public IRepository<TreeFiltersConfiguration> Construct()
        {
            // The file name is resolved once and shared, so the reader and the repository always
            // work on the same file.
            var fileName = AppDomainUtils.ApplicationData.GetFileName("BrowserTreeFiltersConfiguration.xml", false);
            IFactory<TreeFiltersConfiguration> defaultFactory = new DefaultTreeFilters();
            IXmlReader<TreeFiltersConfiguration> xmlReader = new XmlFullReader<TreeFiltersConfiguration>(fileName, true);
            // The repository receives the reader and the default factory here; nothing is read
            // until the repository is used.
            return new XmlFileRepository<TreeFiltersConfiguration>(fileName, xmlReader, defaultFactory);
        }
    }

    internal class DefaultTreeFilters : IFactory<TreeFiltersConfiguration>
    {
        /// <summary>
        /// The default configuration contains only the system category filter.
        /// </summary>
        public TreeFiltersConfiguration Construct()
        {
            // The filter is keyed by the category filter factory GUID, and its source is set to
            // System.
            var configuration = new TreeFiltersConfiguration()
            {
                TreeFilters = new List<TreeFilter>()
                {
                    new TreeFilter(FilterFactoryDisplayModelRepository.CategoryFilterFactoryGUID,
                        Models.FamiliesRepresentation.TreeFiltering.Dto.FilterSource.System)
                }
            };
            // Each call builds a new configuration and list, so callers never share or alter one
            // another's default.
            return configuration;
        }
    }
}
