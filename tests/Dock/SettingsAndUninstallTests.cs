using System.IO;
using System.Linq;
using Ac.Mui;
using DranoVio.Data.DataProviders;
using DranoVio.Data.Repositories;
using DranoVio.Events;
using DranoVio.UI.ViewModels.Notification;
using Prism.Events;
using Xunit;

namespace Tests.Dock
{
    [Collection("Dock")]
    public class SettingsAndUninstallTests
    {
        [Fact]
        public void Dock_settings_and_language_are_read_from_DockSettings_xml()
        {
            using (var env = new DockEnvironment())
            {
                Directory.CreateDirectory(env.ToolsFolder);
                File.WriteAllText(Path.Combine(env.ToolsFolder, "DockSettings.xml"),
                    "<?xml version=\"1.0\"?><DockSettingsProvider><DockSettings><LanguageTwoLetters>de</LanguageTwoLetters></DockSettings></DockSettingsProvider>");

                Assert.Equal("de", DockSettingsProvider.ConstructRepository().Load().DockSettings.LanguageTwoLetters);
            }
        }

        [Fact]
        public void The_dock_texts_are_looked_up_in_the_Mui_tables_and_keep_the_default_where_none_holds_the_key()
        {
            Assert.Equal("Update", new UpdateNotificationViewModel(new EventAggregator()).Button1Text);
            Localization.DebugMode = true;
            try
            {
                Assert.Equal("buttonUpdate", new UpdateNotificationViewModel(new EventAggregator()).Button1Text);
            }
            finally
            {
                Localization.DebugMode = false;
            }
        }

        [Fact]
        public void Missing_settings_files_give_the_defaults()
        {
            using (var env = new DockEnvironment())
            {
                Assert.Null(DockSettingsProvider.ConstructRepository().Load().DockSettings);
                var loading = DockLoadingSettings.ConstructRepository().Load();
                Assert.True(loading.DockOpenFirstTime && loading.SmartBrowserFreeOpenFirstTime && loading.CutOpeningFreeOpenFirstTime);
                Assert.Empty(NewsFeedIdProvider.ConstructRepository().Load().NewsfeedIds);
            }
        }

        [Fact]
        public void Recently_used_order_is_kept()
        {
            using (var env = new DockEnvironment())
            {
                var repository = RecentlyUsedAppsOrderProvider.ConstructRepository();
                var order = repository.Load();
                order.RecentlyUsedApps.Add(new AppNameAndGuid("g1", "Tool A"), 2);
                order.RecentlyUsedApps.Add(new AppNameAndGuid("g2", "Tool B"), 1);
                repository.Save(order);

                var kept = RecentlyUsedAppsOrderProvider.ConstructRepository().Load().RecentlyUsedApps;
                Assert.True(File.Exists(Path.Combine(env.ToolsFolder, "RecentlyUsedAppsOrder.xml")));
                Assert.Equal(new[] { "Tool B", "Tool A" }, kept.OrderBy(p => p.Value).Select(p => p.Key.Name));
                Assert.Equal("g1", kept.Keys.Single(k => k.Name == "Tool A").Guid);
            }
        }

        [Fact]
        public void An_installed_tool_is_uninstalled()
        {
            using (var env = new DockEnvironment())
            {
                const string guid = "cccccccc-0000-0000-0000-000000000001";
                string folder = env.RegisterApp(guid, "Tool A", "Tool A", "h1");
                string kept = env.RegisterApp("cccccccc-0000-0000-0000-000000000002", "Tool B", "Tool B", "h2");
                var aggregator = new EventAggregator();
                string error = null;
                aggregator.GetEvent<ErrorOccuredEvent>().Subscribe(e => error = e.Message);

                new UninstallAppController(new InstalledAppRepository(aggregator), aggregator).UninstallApp(guid);

                Assert.Null(error);
                Assert.Null(env.OpenAppKey(guid));
                Assert.False(Directory.Exists(folder));
                Assert.NotNull(env.OpenAppKey("cccccccc-0000-0000-0000-000000000002"));
                Assert.True(Directory.Exists(kept));
            }
        }

        [Fact]
        public void A_tool_with_a_blank_name_is_uninstalled_without_the_other_tools()
        {
            using (var env = new DockEnvironment())
            {
                const string guid = "cccccccc-0000-0000-0000-000000000003";
                env.RegisterApp(guid, "", "Tool C", "h3");
                string kept = env.RegisterApp("cccccccc-0000-0000-0000-000000000002", "Tool B", "Tool B", "h2");
                var aggregator = new EventAggregator();

                new UninstallAppController(new InstalledAppRepository(aggregator), aggregator).UninstallApp(guid);

                Assert.Null(env.OpenAppKey(guid));
                Assert.True(Directory.Exists(kept));
            }
        }
    }
}
