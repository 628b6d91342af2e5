/*
 * Builds one cached product list from several app repositories. GetAllProducts reloads every
 * repository, merges their product lists through the injected merger, sets the version to "-" on
 * multi-feature products and on groups, and then refills the cache. AllProducts returns the cache,
 * but rebuilds it first whenever it is empty, so an empty merge result makes every read do a full
 * reload. Reload is GetAllProducts with the result thrown away, and both lookups read through
 * AllProducts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DranoVio.Data.Interfaces;
using DranoVio.Data.Repositories.Interfaces;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.ExtensionMethods;
using Ac21.T4RDock.Services.Logger;

namespace DranoVio.Data.Repositories
{
    public class AllAppsRepository : IAllAppsRepository
    {
        private List<IAppRepository> _appRepos;
        private IRepositoryMerger _repoMerger;
        /// <summary>
        /// Cleared and refilled in place and never replaced, so a list returned earlier by
        /// AllProducts changes on each later reload.
        /// </summary>
        private List<ProductModel> _allProducts;

        public IEnumerable<ProductModel> AllProducts
        {
            get
            {
                if (_allProducts.Count == 0)
                {
                    return GetAllProducts();
                }
                else
                    return _allProducts;
            }
        }

        public RepositoryType RepositorySource { get; }

        public AllAppsRepository(List<IAppRepository> appRepos, IRepositoryMerger repositoryMerger)
        {
            _appRepos = appRepos;
            _repoMerger = repositoryMerger;
            _allProducts = new List<ProductModel>();
        }

        public void Reload()
        {
            GetAllProducts();
        }

        public List<AppModel> GetAppsByAppShortName(string appShortName)
        {
            var installedApps = new List<AppModel>();
            try
            {
                // The one short name is wrapped in a list so the multi-name extension can be used.
                // A null result becomes an empty list, and an exception is logged and also gives
                // the empty list, so callers never get null.
                var findings = AllProducts?.GetAppsByAppShortNames(new List<string> { appShortName });

                if (findings == null) findings = new List<AppModel>();

                return findings;
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine(ex);
            }
            return installedApps;
        }

        public IEnumerable<ProductModel> GetAllProducts()
        {
            foreach (var repo in _appRepos)
            {
                repo.Reload();
            }

            var appProducts = new List<ProductModel>(_repoMerger.MergeProductLists(_appRepos));

            foreach (var product in appProducts)
            {
                // A Product with two or more features, or any ProductGroup, shows "-". A Product
                // with one feature keeps the version the merger set.
                if ((product.Type == ProductType.Product && product.Features.Count > 1) || product.Type == ProductType.ProductGroup)
                {
                    product.Version = "-";
                }
            }

            // The cache is only touched after every reload and the merge have finished, so an
            // exception before this point leaves the previous contents in place.
            _allProducts.Clear();
            _allProducts.AddRange(appProducts);
            return appProducts;
        }

        public ProductModel GetProductByName(string guid, string name)
        {
            ProductModel foundItem = null;

            if (!string.IsNullOrWhiteSpace(guid))
            {
                // Only the search guid is lower-cased. A stored guid of "ABC" therefore never
                // matches, and the search falls through to an exact, case-sensitive name match,
                // which is also used when the guid is blank.
                foundItem = AllProducts.Where(a => a.Guid == guid.ToLower()).FirstOrDefault();
            }

            if (foundItem == null)
            {
                foundItem = AllProducts.Where(a => a.Name == name).FirstOrDefault();
            }

            return foundItem;
        }
    }
}
