using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Ac21.AppRemover.Model;
using Ac21.MsiAppInstaller.Controllers;
using Ac21.MsiAppInstaller.Models;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.ExtensionMethods;
using Ac21.T4RDock.Services;
using DranoVio.Activation;
using DranoVio.Activation.Events;
using DranoVio.Activation.NLM;
using DranoVio.Activation.Services.LicenseKeyInfoPersistance;
using DranoVio.Data.DataProviders;
using DranoVio.Data.Interfaces;
using DranoVio.Data.Repositories;
using DranoVio.Data.Repositories.AppRepositoriesMerge;
using DranoVio.Data.Repositories.Interfaces;
using DranoVio.Events;
using Microsoft.Win32;
using Prism.Events;
using WebService;
using Xunit;

namespace Tests.Dock
{
    /// <summary>
    /// The dock's licence screens against the refusing licensing runtime and web service stand-in.
    /// </summary>
    [Collection("Dock")]
    public class LicenceTests
    {
        private const string Key = "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY";
        private const string PaidGuid = "dddddddd-0000-0000-0000-000000000001";
        private const string FreeGuid = "dddddddd-0000-0000-0000-000000000002";
        private const string PaidProductGuid = "eeeeeeee-0000-0000-0000-000000000001";

        /// <summary>
        /// A test registry owner and tools folder, a catalogue of one paid and one free tool served by
        /// the web service stand-in, no saved client info and the default install options.
        /// </summary>
        private sealed class Session : IDisposable
        {
            private readonly string _clientInfoFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TOOLS 4 BIM", "Dock", "ClientInfo2019.xml");
            private readonly string _clientInfoKept;
            private readonly WebServiceStandIn _service;

            public DockEnvironment Env { get; } = new DockEnvironment();
            public EventAggregator Aggregator { get; } = new EventAggregator();
            public List<string> Errors { get; } = new List<string>();
            public IAllAppsRepository Apps { get; }

            public Session()
            {
                _clientInfoKept = _clientInfoFile + "." + Guid.NewGuid().ToString("N");
                if (File.Exists(_clientInfoFile))
                    File.Move(_clientInfoFile, _clientInfoKept);
                WriteCatalogue(Env.TempFolder);
                _service = new WebServiceStandIn(Env.TempFolder, FreePort());
                _service.Start();
                VendorWebService.BaseAddress = _service.BaseAddress;
                SettingsModel.UseNetworkLicences = false;
                SettingsModel.UpdateActionSetting = UpdateAction.Notify;
                Aggregator.GetEvent<ErrorOccuredEvent>().Subscribe(e => Errors.Add(e.Message));
                Apps = new AllAppsRepository1(new List<IAppRepository> { new InstalledAppRepository(Aggregator), CatalogueTests.StoreRepository() }, new RepositoryMerger());
            }

            public string Posted()
            {
                string file = Path.Combine(Env.TempFolder, WebServiceStandIn.PostedFile);
                return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
            }

            public ActivationViewModel LoadedActivation()
            {
                var activation = new ActivationViewModel(Aggregator, Apps);
                activation.Load();
                return activation;
            }

            public void Dispose()
            {
                _service.Dispose();
                if (File.Exists(_clientInfoFile))
                    File.Delete(_clientInfoFile);
                if (File.Exists(_clientInfoKept))
                    File.Move(_clientInfoKept, _clientInfoFile);
                SettingsModel.UseNetworkLicences = false;
                SettingsModel.UpdateActionSetting = UpdateAction.Notify;
                Env.Dispose();
            }
        }

        private static int FreePort() => CatalogueTests.FreePort();

