using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.DTO;
using Ac21.T4RDock.Services;
using Ac21.T4RDock.Services.Utils;
using DranoVio.Data.Interfaces;
using DranoVio.Data.Repositories;
using DranoVio.Data.Repositories.AppRepositoriesMerge;
using DranoVio.Data.Repositories.Interfaces;
using Prism.Events;
using WebService;
using Xunit;

namespace Tests.Dock
{
    [Collection("Dock")]
    public class CatalogueTests
    {
        private const string A = "aaaaaaaa-0000-0000-0000-000000000001";
        private const string B = "aaaaaaaa-0000-0000-0000-000000000002";
        private const string C = "aaaaaaaa-0000-0000-0000-000000000003";

        /// <summary>
        /// Reads the catalogue as AppSourceRepsitory does, at the stand-in's address; AppSourceRepsitory
        /// itself asks the WPF theme for the vendor, which Mono cannot run.
        /// </summary>
        internal class StandInCatalogue : IAppStoreSourceRepository
        {
            public AppStoreSource GetAppStoreSource()
            {
                if (!InternetConnectionService.ServerConnectionAvailable())
                    return null;
                return JsonDeserializer<AppStoreSource>.DeserializeJsonFromUrl(VendorWebService.Redirect("http://api.dock.vendor.example/public/vendors/ZALTEZA/products?year=2019"));
            }
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static StoreAppsRepository StoreRepository()
        {
            var store = new StoreAppsRepository();
            typeof(StoreAppsRepository).GetField("_appStoreSourceRep", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(store, new StandInCatalogue());
            return store;
        }

        private static void WriteCatalogue(string folder)
        {
            string app(string guid, string name, string hash) =>
                $"{{\"Guid\":\"{guid}\",\"Name\":\"{name}\",\"Type\":\"Feature\",\"AppShortName\":\"{name.Replace(" ", "")}\",\"Version\":\"2.0.0\",\"VersionHash\":\"{hash}\",\"InstallerUrl\":\"http://127.0.0.1/{name}.msi\",\"Size\":10}}";
            string product(string guid, string name, string feature) =>
                $"{{\"Guid\":\"{guid}\",\"Name\":\"{name}\",\"Type\":\"Product\",\"Features\":[\"{feature}\"],\"IsRoot\":true}}";
            string json = "{\"Products\":[" + string.Join(",",
                app(A, "Tool A", "h1"), app(B, "Tool B", "h2-new"), app(C, "Tool C", "h3"),
                product("bbbbbbbb-0000-0000-0000-000000000001", "Tool A", A),
                product("bbbbbbbb-0000-0000-0000-000000000002", "Tool B", B),
                product("bbbbbbbb-0000-0000-0000-000000000003", "Tool C", C))
                + "],\"Dock\":{\"Version\":\"1.0.1.14\",\"IsCriticalUpdate\":\"false\"}}";
            string vendor = Path.Combine(folder, "public", "vendors", "ZALTEZA");
            Directory.CreateDirectory(vendor);
            File.WriteAllText(Path.Combine(vendor, "products.json"), json);
        }

        [Fact]
        public void Installed_tools_are_read_from_the_registry_as_products_and_groups()
        {
            using (var env = new DockEnvironment())
            {
                env.RegisterApp(A, "Tool A", "Tool A", "h1", "Suite");
                env.RegisterApp(B, "Tool B", "Tool B", "h2", "Suite");
                string stale = env.RegisterApp(C, "Tool C", "Tool C", "h3");
                Directory.Delete(stale, true);

                var repository = new InstalledAppRepository(new EventAggregator());
                var products = repository.GetAllProducts().ToList();

                Assert.Equal(new[] { "Suite", "Tool A", "Tool B" }, products.Select(p => p.Name).OrderBy(n => n));
                var group = products.Single(p => p.Name == "Suite");
                Assert.Equal(ProductType.ProductGroup, group.Type);
                Assert.Equal(new[] { "Tool A", "Tool B" }, group.Products.Select(p => p.Name).OrderBy(n => n));
                var toolA = products.Single(p => p.Name == "Tool A");
                Assert.False(toolA.IsRootProduct);
                Assert.True(toolA.IsInstalled());
                Assert.Equal("h1", repository.GetInstalledAppByAppGuid(A).VersionHash);
                Assert.Null(repository.GetInstalledAppByAppGuid(C));
            }
        }

        [Theory]
        [InlineData(typeof(RepositoryMerger))]
        [InlineData(typeof(AppsRepositoryMergerByWeb))]
        public void The_store_catalogue_is_merged_with_the_installed_tools(System.Type mergerType)
        {
            using (var env = new DockEnvironment())
            using (var service = new WebServiceStandIn(env.TempFolder, FreePort()))
            {
                service.Start();
                VendorWebService.BaseAddress = service.BaseAddress;
                WriteCatalogue(env.TempFolder);
                env.RegisterApp(A, "Tool A", "Tool A", "h1");
                env.RegisterApp(B, "Tool B", "Tool B", "h2-old");

                var all = new AllAppsRepository1(new List<IAppRepository> { new InstalledAppRepository(new EventAggregator()), StoreRepository() },
                    (IRepositoryMerger)System.Activator.CreateInstance(mergerType));
                var apps = all.GetAllProducts().SelectMany(p => p.Features).ToList();

                Assert.Equal(AppStoreStatus.Installed, apps.Single(a => a.Guid == A).AppInstallStatus);
                Assert.Equal(AppStoreStatus.NewVersionAvailable, apps.Single(a => a.Guid == B).AppInstallStatus);
                Assert.Equal(AppStoreStatus.NotInstalled, apps.Single(a => a.Guid == C).AppInstallStatus);
                Assert.False(all.GetProductByName(null, "Tool C").IsInstalled());
                Assert.Equal(10, all.GetProductByName(null, "Tool C").Size);
                Assert.True(all.GetProductByName(null, "Tool B").IsInstalled());
            }
        }

        [Fact]
        public void An_unreachable_catalogue_leaves_the_installed_tools()
        {
            using (var env = new DockEnvironment())
            {
                VendorWebService.BaseAddress = $"http://127.0.0.1:{FreePort()}/";
                env.RegisterApp(A, "Tool A", "Tool A", "h1");

                Assert.False(InternetConnectionService.ServerConnectionAvailable());
                var all = new AllAppsRepository1(new List<IAppRepository> { new InstalledAppRepository(new EventAggregator()), StoreRepository() }, new RepositoryMerger());

                Assert.Equal(new[] { "Tool A" }, all.GetAllProducts().Select(p => p.Name));
            }
        }
    }
}
