/*
 * Backs the network-license screen. It holds the distributor URL and the opt-in flag, validates
 * the URL, and builds NetworkLicenses from the licenses the repository reads. Those licenses are
 * matched against checkouts the distributor offers now or, when diagnostics fail, against the
 * checkout already held locally. Commands and event-aggregator subscriptions drive the flow:
 * saving persists settings, reloads the list and publishes reload events, borrowing either opens
 * the available-checkouts view or checks the held checkout back in, and selection keeps
 * SelectedLicenses and a derived product list in step for uninstalling. CurrentContent swaps the
 * displayed view model, and IsBorrowed is recomputed from the list after each change.
 */
using DranoVio.Activation.Events;
using DranoVio.Data.Interfaces;
using DranoVio.Events;
using Ac21.MsiAppInstaller.Controllers;
using Ac21.MsiAppInstaller.Models;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Models.ExtensionMethods;
using Ac21.T4RDock.Mui;
using Ac21.T4RDock.Services;
using Prism.Events;
using Jalvavel.Agent;
using Jalvavel.Agent.Distributor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DranoVio.Activation.Services;

namespace DranoVio.Activation.NLM
{
    public class NLMViewModel : ModelBase, IViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Loaded from DistributorConfigurationRepository in the constructor and checked by
        /// HasValidDistributorUrl before it is used to build a Uri for diagnostics.
        /// </summary>
        private string _distributorUrl;
        private int _licenseCount;
        private IEventAggregator _eventAggregator;
        private ActivatedAppsRepository _activatedAppsRep;
        private IAllAppsRepository _allAppsRep;
        /// <summary>
        /// Working copy of the opt-in flag. It can differ from SettingsModel.UseNetworkLicences
        /// until SaveSettings writes it back, and CloseNlm resets it from settings.
        /// LoadNetworkLicenseList and both status methods read this field, not the property.
        /// </summary>
        private bool _useNetworkLicenses;
        private bool _editNlmData;
        /// <summary>
        /// Assigned directly in the constructor, so no change notification is raised for the
        /// initial false.
        /// </summary>
        private bool _canSelectItems;
        private int _selectedLicensesCount;
        private IViewModel _currentContent;
        private bool _isBorrowed;

        /// <summary>
        /// Products derived from the features of SelectedLicenses and rebuilt on every collection
        /// change. There is no de-duplication, so a product reached through two selected licenses
        /// appears twice.
        /// </summary>
        private List<ProductModel> _selectedProducts = new();

        /// <summary>
        /// Satisfies HasValidDistributorUrl: it is absolute, uses http and names a non-default
        /// port. It is inserted into both the prompt and the validation message.
        /// </summary>
        private const string ValidUrlExample = "http://licensingserver:8731";


        public Dispatcher ParentDispatcher { get; set; }

        #region Commands

        public RelayCommandWithRS TestConnectionCommand { get; private set; }
        public RelayCommandWithRS BorrowLicenseCommand { get; private set; }
        public ICommand ReleaseLicenseCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand EditNlmDataCommand { get; private set; }
        public ICommand OpenProductDetailsCommand { get; }
        public RelayCommandWithRS SaveCommand { get; private set; }
        public RelayCommand CloseNlmCommand { get; private set; }
        public ICommand EnableItemSelectionCommand { get; private set; }
        public ICommand DisableSelectionCommand { get; private set; }
        public RelayCommandWithRS UninstallCommand { get; private set; }

        #endregion

        #region Observable Collections

        /// <summary>
        /// Created once in the constructor and only cleared and refilled afterwards, so bindings
        /// keep pointing at the same collection.
        /// </summary>
        public ObservableCollection<LicenseListItemModel> NetworkLicenses { get; private set; }

