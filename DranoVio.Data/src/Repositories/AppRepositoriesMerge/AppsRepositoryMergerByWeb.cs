using System;
using System.Collections.Generic;
using System.Linq;
using DranoVio.Data.Interfaces;
using DranoVio.Data.Repositories.Interfaces;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.ExtensionMethods;

namespace DranoVio.Data.Repositories.AppRepositoriesMerge
{
    public class AppsRepositoryMergerByWeb : IRepositoryMerger
    {
        public IEnumerable<ProductModel> MergeProductLists(List<IAppRepository> appRepositories)
        {
            // Registry repository gives the installed apps; if it is absent or returns null, an
            // empty list is used so the merge can still run.
            var localProductList = appRepositories.Find(x => x.RepositorySource == RepositoryType.Registry)?.GetAllProducts() ?? new List<ProductModel>();
            var remoteProductList = appRepositories.FirstOrDefault(x => x.RepositorySource == RepositoryType.Web)?.GetAllProducts();

            // The web list is returned only when it has at least one product; an empty or null web
            // list falls through to the local list.
            if (remoteProductList!= null&&remoteProductList.Any())
            {
                // Installed apps are flattened once so every remote product is compared against
                // the same objects, whose group and product names are pruned below.
                var installedApps = (localProductList?.GetSingleApps())??new List<AppModel>();

                //We have to reset product and group membership as some apps can belong to multiple products
                //and there is no guarantee that a product with the same name as remote product will be found locally
                SynchronizeInstalledFromGroupsAndProduct(installedApps, remoteProductList);

                //we will iterate over remote products as we are only interested in whats in remote store
                foreach (var productFromWeb in remoteProductList)
                {
                    //now we will iterate over local apps
                    foreach (var installedApp in installedApps)
                    {
                        //lets find remote app that is correspondent with local one
                        var appFromWeb = productFromWeb.GetSingleApps()?.Find(f => f.Guid.ToLower() == installedApp.Guid.ToLower());

                        //if we havent found local app by guid but its a dev app, we will check by name
                        if (appFromWeb == null && installedApp.AppCommerceType == AppCommercialType.DemoDev)
                        {
                            // Demo/dev apps may carry a guid that differs from the store entry, so
                            // the internal short name is the fallback key.
                            appFromWeb = productFromWeb.GetSingleApps()?.Find(f => f.AppShortNameInternal == installedApp.AppShortNameInternal);
                        }

                        if (appFromWeb != null)
                        {
                            // The same installed app can match entries in several remote products,
                            // and each matching web entry receives the installed values.
                            MapFeaturesAndSetInstallStatus(installedApp, appFromWeb);
                        }
                    }
                }
                // Remote entries are returned even when nothing matched locally, so apps not
                // installed still appear in the store list.
                return remoteProductList;
            }

            if (localProductList != null&& localProductList.Any())
            {
                return localProductList;
            }

            // Neither source had products, so callers get an empty list rather than null.
            return new List<ProductModel>();
        }

