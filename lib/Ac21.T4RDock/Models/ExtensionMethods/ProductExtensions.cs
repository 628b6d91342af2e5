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
    }
}