        /// <summary>
        /// Filled by the view while selection is enabled. Each add, remove or clear on the instance
        /// created in the constructor runs OnSelectedLicensesCollectionChanged.
        /// </summary>
        public ObservableCollection<LicenseListItemModel> SelectedLicenses { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Setting this only changes the working flag. It is written to SettingsModel and the
        /// registry only when SaveSettings succeeds.
        /// </summary>
        public bool UseNetworkLicenses { get => _useNetworkLicenses; set { _useNetworkLicenses = value; OnPropertyChanged(nameof(UseNetworkLicenses)); } }

        public bool EditNlmData { get => _editNlmData; set { _editNlmData = value; OnPropertyChanged(nameof(EditNlmData)); } }

        public string DistributorUrl { get => _distributorUrl; set { _distributorUrl = value; OnPropertyChanged(nameof(DistributorUrl)); } }

        public int LicenseCount { get => _licenseCount; set { _licenseCount = value; OnPropertyChanged(nameof(LicenseCount)); } }

        public int SelectedLicensesCount { get => _selectedLicensesCount; set { _selectedLicensesCount = value; OnPropertyChanged(nameof(SelectedLicensesCount)); } }

        public bool CanSelectItems { get => _canSelectItems; set { _canSelectItems = value; OnPropertyChanged(nameof(CanSelectItems)); } }

        public bool HasValidDistributorUrl(object obj)
        {
            var url = DistributorUrl;

            return
                Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
                uri.Scheme == Uri.UriSchemeHttp &&
                uri.IsDefaultPort == false;
        }

        /// <summary>
        /// Holds either this instance, for the main view, or another view model such as
        /// AvailableCheckoutsViewModel. ShowNlmMainViewEvent, ShowNlmWindow and
        /// GoBackToActivationView set it back to this.
        /// </summary>
        public IViewModel CurrentContent { get => _currentContent; set { _currentContent = value; OnPropertyChanged(nameof(CurrentContent)); } }

        public bool IsBorrowed { get => _isBorrowed; set { _isBorrowed = value; OnPropertyChanged(nameof(IsBorrowed)); } }

        #endregion

        /// <summary>
        /// Subscriptions are made first, then the selection collection and its handler, then the
        /// commands, and finally the stored URL, license count and flag are loaded. A failure in
        /// either load is swallowed, leaving DistributorUrl null or LicenseCount 0.
        /// </summary>
        public NLMViewModel(IEventAggregator eventAggregator, ActivatedAppsRepository activatedAppsRepo, IAllAppsRepository allAppsRepo)
        {
            _eventAggregator = eventAggregator;
            _activatedAppsRep = activatedAppsRepo;
            _allAppsRep = allAppsRepo;

            _eventAggregator.GetEvent<ReleaseLicenseEvent>().Subscribe(ReleaseLicense);
            _eventAggregator.GetEvent<ShowNlmMainViewEvent>().Subscribe(()=>CurrentContent = this);

            _eventAggregator.GetEvent<OpenNlmWindow>().Subscribe(ShowNlmWindow);
            // Any publisher of ReloadActivatedAppsEvent, including ReleaseLicense and SaveSettings
            // in this class, triggers a rebuild of NetworkLicenses.
            _eventAggregator.GetEvent<ReloadActivatedAppsEvent>().Subscribe(LoadNetworkLicenseList);

            SelectedLicenses = new();

            SelectedLicenses.CollectionChanged += OnSelectedLicensesCollectionChanged;

            _canSelectItems = false;

            CurrentContent = this;

            // The second argument of each RelayCommandWithRS is the predicate that enables it.
            // Test needs a valid URL, Borrow needs CanBorrowLicense, Save accepts a valid or empty
            // URL, and Uninstall needs CanUninstall.
            TestConnectionCommand = new RelayCommandWithRS((obj) => TestConnection(obj), HasValidDistributorUrl);
            BorrowLicenseCommand = new RelayCommandWithRS((obj) => ShowAvailableCheckouts(obj), CanBorrowLicense);
            ReleaseLicenseCommand = new RelayCommand((obj) => ReleaseLicense(obj));
            CancelCommand = new RelayCommand((obj) => GoBackToActivationView(obj));
            SaveCommand = new RelayCommandWithRS((obj) => SaveSettings(obj), HasValidDistributorUrlOrEmpty);
            CloseNlmCommand = new RelayCommand((obj) => CloseNlm(obj));
            EditNlmDataCommand = new RelayCommand((obj) => EditNlm(obj));
            OpenProductDetailsCommand = new RelayCommand<LicenseListItemModel>(OpenProductDetails);
            EnableItemSelectionCommand = new RelayCommand((obj) => EnableItemSelection(obj));
            DisableSelectionCommand = new RelayCommand((obj) => DisableSelection(obj));
            UninstallCommand = new RelayCommandWithRS((obj) => StartUninstall(obj), CanUninstall);

            NetworkLicenses = new();

            try
            {
                // If this throws, DistributorUrl stays null. Null is neither a valid URL nor
                // string.Empty, so Test and Save stay disabled until a URL is typed.
                DistributorUrl = DistributorConfigurationRepository.Load();
            }
            catch (Exception ex)
            {

            }

            try
            {
                LicenseCount = LicenseRepository.LicenseCount(SpAgent.Product);
            }
            catch (Exception ex)
            {

            }

            _useNetworkLicenses = SettingsModel.UseNetworkLicences;
            // Edit mode starts on whenever network licenses are already enabled in settings.
            EditNlmData = _useNetworkLicenses;
        }


        #region BorrowLicense

        /// <summary>
        /// Static, so the translation is resolved once, when the type is first initialized, not per
        /// instance.
        /// </summary>
        public static string DistributorUrlPrompt = string.Format(MuiHelper.TranslateText("messageEnterDistributorUrl", "Please enter Distributor URL (e.g. \"{0}\")"), ValidUrlExample);

        /// <summary>
        /// Re-reads SpAgent.Distributed.Checkout on every access.
        /// </summary>
        private static ICheckoutContext CheckoutContext => SpAgent.Distributed.Checkout;

        /// <summary>
        /// The getter ignores _canBorrow and always re-evaluates CanBorrowLicense. The setter
        /// serves only to raise PropertyChanged so bindings re-query it.
        /// </summary>
        public bool CanBorrow { get => CanBorrowLicense(null); set { _canBorrow = value; OnPropertyChanged(nameof(CanBorrow)); } }

        private bool _canBorrow;

        /// <summary>
        /// True only when a server connection is available, at least one network license is listed
        /// and the working flag is on. The connection check is evaluated first.
        /// </summary>
        private bool CanBorrowLicense(object obj)
        {
            return InternetConnectionService.ServerConnectionAvailable() && NetworkLicenses.Count > 0 && UseNetworkLicenses;
        }

        #endregion

        #region RemoveMultipleProducts

        /// <summary>
        /// With more than one derived product, the whole list goes out in a single multi-product
        /// event. Otherwise the one product is looked up again in the all-apps repository by Guid
        /// and Name. CanUninstall guarantees at least one product. Selection mode is switched off
        /// afterwards, but SelectedLicenses is not cleared here.
        /// </summary>
        private void StartUninstall(object obj)
        {
            if (_selectedProducts.Count > 1)
            {
                _eventAggregator.GetEvent<UninstallMultipleProductsEvent>().Publish(new UninstallMultipleProductsEventArgs() { ProductsToUninstall = _selectedProducts });
            }
            else
            {
                _eventAggregator.GetEvent<UninstallProductEvent>().Publish(new UninstallProductEventArgs() { Product = _allAppsRep.GetProductByName(_selectedProducts[0].Guid, _selectedProducts[0].Name) });
            }

            CanSelectItems = false;
        }
        #endregion

        #region IsBorrowed

        /// <summary>
        /// True as soon as any listed license has IsBorrowed set, so an empty list yields false.
        /// </summary>
        public void SetBorrowedStatus()
        {
            if (NetworkLicenses.Any(p => p.IsBorrowed))
            {
                IsBorrowed = true;
            }
            else
            {
                IsBorrowed = false;
            }
        }
        #endregion

        #region select
        /// <summary>
        /// Enabled when at least one license is selected and at least one derived product is
        /// installed with no feature flagged Uninstall. For example, with one such installed
        /// product and one uninstalled product selected, the command is enabled and StartUninstall
        /// then publishes both.
        /// </summary>
        private bool CanUninstall(object obj)
        {
            if (SelectedLicensesCount > 0)
            {
                return _selectedProducts.Any(a => a.IsInstalled() && a.Features.All(f => !f.Uninstall));
            }

            return false;
        }

        /// <summary>
        /// Recounts and rebuilds the product list from scratch on every change, so the count and
        /// the products always reflect the current selection.
        /// </summary>
        private void OnSelectedLicensesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SelectedLicensesCount = SelectedLicenses.Count();

            _selectedProducts.Clear();

            foreach (var license in SelectedLicenses)
            {
                var products = _allAppsRep.AllProducts.GetProductsByAppShortNames(license.Features);

                _selectedProducts.AddRange(products);
            }
        }

