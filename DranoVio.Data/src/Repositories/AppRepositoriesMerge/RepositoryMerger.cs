/*
 * Merges the product lists of several app repositories into one list. The first repository's list
 * is the base, and each later non-empty list is folded in by the private overload. That overload
 * fills installed products and their features with store details, then appends store-only products
 * and sums sizes. It then links products to the groups that contain them and reconciles groups
 * that exist on both sides. Matched objects are changed in place, so the result holds the same
 * instances that the repositories returned.
 */
using Ac21.AppRemover.Model;
using DranoVio.Data.Interfaces;
using DranoVio.Data.Repositories.Interfaces;
using Ac21.MsiAppInstaller;
using Ac21.T4RDock.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DranoVio.Data.Repositories.AppRepositoriesMerge;

public class RepositoryMerger : IRepositoryMerger
{
    public IEnumerable<ProductModel> MergeProductLists(List<IAppRepository> appRepositories)
    {
        // The list must hold at least one repository, because index 0 is read before the loop.
        // With repositories A, B and C the result is Merge(Merge(A, B), C).
        IEnumerable<ProductModel> currentMergedList = appRepositories[0].GetAllProducts();

        for (int i = 1; i < appRepositories.Count; i++)
        {
            var productList = appRepositories[i].GetAllProducts();

            // A repository with no products is skipped, leaving the accumulated list as it is.
            if (productList.Count() != 0)
            {
                currentMergedList = MergeProductLists(currentMergedList, productList);

            }
        }

        return currentMergedList;
    }
    /// <summary>
    /// The first argument is the list merged so far and the second is the next repository's list.
    /// Matching is by Name first and falls back to feature Guids.
    /// </summary>
    private IEnumerable<ProductModel> MergeProductLists(IEnumerable<ProductModel> installedProducts, IEnumerable<ProductModel> appStoreProducts)
    {
        List<ProductModel> finalProducts = new();

        // A null or empty second list returns a copy of the first list with nothing changed.
        if (appStoreProducts != null && appStoreProducts.Count() > 0)
        {
            foreach (var product in installedProducts)
            {
                ProductModel? matchingProductFromSource = appStoreProducts.Where(a => a.Name == product.Name).FirstOrDefault();

                if (matchingProductFromSource == null)
                {
                    // The fallback takes a store product whose name contains the installed name
                    // and whose features all have Guids found among the installed features, with
                    // the same feature count.
                    matchingProductFromSource = appStoreProducts.Where(a => a.Name.Contains(product.Name) && a.Features.All(p => product.Features.Any(f => f.Guid == p.Guid)) && a.Features.Count == product.Features.Count).FirstOrDefault();
                }

                if (matchingProductFromSource == null)
                {
                    // The last fallback ignores names and matches only on feature Guids and count.
                    // It requires at least one feature, so products without features never pair
                    // here.
                    matchingProductFromSource = appStoreProducts.Where(a => a.Features.Count > 0 && a.Features.All(p => product.Features.Any(f => f.Guid == p.Guid)) && a.Features.Count == product.Features.Count).FirstOrDefault();
                }

                if (matchingProductFromSource != null)
                {
                    UpdateInstalledProductProperties(product, matchingProductFromSource);
                }
            }

            // Products from the first list lead the result, in their original order.
            finalProducts.AddRange(installedProducts);

            foreach (var product in finalProducts)
            {
                if (product.Type == ProductType.Product)
                {
                    foreach (var app in product.Features)
                    {
                        // The feature is looked up by Guid across the features of every store
                        // product, not only the paired product.
                        AppModel? matchingInstalledFeature = appStoreProducts.SelectMany(f => f.Features).Where(t => t.Guid == app.Guid).FirstOrDefault();
                        SetAppInstallStatus(app, matchingInstalledFeature);
                    }
                }
                else if (product.Type == ProductType.ProductGroup)
                {
                    // Group members are paired with store products by exact name only, with no
                    // Guid fallback.
                    foreach (var p in product.Products)
                    {
                        ProductModel? matchingInstalledProduct = appStoreProducts.Where(a => a.Name == p.Name).FirstOrDefault();

                        if (matchingInstalledProduct != null)
                        {
                            UpdateInstalledProductProperties(p, matchingInstalledProduct);
                        }

                        foreach (var app in p.Features)
                        {
                            AppModel? matchingInstalledFeature = appStoreProducts.SelectMany(f => f.Features).Where(t => t.Guid == app.Guid).FirstOrDefault();
                            SetAppInstallStatus(app, matchingInstalledFeature);
                        }
                    }
                }
            }

            foreach (var product in appStoreProducts)
            {
                // Only store products whose name is not already in the list are considered for
                // adding.
                if (!finalProducts.Any(p => p.Name == product.Name))
                {
                    if (product.Type == ProductType.Product)
                    {
                        for (int i = 0; i < product.Features.Count; i++)
                        {
                            // Install details come from a top-level product's feature with the
                            // same AppShortNameInternal that reports as installed. Features of
                            // group members are not searched.
                            AppModel matchingFeatureFromSource = finalProducts.SelectMany(p => p.Features).Where(f => f.AppShortNameInternal == product.Features[i].AppShortNameInternal && f.IsInstalled()).FirstOrDefault();

                            if (matchingFeatureFromSource != null)
                            {
                                UpdateAppsFromAppStore(product.Features[i], matchingFeatureFromSource);
                            }
                        }
                    }
                    else if (product.Type == ProductType.ProductGroup)
                    {
                        foreach (var prod in product.Products)
                        {
                            for (int i = 0; i < prod.Features.Count; i++)
                            {
                                AppModel matchingFeatureFromSource = finalProducts.SelectMany(p => p.Features).Where(f => f.AppShortNameInternal == prod.Features[i].AppShortNameInternal && f.IsInstalled()).FirstOrDefault();

                                if (matchingFeatureFromSource != null)
                                {
                                    UpdateAppsFromAppStore(prod.Features[i], matchingFeatureFromSource);
                                }
                            }
                        }
                    }

                    if (!finalProducts.Any(p => p.Name == product.Name))
                    {
                        // Groups and products with several features are always added. A
                        // single-feature product is added only when no listed product has a Guid
                        // equal to that feature's Guid. A product with no features is not added.
                        if (product.Features.Count > 1 || product.Type == ProductType.ProductGroup)
                        {
                            finalProducts.Add(product);
                        }
                        else if (product.Features.Count == 1 && !finalProducts.Any(p => p.Guid == product.Features[0].Guid || p.Name == product.Name))
                        {
                            finalProducts.Add(product);
                        }
                    }
                }
            }

            foreach (var product in finalProducts)
            {
                if (product.Type == ProductType.Product)
                {
                    // Size is reset and recomputed from the features on every pass. For
                    // example, a product with features of 3 and 4 ends at 7.
                    product.Size = 0;
                    product.Features.ForEach(s => product.Size += s.Size);
                }
                else if (product.Type == ProductType.ProductGroup)
                {
                    product.Size = 0;
                    // A group's size is the sum of its members' feature sizes. For example,
                    // members with features of 2 and 5 give 7.
                    product.Products.ForEach(p => p.Features.ForEach(f => product.Size += f.Size));
                }

                var productGroupsFromAppStore = appStoreProducts.Where(t => t.Type == ProductType.ProductGroup).ToList();

                // These are the store groups that list a member with this product's Guid.
                var belongsToProductGroups = productGroupsFromAppStore.Where(a => a.Products.Any(t => t.Guid == product.Guid)).Distinct().ToList();

                // The found groups are added only when none of them shares a name with a group the
                // product already has. If one name already matches, none are added.
                if (!product.ProductGroups.Any(a => belongsToProductGroups.Any(g => g.Name == a.Name)))
                {
                    product.ProductGroups.AddRange(belongsToProductGroups);
                }
            }


            // Each group from the first list that has a same-named store group is reconciled. The
            // store group's contents decide its members.
            var installedProductGroupsFinal = installedProducts.Where(t => t.Type == ProductType.ProductGroup).ToList();

            var productGroupsFromAppStoreFinal = appStoreProducts.Where(t => t.Type == ProductType.ProductGroup).ToList();

            for (int i = 0; i < installedProductGroupsFinal.Count; i++)
            {
                var matchingGroupFromSource = productGroupsFromAppStoreFinal.Where(p => p.Name == installedProductGroupsFinal[i].Name).FirstOrDefault();
                var matchingGroupInFinalList = finalProducts.FindIndex(p => p.Name == installedProductGroupsFinal[i].Name);

                if (matchingGroupFromSource != null)
                {
                    // When the group is not installed, it is replaced by the store group. Before
                    // that, the Uninstall flags and membership lists of members marked for
                    // uninstall are copied onto the store group's matching features.
                    if (!installedProductGroupsFinal[i].IsInstalled())
                    {
                        // Only members with at least one feature flagged Uninstall carry their
                        // flags over. The Uninstall flag and membership lists are matched by
                        // feature Guid within a member of the same name.
                        IEnumerable<ProductModel> appStoreAppsNotInstalled = finalProducts[matchingGroupInFinalList].Products.Where(p => p.Features.Any(f => f.Uninstall));
                        if (appStoreAppsNotInstalled.Count() != 0)
                        {
                            foreach (var product in appStoreAppsNotInstalled)
                            {
                                ProductModel prod = matchingGroupFromSource.Products.Find(p => p.Name == product.Name);
                                if (prod is not null)
                                {
                                    foreach (var feature in prod.Features)
                                    {
                                        AppModel feat = product.Features.Find(f => f.Guid == feature.Guid);
                                        if (feat is not null)
                                        {
                                            feature.Uninstall = feat.Uninstall;
                                            feature.BelongsToProductGroups = feat.BelongsToProductGroups;
                                            feature.BelongsToProducts = feat.BelongsToProducts;
                                        }
                                    }
                                }
                            }
                        }

                        finalProducts[matchingGroupInFinalList] = matchingGroupFromSource;
                    }
                    else
                    {
                        // For an installed group, members are added only when the store group is
                        // larger or names a member the installed group lacks.
                        if (matchingGroupFromSource.Products.Count > installedProductGroupsFinal[i].Products.Count || matchingGroupFromSource.Products.Any(t => installedProductGroupsFinal[i].Products.All(a => a.Name != t.Name)))
                        {
                            foreach (var product in matchingGroupFromSource.Products)
                            {
                                var productFromFinalList = finalProducts.Where(a => a.Guid == product.Guid).FirstOrDefault();
                                // A missing member is taken from the merged list by Guid when
                                // present there. The store's own member is added when no member by
                                // that name exists at that point.
                                if (productFromFinalList != null && !installedProductGroupsFinal[i].Products.Any(n => n.Name == product.Name))
                                {
                                    finalProducts[matchingGroupInFinalList].Products.Add(productFromFinalList);
                                }

                                if (!installedProductGroupsFinal[i].Products.Any(a => a.Name == product.Name))
                                {
                                    finalProducts[matchingGroupInFinalList].Products.Add(product);
                                }

                            }
                        }

                        // Members absent from the store group by name are dropped. For example, an
                        // installed group {A, B} and a store group {A, C} end as {A, C}.
                        finalProducts[matchingGroupInFinalList].Products.RemoveAll(n => !matchingGroupFromSource.Products.Any(p => p.Name == n.Name));
                    }
                }
            }
        }
        else
        {
            finalProducts.AddRange(installedProducts);
        }

        return finalProducts;
    }

