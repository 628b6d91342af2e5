using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Ac21.AppRemover.Model;
using Ac21.MsiAppInstaller;
using Ac21.MsiAppInstaller.Models;
using Ac21.MsiAppInstaller.Controllers;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Services;
using Ac21.T4RDock.Services.WebServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using DranoVio;
using DranoVio.Activation;
using DranoVio.Activation.Events;
using BraveNo.Common.UI.RevitMenuItems;
using DranoVio.Commands;
using DranoVio.Data.DataProviders;
using DranoVio.Data.Interfaces;
using DranoVio.Data.Repositories;
using DranoVio.Events;
using DranoVio.UI;
using DranoVio.UI.Controllers;
using DranoVio.UI.ViewModels;
using Microsoft.Win32;
using DranoVio.UI.ViewModels.Notification;
using BraveNo.Repository.Repositories.Interfaces;
using Prism.Events;
using WebService;
using Xunit;

namespace Tests.Dock
{
    /// <summary>
    /// The dock's start and its main view model, on the host stand-in, registry entries under a
    /// test owner and the web service stand-in. Start.OnStartup and MainViewModel.Load build WPF
    /// views and lists, so these tests call the parts after them.
    /// </summary>
    [Collection("Dock")]
    public class StartAndMainViewModelTests
    {
        private const string ToolGuid = "abababab-0000-0000-0000-000000000001";