        private void DisableSelection(object obj)
        {
            CanSelectItems = false;
            // Clearing raises CollectionChanged, whose handler already empties _selectedProducts.
            // The explicit clear below repeats that.
            SelectedLicenses.Clear();
            _selectedProducts.Clear();
        }

        private void EnableItemSelection(object obj)
        {
            CanSelectItems = true;
        }

        /// <summary>
        /// Sends both the list item and its ProductFull, which is set when the item is created in
        /// LoadNetworkLicenseList.
        /// </summary>
        private void OpenProductDetails(LicenseListItemModel lic)
        {
            _eventAggregator.GetEvent<OpenProductDetailsFromActivationEvent>().Publish(new OpenProductDetailsFromActivationEventArgs() { License = lic, Product = lic.ProductFull });
        }

        #endregion

        #region general

        /// <summary>
        /// Recomputes IsBorrowed from the existing list without reloading it, then returns to the
        /// main content.
        /// </summary>
        public void ShowNlmWindow()
        {
            SetBorrowedStatus();
            CurrentContent = this;
        }

        /// <summary>
        /// Uses the first license with a feature whose lower-cased name equals AppShortNameInternal
        /// as given. Null features are skipped by the ?. operator. With no match, or with the flag
        /// off, the app is left unchanged.
        /// </summary>
        public void SetAppNetworkActivationStatus(AppModel app)
        {
            if (_useNetworkLicenses)
            {
                var license = NetworkLicenses.Where(l => l.Features.Any(f => f?.ToLower() == app.AppShortNameInternal)).FirstOrDefault();

                if (license != null)
                {
                    if (app.AppCommerceType != AppCommercialType.Perpetual)
                    {
                        app.ActivationStatus = AppActivationStatus.ActivatedTimeLimited;
                        app.LicenseType = LicenseType.SubscriptionNetwork;
                        // ExpirationDate is the "dd MMM yyyy" text written when the item was
                        // created. Parse reads it back and throws if it cannot.
                        app.ValidUntil = DateTime.Parse(license.ExpirationDate);
                    }
                    else
                    {
                        app.ActivationStatus = AppActivationStatus.ActivatedUnlimited;
                        app.LicenseType = LicenseType.Perpetual;
                    }
                }

            }
        }