    /// <summary>
    /// Copies the local install details of an installed feature onto a store feature, including its
    /// Guid. Store-side data such as size, changelog and installer URL are kept. RevitVersion is
    /// set from the current-version constant, not copied.
    /// </summary>
    private static void UpdateAppsFromAppStore(AppModel appStoreFeature, AppModel matchingInstalledFeature)
    {
        appStoreFeature.AppConfigLocation = matchingInstalledFeature.AppConfigLocation;
        appStoreFeature.AssemblyName = matchingInstalledFeature.AssemblyName;
        appStoreFeature.BelongsToProducts = matchingInstalledFeature.BelongsToProducts;
        appStoreFeature.BelongsToProductGroups = matchingInstalledFeature.BelongsToProductGroups;
        appStoreFeature.AppInstallStatus = matchingInstalledFeature.AppInstallStatus;
        appStoreFeature.Assembly = matchingInstalledFeature.Assembly;
        appStoreFeature.AssemblyLocation = matchingInstalledFeature.AssemblyLocation;
        appStoreFeature.ClassName = matchingInstalledFeature.ClassName;
        appStoreFeature.CreateRevitToolbar = matchingInstalledFeature.CreateRevitToolbar;
        appStoreFeature.RevitToolbarPanelName = matchingInstalledFeature.RevitToolbarPanelName;
        appStoreFeature.RevitToolbarTabName = matchingInstalledFeature.RevitToolbarTabName;
        appStoreFeature.RevitVersion = RegistyConstants.CurrentRevitVersion;
        appStoreFeature.Guid = matchingInstalledFeature.Guid;
    }

