/*
 * Merges the product lists of several app repositories into one cached list and answers lookups
 * against it by app short name, by guid or name, and by a set of feature short names.
 * GetAllProducts reloads every child repository, merges their lists through the merger, sets the
 * version of multi-feature products and product groups to "-", and replaces the cache. AllProducts
 * reads the cache and runs that full reload only while the cache is empty. Reload simply calls
 * GetAllProducts.
 */
using System.Collections.Generic;
using System.Linq;
using DranoVio.Data.Interfaces;
using DranoVio.Data.Repositories.Interfaces;
using DranoVio.Themes;
using Ac21.T4RDock.Models;
using System;

namespace DranoVio.Data.Repositories
{
    public class AllAppsRepository1 : IAllAppsRepository, IAppRepository
    {
       

        #region Fields
        /// <summary>
        /// Child repositories; each one is reloaded before every merge, so one merge costs one
        /// reload per child.
        /// </summary>
        private List<IAppRepository> _appRepos;
        private IRepositoryMerger _repoMerger;
        /// <summary>
        /// Cache list created once in the constructor; GetAllProducts clears and refills this same
        /// instance instead of replacing it.
        /// </summary>
        private List<ProductModel> _allProducts;
        /// <summary>
        /// No constructor sets this get-only property, so it keeps the default value of
        /// RepositoryType.
        /// </summary>
        public RepositoryType RepositorySource { get; }
        #endregion





        #region Constructors
        public AllAppsRepository1(List<IAppRepository> appRepos, IRepositoryMerger repositoryMerger)
        {

            _appRepos = appRepos;
            _repoMerger = repositoryMerger;
            _allProducts = new List<ProductModel>();
        }
        #endregion

        #region Properties
        public IEnumerable<ProductModel> AllProducts
        {
            get
            { 
                // If a merge yields no products the cache stays empty, so every later read reloads
                // all child repositories again.
                if (_allProducts.Count == 0)
                {
                    return GetAllProducts();
                }
                return _allProducts;
            }
        }
        #endregion

        #region Implementation of IAppRepository interface
        public void Reload()
        {
            GetAllProducts();
        }
        #endregion

        #region Interface Implementation - IAllAppsRepository
        public List<AppModel> GetAppsByAppShortName(string appShortName)
        {
            List<AppModel> apps = new List<AppModel>();
            // Any exception is swallowed and the apps gathered so far are returned, which may be
            // an empty list.
            try
            {
                // Only the query is lowercased, so a stored AppShortNameInternal matches only if
                // it is lower case; for a query of "Foo", a stored "foo" matches and a stored
                // "Foo" does not.
                var resultProds = AllProducts?.Where(p => p.Features.Any(f => f.AppShortNameInternal == appShortName?.ToLower())).ToList();
                if (resultProds != null && resultProds.Count > 0)
                {
                    foreach (var product in resultProds)
                    {
                        // Every matching feature of each product is added, so one app found in two
                        // products appears twice; GetProductsByFeatures removes these duplicates
                        // by Guid.
                        apps.AddRange(product.Features.FindAll(f => f.AppShortNameInternal == appShortName?.ToLower()));
                    }
                }
            }
            catch (Exception)
            {
            }
            return apps;
        }

        public IEnumerable<ProductModel> GetAllProducts()
        {
            foreach (var f in _appRepos)
            {
                f.Reload();
            }
            // The returned list is a separate List from the cache, though both hold the same
            // ProductModel objects.
            var mixProds = new List<ProductModel>(_repoMerger.MergeProductLists(_appRepos));

            foreach (var p in mixProds)
            {
                // For example, a Product with three features, or any ProductGroup, shows "-"; a
                // Product with one feature keeps its own version.
                if ((p.Type == ProductType.Product && p.Features.Count > 1) || p.Type == ProductType.ProductGroup)
                {
                    p.Version = "-";
                }
            }
            
            _allProducts.Clear();
            _allProducts.AddRange(mixProds);
            return mixProds;
        }

        /// <summary>
        /// The guid is lowercased and tried first; the exact, case-sensitive name is used when the
        /// guid is blank or nothing matches, and null is returned if neither finds a product.
        /// </summary>
        public ProductModel GetProductByName(string guid, string name)
        {
            ProductModel product = null;
            if (!string.IsNullOrWhiteSpace(guid))
            {
                product = AllProducts.Where(a => a.Guid == guid.ToLower()).FirstOrDefault();
            }
            if (product == null)
                product = AllProducts.Where(a => a.Name == name).FirstOrDefault();
            
            return product;
        }


        public List<ProductModel> GetProductsByFeatures(IEnumerable<string> features)
        {
            List<AppModel> apps = new List<AppModel>();
            // Apps are gathered per short name and kept once per Guid, so overlapping short names
            // do not add duplicates.
            foreach (string appShortName in features)
            {
                var appsByShortName = GetAppsByAppShortName(appShortName);
                if (appsByShortName != null && appsByShortName.Count > 0)
                {
                    foreach (var app in appsByShortName)
                    {
                        if (!apps.Any(x => x.Guid == app.Guid))
                        {
                            apps.Add(app);
                        }
                    }
                }
            }

            // A product qualifies only if every one of its features is among the gathered apps;
            // for features {a, b} with only a gathered it is left out, and products with no
            // features are always left out.
            var prods = AllProducts.Where(a => a.Features.Count > 0 &&
                                                  a.Features.All(f => apps.Any(l => l.Guid == f.Guid))).ToList();

            // This reads the cache field directly, so it triggers no reload; the AllProducts call
            // above has already filled it unless the merge was empty.
            var vendorSuite = _allProducts.Find(p => p.Name == ThemeManager.GetVendorSuiteName()); // this is found for the vendors suite 
            if (vendorSuite == null)
            {
                vendorSuite = _allProducts.Find(p => p.Name == "T4R Suite");  // we have to support old desc. as well
            }

            if (vendorSuite != null)
            {
                // Trial features are ignored, so the suite is added once all of its non-trial
                // features are among the gathered apps.
                if (vendorSuite.Features.FindAll(f => f.AppCommerceType != AppCommercialType.TrialVersion)
                        .All(f => apps.Any(a => a.Guid == f.Guid)))
                {
                    prods.Add(vendorSuite);
                }
            }
            return prods;
        }
        #endregion
    }
}
