using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Models.ExtensionMethods;
using Ac21.T4RDock.Services.Logger;
using DranoVio.Activation.Events;
using DranoVio.Activation.Services;
using DranoVio.Data.Interfaces;
using Jalvavel.Agent;
using Jalvavel.Agent.Distributor;
using Prism.Events;

namespace DranoVio.Activation
{
    /// <summary>
    /// Borrowing a network licence: the checkouts the licence server offers now (for one product, or
    /// all of them) and the date until which the chosen one is borrowed.
    /// </summary>
    public class AvailableCheckoutsViewModel : ModelBase, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        public Dispatcher ParentDispatcher { get; set; }

        public ObservableCollection<IAvailableCheckout> AvailableCheckouts { get; } = new ObservableCollection<IAvailableCheckout>();

        public DateTime BorrowUntil { get; set; } = DateTime.Today.AddDays(7);

        public ICommand BorrowCommand { get; }

        public ICommand CancelCommand { get; }

        public AvailableCheckoutsViewModel(IEventAggregator eventAggregator, IAllAppsRepository allAppsRepo) : this(eventAggregator)
        {
            foreach (IAvailableCheckout checkout in ReadAvailableCheckouts())
                AvailableCheckouts.Add(checkout);
        }

        /// <summary>
        /// Only the checkout that holds every app of the product is offered.
        /// </summary>
        public AvailableCheckoutsViewModel(IEventAggregator eventAggregator, ProductModel product) : this(eventAggregator)
        {
            IAvailableCheckout checkout = product == null ? null : new AvailableCheckoutFinder().FindMatchingCheckout(product.GetSingleApps().Select(a => a.AppShortName).ToList(), ReadAvailableCheckouts());
            if (checkout != null)
                AvailableCheckouts.Add(checkout);
        }

        private AvailableCheckoutsViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            BorrowCommand = new RelayCommand<IAvailableCheckout>(Borrow, c => c != null);
            CancelCommand = new RelayCommand(o => _eventAggregator.GetEvent<ShowNlmMainViewEvent>().Publish());
        }

        /// <summary>
        /// No server, or none answering, gives no checkouts.
        /// </summary>
        private static IAvailableCheckout[] ReadAvailableCheckouts()
        {
            try
            {
                return SpAgent.Distributed.Checkout.AvailableNow() ?? new IAvailableCheckout[0];
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Available checkouts read error", ex);
                return new IAvailableCheckout[0];
            }
        }

        private void Borrow(IAvailableCheckout checkout)
        {
            try
            {
                checkout.Acquire(BorrowUntil);
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Borrowing failed", ex);
            }
            _eventAggregator.GetEvent<ReloadActivatedAppsEvent>().Publish();
            _eventAggregator.GetEvent<ShowNlmMainViewEvent>().Publish();
        }
    }
}
