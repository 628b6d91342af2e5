/*
 * Manages the company library locations held in BrowserLibrariesConfiguration. ViewLoaded reads
 * the settings, groups the libraries by storage directory and selects the group and library that
 * match the active one. Adding or removing a library edits the settings, saves them through the
 * repository and rebuilds everything through LoadSettings, while closing only saves the active
 * library ID. Remove and edit description are enabled only while the active library's storage file
 * exists, and every property change re-evaluates that check. Commands that touch _settings expect
 * ViewLoaded to have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.Repository.Repositories;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.DAL.XmlInformationReaders;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;

namespace BelvaTro.SmartBrowser.UI.ViewModels.OptionsViewModel
{
    public class CompanyLibraryRepositoryVM : ViewModelBase
    {

        private readonly IMessageDialogService _messageService;
        private readonly IExistingLibraryLocationProvider _existingLibraryLocationProvider;
        private readonly IRepository<BrowserLibrariesConfiguration> _settingsRepository;
        private readonly IXmlInformationProvider _xmlInformationProvider;
        private BrowserLibrariesConfiguration _settings;

        private List<GroupedLibraryLocationVM> _groupedLibraryLocations;
        private GroupedLibraryLocationVM _selectedGroupedLibraryLocations;
        private List<LibraryLocation> _availableLibraryLocations;
        /// <summary>
        /// The library that remove, edit description and close act on; OnClose stores its ID as the
        /// active library.
        /// </summary>
        private LibraryLocation _activeLibraryLocation;
        public BrowserLibrariesConfiguration Settings
        {
            get => _settings;
            set => SetProperty(ref _settings, value);
        }

        public List<GroupedLibraryLocationVM> GroupedLibraryLocations
        {
            get => _groupedLibraryLocations;
            set => SetProperty(ref _groupedLibraryLocations, value);
        }

        public GroupedLibraryLocationVM SelectedGroupedLibraryLocations
        {
            get => _selectedGroupedLibraryLocations;
            // Changing the group resets the active library to the group's first entry, or to null
            // when the group or its list is null. LoadSettings overrides this choice afterwards.
            set
            {
                SetProperty(ref _selectedGroupedLibraryLocations, value);
                AvailableLibraryLocations = _selectedGroupedLibraryLocations?.Libraries;
                ActiveLibraryLocation = AvailableLibraryLocations?.FirstOrDefault();
            }
        }


        public List<LibraryLocation> AvailableLibraryLocations
        {
            get => _availableLibraryLocations; 
            set => SetProperty(ref _availableLibraryLocations, value);
        }

        public LibraryLocation ActiveLibraryLocation
        {
            get => _activeLibraryLocation;
            set => SetProperty(ref _activeLibraryLocation, value);
        }



        public RelayCommand SelectExistingCommand { get; private set; }
        public RelayCommand ShowEditDescriptionCommand { get; private set; }
        public RelayCommand RemovePathCommand { get; private set; }
        public RelayCommand CloseCommand { get; private set; }

        public CompanyLibraryRepositoryVM(
            IRepository<BrowserLibrariesConfiguration> settingsRepository,
            IExistingLibraryLocationProvider existingLibraryLocationProvider,
            IXmlInformationProvider xmlInformationProvider,
            IMessageDialogService messageService)
        {
            _settingsRepository = settingsRepository;
            _messageService = messageService;
            _existingLibraryLocationProvider = existingLibraryLocationProvider;
            _xmlInformationProvider = xmlInformationProvider;
            Initialize();
        }


        private void Initialize()
        {
            InitializeCommands();
            InitializeHandlers();
        }

        



        private void InitializeCommands()
        {
            SelectExistingCommand = new RelayCommand(ExecuteSelectExistingCommand);
            RemovePathCommand = new RelayCommand(ExecuteDeleteCommand, StorageFileExists);
            ShowEditDescriptionCommand = new RelayCommand(ExecuteShowEditDescriptionCommand, StorageFileExists);
            CloseCommand = new RelayCommand(ExecuteCloseCommand);
        }

        private void InitializeHandlers()
        {
            // Any property change, not only ActiveLibraryLocation, raises CanExecuteChanged on
            // both file-dependent commands, so their enabled state re-runs the file check each
            // time.
            this.PropertyChanged += (s, e) =>
            {
                RemovePathCommand.OnCanExecuteChanged();
                ShowEditDescriptionCommand.OnCanExecuteChanged();
            };
        }


        // OverRides
        public override void ViewLoaded()
        {
            LoadSettings();
        }

        private void LoadSettings()
        {
            Settings = _settingsRepository.Load();
            GroupedLibraryLocations = GroupedLibraryLocationVM.Construct(_settings.AvailableLibraries.Select(x => x).ToList());
            
            // The group is matched on the active library's StorageDirectory, falling back to the
            // first group. Example: libraries X and Y share directory D and Y is active. Selecting
            // group D sets ActiveLibraryLocation to X through the setter, and the StorageName
            // lookup below then replaces it with Y.
            SelectedGroupedLibraryLocations = _groupedLibraryLocations?.Find(x => x.StorageLocation == _settings.ActiveLibrary()?.StorageDirectory);
            if (SelectedGroupedLibraryLocations == null)
                SelectedGroupedLibraryLocations = _groupedLibraryLocations?.FirstOrDefault();
            ActiveLibraryLocation = _selectedGroupedLibraryLocations?.Libraries?.Find(x => x.StorageName == _settings.ActiveLibrary()?.StorageName);
            if (ActiveLibraryLocation == null)
                ActiveLibraryLocation = _selectedGroupedLibraryLocations?.Libraries?.FirstOrDefault();
        }

        private void ExecuteSelectExistingCommand(object obj)
        {
            // The provider receives the current libraries and the active directory. A null result,
            // or a null provider, leaves the settings untouched; otherwise the new location is
            // appended, made active and saved before the reload.
            var l = _existingLibraryLocationProvider?.Provide(new LibraryLocationFromLibraryXMLProviderArgs(_settings.AvailableLibraries, ActiveLibraryLocation?.StorageDirectory));
            if (l != null)
            {
                _settings.ActiveLibraryID = l.ID;
                _settings.AvailableLibraries.Add(l);
                _settingsRepository.Save(_settings);
                LoadSettings();
            }
        }


        /// <summary>
        /// Yes is the default answer. Removal drops every entry with the active ID, and the first
        /// remaining library, or null if none remain, becomes active. Any exception from removing,
        /// saving or reloading is shown with its full text instead of propagating.
        /// </summary>
        private void ExecuteDeleteCommand(object obj)
        {
            if (_messageService.ShowYesNoDialog(ConfigAppDomain.GetComponentDisplayName(),
                    Mui.SmartBrowserMui.GetString("messageAreYouSureToDelete", "") + " " + ActiveLibraryLocation.StorageLocation + " ?", MessageDialogResult.Yes) ==
                MessageDialogResult.Yes)
            {
                try
                {
                    _settings.AvailableLibraries.RemoveAll(x => x.ID == ActiveLibraryLocation.ID);
                    _settings.ActiveLibraryID = _settings.AvailableLibraries.FirstOrDefault()?.ID;
                    _settingsRepository.Save(_settings);
                    LoadSettings();
                }
                catch(Exception e)
                {
                    _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(),
                        string.Format(Mui.SmartBrowserMui.GetString("messageUnexpectedError",""), e.ToString()) , MessageDialogResult.Error);
                }
            }
        }


        private void ExecuteShowEditDescriptionCommand(object obj)
        {
            // Opens the description for the active library's storage file in Edit form state with
            // repository mode Create; the command is enabled only while that file exists.
            _xmlInformationProvider.Provide(new XmlInformationProviderArgs(ActiveLibraryLocation.StorageLocation,BraveNo.Global.FormState.Edit,RepositoryMode.Create));
        }

        private void ExecuteCloseCommand(object obj)
        {
            OnClose();
            CloseView(true);
        }

        /// <summary>
        /// Public so FullOptionsMainVM can call it. The active ID is saved only when the active
        /// library's file exists, and any exception is ignored so closing continues.
        /// </summary>
        public void OnClose()
        {

            try
            {
                if (StorageFileExists())
                {
                    _settings.ActiveLibraryID = ActiveLibraryLocation.ID;
                    _settingsRepository.Save(_settings);
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// The optional parameter lets this method serve as a command's CanExecute delegate. A null
        /// ActiveLibraryLocation passes null to FileExists, and any exception yields false.
        /// </summary>
        private bool StorageFileExists(object obj=null)
        {
            try
            {
                return InputOutputUtilities.FileExists(ActiveLibraryLocation?.StorageLocation);
             }
            catch { }

            return false;
        }


    }
}