        /// <summary>
        /// Matches by product name or by the Guid of the item's ProductFull. A non-perpetual match
        /// gets ValidUntil only when the date parses. With no match, the product inherits network
        /// time-limited status only if every feature already has it, taking ValidUntil from the
        /// first feature.
        /// </summary>
        public void UpdateProductNetworkActivationStatus(ProductModel product)
        {
            if (_useNetworkLicenses)
            {
                var license = NetworkLicenses.Where(l => l.ProductName == product.Name || l.ProductFull?.Guid == product.Guid).FirstOrDefault();

                if (license != null)
                {
                    if (product.ProductCommerceType != AppCommercialType.Perpetual)
                    {
                        product.ActivationStatus = AppActivationStatus.ActivatedTimeLimited;
                        product.LicenseType = LicenseType.SubscriptionNetwork;

                        if (DateTime.TryParse(license.ExpirationDate, out var validUntil))
                        {
                            product.ValidUntil = validUntil;
                            return;
                        }
                    }
                    else
                    {
                        product.ActivationStatus = AppActivationStatus.ActivatedUnlimited;
                        product.LicenseType = LicenseType.Perpetual;
                        return;
                    }
                }
                else if (product.Features.All(x => x.LicenseType == LicenseType.SubscriptionNetwork && x.ActivationStatus == AppActivationStatus.ActivatedTimeLimited))
                {
                    product.ActivationStatus = AppActivationStatus.ActivatedTimeLimited;
                    product.LicenseType = LicenseType.SubscriptionNetwork;
                    product.ValidUntil = product.Features.FirstOrDefault().ValidUntil;
                }
            }
        }

