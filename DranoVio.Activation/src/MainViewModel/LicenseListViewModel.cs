/*
 * Builds the list of active licenses that the user can select, and derives each product's
 * activation status from that list. LoadAllActiveLicenses runs whenever ReloadLicenseListEvent is
 * published. It expands each license in ActivatedAppsRepository into one list item per matching
 * product from IAllAppsRepository. Each selection change recomputes SelectedLicensesCount and
 * _selectedProducts, which gate the install, uninstall and deactivate commands. Those commands
 * only publish Prism events and then leave selection mode. UpdateProductActivationStatus reads the
 * loaded list, so it reflects licenses only after a load.
 */
using DranoVio.Data.Interfaces;
using DranoVio.Events;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Models.ExtensionMethods;
using Ac21.T4RDock.Services.Logger;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
namespace DranoVio.Activation.MainViewModel
{
    public class LicenseListViewModel : ModelBase, IViewModel, INotifyPropertyChanged
    {
        private IEventAggregator _eventAggregator;
        private ActivatedAppsRepository _activatedAppsRepository;
        private IAllAppsRepository _allAppsRepo;
        private int _selectedLicensesCount;
        private bool _canSelectItems;
        public Dispatcher ParentDispatcher { get; set; }
        public ObservableCollection<LicenseListItemModel> SelectedLicenses { get; set; }
        public ObservableCollection<LicenseListItemModel> AllActiveLicenses { get; set; }
        /// <summary>
        /// Recomputed on every read from the loaded items whose product is a product group; any
        /// exception while filtering yields an empty list.
        /// </summary>
        public List<LicenseListItemModel> AllActiveProductGroupsLicenses
        {
            get
            {
                try
                {
                    return AllActiveLicenses.ToList().FindAll(x => x.ProductFull?.Type == ProductType.ProductGroup);
                }
                catch
                {
                }

                return new List<LicenseListItemModel>();
            }
        }
        public RelayCommandWithRS DeactivateCommand { get; }
        public ICommand EnableItemSelectionCommand { get; }
        public RelayCommand DisableSelectionCommand { get; }
        public RelayCommandWithRS InstallCommand { get; }
        public RelayCommandWithRS UninstallCommand { get; }
        public ICommand OpenProductDetailsCommand { get; }
        public int SelectedLicensesCount { get { return _selectedLicensesCount; } set { _selectedLicensesCount = value; OnPropertyChanged("SelectedLicensesCount"); } }
        public bool CanSelectItems { get { return _canSelectItems; } set { _canSelectItems = value; OnPropertyChanged("CanSelectItems"); } }
        /// <summary>
        /// Products resolved from the selected licenses' features, rebuilt on each selection
        /// change; duplicates are kept, so two selected licenses that map to the same product put
        /// it in the list twice.
        /// </summary>
        private List<ProductModel> _selectedProducts = new List<ProductModel>();
        public LicenseListViewModel(IEventAggregator eventAggregator, ActivatedAppsRepository activatedAppsRepo, IAllAppsRepository allAppsRepo)
        {
            _eventAggregator = eventAggregator;
            _activatedAppsRepository = activatedAppsRepo;
            _allAppsRepo = allAppsRepo;

            SelectedLicenses = new ObservableCollection<LicenseListItemModel>();
            AllActiveLicenses = new ObservableCollection<LicenseListItemModel>();

            // Keeps the count and _selectedProducts in step with every add, remove or clear of the
            // selection.
            SelectedLicenses.CollectionChanged += OnSelectedLicensesCollectionChanged;

            DeactivateCommand = new RelayCommandWithRS(StartDeactivation, CanDeactivate);
            InstallCommand = new RelayCommandWithRS(StartInstallation, CanInstall);
            UninstallCommand = new RelayCommandWithRS(StartUninstallation, CanUninstall);
            EnableItemSelectionCommand = new RelayCommand(EnableItemSelection);
            DisableSelectionCommand = new RelayCommand(DisableSelection);
            OpenProductDetailsCommand = new RelayCommand<LicenseListItemModel>(OpenProductDetails);

            // Sets the backing field so no PropertyChanged is raised during construction.
            _canSelectItems = false;

            _eventAggregator.GetEvent<ReloadLicenseListEvent>().Subscribe(LoadAllActiveLicenses);
        }