        private static void WriteCatalogue(string folder)
        {
            string app(string guid, string name, AppCommercialType type) =>
                $"{{\"Guid\":\"{guid}\",\"Name\":\"{name}\",\"Type\":\"Feature\",\"AppShortName\":\"{name.Replace(" ", "")}\",\"Version\":\"1.0.0\",\"VersionHash\":\"h\",\"CommerceType\":\"{type}\",\"TrialType\":\"TrialForThirtyDays\"}}";
            string product(string guid, string name, string feature, AppCommercialType type) =>
                $"{{\"Guid\":\"{guid}\",\"Name\":\"{name}\",\"Type\":\"Product\",\"Features\":[\"{feature}\"],\"IsRoot\":true,\"CommerceType\":\"{type}\",\"TrialType\":\"TrialForThirtyDays\"}}";
            string json = "{\"Products\":[" + string.Join(",",
                app(PaidGuid, "Paid Tool", AppCommercialType.Rent), app(FreeGuid, "Free Tool", AppCommercialType.StandaloneFree),
                product(PaidProductGuid, "Paid Tool", PaidGuid, AppCommercialType.Rent), product(Guid.NewGuid().ToString(), "Free Tool", FreeGuid, AppCommercialType.StandaloneFree))
                + "],\"Dock\":{\"Version\":\"1.0.1.13\",\"IsCriticalUpdate\":\"false\"}}";
            string vendor = Path.Combine(folder, "public", "vendors", "ZALTEZA");
            Directory.CreateDirectory(vendor);
            File.WriteAllText(Path.Combine(vendor, "products.json"), json);
        }

        private static void FillClientInfo(ClientInfoViewModel form)
        {
            form.FirstName = "Ann";
            form.LastName = "Smith";
            form.Email = "ann@example.com";
            form.ConfirmedEmail = "ann@example.com";
            form.Country = "Austria";
            form.Newsletter = false;
            foreach (string field in new[] { "FirstName", "LastName", "Email", "ConfirmedEmail", "Country" })
                Assert.Null(form[field]);
        }

        [Fact]
        public void Keys_are_checked_and_their_online_activation_is_refused()
        {
            using (var session = new Session())
            {
                var activation = session.LoadedActivation();

                activation.ActivationKey = "ABCDE-FGHIJ";
                Assert.Equal("Activation key should be exactly 29 characters long", activation[nameof(activation.ActivationKey)]);
                Assert.False(activation.ActivateCommand.CanExecute(null));
                activation.ActivationKey = "ABCDE–FGHIJ–KLMNO–PQRST–UVWX!";
                Assert.Equal("Activation key is not in the correct format", activation[nameof(activation.ActivationKey)]);
                Assert.False(activation.ActivateCommand.CanExecute(null));

                activation.ActivationKey = Key;
                List<string> activated = activation.ActivateAppsAsync().Result;

                Assert.Empty(activated);
                Assert.False(string.IsNullOrWhiteSpace(Assert.Single(session.Errors)));
                Assert.Equal(Key, activation.ActivationKey);
                Assert.Empty(activation.GetAllActiveLicenses());
                Assert.DoesNotContain("actions/activation", session.Posted());
            }
        }

        [Fact]
        public void Offline_activation_requests_and_licence_files_are_refused()
        {
            using (var session = new Session())
            {
                VendorWebService.BaseAddress = $"http://127.0.0.1:{FreePort()}/";
                var manual = session.LoadedActivation().ManualActivationModel;

                Assert.True(string.IsNullOrEmpty(manual.ManualActivationRequest));
                Assert.False(manual.SaveAsTxtCommand.CanExecute(null));

                manual.SelectedLicenseFilePath = Path.Combine(session.Env.TempFolder, "licence.bin");
                File.WriteAllBytes(manual.SelectedLicenseFilePath, new byte[] { 1, 2, 3, 4 });
                Assert.True(manual.InstallLicenseManuallyCommand.CanExecute(null));
                manual.InstallLicenseManuallyCommand.Execute(null);

                var repository = new ActivatedAppsRepository(session.Aggregator);
                repository.ReadLicenses();
                Assert.Empty(repository.Licenses);
            }
        }

        [Fact]
        public void Licences_are_empty_and_every_product_is_unlicensed()
        {
            using (var session = new Session())
            {
                var activation = session.LoadedActivation();

                Assert.Empty(activation.GetAllActiveLicenses());
                Assert.Empty(activation.LicenseListModel.AllActiveLicenses);
                Assert.Empty(activation.GetNetworkLicenses());
                var products = session.Apps.AllProducts.ToList();
                Assert.Equal(2, products.Count);
                foreach (ProductModel product in products)
                {
                    activation.SetAppActivationStatus(product);
                    Assert.DoesNotContain(product.Features, a => a.IsActivated());
                    Assert.False(product.IsAnyActivated());
                }
                Assert.Equal(AppActivationStatus.Unknown, session.Apps.GetProductByName(null, "Paid Tool").Features.Single().ActivationStatus);
                Assert.Equal(AppActivationStatus.OpenSource, session.Apps.GetProductByName(null, "Free Tool").ActivationStatus);
            }
        }

