using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Services.Logger;
using DranoVio.Activation.Events;
using Jalvavel.Agent;
using Jalvavel.Agent.Distributor;
using Prism.Events;

namespace DranoVio.Activation
{
    /// <summary>
    /// The network licence borrowed now, and its return to the licence server.
    /// </summary>
    public class CurrentCheckoutViewModel : ModelBase, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private ICheckout _checkout;

        public Dispatcher ParentDispatcher { get; set; }

        /// <summary>
        /// The borrowed apps' short names; empty when nothing is borrowed.
        /// </summary>
        public List<string> Features { get; private set; } = new List<string>();

        public DateTime ValidUntil { get; private set; }

        public ICommand CheckinCommand { get; }

        public CurrentCheckoutViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            CheckinCommand = new RelayCommand(Checkin);
            try
            {
                if (SpAgent.Distributed.Checkout.TryGetCurrent(out _checkout))
                {
                    Features = _checkout.Features.Where(f => f != "Execute").ToList();
                    ValidUntil = _checkout.ValidUntil;
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Current checkout read error", ex);
            }
        }

        /// <summary>
        /// Returns the borrowed licence and goes back to the network licence page.
        /// </summary>
        public void Checkin(object obj)
        {
            _checkout?.Relinquish();
            _checkout = null;
            Features = new List<string>();
            OnPropertyChanged(nameof(Features));
            _eventAggregator.GetEvent<ShowNlmMainViewEvent>().Publish();
        }
    }
}