    /// <summary>
    /// Descriptive fields and Guid are filled from the store product only when empty. The commerce
    /// and video fields are always overwritten with the store's values.
    /// </summary>
    private static void UpdateInstalledProductProperties(ProductModel product, ProductModel matchingProductFromSource)
    {
        if (string.IsNullOrEmpty(product.IconUrl))
        {
            product.IconUrl = matchingProductFromSource.IconUrl;
        }
        if (string.IsNullOrEmpty(product.AboutProductUrl))
        {
            product.AboutProductUrl = matchingProductFromSource.AboutProductUrl;
        }
        if (string.IsNullOrEmpty(product.HelpUrl))
        {
            product.HelpUrl = matchingProductFromSource.HelpUrl;
        }
        if (string.IsNullOrEmpty(product.Date))
        {
            product.Date = matchingProductFromSource.Date;
        }
        if (string.IsNullOrEmpty(product.Description))
        {
            product.Description = matchingProductFromSource.Description;
        }
        if (string.IsNullOrEmpty(product.Guid))
        {
            product.Guid = matchingProductFromSource.Guid;
        }
        if (string.IsNullOrEmpty(product.Version))
        {
            product.Version = matchingProductFromSource.Version;
        }

        product.BuyAppUrl = matchingProductFromSource.BuyAppUrl;
        product.TrialType = matchingProductFromSource.TrialType;
        product.VideoUrl = matchingProductFromSource.VideoUrl;
        product.ProductCommerceType = matchingProductFromSource.ProductCommerceType;
        product.IsRootProduct = matchingProductFromSource.IsRootProduct;

        // Each feature is paired with the first store feature whose Guid or AppShortNameInternal
        // matches. When the store product has no features, only RevitVersion changes.
        foreach (var feature in product.Features)
        {
            feature.RevitVersion = RegistyConstants.CurrentRevitVersion;
            if (matchingProductFromSource.Features.Count != 0)
            {
                feature.Changelog = matchingProductFromSource.Features.Find(f => f.Guid == feature.Guid || feature.AppShortNameInternal == f.AppShortNameInternal)?.Changelog;
                feature.ShortDescription = matchingProductFromSource.Features.Find(f => f.Guid == feature.Guid || feature.AppShortNameInternal == f.AppShortNameInternal)?.ShortDescription;
                try
                {
                    // With no matching store feature, Find returns null and reading Size throws.
                    // The catch then leaves both Size and Date unchanged.
                    feature.Size = matchingProductFromSource.Features.Find(f => f.Guid == feature.Guid || feature.AppShortNameInternal == f.AppShortNameInternal).Size;
                    feature.Date = matchingProductFromSource.Features.Find(f => f.Guid == feature.Guid || feature.AppShortNameInternal == f.AppShortNameInternal)?.Date;
                }
                catch { }
                // Only a feature without a VersionHash takes the store's hash. It then writes
                // registry values with the product name and its group names, and any registry
                // failure is ignored.
                if (string.IsNullOrEmpty(feature.VersionHash))
                {
                    feature.VersionHash = matchingProductFromSource.Features.Find(f => f.Guid == feature.Guid || feature.AppShortNameInternal == f.AppShortNameInternal)?.VersionHash;
                    RegistryController registryController = new();

                    try
                    {
                        List<string> productGroups = product.ProductGroups.Select(s => s.Name).ToList();

                        registryController.CreateUpdateAppRegistryValues(feature, product.Name, productGroups);
                    }
                    catch { }
                }
            }
        }
    }

    /// <summary>
    /// Nothing changes when no store feature matched. Otherwise the size is always copied. A
    /// differing version hash, such as "abc" against "abd", marks a new version and takes the
    /// store's installer URL and date. A feature with an empty hash keeps its status.
    /// </summary>
    private void SetAppInstallStatus(AppModel app, AppModel appFromSource)
    {
        try
        {
            if (appFromSource != null)
            {
                app.Size = appFromSource.Size;
                string versionHash = app.VersionHash;
                if (!string.IsNullOrEmpty(versionHash))
                {
                    string versionHash2 = appFromSource.VersionHash;
                    if (string.Compare(versionHash, versionHash2) != 0)
                    {
                        app.AppInstallStatus = AppStoreStatus.NewVersionAvailable;
                        app.InstallerUrl = appFromSource.InstallerUrl;
                        app.Date = appFromSource.Date;
                    }
                }
            }
        }
        catch { }
    }
}
