using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ac21.MsiAppInstaller;
using Ac21.MsiAppInstaller.Controllers;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Mui;
using Ac21.T4RDock.Services.WebServices;
using BraveNo.Repository.Repositories.Interfaces;
using DranoVio.Activation;
using DranoVio.Data.DataProviders;
using DranoVio.Data.Interfaces;
using DranoVio.Data.Repositories;
using DranoVio.Data.Repositories.AppRepositoriesMerge;
using DranoVio.Events;
using DranoVio.UI.Controllers;
using DranoVio.UI.Utils;
using Prism.Events;

namespace DranoVio.UI.ViewModels
{
    /// <summary>
    /// The dock's coordinator: holds the page shown (CurrentViewModel) and the modal content, and
    /// carries out what the pages ask for through events (open a page, install, uninstall,
    /// activate, trial, free tool, deactivate, borrow, help, go back, reload). The constructor
    /// wires the events; Load reads licences, the catalogue, the news and the dock's update state
    /// and shows the list of tools.
    /// </summary>
    public class MainViewModel : ModelBase
    {
        private IEventAggregator _eventAggregator;
        private IRepository<DockLoadingSettings> _dockLoadingSettingsProvider;
        private RevitEventsController _revitEventsController;
        private IRepository<RecentlyUsedAppsOrderProvider> _recentlyUsedAppsProvider;
        private InstalledAppRepository _installedAppRepository;
        private IRepository<NewsFeedIdProvider> _newsFeedIdsProvider;
        private RegistryController _registryController;
        private RevitToolbarController _revitToolbarController;

        private IAllAppsRepository _allAppsRepo;
        private ActivationViewModel _activationViewModel;
        private DockUpdateController _dockUpdateController;
        private object _currentViewModel;
        private object _previousViewModel;
        private ModalContentViewModel _modalContent;

        public AppsViewModel AppsViewModel { get; private set; }

        public NewsFeedViewModel NewsFeed { get; private set; }

        public ActivationViewModel ActivationViewModel => _activationViewModel;

        public object CurrentViewModel
        {
            get { return _currentViewModel; }
            set
            {
                if (value == _currentViewModel)
                    return;
                _previousViewModel = _currentViewModel;
                _currentViewModel = value;
                OnPropertyChanged(nameof(CurrentViewModel));
            }
        }

        public ModalContentViewModel ModalContent
        {
            get { return _modalContent; }
            set
            {
                _modalContent = value;
                OnPropertyChanged(nameof(ModalContent));
            }
        }

        public ICommand ShowNewsCommand { get; private set; }
        public ICommand ShowHelpCommand { get; private set; }
        public ICommand ManageLicensesCommand { get; private set; }

        public MainViewModel(IEventAggregator eventAggregator, IRepository<DockLoadingSettings> dockLoadingSettingsProvider,
            RevitEventsController revitEventsController, IRepository<RecentlyUsedAppsOrderProvider> recentlyUsedAppsProvider,
            InstalledAppRepository installedAppRepository, IRepository<NewsFeedIdProvider> newsFeedIdsProvider,
            RegistryController registryController, RevitToolbarController revitToolbarController)
        {
            _eventAggregator = eventAggregator;
            _dockLoadingSettingsProvider = dockLoadingSettingsProvider;
            _revitEventsController = revitEventsController;
            _recentlyUsedAppsProvider = recentlyUsedAppsProvider;
            _installedAppRepository = installedAppRepository;
            _newsFeedIdsProvider = newsFeedIdsProvider;
            _registryController = registryController;
            _revitToolbarController = revitToolbarController;

            _allAppsRepo = new AllAppsRepository1(new List<IAppRepository> { installedAppRepository, new StoreAppsRepository() }, new RepositoryMerger());
            _activationViewModel = new ActivationViewModel(eventAggregator, _allAppsRepo);
            ModalContentUtilities.Init(eventAggregator);

            ShowNewsCommand = new RelayCommand(o => ShowNews());
            ShowHelpCommand = new RelayCommand(o => CurrentViewModel = new HelpAndSupportViewModel(_eventAggregator,
                _allAppsRepo.AllProducts.Select(p => p.Name).ToList(), _activationViewModel.GetAllActiveLicenses(), new EmailService()));
            ManageLicensesCommand = new RelayCommand(o => { _activationViewModel.ManageLicenses(); CurrentViewModel = _activationViewModel; });
            LoadEvents();
        }

        public void Load()
        {
            _activationViewModel.Load();
            _dockUpdateController = new DockUpdateController(_eventAggregator);
            AppsViewModel = new AppsViewModel(_allAppsRepo, _eventAggregator, _revitEventsController, _revitToolbarController,
                _activationViewModel, _dockUpdateController, _dockLoadingSettingsProvider);
            NewsFeed = new NewsFeedViewModel(_eventAggregator, _newsFeedIdsProvider);
            NewsFeed.CheckIfNewsAvailable();
            CurrentViewModel = AppsViewModel;
        }