        private void OpenProductDetails(LicenseListItemModel lic)
        {
            // Sends both the list item and its product so subscribers get the license and product
            // details together.
            _eventAggregator.GetEvent<OpenProductDetailsFromActivationEvent>().Publish(new OpenProductDetailsFromActivationEventArgs()
            {
                License = lic,
                Product = lic.ProductFull
            });
        }
        private bool CanUninstall(object obj)
        {
            if (SelectedLicensesCount > 0)
            {
                // True when at least one selected product is installed and none of its features
                // has Uninstall set; with nothing selected the command is disabled.
                return _selectedProducts.Any(a=>a.IsInstalled() && a.Features.All(f=>!f.Uninstall));
            }
            return false;
        }

        private void StartUninstallation(object obj)
        {
            // With several products the whole list goes out in one event. With one, the product is
            // looked up again by guid and name. Index [0] relies on CanUninstall, whose Any is
            // true only for a non-empty list.
            if (_selectedProducts.Count > 1)
            {
                _eventAggregator.GetEvent<UninstallMultipleProductsEvent>().Publish(new UninstallMultipleProductsEventArgs() { ProductsToUninstall = _selectedProducts });
            }
            else
            {
                _eventAggregator.GetEvent<UninstallProductEvent>().Publish(new UninstallProductEventArgs() { Product = _allAppsRepo.GetProductByName(_selectedProducts[0].Guid, _selectedProducts[0].Name) });
            }
            // Leaves selection mode but keeps the selected items; only DisableSelection clears
            // them.
            CanSelectItems = false;
        }
        private bool CanInstall(object obj)
        {
            if (SelectedLicensesCount > 0)
            {
                // Enabled when any selected product is not installed, even if others are.
                return _selectedProducts.Any(a => !a.IsInstalled());
            }
            return false;
        }

        private void StartInstallation(object obj)
        {
            if (_selectedProducts.Count > 1)
            {
                // Passes the _selectedProducts object itself, which the next selection change
                // clears and refills.
                _eventAggregator.GetEvent<DownloadAndInstallMultipleProductsEvent>().Publish(new DownloadAndInstallMultipleProductsEventArgs() { ProductsToInstall = _selectedProducts });
            }
            else
            {
                // The single-product event carries only the product name, not the model.
                _eventAggregator.GetEvent<DownloadAndInstallSingleProductEvent>().Publish(new DownloadAndInstallSingleProductEventArgs() { ProductName = _selectedProducts[0].Name });
            }
            CanSelectItems = false;
        }

        public void DisableSelection(object obj)
        {
            CanSelectItems = false;
            // Clearing raises CollectionChanged, which resets the count to 0 and also empties
            // _selectedProducts before the explicit clear below.
            SelectedLicenses.Clear();
            _selectedProducts.Clear();
        }

        private void EnableItemSelection(object obj)
        {
            CanSelectItems = true;
        }

        private bool CanDeactivate(object obj)
        {
            if (SelectedLicensesCount > 0)
            {
                // Deactivation is blocked if any selected license is a network license.
                return SelectedLicenses.All(l => l.LicenseType != LicenseType.Network);
            }
            return false;
        }

        private void OnSelectedLicensesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Rebuilt from scratch. Example: two selected licenses whose features map to one and
            // two products give a count of 2 and three entries in _selectedProducts.
            SelectedLicensesCount = SelectedLicenses.Count();
            _selectedProducts.Clear();
            foreach (LicenseListItemModel lic in SelectedLicenses)
            {
                // Passes false for the flag that LoadAllActiveLicenses sets to true via
                // canCheckUninstallFeature.
                List<ProductModel> productsForFeatures = _allAppsRepo.AllProducts.GetProductsByAppShortNames(lic.Features, false);
                _selectedProducts.AddRange(productsForFeatures);
            }

        }

        private void StartDeactivation(object obj)
        {
            CanSelectItems = false;
            // Publishes without a payload and keeps the current selection.
            _eventAggregator.GetEvent<DeactivateEvent>().Publish();
        }

