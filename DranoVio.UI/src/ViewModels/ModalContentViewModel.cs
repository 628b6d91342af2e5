/*
 * Drives a modal overlay that shows messages, yes/no prompts, download progress and the dock
 * update offer. Its commands hide the overlay or publish cancel and update events through the
 * aggregator. Progress and message text are updated from download progress events.
 */
using Ac21.T4RDock.Models.BaseClasses;
using DranoVio.Events;
using Prism.Events;
using System;
using System.Windows.Input;
using Ac21.T4RDock.Mui;

namespace DranoVio.UI.ViewModels
{
    public class ModalContentViewModel : ModelBase
    {
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Raised after a yes/no answer, once YesNoResult is set and the overlay is hidden, so
        /// handlers can read the answer.
        /// </summary>
        public event Action Closed;

        private ModalContentWindowType _windowType;
        private string _message;

        private int _installProgress;

        private bool _isVisible;
        private bool _yesNoResult;
        private string _title;
        private string _introUrl;


        public ModalContentViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            OkCommand = new RelayCommand(CloseModalWindow);
            YesNoCommand = new RelayCommand<string>(YesNoClicked);

            CancelCommand = new RelayCommand(CancelDownload);
            UpdateDockCommand = new RelayCommand(DownloadAndInstallDockUpdate);

            // Under Prism's default subscription options, SetDownloadProgressWindow runs on the
            // thread that publishes the progress event.
            _eventAggregator.GetEvent<DownloadProgressChangedEvent>().Subscribe(SetDownloadProgressWindow);

        }

        public ICommand OkCommand { get; private set; }
        public ICommand YesNoCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand UpdateDockCommand { get; private set; }
        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }
        public bool YesNoResult
        {
            get => _yesNoResult;
            set
            {
                _yesNoResult = value;
                OnPropertyChanged("YesNoResult");
            }
        }
        public ModalContentWindowType WindowType
        {
            get => _windowType;
            set
            {
                _windowType = value;
                OnPropertyChanged("WindowType");
            }
        }
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Download progress value, taken from the progress event as published.
        /// </summary>
        public int Progress
        {
            get => _installProgress;
            set
            {
                _installProgress = value;
                OnPropertyChanged("Progress");
            }
        }
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }
        public string IntroUrl
        {
            get => _introUrl;
            set
            {
                _introUrl = value;
                OnPropertyChanged("IntroUrl");
            }
        }

        private void CloseModalWindow(object obj)
        {
            IsVisible = false;
        }

        /// <summary>
        /// Copies the event's value into Progress and sets the message to the translated
        /// "Downloading" text followed by the product name.
        /// </summary>
        private void SetDownloadProgressWindow(DownloadProgressChangedEventArgs args)
        {
            Progress = args.Value;
            Message = MuiHelper.TranslateText("messageDownloading", "Downloading") + " " + args.ProductName;
        }

        /// <summary>
        /// The command parameter must parse as a bool, such as "True" or "false", or bool.Parse
        /// throws a FormatException. The result is stored before the overlay is hidden and Closed
        /// is raised, so listeners see the new answer.
        /// </summary>
        private void YesNoClicked(string param)
        {
            YesNoResult = bool.Parse(param);
            CloseModalWindow(null);
            Closed();
        }
        /// <summary>
        /// Publishes a cancel request only. The overlay stays visible until something else hides
        /// it.
        /// </summary>
        private void CancelDownload(object obj)
        {
            _eventAggregator.GetEvent<CancelDownloadEvent>().Publish();
        }

        /// <summary>
        /// Publishes the update request before hiding the overlay.
        /// </summary>
        private void DownloadAndInstallDockUpdate(object obj)
        {
            _eventAggregator.GetEvent<DownloadAndInstallDockUpdate>().Publish();
            IsVisible = false;
        }
    }
}