        private void LoadEvents()
        {
            _eventAggregator.GetEvent<OpenViewEvent>().Subscribe(OpenView);
            _eventAggregator.GetEvent<GoBackToAllAppsEvent>().Subscribe(GoBackToAllApps);
            _eventAggregator.GetEvent<LoadPreviousViewModelEvent>().Subscribe(() => CurrentViewModel = _previousViewModel);
            _eventAggregator.GetEvent<ReloadAllProductsEvent>().Subscribe(ReloadAllProducts);
            _eventAggregator.GetEvent<DownloadAndInstallSingleProductEvent>().Subscribe(a => InstallProducts(new List<ProductModel> { _allAppsRepo.GetProductByName(a.ProductGuid, a.ProductName) }));
            _eventAggregator.GetEvent<DownloadAndInstallMultipleProductsEvent>().Subscribe(a => InstallProducts(a.ProductsToInstall));
            _eventAggregator.GetEvent<UninstallProductEvent>().Subscribe(a => UninstallProducts(new List<ProductModel> { a.Product }));
            _eventAggregator.GetEvent<UninstallMultipleProductsEvent>().Subscribe(a => UninstallProducts(a.ProductsToUninstall));
            _eventAggregator.GetEvent<StartActivationEvent>().Subscribe(Activate);
            _eventAggregator.GetEvent<StartTrialActivationEvent>().Subscribe(async () => await _activationViewModel.SendTrialRequest(false));
            _eventAggregator.GetEvent<TrialCompleteEvent>().Subscribe(a => GoBackToAllApps());
            _eventAggregator.GetEvent<StartFreeToolActivationEvent>().Subscribe(StartFreeToolRegistration);
            _eventAggregator.GetEvent<FreeToolActivationCompleteEvent>().Subscribe(a => ReloadAllProducts());
            _eventAggregator.GetEvent<FreeToolRegistrationCancelledEvent>().Subscribe(() => CurrentViewModel = _previousViewModel);
            _eventAggregator.GetEvent<ActivationCancelledEvent>().Subscribe(GoBackToAllApps);
            _eventAggregator.GetEvent<DeactivateEvent>().Subscribe(() => { _activationViewModel.Deactivate(); ReloadAllProducts(); });
            _eventAggregator.GetEvent<BorrowLicenseEvent>().Subscribe(a => CurrentViewModel = _activationViewModel);
            _eventAggregator.GetEvent<ShowHelpForProductEvent>().Subscribe(ShowHelpForProduct);
            _eventAggregator.GetEvent<AddToRecentlyUsedProductsEvent>().Subscribe(AddToRecentlyUsedProducts);
            _eventAggregator.GetEvent<ErrorOccuredEvent>().Subscribe(a => ModalContent = ModalContentUtilities.ShowMessage(a.Message));
            _eventAggregator.GetEvent<ShowMessageEvent>().Subscribe(a => ModalContent = ModalContentUtilities.ShowMessage(a.Message));
            _eventAggregator.GetEvent<ShowWelcomeDataTestEvent>().Subscribe(() => ModalContent = ModalContentUtilities.ShowLoadingIntroScreen());
            _eventAggregator.GetEvent<DownloadAndInstallDockUpdate>().Subscribe(UpdateDock);
            _eventAggregator.GetEvent<StartNlmManagementEvent>().Subscribe(() => CurrentViewModel = _activationViewModel);
            _eventAggregator.GetEvent<FreeToolLoadEvent>().Subscribe(ReloadAllProducts);
            _eventAggregator.GetEvent<UpdateDockSettingsEvent>().Subscribe(() => OptionsController.RetrieveOptionsFromRegister(null));
            _eventAggregator.GetEvent<OpenProductDetailsFromActivationEvent>().Subscribe(a => CurrentViewModel = new ProductDetailViewModel(_eventAggregator, a.Product, null));
        }

        private void OpenView(OpenViewEventArgs args)
        {
            Type type = args.ViewModelType;
            if (type == typeof(AppsViewModel))
            {
                CurrentViewModel = AppsViewModel;
            }
            else if (type == typeof(ProductDetailViewModel))
            {
                var detail = new ProductDetailViewModel(_eventAggregator, args.Pack, args.PackGroup);
                // The free-tool registration form stays in front; the product page comes after it.
                if (_activationViewModel.IsFreeToolRegistration && CurrentViewModel == _activationViewModel)
                    _previousViewModel = detail;
                else
                    CurrentViewModel = detail;
            }
            else if (type == typeof(InactiveProductViewModel))
            {
                CurrentViewModel = new InactiveProductViewModel(_eventAggregator, args.Pack, args.PackGroup, _activationViewModel);
            }
            else if (type == typeof(ActivationViewModel))
            {
                CurrentViewModel = _activationViewModel;
            }
            else if (type == typeof(NewsFeedViewModel))
            {
                ShowNews();
            }
        }

