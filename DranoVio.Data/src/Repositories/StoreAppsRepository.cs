/*
 * Builds the product catalogue from an app store source: each product description becomes a
 * ProductModel, models with no sub-products also become AppModels, and products get their apps
 * attached or are built from a single app. Product groups are handled after products, so the
 * products they list already exist and can be nested into them. GetAllProducts loads only while
 * the cache is empty, and Reload always reloads. Any failure is logged, the cache is left empty,
 * and the partly built list is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DranoVio.Data.Interfaces;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.DTO;
using Ac21.T4RDock.Services.Logger;

namespace DranoVio.Data.Repositories
{
    public class StoreAppsRepository : IAppRepository
    {
        /// <summary>
        /// Created directly in the constructor rather than passed in, so every instance reads from
        /// its own AppSourceRepsitory.
        /// </summary>
        private IAppStoreSourceRepository _appStoreSourceRep;

        public StoreAppsRepository()
        {
            _appStoreSourceRep = new AppSourceRepsitory();
        }

        private List<ProductModel> _allProducts = new List<ProductModel>();
        public IEnumerable<ProductModel> AllProducts => _allProducts;

        public RepositoryType RepositorySource { get; } = RepositoryType.Web;

        public IEnumerable<ProductModel> GetAllProducts()
        {
            // An empty catalogue is not cached, so each call while it stays empty fetches from the
            // source again.
            if (_allProducts.Count == 0)
            {
                return GetAllProductsInternal();
            }

            return _allProducts;
        }

        public void Reload()
        {
            GetAllProductsInternal();
        }

        private IEnumerable<ProductModel> GetAllProductsInternal()
        {
            LoggerInternal.WriteLine("Extracting products from server");

            // The cache is cleared before fetching and refilled only at the end, so a failed load
            // leaves it empty rather than stale.
            _allProducts.Clear();
            List<ProductModel> productModels = new List<ProductModel>();

            try
            {
               
                var sourceContent = _appStoreSourceRep.GetAppStoreSource();
                if (sourceContent != null && sourceContent.Products != null)
                {
                    var products = sourceContent.Products;

                    // One model is made per description, products and groups alike; later steps
                    // look up the raw description again by Guid.
                    var distnctProdModels = GetProductModels(products);

                    // Apps come from every model whose Products list is empty, so ordinary
                    // products also serve as app candidates for the feature lookup below.
                    var appModels = GetAllApps(distnctProdModels);

                    foreach (var product in distnctProdModels.Where(p => p.Type == ProductType.Product))
                    {
                        // The description is matched by an exact Guid comparison with no
                        // lowercasing, unlike the feature ids on the next lines.
                        var prodDesc = products.Where(p => p.Guid == product.Guid).FirstOrDefault();
                        if (product.Type == ProductType.Product)
                        {
                            if (prodDesc.Features.Count > 0)  /// the prouct will have apps
                            {
                                // Feature ids are lowercased before comparison, so app guids are
                                // expected to be lower case to match.
                                var productApps = appModels.Where(a => prodDesc.Features.Any(n => n.ToLower() == a.Guid)).ToList();
                                UpdateProduct(product, productApps);
                                productModels.Add(product);
                            }
                            else  /// the product will be only app  (this is not valid for packed mode - onle for dev mode where an app is separated application without dll files)
                            {
                                // The standalone case looks up the app by the product's own Guid,
                                // which works because the app was built from this same model.
                                var app = appModels.Where(a => a.Guid == product.Guid).FirstOrDefault();
                                var p = CreateProductFromSingleApp(app);
                                productModels.Add(p);
                            }
                        }
                    }


                    // Groups come last so that every product a group lists has already been built
                    // into productModels.
                    var productGroups = distnctProdModels.Where(p => p.Type == ProductType.ProductGroup);
                    foreach (var productGroup in productGroups)
                    {
                        // Any entry with the group's Guid is removed before the group is added, so
                        // the group appears exactly once.
                        productModels.RemoveAll(p => p.Guid == productGroup.Guid);
                        var localProd = products.Where(t => t.Guid == productGroup.Guid).FirstOrDefault();
                        foreach (var productId in localProd.Products)
                        {
                            // Member ids are lowercased; ids with no built product are skipped,
                            // and the members also stay as top-level entries.
                            var product = productModels.Where(a => a.Guid == productId.ToLower()).FirstOrDefault();
                            if(product != null)
                                productGroup.Products.Add(product);
                        }
                        productModels.Add(productGroup);
                    }
                }

                // The cache is filled only after the whole build has succeeded.
                _allProducts.AddRange(productModels);
            }
            catch (Exception e)
            {
                LoggerInternal.WriteLine(e);
            }

            // After an exception this returns the partial list while the cache remains empty.
            return productModels;
        }

        private IEnumerable<AppModel> GetAllApps(IEnumerable<ProductModel> productModels)
        {
            if (productModels != null)
            {
                // Models with no sub-products are the leaves that become apps.
                var prodApps = productModels.Where(p => p.Products.Count == 0).ToList();
                var apps = new List<AppModel>();

                foreach (var product in prodApps)
                {
                    var app = new AppModel(product);
                    apps.Add(app);
                }

                return apps;
            }
            return null;
        }

        private IEnumerable<ProductModel> GetProductModels(IEnumerable<ProductDescription> productsFromSource)
        {
            if (productsFromSource != null)
            {
                var products = new List<ProductModel>();
                foreach (var prodDesc in productsFromSource)
                {
                    ProductModel product = new ProductModel(prodDesc);
                    products.Add(product);
                }
                return products;
            }
            return null;
        }

        /// <summary>
        /// Appends the apps, adds their sizes to the product's existing Size, and sets Date to the
        /// latest parsable feature date in the current culture's short date format; apps of size 10
        /// and 15 add 25.
        /// </summary>
        private void UpdateProduct(ProductModel product, List<AppModel> apps)
        {
            product.Features.AddRange(apps);
            apps.ForEach(a => product.Size += a.Size);

            List<DateTime> dateTimes = new List<DateTime>();
            // The loop covers all features, including any the product held before this call.
            foreach (AppModel app in product.Features)
            {
                if (DateTime.TryParse(app.Date, out DateTime date))
                {
                    dateTimes.Add(date);
                }
            }
            // If no feature date parses, the product keeps its existing Date.
            if (dateTimes.Count != 0)
            {
                DateTime maxDate = dateTimes.Max();
                product.Date = maxDate.ToShortDateString();
            }
        }

        /// <summary>
        /// Copies the app's fields into a new Product and links both ways: the product lists the
        /// app as a feature, and the app records the product's name in BelongsToProducts.
        /// </summary>
        public ProductModel CreateProductFromSingleApp(AppModel appModel)
        {
            ProductModel product = new ProductModel();
            product.Guid = appModel.Guid;
            product.Name = appModel.Name;
            product.Type = ProductType.Product;
            product.Description = appModel.Description;
            product.Version = appModel.Version;
            product.IconUrl = appModel.IconUrl;
            product.BuyAppUrl = appModel.BuyAppUrl;
            product.WhatsNewUrl = appModel.WhatsNewUrl;
            product.HelpUrl = appModel.HelpUrl;
            product.AboutProductUrl = appModel.AboutProductUrl;
            product.Date = appModel.Date;
            product.ProductCommerceType = appModel.AppCommerceType;
            product.InstallerUrl = appModel.InstallerUrl;
            product.IsRootProduct = appModel.IsRoot;
            appModel.BelongsToProducts.Add(product.Name);
            product.Features.Add(appModel);
            return product;
        }

    }
}