        /// <summary>
        /// Resets  bolonging to product and group name if app does no not belong to any product / product group.
        /// </summary>
        /// <param name="installedApps"></param>
        /// <param name="productsFromWeb"></param>
        private void SynchronizeInstalledFromGroupsAndProduct(List<AppModel> installedApps,IEnumerable<ProductModel> productsFromWeb)
        {
            foreach (var installedApp in installedApps)
            {
                if (installedApp.BelongsToProductGroups?.Count > 0)
                {
                    var exitingGroupNames = new List<string>();
                    foreach (var productGroup in installedApp.BelongsToProductGroups)
                    {
                        // Names are compared case-insensitively; a group name is kept only if a
                        // web product group has that name.
                        var localPrForNameExists = productsFromWeb
                            .Any(x => x.Type == ProductType.ProductGroup && x.Name?.ToLower() == productGroup?.ToLower());

                        if (localPrForNameExists)
                        {
                            exitingGroupNames.Add(productGroup);
                        }
                    }
                    // The lists are replaced, not filtered in place, so modifying a collection
                    // while enumerating it is avoided; an empty result clears all groups.
                    installedApp.BelongsToProductGroups= exitingGroupNames;
                }

                if (installedApp.BelongsToProducts?.Count > 0)
                {
                    var exitingProductGroupOrProductNames = new List<string>();
                    foreach (var product in installedApp.BelongsToProducts)
                    {
                        // A product name counts as existing if it is a child of any web product
                        // group or a top-level web product.
                        var productInGroupWithNameExists = productsFromWeb
                            .Where(x => x.Type == ProductType.ProductGroup && x.Products?.Count > 0)
                            .Any(x => x.Products.Any(y => y.Name?.ToLower() == product?.ToLower()));

                        var productWithSameNameExists = productsFromWeb.Where(x => x.Type == ProductType.Product)
                            .Any(x => x.Name?.ToLower() == product?.ToLower());

                        if (productInGroupWithNameExists || productWithSameNameExists)
                        {
                            exitingProductGroupOrProductNames.Add(product);
                        }
                    }
                    installedApp.BelongsToProducts = exitingProductGroupOrProductNames;
                }
            }
        }

        /// <summary>
        /// Map user related value from local app into remote app. Check if installed(local app) same as 
        /// remote one. if not new vesion is available
        /// </summary>
        /// <param name="installedApp"></param>
        /// <param name="appFromWeb"></param>
        private void MapFeaturesAndSetInstallStatus(AppModel installedApp,AppModel appFromWeb)
        {
            try
            {
                appFromWeb.AppConfigLocation = installedApp.AppConfigLocation;
                appFromWeb.AssemblyName = installedApp.AssemblyName;
                // These lists are shared by reference with the installed app after the pruning
                // above, not copied.
                appFromWeb.BelongsToProducts = installedApp.BelongsToProducts;
                appFromWeb.BelongsToProductGroups = installedApp.BelongsToProductGroups;
                // Install status is copied first so the version checks below can overwrite it with
                // NewVersionAvailable.
                appFromWeb.AppInstallStatus = installedApp.AppInstallStatus;
                appFromWeb.Assembly = installedApp.Assembly;
                appFromWeb.AssemblyLocation = installedApp.AssemblyLocation;
                appFromWeb.ClassName = installedApp.ClassName;
                appFromWeb.CreateRevitToolbar = installedApp.CreateRevitToolbar;

                // Toolbar names from the store take precedence; the local ones fill in only blank
                // values.
                if (string.IsNullOrWhiteSpace(appFromWeb.RevitToolbarPanelName))
                {
                    appFromWeb.RevitToolbarPanelName = installedApp.RevitToolbarPanelName;
                }
                if (string.IsNullOrWhiteSpace(appFromWeb.RevitToolbarTabName))
                {
                    appFromWeb.RevitToolbarTabName = installedApp.RevitToolbarTabName;
                }

                //There could be multiple tools installed from web, so we override install revit version value for all
                appFromWeb.RevitVersion = Ac21.AppRemover.Model.RegistyConstants.CurrentRevitVersion;

                var install_app_version = installedApp.VersionHash;

                if (!string.IsNullOrEmpty(install_app_version))
                {
                    var remote_app_version = appFromWeb.VersionHash;
                    // Ordinal-culture comparison is only tested for equality; any difference,
                    // including a null remote hash, flags an update.
                    var compare_result = string.Compare(install_app_version, remote_app_version);
                    if (compare_result != 0)
                    {
                        appFromWeb.AppInstallStatus = AppStoreStatus.NewVersionAvailable;
                    }
                }
                else
                {
                    // Without a local hash the plain versions decide; any inequality, older or
                    // newer, flags an update.
                    if (installedApp.Version != appFromWeb.Version)
                    {
                        appFromWeb.AppInstallStatus = AppStoreStatus.NewVersionAvailable;
                    }
                }
            }
            catch
            {
                //we need to allways show web repository apps 
            }

        }
    }
}