        private void ShowNews()
        {
            NewsFeed.SaveNewsFeedList();
            NewsFeed.NewsAvailable = false;
            CurrentViewModel = NewsFeed;
        }

        private void GoBackToAllApps()
        {
            CurrentViewModel = AppsViewModel;
        }

        private void ReloadAllProducts()
        {
            _allAppsRepo.Reload();
            _eventAggregator.GetEvent<ReloadAllAppsEvent>().Publish();
            _eventAggregator.GetEvent<ReloadLicenseListEvent>().Publish();
        }

        /// <summary>
        /// Installs every tool of the products (of each product of a group) that is not installed
        /// or has a newer version, then reloads the products.
        /// </summary>
        private void InstallProducts(List<ProductModel> products)
        {
            var installer = new AppInstaller(_registryController);
            foreach (ProductModel product in products.Where(p => p != null))
            {
                bool group = product.Type == ProductType.ProductGroup;
                List<string> groups = group ? new List<string> { product.Name } : product.ProductGroups.Select(g => g.Name).ToList();
                foreach (ProductModel part in group ? product.Products : new List<ProductModel> { product })
                {
                    foreach (AppModel app in part.Features.Where(a => !a.IsInstalled() || a.AppInstallStatus == AppStoreStatus.NewVersionAvailable))
                    {
                        if (installer.InstallApp(app, part.Name, groups) == InstallResult.Ok)
                            app.RecentlyInstalled = true;
                        else
                            _eventAggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs
                            {
                                Message = string.Format(MuiHelper.TranslateText("messageInstallationFailed", "Installation of {0} failed."), app.Name)
                            });
                    }
                }
            }
            ReloadAllProducts();
        }

        private void UninstallProducts(List<ProductModel> products)
        {
            var controller = new UninstallAppController(_installedAppRepository, _eventAggregator);
            _installedAppRepository.GetInstalledApps();
            foreach (AppModel app in products.SelectMany(p => p.Type == ProductType.ProductGroup ? p.Products.SelectMany(x => x.Features) : p.Features)
                .Where(a => a.IsInstalled()).ToList())
            {
                controller.UninstallApp(app.Guid);
            }
            ReloadAllProducts();
        }

        /// <summary>
        /// Activates the key entered and installs the products it covers that are not installed.
        /// </summary>
        private async void Activate()
        {
            List<string> features = await _activationViewModel.ActivateAppsAsync();
            if (features.Count > 0)
            {
                InstallProducts(_activationViewModel.GetProductsBeingActivated(_activationViewModel.ActivationKey, features)
                    .Where(p => !p.IsInstalled()).ToList());
            }
        }

        private void StartFreeToolRegistration(StartFreeToolActivationEventArgs args)
        {
            _activationViewModel.StartFreeToolRegistration(args);
            CurrentViewModel = _activationViewModel;
        }

        private void ShowHelpForProduct(ShowHelpForProductEventArgs args)
        {
            var detail = CurrentViewModel as ProductDetailViewModel;
            List<LicenseItemModel> licenses = args.ActiveLicenses ?? _activationViewModel.GetAllActiveLicenses();
            CurrentViewModel = detail == null
                ? new HelpAndSupportViewModel(_eventAggregator, args.ProductNameList, licenses, new EmailService())
                : new HelpAndSupportViewModel(detail.Product, args.ProductNameList, _eventAggregator, licenses, new EmailService(), detail.ProductGroup);
        }

        /// <summary>
        /// Keeps the order of use: the product gets the next number.
        /// </summary>
        private void AddToRecentlyUsedProducts(AddToRecentlyUsedProductsEventArgs args)
        {
            RecentlyUsedAppsOrderProvider order = _recentlyUsedAppsProvider.Load();
            AppNameAndGuid key = order.RecentlyUsedApps.Keys.FirstOrDefault(k => k.Guid == args.ProductGuid && k.Name == args.ProductName)
                ?? new AppNameAndGuid(args.ProductGuid, args.ProductName);
            order.RecentlyUsedApps[key] = order.RecentlyUsedApps.Count == 0 ? 1 : order.RecentlyUsedApps.Values.Max() + 1;
            _recentlyUsedAppsProvider.Save(order);
        }

        private async void UpdateDock()
        {
            string installer = await _dockUpdateController.DownloadDockUpdate(_dockUpdateController.LatestDock.InstallerUrl);
            if (!string.IsNullOrEmpty(installer))
            {
                _dockUpdateController.InstallDockUpdate(installer);
            }
        }
    }
}
