/*
 * Backs an edit dialog for one XmlInformation record. When the view loads, the record comes from
 * the repository and is wrapped with the form mode. OK stamps and saves it unless the mode is
 * ReadOnly, and Cancel or closing asks before discarding unsaved edits. Mode is set in the
 * constructor before the commands exist, and FileInformation stays null until ViewLoaded runs.
 */
using System;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.Wrappers;
using BraveNo.Utilities.AppDomainUtils;

namespace BelvaTro.SmartBrowser.UI.ViewModels.LibraryInformation
{
    public class FileInformationViewModel : ViewModelBaseWithUIValidation
    {
        private readonly IFactory<IRepositoryWithMaybe<XmlInformation>, string> _fileInformationRepositoryFactory;
        private readonly IMessageDialogService _messageService;

        private XmlInformationWrapper _fileInformation;

        private IRepository<XmlInformation> _fileInfoRepository;
        private BraveNo.Global.FormState _mode;

        public BraveNo.Global.FormState Mode
        {
            get => _mode;
            set => SetProperty(ref _mode, value);
        }

        public XmlInformationWrapper FileInformation
        {
            get => _fileInformation;
            set => SetProperty(ref _fileInformation, value);
        }

        public RelayCommandWithRS OkCommand { get; private set; }

        public RelayCommand CancelCommand { get; private set; }

        public FileInformationViewModel(
            IMessageDialogService messageService,
            IRepository<XmlInformation> fileInfoRepository,
            BraveNo.Global.FormState mode)
        {
            _messageService = messageService;
            _fileInfoRepository = fileInfoRepository;
            Mode = mode;
            Initialize();
        }

        private void Initialize()
        {
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            OkCommand = new RelayCommandWithRS(ExecuteOkCommand, CanExecuteOkCommand);
            CancelCommand = new RelayCommand(ExecuteCancelCommand);
        }


        public override void ViewLoaded()
        {
            // The wrapper receives the mode as it stands at load time, so loading has to follow
            // the constructor's assignment of Mode.
            FileInformation = LoadFileInformation();
            OnPropertyChanged(nameof(ViewLoaded));
        }

        private void ExecuteOkCommand(object obj)
        {
            // In ReadOnly mode nothing is stamped or saved, but the view still closes with a true
            // result.
            if (Mode != BraveNo.Global.FormState.ReadOnly)
            {
                // The timestamp is written only when something was edited, as local year-month-day
                // hours:minutes. It is set before AcceptChanges so that it is part of the accepted
                // changes.
                if (FileInformation.IsChanged)
                    FileInformation.DateModified = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                FileInformation.AcceptChanges();
                _fileInfoRepository.Save(FileInformation.Model);
            }

            CloseView(true);
        }

        /// <summary>
        /// Before ViewLoaded, FileInformation is null, so in an editable mode OK stays disabled
        /// until a record is loaded and then follows validation errors. ReadOnly mode always allows
        /// OK.
        /// </summary>
        private bool CanExecuteOkCommand(object obj)
        {
            var r = false;
            if (_mode != BraveNo.Global.FormState.ReadOnly)
            {
                if (FileInformation != null)
                    r = !FileInformation.HasErrors;
            }
            else
            {
                r = true;
            }

            return r;
        }

        private void ExecuteCancelCommand(object obj)
        {
            if (CanClose(null)) CloseView(false);
        }

        /// <summary>
        /// Returns true without asking when nothing is loaded or nothing changed. The dialog
        /// defaults to No, and answering No keeps the view open.
        /// </summary>
        public override bool CanClose(object parameter)
        {
            if (FileInformation?.IsChanged == true)
                if (_messageService.ShowYesNoDialog(ConfigAppDomain.GetComponentDisplayName(),
                        Mui.SmartBrowserMui.GetString("messageDiscardChanges",
                            "Are you sure you want to cancel all changes?"), MessageDialogResult.No) ==
                    MessageDialogResult.No)
                    return false;
            return true;
        }

        private XmlInformationWrapper LoadFileInformation()
        {
            return new XmlInformationWrapper(_fileInfoRepository.Load(), _mode);
        }
    }
}
