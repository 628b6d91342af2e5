using System.Collections.Generic;
using System.Linq;

namespace Ac21.T4RDock.Models.ExtensionMethods
{
    public static class ProductExtensions
    {
        /// <summary>
        /// The apps of a product, or of every product of a group, each once.
        /// </summary>
        public static List<AppModel> GetSingleApps(this ProductModel product)
        {
            return product.Features.Concat(product.Products.SelectMany(p => p.Features)).Distinct().ToList();
        }

        public static List<AppModel> GetSingleApps(this IEnumerable<ProductModel> products)
        {
            return products.SelectMany(p => p.GetSingleApps()).Distinct().ToList();
        }

        /// <summary>
        /// Apps whose short name is one of the given names (case is ignored).
        /// </summary>
        public static List<AppModel> GetAppsByAppShortNames(this IEnumerable<ProductModel> products, IEnumerable<string> appShortNames)
        {
            var names = appShortNames.Where(n => n != null).Select(n => n.ToLower()).ToList();
            return products.GetSingleApps().Where(a => names.Contains(a.AppShortNameInternal)).ToList();
        }

        /// <summary>
        /// Products and groups all of whose apps the short names cover. With
        /// canCheckUninstallFeature, products whose apps are all marked for uninstall are left out.
        /// </summary>
        public static List<ProductModel> GetProductsByAppShortNames(this IEnumerable<ProductModel> products, IEnumerable<string> appShortNames, bool canCheckUninstallFeature = false)
        {
            var names = appShortNames.Where(n => n != null).Select(n => n.ToLower()).ToList();
            return products.Where(p =>
            {
                var apps = p.GetSingleApps();
                return apps.Count > 0 && apps.All(a => names.Contains(a.AppShortNameInternal))
                    && !(canCheckUninstallFeature && apps.All(a => a.Uninstall));
            }).ToList();
        }

        /// <summary>
        /// Products and groups whose guid is listed (case is ignored) and whose apps the short
        /// names cover; with checkProductList, also the listed products inside groups.
        /// </summary>
        public static List<ProductModel> GetProductsByProductGuidsAndFeatures(this IEnumerable<ProductModel> products, IEnumerable<string> productGuids, IEnumerable<string> appShortNames, bool checkProductList)
        {
            var guids = productGuids.Where(g => g != null).Select(g => g.ToLower()).ToList();
            var candidates = checkProductList ? products.Concat(products.SelectMany(p => p.Products)).Distinct() : products;
            var covered = candidates.GetProductsByAppShortNames(appShortNames);
            return covered.Where(p => p.Guid != null && guids.Contains(p.Guid.ToLower())).ToList();
        }

        /// <summary>
        /// Installed and not marked for uninstall.
        /// </summary>
        public static bool IsInstalled(this AppModel app)
        {
            return (app.AppInstallStatus == AppStoreStatus.Installed || app.AppInstallStatus == AppStoreStatus.NewVersionAvailable) && !app.Uninstall;
        }

        /// <summary>
        /// Every app of the product (or group) is installed.
        /// </summary>
        public static bool IsInstalled(this ProductModel product)
        {
            var apps = product.GetSingleApps();
            return apps.Count > 0 && apps.All(a => a.IsInstalled());
        }

        public static bool IsAnyInstalled(this ProductModel product)
        {
            return product.GetSingleApps().Any(a => a.IsInstalled());
        }

        public static bool IsActivated(this AppActivationStatus status)
        {
            return status == AppActivationStatus.Trial || status == AppActivationStatus.Subscription || status == AppActivationStatus.Rental
                || status == AppActivationStatus.ActivatedTimeLimited || status == AppActivationStatus.ActivatedUnlimited;
        }

        /// <summary>
        /// The product, or one of its apps, holds a licence in force.
        /// </summary>
        public static bool IsAnyActivated(this ProductModel product)
        {
            return product.ActivationStatus.IsActivated() || product.GetSingleApps().Any(a => a.ActivationStatus.IsActivated());
        }

        public static bool IsFree(this AppModel app)
        {
            return app.AppCommerceType == AppCommercialType.StandaloneFree;
        }

        public static bool IsFree(this ProductModel product)
        {
            var apps = product.GetSingleApps();
            return product.ProductCommerceType == AppCommercialType.StandaloneFree || (apps.Count > 0 && apps.All(a => a.IsFree()));
        }

        public static bool IsNetworkLicense(this ProductModel product)
        {
            return IsNetwork(product.LicenseType) || product.GetSingleApps().Any(a => IsNetwork(a.LicenseType));
        }

        private static bool IsNetwork(LicenseType type)
        {
            return type == LicenseType.Network || type == LicenseType.SubscriptionNetwork || type == LicenseType.Perpetual;
        }
    }
}
