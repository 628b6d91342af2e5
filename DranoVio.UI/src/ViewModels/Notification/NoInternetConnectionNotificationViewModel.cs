using System.Windows.Input;
using DranoVio.Events;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Mui;
using Prism.Events;

namespace DranoVio.UI.ViewModels.Notification
{
    /// <summary>
    /// Banner shown when the vendor's server can't be reached. Button 1 reloads the products,
    /// button 2 only hides the banner.
    /// </summary>
    public class NoInternetConnectionNotificationViewModel : ModelBase, INotificationViewModel
    {
        private IEventAggregator _eventAggregator;
        private bool _isNotificationVisible;

        public NoInternetConnectionNotificationViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            IsNotificationVisible = true;

            Title = MuiHelper.TranslateText("notificationNoInternetConnection", "No internet connection");
            Message = MuiHelper.TranslateText("messageNoInternetConnection", "The store can't be reached. Only your installed tools are shown.");
            Button1Text = MuiHelper.TranslateText("buttonTryAgain", "Try again");
            Button2Text = MuiHelper.TranslateText("buttonClose", "Close");

            Button1Command = new RelayCommand(Reload);
            Button2Command = new RelayCommand(o => IsNotificationVisible = false);
        }

        public string Title { get; set; }
        public string Message { get; set; }
        public string Button1Text { get; set; }
        public string Button2Text { get; set; }
        public ICommand Button1Command { get; set; }
        public ICommand Button2Command { get; set; }

        public bool IsNotificationVisible
        {
            get { return _isNotificationVisible; }
            set
            {
                _isNotificationVisible = value;
                OnPropertyChanged(nameof(IsNotificationVisible));
            }
        }

        private void Reload(object obj)
        {
            IsNotificationVisible = false;
            _eventAggregator.GetEvent<ReloadAllProductsEvent>().Publish();
        }
    }
}