        /// <summary>
        /// Clearing first means the list ends empty whenever the flag is off or the URL is blank.
        /// Diagnostics run once, and each repository license then adds its non-free products.
        /// Availability comes from the distributor when all verifications pass, otherwise from the
        /// locally held checkout. Any exception stops the loop, leaving the items added so far.
        /// </summary>
        public void LoadNetworkLicenseList()
        {
            NetworkLicenses.Clear();

            if (_useNetworkLicenses && !String.IsNullOrWhiteSpace(DistributorUrl))
            {
                _activatedAppsRep.ReadLicenses();
                var networkLicenses = _activatedAppsRep.NetworkLicenses;

                try
                {
                    // A malformed URL makes new Uri throw, which the catch below turns into an
                    // empty list.
                    var diag = DistributorDiagnosticsHelper.GetDiagnosticsInformation(new Uri(DistributorUrl));

                    foreach (var lic in networkLicenses)
                    {
                        var productsForLic = _allAppsRep.AllProducts.GetProductsByAppShortNames(lic, true);

                        if (diag.AllVerificationsPassed)
                        {
                            // Queried again for each repository license rather than once per load.
                            var availableCheckouts = SpAgent.Distributed.Checkout.AvailableNow();
                            if (availableCheckouts != null)
                            {
                                foreach (var product in productsForLic)
                                {
                                    if (!product.IsFree())
                                    {
                                        // The short names of the product's single apps become the
                                        // item's Features, which later drive checkout matching and
                                        // borrowed marking.
                                        var features = product.GetSingleApps().Select(f => f.AppShortName).ToList();

                                        var licenseModel = CreateNetworkLicenseListItem(product, features, availableCheckouts);

                                        if (licenseModel != null)
                                        {
                                            NetworkLicenses.Add(licenseModel);
                                        }
                                    }
                                }
                            }

                            // An item counts as borrowed when every one of its features is among
                            // the held checkout's features. Features [A,B] against a checkout of
                            // [A,B,C] match, while [A,D] does not.
                            if (CheckoutContext.TryGetCurrent(out var checkout))
                            {
                                var list = NetworkLicenses.Where(l => l.Features.All(f => checkout.Features.Any(c => c == f)));

                                foreach (var item in list)
                                {
                                    item.BorrowedUntil = checkout.ValidUntil.ToString("dd MMM yyyy");
                                    item.IsBorrowed = true;
                                }
                            }

                            // Runs inside the per-license loop, so IsBorrowed is final once the
                            // last license is processed.
                            SetBorrowedStatus();
                        }
                        else
                        {
                            // Offline, items are built only from a currently held checkout.
                            // Without one, nothing is added for this license.
                            if (SpAgent.Distributed.Checkout.TryGetCurrent(out var checkout))
                            {
                                foreach (var product in productsForLic)
                                {
                                    if (!product.IsFree())
                                    {
                                        var features = product.GetSingleApps().Select(f => f.AppShortName).ToList();

                                        var licenseModel = CreateNetworkLicenseListItemOffline(product, features, checkout);

                                        if (licenseModel != null)
                                        {
                                            NetworkLicenses.Add(licenseModel);
                                        }
                                    }
                                }

                                var list = NetworkLicenses.Where(l => l.Features.All(f => checkout.Features.Any(c => c == f)));

                                foreach (var item in list)
                                {
                                    item.BorrowedUntil = checkout.ValidUntil.ToString("dd MMM yyyy");
                                    item.IsBorrowed = true;
                                }
                            }
                            
                            SetBorrowedStatus();
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Creates the network license item. Returns null if no matching checkout is available now.
        /// </summary>
        private LicenseListItemModel CreateNetworkLicenseListItem(ProductModel product, List<string> features, IAvailableCheckout[] availableCheckouts)
        {
            LicenseListItemModel l = new();

            l.LicenseKey = "Network";
            l.Features = features;
            l.ProductName = product.Name;
            l.ProductFull = product;
            l.IsInstalled = product.IsInstalled();

            AvailableCheckoutFinder finder = new();

            // The finder picks the available checkout covering these features. Its AvailableUntil
            // supplies both the displayed expiration and, via the day count, the activation
            // status.
            var checkout = finder.FindMatchingCheckout(features, availableCheckouts);

            if (checkout != null)
            {
                var date = checkout.AvailableUntil;
                // Stored as text, which the status methods later parse back into a DateTime.
                l.ExpirationDate = checkout.AvailableUntil.ToString("dd MMM yyyy");
                var days = (date - DateTime.Now).TotalDays;
                // Anything valid for more than 365 days from now counts as perpetual. For example,
                // a checkout available until a date 400 days ahead is shown as ActivatedUnlimited,
                // and one 30 days ahead as ActivatedTimeLimited.
                l.ActivationStatus = days > 365 ? AppActivationStatus.ActivatedUnlimited : AppActivationStatus.ActivatedTimeLimited;
            }
            else
            {
                return null;
            }

            return l;
        }

        /// <summary>
        /// Offline counterpart of CreateNetworkLicenseListItem. It takes its date from the part of
        /// the held checkout that the finder matches and returns null when nothing matches. The
        /// status uses the same 365-day threshold.
        /// </summary>
        private LicenseListItemModel CreateNetworkLicenseListItemOffline(ProductModel product, List<string> features, ICheckout checkout)
        {
            LicenseListItemModel l = new();

            l.LicenseKey = "Network";
            l.Features = features;
            l.ProductName = product.Name;
            l.ProductFull = product;
            l.IsInstalled = product.IsInstalled();

            AvailableCheckoutFinder finder = new();

            var singleCheckout = finder.FindMatchingCheckoutOffline(features, checkout);

            if (singleCheckout != null)
            {
                var date = singleCheckout.ValidUntil;
                l.ExpirationDate = singleCheckout.ValidUntil.ToString("dd MMM yyyy");
                var days = (date - DateTime.Now).TotalDays;
                l.ActivationStatus = days > 365 ? AppActivationStatus.ActivatedUnlimited : AppActivationStatus.ActivatedTimeLimited;
            }
            else
            {
                return null;
            }

            return l;
        }
        #endregion

        #region main Nlm Methods

        /// <summary>
        /// Discards unsaved changes to the flag by reloading it from SettingsModel. Edits to
        /// DistributorUrl are not reverted. The method then hands control back to the license
        /// manager.
        /// </summary>
        private void CloseNlm(object obj)
        {
            _useNetworkLicenses = SettingsModel.UseNetworkLicences;
            EditNlmData = _useNetworkLicenses;

            _eventAggregator.GetEvent<OpenLicenseManagerEvent>().Publish();
        }

        private void EditNlm(object obj)
        {
            EditNlmData = true;
        }

        private void GoBackToActivationView(object obj)
        {
            CurrentContent = this;
            _eventAggregator.GetEvent<OpenActivationViewEvent>().Publish(new OpenActivationViewEventArgs() { ViewModelType = typeof(ActivationViewModel) });
        }

        /// <summary>
        /// Acts as a toggle. While a checkout is held it checks that checkout in through
        /// ReleaseLicense, which also reloads the list. Otherwise it shows the available-checkouts
        /// view.
        /// </summary>
        private void ShowAvailableCheckouts(object obj)
        {
            try
            {
                if (CheckoutContext.TryGetCurrent(out var c))
                {
                    ReleaseLicense(null);
                }
                else
                {
                    CurrentContent = new AvailableCheckoutsViewModel(_eventAggregator, _allAppsRep);
                }

                SetBorrowedStatus();
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Parameterless overload that forwards to ReleaseLicense(object) with null.
        /// </summary>
        private void ReleaseLicense()
        {
            ReleaseLicense(null);
        }

        /// <summary>
        /// Checks in only when a checkout is held and its feature list is non-empty. Errors in that
        /// step are swallowed. The reload event and LoadNetworkLicenseList run in every case, and
        /// this class's own subscription to that event also calls LoadNetworkLicenseList.
        /// </summary>
        private void ReleaseLicense(object obj)
        {
            try
            {
                if (CheckoutContext.TryGetCurrent(out _))
                {
                    var releaseModel = new CurrentCheckoutViewModel(_eventAggregator);

                    if (releaseModel != null)
                    {
                        if (releaseModel.Features != null)
                        {
                            if (releaseModel.Features.Count > 0)
                            {
                                releaseModel.Checkin(null);
                            }
                        }
                    }
                }

                SetBorrowedStatus();
            }
            catch (Exception e)
            {

            }


            _eventAggregator.GetEvent<ReloadActivatedAppsEvent>().Publish();

            LoadNetworkLicenseList();
        }

        /// <summary>
        /// An empty string is accepted so the URL can be cleared. Null or whitespace-only text
        /// fails, because neither equals string.Empty nor forms a valid URL.
        /// </summary>
        private bool HasValidDistributorUrlOrEmpty(object obj)
        {
            return (HasValidDistributorUrl(null) || string.Empty == DistributorUrl);
        }

        private void TestConnection(object obj)
        {
            // The command predicate allows this only for a valid URL, so the Uri constructor
            // receives an absolute http address.
            var uri = new Uri(DistributorUrl);

            var diag = DistributorDiagnosticsHelper.GetDiagnosticsInformation(uri);

            MessageBox.Show(diag.GetAllMessagesAsString(), MuiHelper.TranslateText("labelNlmService", "NLM Service"), MessageBoxButton.OK, diag.AllVerificationsPassed ? MessageBoxImage.Information : MessageBoxImage.Warning);
        }

        /// <summary>
        /// Save must succeed before anything else happens, so a declined save leaves the flag,
        /// registry and list untouched. The flag is persisted first, then the list is rebuilt and
        /// other views are told to reload. CloseNlm finally reloads the flag from settings, which
        /// now holds the saved value.
        /// </summary>
        private void SaveSettings(object obj)
        {
            if (Save())
            {
                SettingsModel.UseNetworkLicences = _useNetworkLicenses;
                OptionsController.WriteOptionsToRegister();

                EditNlmData = _useNetworkLicenses;

                LoadNetworkLicenseList();
                _eventAggregator.GetEvent<ReloadActivatedAppsEvent>().Publish();
                _eventAggregator.GetEvent<ReloadAllProductsEvent>().Publish();
                _eventAggregator.GetEvent<UpdateDockSettingsEvent>().Publish();

                CloseNlm(null);
            }
        }

        /// <summary>
        /// A valid URL is checked by diagnostics. On failure the user decides, and answering No
        /// returns false without saving. A passing URL falls through to the final save. An empty
        /// URL, which the Save command also permits, skips diagnostics and is saved directly.
        /// </summary>
        private bool Save()
        {
            if (HasValidDistributorUrl(null))
            {
                var diag = DistributorDiagnosticsHelper.GetDiagnosticsInformation(new Uri(DistributorUrl));

                if (!diag.AllVerificationsPassed)
                {
                    if (MessageBox.Show(diag.GetAllMessagesAsString() + "\n\n" + MuiHelper.TranslateText("messageSaveConfigurationAnyway", "Do you want to save this configuration anyway?"), MuiHelper.TranslateText("labelNlmService", "NLM Service"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        DistributorConfigurationRepository.Save(this);
                        return true;
                    }

                    return false;
                }
            }

            DistributorConfigurationRepository.Save(this);

            return true;
        }
        #endregion

        #region error
        public string this[string columnName]
        {
            get
            {
                if (columnName == nameof(DistributorUrl) && !HasValidDistributorUrlOrEmpty(null) && UseNetworkLicenses)
                {
                    return string.Format(MuiHelper.TranslateText("messageIncorectUrlFormat", "Incorrect URL format\nPlease enter full Distributor URL, including the port number (e.g. \"{0}\")"), ValidUrlExample);
                }

                return null;
            }
        }

        /// <summary>
        /// Reuses the indexer, so the object-level error equals the DistributorUrl error.
        /// </summary>
        public string Error => this[nameof(DistributorUrl)];
        #endregion

    }
}
