/*
 * Backs the pop-up that offers a dock update with two buttons. Update publishes the
 * DownloadAndInstallDockUpdate event through the Prism aggregator and hides the pop-up; Remind
 * later only hides it. Each property setter raises a change notification through ModelBase, so a
 * bound view picks up new text and visibility.
 */
#region

using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using DranoVio.Events;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Mui;
using Ac21.T4RDock.Services;
using Prism.Events;

#endregion

namespace DranoVio.UI.ViewModels.Notification

{
    public class UpdateNotificationViewModel : ModelBase, INotificationViewModel
    {
        private string _title;
        private string _message;
        private string _button1Text;
        private string _button2Text;
        private bool _isNotificationVisible;
        private IEventAggregator _eventAggregator;
        public UpdateNotificationViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Starts visible, so the notification shows as soon as it is constructed and bound.
            IsNotificationVisible = true;

            // Title and message use the same translation keys as ShowDockUpdateMessage, so both
            // places show the same text.
            Title = MuiHelper.TranslateText("notificationUpdateAvailable", "New version available");
            Message = MuiHelper.TranslateText("messageUpdateAvailableForDock", "An update for TOOLS 4 BIM Dock is available!");
            Button1Text = MuiHelper.TranslateText("buttonUpdate", "Update");
            Button2Text = MuiHelper.TranslateText("buttonRemindMeLater", "Remind later");

            // RelayCommand passes the command parameter as obj; both handlers ignore it.
            Button1Command = new RelayCommand(DownloadAndInstallDockUpdate);
            Button2Command = new RelayCommand(CloseNotificationWindow);
        }




        private void DownloadAndInstallDockUpdate(object obj)
        {

            // The event carries no payload; the pop-up is hidden only after publishing.
            _eventAggregator.GetEvent<DownloadAndInstallDockUpdate>().Publish();

            IsNotificationVisible = false;


        }

        #region MvvmFramework

        public string Title
        {
            get
            {
                return _title;
            }

            // Setters raise PropertyChanged even when the value is unchanged.
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public string Button1Text
        {
            get
            {
                return _button1Text;
            }

            set
            {
                _button1Text = value;
                OnPropertyChanged(nameof(Button1Text));
            }
        }

        public string Button2Text
        {
            get
            {
                return _button2Text;
            }

            set
            {
                _button2Text = value;
                OnPropertyChanged(nameof(Button2Text));
            }
        }




        public bool IsNotificationVisible
        {
            get
            {
                return _isNotificationVisible;
            }

            set
            {
                _isNotificationVisible = value;
                OnPropertyChanged(nameof(IsNotificationVisible));
            }
        }

        public ICommand Button1Command { get; set; }
        public ICommand Button2Command { get; set; }

        #endregion

        /// <summary>
        /// Hides the pop-up without publishing anything, so no download starts.
        /// </summary>
        private void CloseNotificationWindow(object obj)
        {


            IsNotificationVisible=false;

        }
    }




}
