using System.Windows.Input;
using System.Windows.Threading;
using Ac.Gui.Controls;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.BaseClasses;
using DranoVio.Activation;
using DranoVio.Events;
using Prism.Events;

namespace DranoVio.UI.ViewModels
{
    /// <summary>
    /// The page of a product the user holds no licence for: buy, activate with a key or start a
    /// trial.
    /// </summary>
    public class InactiveProductViewModel : ModelBase, IViewModel
    {
        private IEventAggregator _eventAggregator;
        private IActivationViewModel _activationViewModel;

        public Dispatcher ParentDispatcher { get; set; }

        public ProductModel Product { get; private set; }

        public ProductModel ProductGroup { get; private set; }

        public ICommand GoBackCommand { get; private set; }
        public ICommand BuyCommand { get; private set; }
        public ICommand ActivateCommand { get; private set; }
        public ICommand StartTrialCommand { get; private set; }

        public InactiveProductViewModel(IEventAggregator eventAggregator, ProductModel product, ProductModel productGroup, IActivationViewModel activationViewModel)
        {
            _eventAggregator = eventAggregator;
            _activationViewModel = activationViewModel;
            Product = product;
            ProductGroup = productGroup;

            GoBackCommand = new RelayCommand(o => _eventAggregator.GetEvent<GoBackToAllAppsEvent>().Publish());
            BuyCommand = new RelayCommand(o => HttpLinkLauncher.OpenLink(Product.BuyAppUrl));
            ActivateCommand = new RelayCommand(o => OpenActivation());
            StartTrialCommand = new RelayCommand(StartTrial);
        }

        private void StartTrial(object obj)
        {
            _activationViewModel.StartTrial(Product.Name, Product.Guid, Product.TrialType);
            OpenActivation();
        }

        private void OpenActivation()
        {
            _eventAggregator.GetEvent<OpenViewEvent>().Publish(new OpenViewEventArgs { ViewModelType = typeof(ActivationViewModel), Pack = Product, PackGroup = ProductGroup });
        }
    }
}
