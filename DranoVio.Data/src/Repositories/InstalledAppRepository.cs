/*
 * Builds products and product groups from apps registered under a registry key. GetInstalledApps
 * reads each subkey into an AppModel, keeps only apps whose assembly file exists, and stores them
 * in _installedApps. GetProductsOffline groups those apps by the product names they declare, and
 * GetProductGroupsOffline gathers products under the group names the apps declare.
 * GetAllProductsInternal runs these steps in order and stores products followed by groups in
 * _allProducts, which GetAllProducts reuses unless it is empty. GetInstalledAppByAppGuid searches
 * only the apps from the last GetInstalledApps call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Ac21.AppRemover.Model;
using DranoVio.Data.Interfaces;
using Ac21.MsiAppInstaller;
using Ac21.MsiAppInstaller.Models;
using Ac21.T4RDock.Cs.CloudPackages;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Services;
using Ac21.T4RDock.Services.Logger;
using Ac21.T4RDock.Services.Utils;

using Microsoft.Win32;

using Prism.Events;

namespace DranoVio.Data.Repositories
{
    public class InstalledAppRepository : IInstalledAppRepository
    {
        /// <summary>
        /// Returned directly by AllProducts and GetAllProducts, and cleared and refilled in place,
        /// so callers share this list and see every rebuild.
        /// </summary>
        private List<ProductModel> _allProducts = new List<ProductModel>();
        /// <summary>
        /// Filled only by GetInstalledApps. It stays empty until that method runs, and
        /// GetInstalledAppByAppGuid depends on it.
        /// </summary>
        private List<AppModel> _installedApps = new List<AppModel>();
        private IEventAggregator _eventAggregator;

        public IEnumerable<ProductModel> AllProducts => _allProducts;

        public RepositoryType RepositorySource { get; } = RepositoryType.Registry;

        public InstalledAppRepository(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public IEnumerable<ProductModel> GetAllProducts()
        {
            // An empty cache means either not yet loaded or nothing found, and both cases trigger
            // a full registry scan on each call.
            if (_allProducts.Count() == 0)
            {
                return GetAllProductsInternal();
            }
            else return _allProducts;
        }

        public void Reload()
        {
            GetAllProductsInternal();
        }

        public IEnumerable<ProductModel> GetAllProductsInternal()
        {
            LoggerInternal.WriteLine("Extracting installed apps");
            // The cache is cleared first and filled only as the last step, so an exception
            // anywhere in the try leaves it empty and the next GetAllProducts scans again.
            _allProducts.Clear();
            var appProducts = new List<ProductModel>();
            try
            {
                var apps = GetInstalledApps();
                var products = GetProductsOffline(apps);
                appProducts.AddRange(products);
                // Groups are built from a second, separate GetProductsOffline call, so the
                // products inside groups are different objects from those in appProducts.
                var productGroups = GetProductGroupsOffline(apps);

                foreach (var product in appProducts)
                {
                    // Because the group members are separate copies, membership is matched by
                    // name. A top-level product named "Foo" that appears in any group is no longer
                    // a root.
                    if (productGroups.Any(g => g.Products.Any(a => a.Name == product.Name))) product.IsRootProduct = false;
                }

                // The final order is all products first, then all groups.
                appProducts.AddRange(productGroups);
                _allProducts.AddRange(appProducts);
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine(ex);
            }

            return _allProducts;
        }

        public List<AppModel> GetInstalledApps()
        {
            _installedApps.Clear();
            RegistryKey basePath = RegistryUtils.GetBaseRegisterKey(SettingsModel.GetRegistryHive());
            
            RegistryKey subKey = basePath.OpenSubKey(RegistyConstants.PathToKeys);
            // If the key is missing, no apps are read and the method returns an empty list.
            if (subKey != null)
            {
                var foldersToIterrate = subKey.GetSubKeyNames();

                if (foldersToIterrate != null && foldersToIterrate.Length > 0)
                {
                    // Each subkey name is used as the app guid. The try is per key, so a failing
                    // entry is logged and skipped while the scan continues.
                    foreach (var guid in foldersToIterrate)
                    {
                        try
                        {
                            var itemKey = subKey.OpenSubKey(guid);

                            var appModel = new AppModel();
                            appModel.Guid = guid;
                            appModel.Name = RegistryUtils.RetrieveRegisterValue(itemKey, "AppName");
                            appModel.AppConfigLocation = RegistryUtils.RetrieveRegisterValue(itemKey, "AppConfiguration");
                            appModel.AppShortName = RegistryUtils.RetrieveRegisterValue(itemKey, "AppShortName");
                            appModel.AssemblyName = RegistryUtils.RetrieveRegisterValue(itemKey, "AssemblyName");

                            // An entry becomes an app only when both values are set and the
                            // combined file exists. For example, "C:\Apps\X" plus "X.dll" requires
                            // "C:\Apps\X\X.dll", and otherwise the entry is skipped without a log
                            // line.
                            if (!string.IsNullOrWhiteSpace(appModel.AppConfigLocation) && !string.IsNullOrWhiteSpace(appModel.AssemblyName))
                            {
                                if (File.Exists(Path.Combine(appModel.AppConfigLocation, appModel.AssemblyName)))
                                {
                                    if (!string.IsNullOrWhiteSpace(RegistryUtils.RetrieveRegisterValue(itemKey, "Products")))
                                    {
                                        // The split does not trim or drop empty entries, so "A, B"
                                        // yields "A" and " B", and later matching compares names
                                        // exactly.
                                        List<string> products = RegistryUtils.RetrieveRegisterValue(itemKey, "Products").Split(',').ToList();
                                        appModel.BelongsToProducts.AddRange(products);
                                    }

                                    if (!string.IsNullOrWhiteSpace(RegistryUtils.RetrieveRegisterValue(itemKey, "ProductGroups")))
                                    {
                                        List<string> productGroups = RegistryUtils.RetrieveRegisterValue(itemKey, "ProductGroups").Split(',').ToList();
                                        appModel.BelongsToProductGroups.AddRange(productGroups);
                                    }

                                    // bool.TryParse accepts "true" or "false" in any case. Any
                                    // other value leaves the property at its default.
                                    if (bool.TryParse(RegistryUtils.RetrieveRegisterValue(itemKey, "IsVisibleInAppWindow"), out bool visibility))
                                    {
                                        appModel.IsVisibleInAppWindow = visibility;
                                    }

                                    if (bool.TryParse(RegistryUtils.RetrieveRegisterValue(itemKey, "UninstallApp"), out bool uninstallApp))
                                    {
                                        appModel.Uninstall = uninstallApp;
                                    }

                                    var revitToolbarIsVisible = false;
                                    // On a failed parse TryParse sets the flag to false. As a
                                    // result IsVisibleInRevitRibbon always gets a value, while
                                    // CreateRevitToolbar is only set on a successful parse.
                                    if (bool.TryParse(RegistryUtils.RetrieveRegisterValue(itemKey, "RevitToolbarIsVisible"), out revitToolbarIsVisible))
                                    {
                                        appModel.CreateRevitToolbar = revitToolbarIsVisible;
                                    }

                                    appModel.IsVisibleInRevitRibbon = revitToolbarIsVisible;

                                    // These optional strings are assigned only when non-blank,
                                    // keeping the AppModel defaults otherwise. The four values
                                    // below are assigned as read.
                                    if (!string.IsNullOrWhiteSpace(RegistryUtils.RetrieveRegisterValue(itemKey, "VersionHash")))
                                    {
                                        appModel.VersionHash = RegistryUtils.RetrieveRegisterValue(itemKey, "VersionHash");
                                    }

                                    if (!string.IsNullOrWhiteSpace(RegistryUtils.RetrieveRegisterValue(itemKey, "RevitToolbarPanelName")))
                                    {
                                        appModel.RevitToolbarPanelName = RegistryUtils.RetrieveRegisterValue(itemKey, "RevitToolbarPanelName");
                                    }

                                    if (!string.IsNullOrWhiteSpace(RegistryUtils.RetrieveRegisterValue(itemKey, "RevitToolbarTabName")))
                                    {
                                        appModel.RevitToolbarTabName = RegistryUtils.RetrieveRegisterValue(itemKey, "RevitToolbarTabName");
                                    }

                                    appModel.Version = RegistryUtils.RetrieveRegisterValue(itemKey, "Version");
                                    appModel.Date = RegistryUtils.RetrieveRegisterValue(itemKey, "Date");
                                    appModel.HelpUrl = RegistryUtils.RetrieveRegisterValue(itemKey, "HelpUrl");
                                    appModel.Description = RegistryUtils.RetrieveRegisterValue(itemKey, "Description");
                                    // The Revit version comes from the constant, not from the
                                    // registry entry.
                                    appModel.RevitVersion = RegistyConstants.CurrentRevitVersion;

                                    try
                                    {
                                        string appComType = RegistryUtils.RetrieveRegisterValue(itemKey, "AppCommerceType");
                                        if (!string.IsNullOrWhiteSpace(appComType))
                                        {
                                            // Enum.TryParse is case-sensitive here and also
                                            // accepts numeric strings. A value that fails to parse
                                            // leaves the default commerce type.
                                            if (Enum.TryParse(appComType, out AppCommercialType commercialType))
                                            {
                                                appModel.AppCommerceType = commercialType;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    // This runs before the status is set and the app is added, so
                                    // if it throws, the app is logged by the outer catch and left
                                    // out of the list.
                                    new ReadAppFromDtx(_eventAggregator).ReadApp(appModel, Path.Combine(appModel.AppConfigLocation, appModel.AssemblyName));

                                    appModel.AppInstallStatus = AppStoreStatus.Installed;
                                    _installedApps.Add(appModel);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LoggerInternal.WriteLine(ex);
                        }
                    }
                }
            }

            return _installedApps;
        }

        public AppModel GetInstalledAppByAppGuid(string appGuid)
        {
            // Exact, case-sensitive match on the subkey name. It returns null when nothing
            // matches, including before GetInstalledApps has run.
            return _installedApps.Find((AppModel app) => app.Guid == appGuid);
        }

        private List<ProductModel> GetProductsOffline(IEnumerable<AppModel> apps)
        {
            LoggerInternal.WriteLine("Collecting products for offline");

            // Distinct uses exact string equality, so "Foo" and "foo" become two products.
            var productNames = apps.SelectMany(p => p.BelongsToProducts).Distinct().ToList();

            var appProducts = new List<ProductModel>();

            try
            {
                foreach (var product in productNames)
                {
                    var singleProduct = new ProductModel();
                    singleProduct.Name = product;

                    // An app listing two product names becomes a feature of both products.
                    var productApps = apps.Where(p => p.BelongsToProducts.Any(n => n == product));

                    singleProduct.Features.AddRange(productApps);
                    singleProduct.Type = ProductType.Product;

                    if (singleProduct.IsInstalled())
                    {
                        // For product "Foo" the icon path is root, dock tools folder, current
                        // version folder, pack icon folder, then "Foo.png". The root depends on
                        // the InstallAppsInProgramData setting.
                        string logoPath = Path.Combine(AppInstallConstants.GetRootFolderForInstall(SettingsModel.InstallAppsInProgramData), AppInstallConstants.FolderDockTools, AppInstallConstants.CurrentRevitVersion, AppInstallConstants.PackIconFolder, $"{product}.png");

                        if (File.Exists(logoPath))
                        {
                            singleProduct.IconLocation = logoPath;
                        }
                    }

                    // Set product date from the newest installed app
                    var dates = new List<DateTime>();
                    foreach (var feature in singleProduct.Features)
                    {
                        DateTime productDate;
                        // Parsing follows the current culture, and unparsable dates are skipped.
                        // Two parsable feature dates plus one empty Date give the later of the
                        // two, and with no parsable dates the product Date is left unset.
                        if (DateTime.TryParse(feature.Date, out productDate))
                        {
                            dates.Add(productDate);
                        }
                    }
                    if (dates.Count > 0)
                    {
                        var maxDate = dates.Max();
                        singleProduct.Date = maxDate.ToShortDateString();
                    }

                    // Every product starts as a root. GetAllProductsInternal and the group builder
                    // clear the flag for products that belong to a group.
                    singleProduct.IsRootProduct = true;
                    appProducts.Add(singleProduct);
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop, and the products built so far are still returned.
                LoggerInternal.WriteLine(ex);
            }
            return appProducts;
        }

        private List<ProductModel> GetProductGroupsOffline(IEnumerable<AppModel> apps)
        {
            LoggerInternal.WriteLine("Collecting product groups for offline");

            var groupNames = apps.SelectMany(p => p.BelongsToProductGroups).Distinct().ToList();

            var appProducts = new List<ProductModel>();

            try
            {
                // These fresh product objects get changed below (group link, root flag). The
                // products returned by the earlier call are not affected.
                var offlineProducts = GetProductsOffline(apps);

                foreach (var group in groupNames)
                {
                    var productGroup = new ProductModel();
                    productGroup.Name = group;
                    productGroup.Type = ProductType.ProductGroup;

                    // A product joins the group only if every one of its features lists the group.
                    // A product whose features A and B list the group only on A is left out.
                    var belongsToGroup = offlineProducts.Where(a => a.Features.All(c => c.BelongsToProductGroups.Any(d => d == group))).ToList();

                    belongsToGroup.RemoveAll(p => !p.Features.All(f => f.BelongsToProducts.Any(n => n == p.Name)));

                    var singleProductsInCurrentGroup = belongsToGroup.Where(f => f.Features.Count == 1 && f.Features.All(b => b.BelongsToProducts.Count > 1)).ToList();
                    var productsToRemove = singleProductsInCurrentGroup.Where(p => p.Features.All(b => !b.BelongsToProductGroups.Any(c => c == group))).ToList();

                    // Remove single features those are belonging to multiple products if not specified otherwise
                    belongsToGroup.RemoveAll(p => productsToRemove.Any(a => p.Name == a.Name));

                    productGroup.Products.AddRange(belongsToGroup);

                    string logoPath = Path.Combine(AppInstallConstants.GetRootFolderForInstall(SettingsModel.InstallAppsInProgramData), AppInstallConstants.FolderDockTools, AppInstallConstants.CurrentRevitVersion, AppInstallConstants.PackIconFolder, $"{group}.png");

                    if (File.Exists(logoPath))
                    {
                        productGroup.IconLocation = logoPath;
                    }

                    // Each member gets a back-link to this group and loses root status, but only
                    // on these group-local copies.
                    foreach (var item in productGroup.Products)
                    {
                        item.ProductGroups.Add(productGroup);
                        item.IsRootProduct = false;
                    }

                    var dates = new List<DateTime>();
                    // The group date is the newest of its members' dates. Those are short-date
                    // strings produced above and parsed again here, and a group with no dated
                    // members keeps no date.
                    foreach (var product in productGroup.Products)
                    {
                        DateTime productDate;
                        if (DateTime.TryParse(product.Date, out productDate))
                        {
                            dates.Add(productDate);
                        }
                    }
                    if(dates.Count > 0)
                    {
                        var maxDate = dates.Max();
                        productGroup.Date = maxDate.ToShortDateString();
                    }

                    // Groups are always roots.
                    productGroup.IsRootProduct = true;
                    appProducts.Add(productGroup);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, and the groups built before it are returned.
                LoggerInternal.WriteLine(ex);
            }

            return appProducts;
        }
    }
}
