/*
 * Backs the dock's app list in Revit. It loads products from the apps repository, prepares each
 * installed product's dockable menus, activation status and Revit toolbars, and exposes a sorted,
 * filterable collection view. Commands bound from the view switch between the full list and a
 * filtered my-tools list, open product details, and start installs or uninstalls. Most actions
 * publish Prism events on the shared event aggregator rather than doing the work themselves.
 * SelectedProductGroup and AllToolsVisible are shared state: clicking a group in the full list
 * stores it, and the next detail request uses that group to pick the pack to show and record.
 * LoadAllAppsView must run before any display command, because those commands set the filter on
 * the ProductCollection it creates.
 */
using Ac21.MsiAppInstaller;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Mui;
using Ac21.T4RDock.Services;
using Ac21.Utilities;
using DranoVio.Activation;
using DranoVio.Activation.Models;
using DranoVio.Data;
using DranoVio.Data.DataProviders;
using DranoVio.Data.Interfaces;
using DranoVio.Events;
using BraveNo.Repository.Repositories.Interfaces;
using DranoVio.Themes;
using DranoVio.UI.Controllers;
using DranoVio.UI.ViewModels.Notification;
using Autodesk.Revit.UI;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace DranoVio.UI.ViewModels
{
    /// <summary>
    /// Construction itself loads the product list, so the repository and controllers must be ready
    /// when this is created.
    /// </summary>
    public class AppsViewModel : ModelBase, IViewModel
    {
        private IEventAggregator _eventAggregator;
        private IAllAppsRepository _allAppsRepo;
        /// <summary>
        /// Creates Revit ribbon toolbars for installed features during LoadAllAppsView.
        /// </summary>
        RevitToolbarController _revitToolbarController;
        /// <summary>
        /// Supplies the UiApp handed to each DockableMenuLoader.
        /// </summary>
        private RevitEventsController _revitEventsController;

        IActivationViewModel _activationViewModel;
        DockUpdateController _dockUpdateController;
        /// <summary>
        /// Source of the first-run flags read in the constructor and when opening free tools; it is
        /// loaded again on each read here.
        /// </summary>
        IRepository<DockLoadingSettings> _dockLoadingSettingsProvider;

        public Dispatcher ParentDispatcher { get; set; }

        public List<ProductModel> AllProducts { get; private set; }

        private ICollectionView _productCollection;
        /// <summary>
        /// Replaced by a new default view on every LoadAllAppsView; the setter raises change
        /// notification so bindings pick up the new view.
        /// </summary>
        public ICollectionView ProductCollection
        {
            get { return _productCollection; }
            private set
            {
                _productCollection = value;
                OnPropertyChanged("ProductCollection");
            }
        }

        /// <summary>
        /// Assigned by the constructor and by LoadAllAppsView; a later assignment replaces an
        /// earlier one, so the last matching case wins.
        /// </summary>
        public INotificationViewModel NotificationWindow { get; private set; }

        private bool _allToolsVisible;
        /// <summary>
        /// True while the full list is shown and false under the my-tools filter;
        /// DisplayProductDetails also reads it to decide whether clicking a group selects it.
        /// </summary>
        public bool AllToolsVisible
        {
            get { return _allToolsVisible; }
            set
            {
                _allToolsVisible = value;
                OnPropertyChanged("AllToolsVisible");
            }
        }

        /// <summary>
        /// Read from ThemeManager on every get, with no change notification.
        /// </summary>
        public string VendorLogo
        {
            get
            {
                return ThemeManager.GetVendorLogo();
            }
        }

        private ProductModel _selectedProductGroup;
        /// <summary>
        /// Set when a group is clicked in the full list; cleared by both display commands and at
        /// the end of a normal detail request.
        /// </summary>
        public ProductModel SelectedProductGroup
        {
            get { return _selectedProductGroup; }
            set
            {
                _selectedProductGroup = value;
                OnPropertyChanged("SelectedProductGroup");
            }
        }

        public ICommand AllToolsCommand { get; private set; }

        public ICommand MyToolsCommand { get; private set; }

        public ICommand DisplayAppDetailsCommand { get; private set; }

        public ICommand InstallationCommand { get; private set; }

        public ICommand InstallCommand { get; private set; }

        public ICommand ReloadAllAppsCommand { get; private set; }

        public ICommand ShowWelcomeDataCommand { get; private set; }

        /// <summary>
        /// skipUpdate suppresses both the update notification and the first-run notification;
        /// everything else runs regardless of it.
        /// </summary>
        public AppsViewModel(IAllAppsRepository allAppsRepo, IEventAggregator eventAggregator,
            RevitEventsController revitEventsController, RevitToolbarController revitToolbarController, IActivationViewModel activationViewModel,
            DockUpdateController dockUpdateController, IRepository<DockLoadingSettings> dockLoadingSettingsProvider, bool skipUpdate = false)
        {
            _eventAggregator = eventAggregator;
            _allAppsRepo = allAppsRepo;
            _revitToolbarController = revitToolbarController;
            _revitEventsController = revitEventsController;

            _activationViewModel = activationViewModel;
            _dockUpdateController = dockUpdateController;
            _dockLoadingSettingsProvider = dockLoadingSettingsProvider;

            // Settings are read before the list loads, and only DockOpenFirstTime is used below.
            var settings = dockLoadingSettingsProvider.Load();
            // Must come before DisplayAllProducts, which sets the filter on the ProductCollection
            // created here.
            LoadAllAppsView();

            AllToolsCommand = new RelayCommand(DisplayAllProducts);
            MyToolsCommand = new RelayCommand(ShowMyProducts);
            DisplayAppDetailsCommand = new RelayCommand<ProductModel>(DisplayProductDetails);
            InstallationCommand = new RelayCommand<ProductModel>(InstallOrUninstallProduct);
            InstallCommand = new RelayCommand<ProductModel>(InstallProductCommand);
            ReloadAllAppsCommand = new RelayCommand(ReloadAll);
            ShowWelcomeDataCommand = new RelayCommand(ShowWelcomeData);

            AllToolsVisible = true;

            // Runs after LoadAllAppsView, so when the server is unreachable and an update is
            // available, this notification replaces the no-connection one.
            if (_dockUpdateController.DockUpdateAvailable && !skipUpdate)
            {
                NotificationWindow = new UpdateNotificationViewModel(_eventAggregator);
            }

            // Considered only for the concrete ActivationViewModel, and shown unless network
            // licensing is on with a distributor URL set. Example: UseNetworkLicenses true with an
            // empty DistributorUrl still shows it.
            if (settings.DockOpenFirstTime && !skipUpdate)
            {
                if (_activationViewModel is ActivationViewModel)
                {
                    var activationVM = (ActivationViewModel)_activationViewModel;
                    if (!activationVM.Nlm.UseNetworkLicenses || String.IsNullOrEmpty(activationVM.Nlm.DistributorUrl))
                        NotificationWindow = new GeneralNotificationViewModel(_eventAggregator, _dockLoadingSettingsProvider);
                }
            }
            // Each ReloadAllAppsEvent rebuilds the product list, the collection view and the
            // toolbars through the same path used during construction.
            _eventAggregator.GetEvent<ReloadAllAppsEvent>().Subscribe(LoadAllAppsView);
            DisplayAllProducts(null);
        }

        private void ShowWelcomeData(object obj)
        {
            _eventAggregator.GetEvent<ShowWelcomeDataTestEvent>().Publish();
        }

        /// <summary>
        /// Publishes a different event from the ReloadAllAppsEvent this class subscribes to, so the
        /// reload itself is left to that event's handlers.
        /// </summary>
        private void ReloadAll(object obj)
        {
            _eventAggregator.GetEvent<ReloadAllProductsEvent>().Publish();
        }

        /// <summary>
        /// With no filter, the view shows every item in its current list: root products when
        /// online, or the reduced offline list built in LoadAllAppsView.
        /// </summary>
        public void DisplayAllProducts(object obj)
        {
            ProductCollection.Filter = null;
            SelectedProductGroup = null;
            AllToolsVisible = true;
        }

        /// <summary>
        /// For each product it loads menus, sets activation status and creates toolbars, then
        /// builds a new sorted collection view from the results.
        /// </summary>
        public void LoadAllAppsView()
        {
            AllProducts = _allAppsRepo.GetAllProducts().ToList();

            foreach (var product in AllProducts)
            {
                // Menus load for installed products. Activation status is assigned next, ahead of
                // the IsAnyActivated test that gates toolbar creation.
                if (product.Type == ProductType.Product)
                {
                    if (product.IsInstalled())
                    {
                        LoadDockableMenu(product);
                    }

                    _activationViewModel.SetAppActivationStatus(product);

                    if (product.IsInstalled() && product.IsAnyActivated())
                    {
                        foreach (var app in product.Features)
                        {
                            // Toolbars are created only for installed features flagged
                            // CreateRevitToolbar, excluding one feature by name. A failure for one
                            // feature is caught and ignored, and the loop goes on.
                            if (app.IsInstalled() && app.CreateRevitToolbar && app.Name != "Smart Browser Freelance")
                            {
                                try
                                {
                                    _revitToolbarController.CreateToolbarWithoutActivatingTab(app);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
                else if (product.Type == ProductType.ProductGroup)
                {
                    // Menus for every child product load when the group itself reports installed;
                    // the children's own install state is not checked here.
                    if (product.IsInstalled())
                    {
                        product.Products.ForEach(pr =>
                        {
                            LoadDockableMenu(pr);
                        });
                    }
                    product.Products.ForEach(packProduct =>
                    {
                        _activationViewModel.SetAppActivationStatus(packProduct);
                    });

                    // Here toolbars need only the child product installed, not activated, and two
                    // features are excluded by name. This call has no try/catch, so an exception
                    // leaves the method.
                    foreach (var packProduct in product.Products)
                    {
                        if (packProduct.IsInstalled())
                        {
                            foreach (var app in packProduct.Features)
                            {
                                if (app.IsInstalled() && app.CreateRevitToolbar && app.Name != "Smart Browser Free" && app.Name != "Smart Assemblies"
                                    && app.CreateRevitToolbar)
                                {
                                    _revitToolbarController.CreateToolbarWithoutActivatingTab(app);
                                }
                            }
                        }
                    }
                }
            }

            var allLicensedFeatures = _activationViewModel.GetAllActiveLicenses().SelectMany(t => t.Features).ToList();

            var sortedProducts = from a in AllProducts select a;
            // Sorts by Type descending, then puts names without "Framing" (false) before names
            // with it (true), then sorts by name. Within one type, B comes before "A
            // Framing", even though A sorts before B by name.
            sortedProducts = sortedProducts.OrderByDescending(a => a.Type).ThenBy(x => x.Name.Contains("Framing")).ThenBy(a => a.Name);


            // Online, only root products are listed.
            var filteredProducts = sortedProducts.Where(a => a.IsRootProduct).ToList();
            // Offline, the list is rebuilt from all sorted products: installed Product-type
            // entries that are activated or free, whether or not they are roots, and groups are
            // dropped. Example: an installed free child product of a group appears offline but not
            // online.
            if (!InternetConnectionService.ServerConnectionAvailable())
            {
                filteredProducts = sortedProducts.Where(p => ((p.IsAnyActivated() || p.IsFree())) && p.IsInstalled() && p.Type == ProductType.Product).ToList();
            }
            // A new list gives a new default view on each call, so any filter set before the
            // reload is gone.
            ProductCollection = CollectionViewSource.GetDefaultView(filteredProducts);

            // Also clears SelectedProductGroup and returns to the full-list mode after every
            // reload.
            DisplayAllProducts(null);
            if (!InternetConnectionService.ServerConnectionAvailable())
            {
                NotificationWindow = new NoInternetConnectionNotificationViewModel(_eventAggregator);
            }
        }

        /// <summary>
        /// Copies the app's display and commerce fields into a new Product with that single
        /// feature. It also changes the app by adding the new product's name to BelongsToProducts,
        /// so calling it twice for one app adds the name twice.
        /// </summary>
        public ProductModel CreateProductFromSingleApp(AppModel appModel)
        {
            ProductModel product = new ProductModel();
            product.Name = appModel.Name;
            product.Type = ProductType.Product;
            product.Description = appModel.Description;
            product.Version = appModel.Version;
            product.IconUrl = appModel.IconUrl;
            product.BuyAppUrl = appModel.BuyAppUrl;
            product.WhatsNewUrl = appModel.WhatsNewUrl;
            product.HelpUrl = appModel.HelpUrl;
            product.AboutProductUrl = appModel.AboutProductUrl;
            product.Date = appModel.Date;
            product.ProductCommerceType = appModel.AppCommerceType;

            appModel.BelongsToProducts.Add(product.Name);

            product.Features.Add(appModel);

            return product;
        }

        /// <summary>
        /// Predicate for the my-tools view: activated products, or free ones that are installed,
        /// minus one product by name.
        /// </summary>
        private bool FilterProducts(object obj)
        {
            var product = obj as ProductModel;
            return (product.IsAnyActivated() || (product.IsFree() && product.IsInstalled())) && product.Name != "T4R Free";
        }

        public void ShowMyProducts(object obj)
        {
            // Filters the current view in place; DisplayAllProducts undoes it by clearing the
            // filter.
            ProductCollection.Filter = new Predicate<object>(FilterProducts);
            SelectedProductGroup = null;
            AllToolsVisible = false;
        }

        /// <summary>
        /// Chooses a view model type for the clicked product, records recently used products and
        /// publishes OpenViewEvent. Several cases return early.
        /// </summary>
        private void DisplayProductDetails(ProductModel product)
        {
            Type viewModelType = null;

            if(product.Type == ProductType.Product)
            {
                // Clicking a product clears the RecentlyInstalled marker on all of its features.
                product.Features.ForEach(f => f.RecentlyInstalled = false);
            }
            // In the full list, clicking a group only selects it; in the my-tools view, groups
            // fall through to the checks below.
            if (product.Type == ProductType.ProductGroup && AllToolsVisible)
            {
                SelectedProductGroup = product;
                return;
            }
            else if (product.IsFree() && product.IsInstalled() && (product.Name == "Smart Browser Freelance" || product.Guid == "3B702C08-EC53-4BCF-B579-119BFDF44B93".ToLower())
                || (product.Name == "Smart Select" || product.Guid == "48EC368C-C7DC-442E-A1C9-120FEC82114D".ToLower()
                || product.Name == "Cut Opening Free" || product.Guid == "69DC798C-B518-4E35-8C8F-945A1C157E26".ToLower()))
            {
                var settings = _dockLoadingSettingsProvider.Load();
                // Each tool is paired with its own first-run flag. On a first run an activation
                // event is published, with PackGuid null when no group is selected.
                if ((product.Name == "Smart Browser Freelance" || product.Guid == "3B702C08-EC53-4BCF-B579-119BFDF44B93".ToLower()) &&
                    settings.SmartBrowserFreeOpenFirstTime
                    || ((product.Name == "Smart Select" || product.Guid == "48EC368C-C7DC-442E-A1C9-120FEC82114D".ToLower()) && settings.SmartSelectFreeOpenFirstTime
                    || ((product.Name == "Cut Opening Free" || product.Guid == "69DC798C-B518-4E35-8C8F-945A1C157E26".ToLower()) && settings.CutOpeningFreeOpenFirstTime)))
                {
                    _eventAggregator.GetEvent<StartFreeToolActivationEvent>().Publish(new StartFreeToolActivationEventArgs()
                    {
                        PackName = product.Name,
                        PackGuid = SelectedProductGroup?.Guid
                    });
                    viewModelType = typeof(ProductDetailViewModel);
                }
                else
                {
                    viewModelType = typeof(ProductDetailViewModel);
                    // When the tool was opened from a group, the group itself is shown as the pack
                    // and recorded as recently used.
                    if (SelectedProductGroup != null)
                    {
                        if (SelectedProductGroup.Guid == "9E34ACA0-3892-489F-A634-9D6288DF1CE5".ToLower() || 
                            SelectedProductGroup.Name == "T4R Free")
                        {
                            product = SelectedProductGroup;
                            _eventAggregator.GetEvent<AddToRecentlyUsedProductsEvent>().Publish(new AddToRecentlyUsedProductsEventArgs()
                            {
                                ProductGuid = SelectedProductGroup.Guid,
                                ProductName = SelectedProductGroup.Name
                            });
                        }
                        else if (SelectedProductGroup != null)
                        {
                            product = SelectedProductGroup;
                            _eventAggregator.GetEvent<AddToRecentlyUsedProductsEvent>().Publish(new AddToRecentlyUsedProductsEventArgs()
                            {
                                ProductGuid = SelectedProductGroup.Name,
                                ProductName = SelectedProductGroup.Name
                            });
                        }
                    }
                }

                _eventAggregator.GetEvent<OpenViewEvent>().Publish(new OpenViewEventArgs()
                {
                    PackGroup = SelectedProductGroup,
                    Pack = product,
                    ViewModelType = viewModelType
                });
                // Returns without clearing SelectedProductGroup, unlike the path at the end of the
                // method.
                return;
            }
            else if (product.Features.Any(a => a.Uninstall && a.BelongsToProducts.Any(p => p == product.Name)))
            {
                _eventAggregator.GetEvent<ShowMessageEvent>().Publish(new ShowMessageEventArgs()
                {
                    Message = string.Format(MuiHelper.TranslateText("messageAppMarkedForUninstalInSessionPleaseRestartReviToComplete",
                                       "{0} was marked for uninstall in this Revit session.\n\nPlease restart Revit to complete the uninstall first."), product.Name)
                });
                return;
            }
            else if (product.IsFree() && !product.IsInstalled())
            {
                _eventAggregator.GetEvent<OpenViewEvent>().Publish(new OpenViewEventArgs()
                {
                    PackGroup = SelectedProductGroup,
                    Pack = product,
                    ViewModelType = typeof(ProductDetailViewModel)
                });
            }
            else if (product.ProductCommerceType == AppCommercialType.Rent ||
                (product.IsInstalled() && (product.IsAnyActivated() || product.IsNetworkLicense())
                || product.IsFree() || (product.IsAnyActivated() && !product.IsInstalled())))
            {
                viewModelType = typeof(ProductDetailViewModel);
            }
            else if(product.ActivationStatus == AppActivationStatus.Rental &&
                product.IsInstalled())
            {
                viewModelType = typeof(ProductDetailViewModel);
            }
            else
            {
                viewModelType = typeof(InactiveProductViewModel);
            }
            // Recently used is recorded only for detail views of installed, activated, paid
            // products: the selected group if it contains the product, otherwise the product
            // itself if it is a root.
            if (viewModelType == typeof(ProductDetailViewModel) && product.IsInstalled() && product.IsAnyActivated() && !product.IsFree())
            {
                if(SelectedProductGroup != null && viewModelType == typeof(ProductDetailViewModel) &&
                    product.ProductGroups.Any(g=>g.Name == SelectedProductGroup.Name))
                {
                    _eventAggregator.GetEvent<AddToRecentlyUsedProductsEvent>().Publish(new AddToRecentlyUsedProductsEventArgs()
                    {
                        ProductGuid = SelectedProductGroup.Guid,
                        ProductName = SelectedProductGroup.Name
                    });
                }
                else if(product.IsRootProduct && !product.IsFree())
                {
                    _eventAggregator.GetEvent<AddToRecentlyUsedProductsEvent>().Publish(new AddToRecentlyUsedProductsEventArgs()
                    {
                        ProductGuid = product.Guid,
                        ProductName = product.Name
                    });
                }
            }
            // When opened inside a group that contains it, the group is shown as the pack. The
            // exception is a Rent product that is not installed, which stays itself.
            if(SelectedProductGroup != null && viewModelType == typeof(ProductDetailViewModel) &&
                product.ProductGroups.Any(g => g.Name == SelectedProductGroup.Name))
            { 
                if(product.ProductCommerceType != AppCommercialType.Rent || product.IsInstalled())
                    product = SelectedProductGroup;
            }
            _eventAggregator.GetEvent<OpenViewEvent>().Publish(new OpenViewEventArgs()
            {
                PackGroup = SelectedProductGroup,
                Pack = product,
                ViewModelType = viewModelType
            });

            // Cleared so the next click from the full list starts without a group.
            SelectedProductGroup = null;
        }

        /// <summary>
        /// Looks up by GUID first, lowercasing the argument, so a match needs the stored Guid in
        /// lowercase. The name is tried only when the GUID is blank or unmatched. Reads the
        /// repository's AllProducts, not this view model's list.
        /// </summary>
        public ProductModel GetProductByName(string guid, string name)
        {
            ProductModel productToReturn = null;

            if(!String.IsNullOrWhiteSpace(guid))
            {
                productToReturn = _allAppsRepo.AllProducts.Where(a => a.Guid == guid.ToLower()).FirstOrDefault();
            }
            if (productToReturn == null && !String.IsNullOrWhiteSpace(name))
            {
                productToReturn = _allAppsRepo.AllProducts.Where(a => a.Name == name).FirstOrDefault();
                return productToReturn;
            }
            return productToReturn;
        }

  
        /// <summary>
        /// Installed products are uninstalled. Others are downloaded only when activated or
        /// network-licensed; otherwise nothing is published.
        /// </summary>
        private void InstallOrUninstallProduct(ProductModel product)
        {
            if (product.IsInstalled())
            {
                _eventAggregator.GetEvent<UninstallProductEvent>().Publish(new UninstallProductEventArgs()
                {
                    Product = product
                });
            }
            else
            {
                if ((!product.IsInstalled() && product.IsAnyActivated()) || product.IsNetworkLicense())
                {
                    _eventAggregator.GetEvent<DownloadAndInstallSingleProductEvent>().Publish(new DownloadAndInstallSingleProductEventArgs()
                    {
                        ProductName = product.Name
                    });
                }
            }
        }

        /// <summary>
        /// Publishes a download request only when IsAnyInstalled is true; otherwise the command
        /// does nothing.
        /// </summary>
        private void InstallProductCommand(ProductModel product)
        {
            if (product.IsAnyInstalled())
            {
                _eventAggregator.GetEvent<DownloadAndInstallSingleProductEvent>().Publish(new DownloadAndInstallSingleProductEventArgs()
                {
                    ProductName = product.Name
                });
            }
        }

        /// <summary>
        /// Loads each feature's assembly on demand and builds its dockable menus with a fresh
        /// DockableMenuLoader. A feature whose assembly stays null is skipped, and an exception in
        /// one feature is caught so the others still load.
        /// </summary>
        private void LoadDockableMenu(ProductModel product)
        {
            try
            {
                foreach (var app in product.Features)
                {
                    try
                    {
                        if (app.Assembly == null)
                        {
                            app.LoadAssembly();
                        }
                        if (app.Assembly != null)
                        {
                            var dockableMenuLoader = new DockableMenuLoader(_eventAggregator, _revitEventsController.UiApp);
                            dockableMenuLoader.LoadMenus(app);
                        }
                    }
                    catch (Exception)
                    { }
                }
            }
            catch
            { }
        }
    }
}