        [Fact]
        public void A_key_listed_in_the_local_key_information_resolves_to_its_products()
        {
            using (var session = new Session())
            {
                var keys = new LicensesKeysInfo();
                keys.LicsKeysInfos.Add(new MaintenanceLicenseModel { Code = Key, Guids = new List<string> { PaidProductGuid } });
                LicensesKeysInfo.ConstructRepository().Save(keys);
                var activation = session.LoadedActivation();

                Assert.Equal(new[] { "Paid Tool" }, activation.GetProductsBeingActivated(Key.ToLower(), new List<string> { "PaidTool", "FreeTool" }).Select(p => p.Name));
                Assert.Equal(new[] { "Free Tool" }, activation.GetProductsBeingActivated("OTHER", new List<string> { "FreeTool" }).Select(p => p.Name));
            }
        }

        [Fact]
        public void Deactivating_an_unknown_licence_fails_and_nothing_is_sent()
        {
            using (var session = new Session())
            {
                var activation = session.LoadedActivation();

                Assert.False(activation.RemoveLicense(Key));

                activation.LicenseListModel.SelectedLicenses.Add(new LicenseListItemModel { LicenseKey = Key, Features = new List<string> { "PaidTool" } });
                Assert.True(activation.LicenseListModel.DeactivateCommand.CanExecute(null));
                Assert.Equal(new[] { "PaidTool" }, activation.Deactivate());

                Assert.Empty(activation.LicenseListModel.AllActiveLicenses);
                Assert.Empty(session.Errors);
                Assert.DoesNotContain("deactivation", session.Posted());
            }
        }

        [Fact]
        public void Trial_requests_are_refused_by_the_server()
        {
            using (var session = new Session())
            {
                var activation = session.LoadedActivation();
                bool completed = false;
                session.Aggregator.GetEvent<TrialCompleteEvent>().Subscribe(e => completed = true);

                activation.StartTrial("Paid Tool", null, TrialType.TrialForThirtyDays);
                FillClientInfo(activation.ClientInfoViewModel);
                Assert.True(activation.GetTrialCodeCommand.CanExecute(null));

                Assert.False(activation.SendTrialRequest(false).Result);

                Assert.False(completed);
                Assert.False(activation.TrialConfirmationVisible);
                Assert.True(string.IsNullOrEmpty(activation.ActivationKey));
                string posted = session.Posted();
                Assert.Contains("/public/trials", posted);
                Assert.Contains("PaidTool", posted);
                Assert.Equal("ann@example.com", ClientInfoProvider.ConstructRepository().Load().ClientInfo.Email);
            }
        }

        [Fact]
        public void Free_tool_registration_is_posted_and_grants_no_licence()
        {
            using (var session = new Session())
            {
                var activation = session.LoadedActivation();
                string downloaded = null;
                session.Aggregator.GetEvent<DownloadAndInstallSingleProductEvent>().Subscribe(e => downloaded = e.ProductName);

                activation.StartFreeToolRegistration(new StartFreeToolActivationEventArgs { PackName = "Free Tool" });
                Assert.False(activation.RegisterFreeToolCommand.CanExecute(null));
                FillClientInfo(activation.ClientInfoViewModel);
                Assert.True(activation.RegisterFreeToolCommand.CanExecute(null));
                activation.RegisterFreeToolCommand.Execute(null);

                Assert.Equal("Free Tool", downloaded);
                for (int i = 0; i < 100 && !session.Posted().Contains("actions/activation"); i++)
                    System.Threading.Thread.Sleep(50);
                Assert.Contains("FreeTool", session.Posted());
                Assert.Empty(activation.GetAllActiveLicenses());
            }
        }

