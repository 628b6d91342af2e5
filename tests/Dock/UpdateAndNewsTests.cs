using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Ac21.MsiAppInstaller.Controllers;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.DTO;
using Ac21.T4RDock.Services;
using Ac21.T4RDock.Services.Utils;
using Ac21.Utilities;
using DranoVio.Data.DataProviders;
using DranoVio.UI.Controllers;
using DranoVio.UI.ViewModels;
using Prism.Events;
using WebService;
using Xunit;

namespace Tests.Dock
{
    /// <summary>
    /// The dock asks its WPF theme for the vendor in every catalogue and feed address, which Mono
    /// cannot run: these tests read the stand-in's catalogue and feed at the vendor's address and
    /// give them to the dock's classes where they would have read them.
    /// </summary>
    [Collection("Dock")]
    public class UpdateAndNewsTests
    {
        private const string VendorAddress = "http://api.dock.vendor.example/public/vendors/ZALTEZA/";

        internal static void WriteVendorFile(string folder, string name, string json)
        {
            string vendor = Path.Combine(folder, "public", "vendors", "ZALTEZA");
            Directory.CreateDirectory(vendor);
            File.WriteAllText(Path.Combine(vendor, name), json);
        }

        internal static WebServiceStandIn StartService(DockEnvironment env)
        {
            var service = new WebServiceStandIn(env.TempFolder, CatalogueTests.FreePort());
            service.Start();
            VendorWebService.BaseAddress = service.BaseAddress;
            return service;
        }

        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>
        /// DockUpdateController's constructor reads the catalogue through the theme, so the test
        /// sets the two versions it would have found.
        /// </summary>
        [Theory]
        [InlineData("1.0.1.14", true)]
        [InlineData("1.0.1.13", false)]
        public void The_dock_update_check_compares_the_catalogues_dock_version(string catalogueVersion, bool expected)
        {
            using (var env = new DockEnvironment())
            using (StartService(env))
            {
                WriteVendorFile(env.TempFolder, "products.json", "{\"Products\":[],\"Dock\":{\"Version\":\"" + catalogueVersion + "\",\"IsCriticalUpdate\":\"false\"}}");
                var controller = (DockUpdateController)FormatterServices.GetUninitializedObject(typeof(DockUpdateController));
                Set(controller, "_currentDock", new DockModel { Version = AssemblyAttributeUtils.AssemblyVersion });
                Set(controller, "_latestDock", new CatalogueTests.StandInCatalogue().GetAppStoreSource().Dock);

                controller.CheckForDockUpdates();

                Assert.Equal(expected, controller.DockUpdateAvailable);
            }
        }

        [Fact]
        public async Task The_dock_update_is_downloaded_and_run_by_the_tools_installer_program()
        {
            string program = AppInstaller.InstallerProgram;
            using (var env = new DockEnvironment())
            using (WebServiceStandIn service = StartService(env))
            {
                Directory.CreateDirectory(Path.Combine(env.TempFolder, "installers"));
                File.WriteAllText(Path.Combine(env.TempFolder, "installers", "DockSetup.msi"), "dock");
                var controller = (DockUpdateController)FormatterServices.GetUninitializedObject(typeof(DockUpdateController));
                Set(controller, "_eventAggregator", new EventAggregator());
                AppInstaller.InstallerProgram = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Installer.exe");
                try
                {
                    string package = await controller.DownloadDockUpdate(service.BaseAddress + "installers/DockSetup.msi");

                    Assert.Equal(0, controller.InstallDockUpdate(package));
                    Assert.Contains("/i " + package, File.ReadAllText(Path.Combine(Path.GetDirectoryName(package), "installer.log")));
                    Directory.Delete(Path.GetDirectoryName(package), true);
                }
                finally
                {
                    AppInstaller.InstallerProgram = program;
                }
            }
        }

        [Fact]
        public void The_news_feed_finds_items_not_seen_before()
        {
            using (var env = new DockEnvironment())
            using (StartService(env))
            {
                WriteVendorFile(env.TempFolder, "feed.json", "[{\"id\":\"n1\",\"date\":\"2024-03-05\"},{\"id\":\"n2\",\"date\":\"2024-03-06\"}]");
                var ids = NewsFeedIdProvider.ConstructRepository();
                var seen = ids.Load();
                seen.NewsfeedIds.Add("n1");
                ids.Save(seen);
                var news = new NewsFeedViewModel(new EventAggregator(), ids);
                var feed = JsonDeserializer<List<NewsfeedItemModel>>.DeserializeJsonFromUrl(VendorWebService.Redirect(VendorAddress + "feed"));
                typeof(NewsFeedViewModel).GetProperty(nameof(NewsFeedViewModel.NewsItems)).SetValue(news, new ObservableCollection<NewsfeedItemModel>(feed));

                news.CheckIfNewsAvailable();
                Assert.True(news.NewsAvailable);

                news.SaveNewsFeedList();
                news.CheckIfNewsAvailable();
                Assert.False(news.NewsAvailable);
                Assert.Equal(new[] { "n1", "n2" }, NewsFeedIdProvider.ConstructRepository().Load().NewsfeedIds);
            }
        }
    }
}