        private static string RegisterTestsAssembly(DockEnvironment env, string guid, string name, bool uninstall)
        {
            env.RegisterApp(guid, name, name, "h");
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Ac21.AppRemover.Model.RegistyConstants.PathToKeys + "\\" + guid))
            {
                key.SetValue("AppConfiguration", Path.GetDirectoryName(typeof(DockStartupShutDown).Assembly.Location));
                key.SetValue("AssemblyName", Path.GetFileName(typeof(DockStartupShutDown).Assembly.Location));
                key.SetValue("UninstallApp", uninstall.ToString());
            }
            return guid;
        }

        [Fact]
        public void Each_installed_tool_is_loaded_and_started_but_one_marked_for_uninstall()
        {
            using (var env = new DockEnvironment())
            {
                RegisterTestsAssembly(env, ToolGuid, "Tool A", false);
                RegisterTestsAssembly(env, "abababab-0000-0000-0000-000000000002", "Tool B", true);
                var application = new UIControlledApplication(new UIApplication(new Application()));
                int started = DockStartupShutDown.Started;

                new Start().TryToCallOnStartupForLoadedApps(application, new InstalledAppRepository(new EventAggregator()), null);

                Assert.Equal(started + 1, DockStartupShutDown.Started);
            }
        }

        [Fact]
        public void OnShutdown_saves_the_dock_settings()
        {
            using (var env = new DockEnvironment())
            {
                var application = new UIControlledApplication(new UIApplication(new Application()));
                cDockVisibilityToggle.DockToggleButton = new DockablePaneToggleButton(new DockablePaneId(Guid.NewGuid()), null, null, "Hide Dock", null, "Show Dock", ToggleStatus.HIDDEN);

                Assert.Equal(Result.Succeeded, new Start().OnShutdown(application));

                Assert.False(DockStartupSettings.ConstructRepository().Load().ShowDockOnStartup);
                Assert.False(DockLoadingSettings.ConstructRepository().Load().DockOpenFirstTime);
            }
        }

        private sealed class Dock : IDisposable
        {
            private readonly WebServiceStandIn _service;
            public DockEnvironment Env { get; } = new DockEnvironment();
            public EventAggregator Aggregator { get; } = new EventAggregator();
            public MainViewModel Main { get; }

            /// <summary>
            /// A main view model whose store repository reads the stand-in's catalogue: one tool,
            /// installed from ToolA.zip.
            /// </summary>
            public Dock()
            {
                _service = UpdateAndNewsTests.StartService(Env);
                UpdateAndNewsTests.WriteVendorFile(Env.TempFolder, "products.json", "{\"Products\":[" +
                    $"{{\"Guid\":\"{ToolGuid}\",\"Name\":\"Tool A\",\"Type\":\"Feature\",\"AppShortName\":\"ToolA\",\"Version\":\"2.0.0\",\"VersionHash\":\"h1\",\"InstallerUrl\":\"{_service.BaseAddress}installers/ToolA.zip\"}}," +
                    $"{{\"Guid\":\"cdcdcdcd-0000-0000-0000-000000000001\",\"Name\":\"Tool A\",\"Type\":\"Product\",\"Features\":[\"{ToolGuid}\"],\"IsRoot\":true}}]}}");
                Directory.CreateDirectory(Path.Combine(Env.TempFolder, "installers"));
                using (var zip = ZipFile.Open(Path.Combine(Env.TempFolder, "installers", "ToolA.zip"), ZipArchiveMode.Create))
                    zip.CreateEntryFromFile(typeof(Dock).Assembly.Location, "ToolA.dll");

                var application = new UIControlledApplication(new UIApplication(new Application()));
                var events = new RevitEventsController(application);
                var installed = new InstalledAppRepository(Aggregator);
                Main = new MainViewModel(Aggregator, DockLoadingSettings.ConstructRepository(), events, RecentlyUsedAppsOrderProvider.ConstructRepository(),
                    installed, NewsFeedIdProvider.ConstructRepository(), new RegistryController(), new RevitToolbarController(events, new RegistryController(), Aggregator));
                Apps = (IAllAppsRepository)Field(Main, "_allAppsRepo");
                var store = ((List<IAppRepository>)Field(Apps, "_appRepos")).OfType<StoreAppsRepository>().Single();
                typeof(StoreAppsRepository).GetField("_appStoreSourceRep", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(store, new CatalogueTests.StandInCatalogue());
                Main.ActivationViewModel.Load();
            }

            public IAllAppsRepository Apps { get; }

            public ProductModel Product => Apps.AllProducts.Single(p => p.Name == "Tool A" && p.Features.Any());

            private static object Field(object target, string name) => target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

            public void Dispose()
            {
                _service.Dispose();
                Env.Dispose();
            }
        }

        [Fact]
        public void The_main_view_model_switches_pages_on_the_screens_events()
        {
            using (var dock = new Dock())
            {
                var main = dock.Main;
                ProductModel product = dock.Product;

                dock.Aggregator.GetEvent<OpenViewEvent>().Publish(new OpenViewEventArgs { ViewModelType = typeof(InactiveProductViewModel), Pack = product });
                var inactive = Assert.IsType<InactiveProductViewModel>(main.CurrentViewModel);
                inactive.ActivateCommand.Execute(null);
                Assert.Same(main.ActivationViewModel, main.CurrentViewModel);
                dock.Aggregator.GetEvent<LoadPreviousViewModelEvent>().Publish();
                Assert.Same(inactive, main.CurrentViewModel);

                dock.Aggregator.GetEvent<OpenViewEvent>().Publish(new OpenViewEventArgs { ViewModelType = typeof(ProductDetailViewModel), Pack = product });
                var detail = Assert.IsType<ProductDetailViewModel>(main.CurrentViewModel);
                detail.HelpCommand.Execute(null);
                var help = Assert.IsType<HelpAndSupportViewModel>(main.CurrentViewModel);
                Assert.Equal("Tool A", help.SelectedProblemApp);
                help.GoBackCommand.Execute(null);
                Assert.Same(product, Assert.IsType<ProductDetailViewModel>(main.CurrentViewModel).Product);

                dock.Aggregator.GetEvent<BorrowLicenseEvent>().Publish(new BorrowLicenseEventArgs { ProductToBorrow = product });
                Assert.Same(main.ActivationViewModel, main.CurrentViewModel);
                dock.Aggregator.GetEvent<StartFreeToolActivationEvent>().Publish(new StartFreeToolActivationEventArgs { PackName = "Tool A" });
                Assert.True(main.ActivationViewModel.IsFreeToolRegistration);
                dock.Aggregator.GetEvent<GoBackToAllAppsEvent>().Publish();
                Assert.Null(main.CurrentViewModel);

                dock.Aggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs { Message = "failed" });
                Assert.Equal("failed", main.ModalContent.Message);
                dock.Aggregator.GetEvent<AddToRecentlyUsedProductsEvent>().Publish(new AddToRecentlyUsedProductsEventArgs { ProductGuid = product.Guid, ProductName = product.Name });
                Assert.Equal(product.Guid, RecentlyUsedAppsOrderProvider.ConstructRepository().Load().RecentlyUsedApps.Keys.Single().Guid);
            }
        }

        [Fact]
        public void The_activation_screen_reaches_network_licences_advanced_options_the_licence_list_and_free_tool_registration()
        {
            using (var dock = new Dock())
            {
                var main = dock.Main;
                var activation = main.ActivationViewModel;
                bool reloaded = false;
                dock.Aggregator.GetEvent<ReloadAllAppsEvent>().Subscribe(() => reloaded = true);

                activation.ManageNetworkLicensesCommand.Execute(null);
                Assert.Same(activation, main.CurrentViewModel);
                Assert.Same(activation.Nlm, activation.CurrentContentTemplate);
                activation.Nlm.CloseNlmCommand.Execute(null);
                Assert.True(activation.IsLicenseManagementMode);
                Assert.Same(activation, activation.CurrentContentTemplate);

                activation.ShowAdvancedOptionsCommand.Execute(null);
                Assert.IsType<AdvancedOptionsViewModel>(activation.CurrentContentTemplate).CloseAdvancedOptionsCommand.Execute(null);
                Assert.Same(activation, activation.CurrentContentTemplate);

                activation.LicenseListModel.SelectedLicenses.Add(new LicenseListItemModel { LicenseKey = "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY", Features = { "ToolA" } });
                activation.LicenseListModel.DeactivateCommand.Execute(null);
                Assert.True(reloaded);

                dock.Aggregator.GetEvent<StartFreeToolActivationEvent>().Publish(new StartFreeToolActivationEventArgs { PackName = "Tool A" });
                Assert.True(activation.IsFreeToolRegistration);
                activation.CancelFreeToolRegistrationCommand.Execute(null);
                Assert.False(activation.IsFreeToolRegistration);
                Assert.Null(main.CurrentViewModel);
            }
        }

        [Fact]
        public void The_licence_events_reach_the_dock_the_lists_and_the_network_licences()
        {
            using (var dock = new Dock())
            {
                var main = dock.Main;
                var activation = main.ActivationViewModel;
                bool readAgain = false;
                dock.Aggregator.GetEvent<ReloadActivatedAppsEvent>().Subscribe(() => readAgain = true);

                activation.LicenseListModel.AllActiveLicenses.Add(new LicenseListItemModel());
                dock.Aggregator.GetEvent<FreeToolLoadEvent>().Publish();
                Assert.Empty(activation.LicenseListModel.AllActiveLicenses);

                activation.LicenseListModel.OpenProductDetailsCommand.Execute(new LicenseListItemModel { ProductFull = dock.Product });
                var detail = Assert.IsType<ProductDetailViewModel>(main.CurrentViewModel);
                detail.ReturnLicenseCommand.Execute(null);
                Assert.True(readAgain);
                detail.BorrowLicenseCommand.Execute(null);
                Assert.IsType<AvailableCheckoutsViewModel>(activation.CurrentContentTemplate).CancelCommand.Execute(null);
                Assert.Same(activation.Nlm, activation.CurrentContentTemplate);

                string dockKey = string.Join("\\", RegistyConstants.Software, RegistyConstants.Owner, RegistyConstants.LauncherName);
                using (var key = Registry.LocalMachine.CreateSubKey(dockKey))
                    key.SetValue(nameof(SettingsModel.UseNetworkLicences), "True");
                try
                {
                    dock.Aggregator.GetEvent<UpdateDockSettingsEvent>().Publish();
                    Assert.True(SettingsModel.UseNetworkLicences);
                }
                finally
                {
                    Registry.LocalMachine.DeleteSubKeyTree(RegistyConstants.Software + "\\" + RegistyConstants.Owner, false);
                    SettingsModel.UseNetworkLicences = false;
                }
            }
        }

        [Fact]
        public void The_first_open_shows_the_intro_page_shipped_beside_the_dock()
        {
            using (var dock = new Dock())
            {
                UpdateAndNewsTests.WriteVendorFile(dock.Env.TempFolder, "intro.json", "[\"First\",\"Second\"]");
                IRepository<DockLoadingSettings> settings = DockLoadingSettings.ConstructRepository();

                new GeneralNotificationViewModel(dock.Aggregator, settings).Button1Command.Execute(null);

                Assert.Equal(ModalContentWindowType.LoadingIntro, dock.Main.ModalContent.WindowType);
                Assert.Contains("<title>TOOLS 4 BIM Dock</title>", File.ReadAllText(new Uri(dock.Main.ModalContent.IntroUrl).LocalPath));
                Assert.False(settings.Load().DockOpenFirstTime);
            }
        }

        [Fact]
        public void Installing_a_catalogue_product_downloads_runs_the_installer_and_registers_the_tool_and_uninstall_removes_it()
        {
            string program = AppInstaller.InstallerProgram;
            using (var dock = new Dock())
            {
                AppInstaller.InstallerProgram = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Installer.exe");
                try
                {
                    dock.Aggregator.GetEvent<DownloadAndInstallSingleProductEvent>().Publish(new DownloadAndInstallSingleProductEventArgs { ProductName = "Tool A" });
                }
                finally
                {
                    AppInstaller.InstallerProgram = program;
                }

                var installed = new InstalledAppRepository(new EventAggregator()).GetInstalledApps().Single(a => a.Guid == ToolGuid);
                Assert.Equal("ToolA.dll", installed.AssemblyName);
                Assert.Equal(new[] { "Tool A" }, installed.BelongsToProducts);
                Assert.Equal("h1", installed.VersionHash);
                Assert.Contains("TARGETDIR=", File.ReadAllText(Path.Combine(installed.AppConfigLocation, "installer.log")));
                Assert.True(dock.Product.IsInstalled());

                dock.Aggregator.GetEvent<UninstallProductEvent>().Publish(new UninstallProductEventArgs { Product = dock.Product });

                Assert.Null(dock.Env.OpenAppKey(ToolGuid));
                Assert.False(Directory.Exists(installed.AppConfigLocation));
            }
        }

        /// <summary>
        /// Sending names the WPF theme (for the vendor and the support address), so the test posts
        /// the request as the command does, with its model and e-mail service, at the stand-in.
        /// </summary>
        [Fact]
        public void A_help_request_needs_a_description_and_is_posted_to_the_support_service()
        {
            using (var env = new DockEnvironment())
            using (UpdateAndNewsTests.StartService(env))
            {
                var licences = new List<LicenseItemModel>();
                var help = new HelpAndSupportViewModel(new EventAggregator(), new List<string> { "Tool A" }, licences, new EmailService());
                help.ClientInfo = new ClientInfoModel();
                help.FirstName = "Ann";
                help.LastName = "Lee";
                help.Company = "Firm";
                help.Email = "ann@firm.example";
                help.SelectedProblemApp = "Tool A";
                help.SelectedIssueType = help.IssueTypeList[0];
                help.UserMessage = " ";
                Assert.False(help.SendHelpRequestCommand.CanExecute(null));
                Assert.Equal("Required field", help[nameof(HelpAndSupportViewModel.UserMessage)]);

                help.UserMessage = "The tool does not start.";
                Assert.True(help.SendHelpRequestCommand.CanExecute(null));
                string body = new SupportRequestModel(help.ClientInfo, help.UserMessage, help.SelectedIssueType, help.SelectedProblemApp, licences).GetRequestFormat();
                using (var response = new EmailService().SendEmail(VendorWebService.Redirect("http://vendor.example/v1/products/dock/support"), body))
                    Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);

                string posted = File.ReadAllText(Path.Combine(env.TempFolder, WebServiceStandIn.PostedFile));
                Assert.Contains("POST /v1/products/dock/support", posted);
                Assert.Contains("The tool does not start.", posted);
            }
        }
    }
}