        public void LoadAllActiveLicenses()
        {
            try
            {
                // Clears first, so the list is rebuilt from the repository on every reload.
                AllActiveLicenses.Clear();
                foreach (LicenseItemModel license in _activatedAppsRepository.Licenses)
                {
                    List<ProductModel> productsForLicense = null;
                    // Keys are compared case-insensitively. When key info exists for this license,
                    // its product guids are combined with the features; otherwise products are
                    // matched by feature names alone.
                    if (_activatedAppsRepository.LinensesInformation?.LicsKeysInfos?.Any(x => x.Code.ToLower() == license.ActivationKey.ToLower()) == true)
                    {
                        // Several key-info entries can share a code; their Guids are flattened
                        // into one list.
                        List<string> licenseGuids = _activatedAppsRepository.LinensesInformation?.LicsKeysInfos?.FindAll(x => x.Code.ToLower() == license.ActivationKey.ToLower())?.SelectMany(x => x.Guids)?.ToList();
                        productsForLicense = _allAppsRepo.AllProducts.GetProductsByProductGuidsAndFeatures(licenseGuids, license.Features, true);
                    }
                    else
                    {
                        productsForLicense = _allAppsRepo.AllProducts.GetProductsByAppShortNames(license.Features, canCheckUninstallFeature: true);
                    }
                       
                    // A license that matches no product adds no item, so it is not listed at all.
                    if (productsForLicense?.Count > 0)
                    {
                        foreach (var product in productsForLicense)
                        {
                            LicenseListItemModel licListItem = CreateLicenseListItem(license, product.Name, product);
                            AllActiveLicenses.Add(licListItem);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop and is only logged, leaving the items added so far
                // in the list.
                LoggerInternal.WriteLine(ex, ErrorSeverityLevel.Error);
            }

        }

        private LicenseListItemModel CreateLicenseListItem(LicenseItemModel license, string productName, ProductModel product)
        {
            LicenseListItemModel licenseListItem = new LicenseListItemModel();

            licenseListItem.LicenseKey = license.ActivationKey;
            licenseListItem.Features = license.Features.ToList();
            if (license.LicenseLifeCycle == AppActivationStatus.Subscription)
            {
                // Subscription lifecycles show the maintenance end date; all others show
                // ValidUntil. Both use "dd MMM yyyy", which UpdateProductActivationStatus parses
                // back into a DateTime.
                licenseListItem.ExpirationDate = license.MaintenanceValidUntil.ToString("dd MMM yyyy");
            }
            else
            {
                licenseListItem.ExpirationDate = license.ValidUntil.ToString("dd MMM yyyy");
            }
            licenseListItem.ProductName = productName;
            licenseListItem.ProductFull = product;
            licenseListItem.IsInstalled = product.IsInstalled();

            IDictionary<string, string> tags = license.Tags;
            // The tag is read as a period in days. Example: 30 on a non-trial license gives
            // Rental, 365 gives Subscription, and 30 on a trial gives Subscription. A value that
            // does not parse leaves ActivationStatus unset.
            if (tags.Any(a => a.Key == "L:SubscriptionLicensePeriod"))
            {
                if (int.TryParse(tags["L:SubscriptionLicensePeriod"], out int terminedDays))
                {
                    licenseListItem.ActivationStatus = terminedDays < 60 && !license.IsTrial ? AppActivationStatus.Rental : AppActivationStatus.Subscription;
                }
            }

            // Checked in this order. Trial overrides the tag-derived status, and a network license
            // is recognised only when the lifecycle is not Rental, Subscription or Trial. Expired
            // sets the status but leaves LicenseType at its default.
            if (license.LicenseLifeCycle == AppActivationStatus.Rental || license.LicenseLifeCycle == AppActivationStatus.Subscription)
            {
                licenseListItem.LicenseType = LicenseType.Floating;
            }
            else if (license.LicenseLifeCycle == AppActivationStatus.Trial)
            {
                licenseListItem.ActivationStatus = AppActivationStatus.Trial;
                licenseListItem.LicenseType = LicenseType.Floating;
            }
            else if (license.IsNetworkLicence)
            {
                licenseListItem.LicenseType = LicenseType.Network;
                // Also writes the network type onto the ProductModel passed in, not only onto the
                // list item.
                licenseListItem.ProductFull.LicenseType = LicenseType.Network;
            }
            else if (license.LicenseLifeCycle == AppActivationStatus.Expired)
            {
                licenseListItem.ActivationStatus = AppActivationStatus.Expired;
            }

            return licenseListItem;
        }


        public void UpdateProductActivationStatus(ProductModel prod)
        {
            // Items are matched by product name or guid; if none match, product-group items whose
            // group contains the product are used instead.
            List<LicenseListItemModel> allLicenses = AllActiveLicenses.Where(l => l.ProductName == prod.Name || l.ProductFull?.Guid == prod.Guid)?.ToList() ?? new List<LicenseListItemModel>();
            if (allLicenses.Count == 0)
            {
                if (AllActiveProductGroupsLicenses?.Count > 0)
                {
                    allLicenses = AllActiveProductGroupsLicenses
                        .FindAll(l => l.ProductFull.Products
                        .Any(p => p.Name == prod.Name || p.Guid == prod.Guid))
                        .ToList();
                }
            }
            // For a single product with a short name, keeps only the licenses listing its internal
            // short name; the feature side is lowercased before comparing.
            if (allLicenses.Count > 0 && prod.Type == ProductType.Product && !string.IsNullOrWhiteSpace(prod.AppShortName)) 
            {
                allLicenses = allLicenses.FindAll(x => x.Features.Any(f => f.ToLower() == prod.AppShortNameInternal));
            }
            if (allLicenses.Count > 0)
            {
                if (allLicenses.Count == 1)
                {
                    // If the formatted date does not parse, expDate stays DateTime.MinValue and is
                    // still assigned.
                    DateTime.TryParse(allLicenses[0].ExpirationDate, out DateTime expDate);
                    if (prod.Type == ProductType.Product)
                    {
                        prod.LicenseType = allLicenses[0].LicenseType;
                        prod.ActivationStatus = allLicenses[0].ActivationStatus;
                        // A subscription stores the date as the maintenance end; any other status
                        // stores it as ValidUntil.
                        if (prod.ActivationStatus == AppActivationStatus.Subscription)
                        {
                            prod.MaintenanceValidUntil = expDate;
                        }
                        else
                        {
                            prod.ValidUntil = expDate;
                        }
                    }
                    else if(prod.Type == ProductType.ProductGroup)
                    {
                        foreach (var productForLicense in prod.Products)
                        {
                            prod.LicenseType = allLicenses[0].LicenseType;
                            prod.ActivationStatus = allLicenses[0].ActivationStatus;
                            if (prod.ActivationStatus == AppActivationStatus.Subscription)
                            {
                                prod.MaintenanceValidUntil = expDate;
                            }
                            else
                            {
                                prod.ValidUntil = expDate;
                            }
                        }
                    }
                }
                else
                {
                    ///if we have multiple licenses that contain the app, we have to prioritize them
                    LicenseListItemModel license = allLicenses.Find(l => l.ActivationStatus == AppActivationStatus.Subscription);
                    // The order is Subscription, then Rental, then Trial. Example: Trial and
                    // Rental matches give Rental. If only other statuses match, such as Expired,
                    // prod is left unchanged.
                    if (license == null)
                    {
                        license = allLicenses.Find(l => l.ActivationStatus == AppActivationStatus.Rental);
                    }
                    if (license == null)
                    {
                        license = allLicenses.Find(l => l.ActivationStatus == AppActivationStatus.Trial);
                    }
                    if (license != null)
                    {
                        DateTime.TryParse(license.ExpirationDate, out DateTime expDate);
                        if (prod.Type == ProductType.Product)
                        {
                            prod.LicenseType = license.LicenseType;
                            prod.ActivationStatus = license.ActivationStatus;
                            if (prod.ActivationStatus == AppActivationStatus.Subscription)
                            {
                                prod.MaintenanceValidUntil = expDate;
                            }
                            else
                            {
                                prod.ValidUntil = expDate;
                            }
                        }
                        else if(prod.Type == ProductType.ProductGroup)
                        {
                            foreach (var productForLicense in prod.Products)
                            {
                                prod.LicenseType = license.LicenseType;
                                prod.ActivationStatus = license.ActivationStatus;
                            }
                            if (prod.ActivationStatus == AppActivationStatus.Subscription)
                            {
                                prod.MaintenanceValidUntil = expDate;
                            }
                            else
                            {
                                prod.ValidUntil = expDate;
                            }
                        }
                    }
                }
                
            }
            else if (allLicenses.Count == 0)
            {
                // All on an empty feature list is true, so a product with no features is marked
                // OpenSource. If none of the three branches applies, the status is left as it was.
                if (prod.Features.All(f => f.IsFree()))
                {
                    prod.ActivationStatus = AppActivationStatus.OpenSource;
                }
                else if (prod.ProductCommerceType == AppCommercialType.Commercial)
                {
                    prod.ActivationStatus = AppActivationStatus.Commercial;
                }
                else if (_activatedAppsRepository.EndedLicenses.Find(l => prod.Features.All(f => l.Features.Any(t => t?.ToLower() == f.AppShortNameInternal))) != null)
                {
                    // Reached only when one ended license lists the internal short name of every
                    // feature; the product and each of its features are marked Expired.
                    prod.ActivationStatus = AppActivationStatus.Expired;
                    foreach (var app in prod.Features)
                    {
                        app.ActivationStatus = AppActivationStatus.Expired;
                    }
                }
            }
        }
    }
}