        [Fact]
        public void The_client_info_form_rejects_empty_name_and_email_and_keeps_what_is_entered()
        {
            using (var session = new Session())
            {
                bool continued = false;
                session.Aggregator.GetEvent<ContinueActivationEvent>().Subscribe(() => continued = true);
                var form = new ClientInfoViewModel(session.Aggregator, ClientInfoProvider.ConstructRepository());

                form.LastName = "Smith";
                form.Email = "";
                form.ConfirmedEmail = "";
                form.Newsletter = true;
                Assert.Equal("Required field", form["FirstName"]);
                Assert.Equal("Enter valid email", form["Email"]);
                Assert.Equal("Required field", form["ConfirmedEmail"]);
                Assert.Null(form["LastName"]);
                Assert.True(form.HasErrorsLocal());
                form.ActivationCommand.Execute(null);
                Assert.False(continued);

                FillClientInfo(form);
                Assert.False(form.HasErrorsLocal());
                form.ActivationCommand.Execute(null);
                Assert.True(continued);

                var read = new ClientInfoViewModel(session.Aggregator, ClientInfoProvider.ConstructRepository());
                Assert.Equal(new object[] { "Ann", "Smith", "ann@example.com", "Austria", false },
                    new object[] { read.FirstName, read.LastName, read.Email, read.Country, read.Newsletter });
            }
        }

        [Fact]
        public void Network_licences_need_a_server_that_answers()
        {
            using (var session = new Session())
            {
                string url = $"http://127.0.0.1:{FreePort()}/";
                SettingsModel.UseNetworkLicences = true;
                var nlm = new NLMViewModel(session.Aggregator, new ActivatedAppsRepository(session.Aggregator), session.Apps);
                string before = nlm.DistributorUrl;
                string config = typeof(NLMViewModel).Assembly.Location + ".config";
                bool configExisted = File.Exists(config);
                try
                {
                    nlm.DistributorUrl = url;
                    Assert.True(nlm.TestConnectionCommand.CanExecute(null));
                    var diagnostics = DistributorDiagnosticsHelper.GetDiagnosticsInformation(new Uri(url));
                    Assert.False(diagnostics.AllVerificationsPassed);
                    Assert.StartsWith($"Could not connect to {url}.", diagnostics.GetAllMessagesAsString());

                    DistributorConfigurationRepository.Save(nlm);
                    Assert.Equal(url, DistributorConfigurationRepository.Load());
                    var read = new NLMViewModel(session.Aggregator, new ActivatedAppsRepository(session.Aggregator), session.Apps);
                    Assert.Equal(url, read.DistributorUrl);
                    Assert.True(read.UseNetworkLicenses);

                    read.LoadNetworkLicenseList();
                    Assert.Empty(read.NetworkLicenses);
                    Assert.False(read.CanBorrow);
                    Assert.Empty(new AvailableCheckoutsViewModel(session.Aggregator, session.Apps).AvailableCheckouts);
                    Assert.Empty(new AvailableCheckoutsViewModel(session.Aggregator, session.Apps.GetProductByName(null, "Paid Tool")).AvailableCheckouts);
                    Assert.Empty(new CurrentCheckoutViewModel(session.Aggregator).Features);
                }
                finally
                {
                    nlm.DistributorUrl = before;
                    DistributorConfigurationRepository.Save(nlm);
                    if (!configExisted)
                        File.Delete(config);
                }
            }
        }

        [Fact]
        public void Advanced_options_are_written_to_and_read_from_the_registry()
        {
            using (var session = new Session())
            {
                Assert.False(new AdvancedOptionsViewModel(session.Aggregator).SaveAdvancedOptionsCommand.CanExecute(null));

                string dockKey = string.Join("\\", RegistyConstants.Software, RegistyConstants.Owner, RegistyConstants.LauncherName);
                Registry.LocalMachine.CreateSubKey(dockKey).Dispose();
                try
                {
                    var options = new AdvancedOptionsViewModel(session.Aggregator);
                    Assert.True(options.SaveAdvancedOptionsCommand.CanExecute(null));
                    options.UpdateSettingsValue = UpdateAction.Install;
                    options.SaveAdvancedOptionsCommand.Execute(null);
                    using (var key = Registry.LocalMachine.OpenSubKey(dockKey))
                        Assert.Equal("Install", key.GetValue(nameof(SettingsModel.UpdateActionSetting)));

                    SettingsModel.UpdateActionSetting = UpdateAction.Notify;
                    OptionsController.RetrieveOptionsFromRegister(null);
                    Assert.Equal(UpdateAction.Install, new AdvancedOptionsViewModel(session.Aggregator).UpdateSettingsValue);
                }
                finally
                {
                    Registry.LocalMachine.DeleteSubKeyTree(RegistyConstants.Software + "\\" + RegistyConstants.Owner, false);
                }
            }
        }
    }
}
