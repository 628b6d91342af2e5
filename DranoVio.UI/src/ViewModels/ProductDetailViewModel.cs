using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Ac.AppApi.Models.Menu;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.BaseClasses;
using DranoVio.Events;
using DranoVio.UI.Controllers;
using Prism.Events;

namespace DranoVio.UI.ViewModels
{
    /// <summary>
    /// The page of a product the user may use: its tools' dock menus, install (only when licensed,
    /// as on the list) or uninstall, help and, for network licences, borrowing and returning.
    /// </summary>
    public class ProductDetailViewModel : ModelBase, IViewModel
    {
        private IEventAggregator _eventAggregator;

        public Dispatcher ParentDispatcher { get; set; }

        public ProductModel Product { get; private set; }

        /// <summary>
        /// The group the product was opened from; null when opened on its own.
        /// </summary>
        public ProductModel ProductGroup { get; private set; }

        public List<DocableMenu> Menus { get; private set; }

        public ICommand GoBackCommand { get; private set; }
        public ICommand InstallationCommand { get; private set; }
        public ICommand HelpCommand { get; private set; }
        public ICommand BorrowLicenseCommand { get; private set; }
        public ICommand ReturnLicenseCommand { get; private set; }

        public ProductDetailViewModel(IEventAggregator eventAggregator, ProductModel product, ProductModel productGroup)
        {
            _eventAggregator = eventAggregator;
            Product = product;
            ProductGroup = productGroup;
            Menus = product.Features.Where(f => f.Guid != null && DockableMenuLoader.LoadedMenus.ContainsKey(f.Guid))
                .Select(f => DockableMenuLoader.LoadedMenus[f.Guid]).ToList();

            GoBackCommand = new RelayCommand(o => _eventAggregator.GetEvent<GoBackToAllAppsEvent>().Publish());
            InstallationCommand = new RelayCommand(InstallOrUninstall);
            HelpCommand = new RelayCommand(ShowHelp);
            BorrowLicenseCommand = new RelayCommand(o => _eventAggregator.GetEvent<BorrowLicenseEvent>().Publish(new BorrowLicenseEventArgs { ProductToBorrow = Product }));
            ReturnLicenseCommand = new RelayCommand(o => _eventAggregator.GetEvent<ReleaseLicenseEvent>().Publish());
        }

        private void InstallOrUninstall(object obj)
        {
            if (Product.IsInstalled())
            {
                _eventAggregator.GetEvent<UninstallProductEvent>().Publish(new UninstallProductEventArgs { Product = Product });
            }
            else if (Product.IsAnyActivated() || Product.IsNetworkLicense())
            {
                _eventAggregator.GetEvent<DownloadAndInstallSingleProductEvent>().Publish(new DownloadAndInstallSingleProductEventArgs
                {
                    ProductName = Product.Name,
                    ProductGuid = Product.Guid,
                    ProductGroup = ProductGroup
                });
            }
        }

        private void ShowHelp(object obj)
        {
            var products = (Product.Type == ProductType.ProductGroup ? Product.Products : new List<ProductModel> { Product }).Select(p => p.Name).ToList();
            _eventAggregator.GetEvent<ShowHelpForProductEvent>().Publish(new ShowHelpForProductEventArgs { ProductNameList = products });
        }
    }
}
