using System.Windows.Input;
using DranoVio.Data.DataProviders;
using DranoVio.Events;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Mui;
using BraveNo.Repository.Repositories.Interfaces;
using Prism.Events;

namespace DranoVio.UI.ViewModels.Notification
{
    /// <summary>
    /// Banner shown the first time the dock opens. Button 1 shows the welcome screen, button 2
    /// closes the banner; both record that the dock has been opened.
    /// </summary>
    public class GeneralNotificationViewModel : ModelBase, INotificationViewModel
    {
        private IEventAggregator _eventAggregator;
        private IRepository<DockLoadingSettings> _dockLoadingSettingsProvider;
        private bool _isNotificationVisible;

        public GeneralNotificationViewModel(IEventAggregator eventAggregator, IRepository<DockLoadingSettings> dockLoadingSettingsProvider)
        {
            _eventAggregator = eventAggregator;
            _dockLoadingSettingsProvider = dockLoadingSettingsProvider;
            IsNotificationVisible = true;

            Title = MuiHelper.TranslateText("notificationWelcome", "Welcome");
            Message = MuiHelper.TranslateText("messageWelcomeToDock", "Welcome to TOOLS 4 BIM Dock!");
            Button1Text = MuiHelper.TranslateText("buttonShowIntro", "Show intro");
            Button2Text = MuiHelper.TranslateText("buttonClose", "Close");

            Button1Command = new RelayCommand(ShowWelcome);
            Button2Command = new RelayCommand(CloseNotificationWindow);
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

        private void ShowWelcome(object obj)
        {
            CloseNotificationWindow(obj);
            _eventAggregator.GetEvent<ShowWelcomeDataTestEvent>().Publish();
        }

        private void CloseNotificationWindow(object obj)
        {
            IsNotificationVisible = false;
            DockLoadingSettings settings = _dockLoadingSettingsProvider.Load();
            settings.DockOpenFirstTime = false;
            _dockLoadingSettingsProvider.Save(settings);
        }
    }
}
