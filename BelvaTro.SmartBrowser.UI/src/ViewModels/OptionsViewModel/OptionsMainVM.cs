/*
 * Backs an options window for choosing, creating, backing up, deleting and reading library storage
 * files, and keeps the choices in two repositories. Selection flows down a chain of setters: a
 * storage folder group picks its library list, the active library picks its families and
 * extra-files folder lists, and each list picks its first entry. Typed or browsed text is trimmed
 * and matched against those lists, so a known path re-selects an existing entry and an unknown
 * path stays only as text. ViewLoaded must run before the commands are useful, since it loads the
 * settings that every command reads and writes. Every change to settings is saved and then
 * reloaded through LoadSettings, which rebuilds the whole chain.
 */
#region NameSpaces

using System;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.Revit.WPFStyles.Base;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelvaTro.SmartBrowser.DAL.RfaReaders;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.DAL.XmlInformationReaders;
using BelvaTro.SmartBrowser.DAL.XmlLibraryStatusProviders;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BraveNo.Repository.Repositories;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Global;
using BraveNo.Common.ValueProviders.Interfaces;
using BelvaTro.SmartBrowser.DAL.LibraryReaders.RfaFilesReader;
using BelvaTro.SmartBrowser.Mui;
using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;

using Binding = Autodesk.Revit.DB.Binding;

#endregion

namespace BelvaTro.SmartBrowser.UI.ViewModels.OptionsViewModel
{
    /// <summary>
    /// View model whose state is the loaded BrowserLibrariesConfiguration plus the current
    /// selection at each level of the folder, library and location chain.
    /// </summary>
    public class OptionsMainVM : ViewModelBase
    {

        #region Fields

        private IMessageDialogService _messageService;
        private IExistingLibraryLocationProvider _existingLibraryLocationProvider;
        private IXmlInformationProvider _xmlInformationProvider;
        private IRepository<BrowserLibrariesConfiguration> _settingsRepository;
        private BrowserLibrariesConfiguration _settings;
        private IXmlLibrarySynchronizationStatusProvider _librarySyncStatusProvider;
        private ILibraryReader _libraryReader;
        private List<GroupedLibraryLocationVM> _groupedLibraryLocations;
        private GroupedLibraryLocationVM _selectedGroupedLibraryLocations;
        private List<LibraryLocation> _availableLibraryLocations;
        private LibraryLocation _activeLibraryLocation;
        private LibraryStatus _librarySynchronizationStatus;
        private List<string> _extraFilesLocations;
        private string _activeExtraFilesLocation;
        private List<string> _familiesLocations;
        private string _activeFamiliesLocation;
        private string _storageLibraryLocationText;
        private string _storageLibraryNameText;
        private string _extraFilesLocationText;
        private string _familiesLocationText;
        private IRepository<BrowserLibraryLocation> _browserLibraryLocationRepository;
        private BrowserLibraryLocation _browserLibraryLocationConfig;
        private BrowserLibraryType _browserLibraryLocationType;

        /// <summary>
        /// The default is replaced by the constructor argument, and nothing in this class changes
        /// it afterwards.
        /// </summary>
        private SmartBrowserType _browserType = SmartBrowserType.ConceptualComponents;

        #endregion

        #region Properties


        /// <summary>
        /// True only for the LoadableFamilies and Combined browser types; for any other type the
        /// library type choice is hidden.
        /// </summary>
        public bool LibraryTypeSelectionVisibility => _browserType == SmartBrowserType.LoadableFamilies ||
                                                      _browserType == SmartBrowserType.Combined;

        public BrowserLibrariesConfiguration Settings
        {
            get { return _settings; }
            set { SetProperty(ref _settings, value, "Settings"); }
        }

        public List<GroupedLibraryLocationVM> GroupedLibraryLocations
        {
            get { return _groupedLibraryLocations; }
            set { SetProperty(ref _groupedLibraryLocations, value, "GroupedLibraryLocations"); }
        }

        /// <summary>
        /// Choosing a group replaces the library list and makes its first library active. Null
        /// clears the library list, the active library and, through that setter, both location
        /// lists and their active entries.
        /// </summary>
        public GroupedLibraryLocationVM SelectedGroupedLibraryLocations
        {
            get { return _selectedGroupedLibraryLocations; }
            set
            {
                SetProperty(ref _selectedGroupedLibraryLocations, value, "SelectedGroupedLibraryLocations");
                AvailableLibraryLocations = _selectedGroupedLibraryLocations?.Libraries;
                ActiveLibraryLocation = _availableLibraryLocations?.FirstOrDefault();
            }
        }

        public List<LibraryLocation> AvailableLibraryLocations
        {
            get { return _availableLibraryLocations; }
            set { SetProperty(ref _availableLibraryLocations, value, "AvailableLibraryLocations"); }
        }

        /// <summary>
        /// Setting this refreshes both location lists, each of which then picks its first entry. It
        /// also asks the status provider for the library's state with the second argument false.
        /// With no provider the status falls back to the enum's zero value.
        /// </summary>
        public LibraryLocation ActiveLibraryLocation
        {
            get { return _activeLibraryLocation; }
            set
            {
                SetProperty(ref _activeLibraryLocation, value, "ActiveLibraryLocation");
                ExtraFilesLocations = _activeLibraryLocation?.ExtraFilesLocations;
                FamiliesLocations = _activeLibraryLocation?.FamiliesLocations;
                LibrarySynchronizationStatus = _librarySyncStatusProvider?.Provide(new LibraryStatusProviderArgs(value, false)) ?? 0;
            }
        }

        public LibraryStatus LibrarySynchronizationStatus
        {
            get { return _librarySynchronizationStatus; }
            set { SetProperty(ref _librarySynchronizationStatus, value, "LibrarySynchronizationStatus"); }
        }

        public List<string> ExtraFilesLocations
        {
            get { return _extraFilesLocations; }
            set
            {
                SetProperty(ref _extraFilesLocations, value, "ExtraFilesLocations");
                ActiveExtraFilesLocation = _extraFilesLocations?.FirstOrDefault();
            }
        }

        public string ActiveExtraFilesLocation
        {
            get { return _activeExtraFilesLocation; }
            set
            {
                SetProperty(ref _activeExtraFilesLocation, value, "ActiveExtraFilesLocation");
            }
        }

        public List<string> FamiliesLocations
        {
            get { return _familiesLocations; }
            set
            {
                SetProperty(ref _familiesLocations, value, "FamiliesLocations");
                ActiveFamiliesLocation = _familiesLocations?.FirstOrDefault();
            }
        }

        public string ActiveFamiliesLocation
        {
            get { return _activeFamiliesLocation; }
            set
            {
                SetProperty(ref _activeFamiliesLocation, value, "ActiveFamiliesLocation");
            }
        }

        /// <summary>
        /// The value is trimmed before it is stored. A group is re-selected only when the trimmed
        /// text equals a group's StorageLocation exactly; otherwise the current selection is kept
        /// and the text is treated as a new folder.
        /// </summary>
        public string StorageLibraryLocationText
        {
            get { return _storageLibraryLocationText; }
            set
            {

                SetProperty(ref _storageLibraryLocationText, value?.Trim(), "StorageLibraryLocationText");

                if (_groupedLibraryLocations?.Any(x => x.StorageLocation == _storageLibraryLocationText) == true)
                {
                    SelectedGroupedLibraryLocations = _groupedLibraryLocations.Find(x=>x.StorageLocation == _storageLibraryLocationText);
                }
                // Raised again after the cascade, whatever SetProperty reported, so bindings
                // re-read the trimmed text and the shared handler re-queries command states.
                OnPropertyChanged("StorageLibraryLocationText");
            }
        }

        /// <summary>
        /// Matches only within AvailableLibraryLocations, so it must be set after the folder text
        /// has chosen the group. A matching name makes that library active and refreshes both
        /// location lists.
        /// </summary>
        public string StorageLibraryNameText
        {
            get { return _storageLibraryNameText; }
            set
            {
                SetProperty(ref _storageLibraryNameText, value?.Trim(), "StorageLibraryNameText");

                if (AvailableLibraryLocations?.Any(x => x.StorageName == _storageLibraryNameText) == true)
                {
                    ActiveLibraryLocation = AvailableLibraryLocations.Find(x => x.StorageName == _storageLibraryNameText);
                }
                OnPropertyChanged("StorageLibraryNameText");
            }
        }

        /// <summary>
        /// Makes a listed extra-files folder active on an exact match after trimming. Text that
        /// matches no entry leaves the active entry as it was.
        /// </summary>
        public string ExtraFilesLocationText
        {
            get { return _extraFilesLocationText; }
            set
            {
                SetProperty(ref _extraFilesLocationText, value?.Trim(), "ExtraFilesLocationText");

                if (ExtraFilesLocations?.Any(x => x == _extraFilesLocationText) == true)
                {
                    ActiveExtraFilesLocation = ExtraFilesLocations.Find(x => x == _extraFilesLocationText);
                }
                OnPropertyChanged("ExtraFilesLocationText");
            }
        }

        /// <summary>
        /// Same matching rule as ExtraFilesLocationText, applied to the families folder list.
        /// </summary>
        public string FamiliesLocationText
        {
            get { return _familiesLocationText; }
            set
            {
                SetProperty(ref _familiesLocationText, value?.Trim(), "FamiliesLocationText");

                if (FamiliesLocations?.Any(x => x == _familiesLocationText) == true)
                {
                    ActiveFamiliesLocation = FamiliesLocations.Find(x => x == _familiesLocationText);
                }
                OnPropertyChanged("FamiliesLocationText");
            }
        }

        /// <summary>
        /// Writes through to the loaded location config, which OnClose saves. While no config has
        /// been loaded, assignments are ignored and the value stays unchanged.
        /// </summary>
        public BrowserLibraryType BrowserLibraryLocationType
        {
            get { return _browserLibraryLocationType; }
            set
            {
                if (_browserLibraryLocationConfig != null)
                {
                    SetProperty(ref _browserLibraryLocationType, value, "BrowserLibraryLocationType");
                    _browserLibraryLocationConfig.BrowserLibraryType = value;
                }
            }
        }

        #region Commands

        public RelayCommand BrowseStorageLocationCommand { get; private set; }
        public RelayCommand SelectExistingCommand { get; private set; }
        public RelayCommand MakeBackupCommand { get; private set; }
        public RelayCommand DeleteCommand { get; private set; }
        public RelayCommand ShowEditDescriptionCommand { get; private set; }
        public RelayCommand CloseCommand { get; private set; }

        public RelayCommand BrowseCommandReadFamilies { get; private set; }
        public RelayCommand BrowseExtraFilesLocationCommand { get; private set; }
        public RelayCommand ReadFamiliesCommand { get; private set; }
        public RelayCommand SynchronizeCommand { get; private set; }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the collaborators and builds the commands. No data is loaded here; that happens
        /// in ViewLoaded.
        /// </summary>
        public OptionsMainVM(SmartBrowserType browserType,
            IRepository<BrowserLibrariesConfiguration> settingsRepository,
            IRepository<BrowserLibraryLocation> browserLibraryLocationRepository,
            IMessageDialogService messageService,
            IExistingLibraryLocationProvider existingLibraryLocationProvider,
            IXmlLibrarySynchronizationStatusProvider librarySyncStatusProvider,
            IXmlInformationProvider xmlInformationProvider,
            ILibraryReader libraryReader)
        {
            _browserType = browserType;
            _settingsRepository = settingsRepository;
            _browserLibraryLocationRepository = browserLibraryLocationRepository;
            _messageService = messageService;
            _existingLibraryLocationProvider = existingLibraryLocationProvider;
            _librarySyncStatusProvider = librarySyncStatusProvider;
            _xmlInformationProvider = xmlInformationProvider;
            _libraryReader = libraryReader;
            Initialize();
        }

        #endregion

        #region Base methods

        /// <summary>
        /// Commands are created before the handler is attached because the handler calls into every
        /// guarded command.
        /// </summary>
        private void Initialize()
        {
            InitializeCommands();
            InitializeHandlers();
        }

        private void InitializeCommands()
        {
            SelectExistingCommand = new RelayCommand(ExecuteSelectExistingCommand);
            // Backup, delete and edit-description are enabled only while the active library's
            // storage file exists on disk.
            MakeBackupCommand = new RelayCommand(ExecuteMakeBackupCommand, StorageFileExists);
            DeleteCommand = new RelayCommand(ExecuteDeleteCommand, StorageFileExists);
            ShowEditDescriptionCommand = new RelayCommand(ExecuteShowEditDescriptionCommand, StorageFileExists);
            BrowseStorageLocationCommand = new RelayCommand(ExecuteBrowseCommandStorageLocation);
            BrowseCommandReadFamilies = new RelayCommand(ExecuteBrowseCommandReadFamilies);
            BrowseExtraFilesLocationCommand = new RelayCommand(ExecuteBrowseExtraFilesLocationCommand);
            // Reading depends on the four typed fields being valid, while synchronizing depends on
            // an existing storage file.
            ReadFamiliesCommand = new RelayCommand(ExecuteReadFamilies, CanExecuteReadFamilies);
            SynchronizeCommand = new RelayCommand(ExecuteSynchronizeCommand, CanExecuteSyncFamilies);
            CloseCommand = new RelayCommand(ExecuteCloseCommand);
        }

        /// <summary>
        /// Every property change, whatever its name, re-evaluates the five guarded commands. This
        /// is how the setter cascade and LoadSettings keep button states current.
        /// </summary>
        private void InitializeHandlers()
        {
            PropertyChanged += (s, e) =>
            {
                MakeBackupCommand.OnCanExecuteChanged();
                DeleteCommand.OnCanExecuteChanged();
                ShowEditDescriptionCommand.OnCanExecuteChanged();
                ReadFamiliesCommand.OnCanExecuteChanged();
                SynchronizeCommand.OnCanExecuteChanged();
            };
        }

        /// <summary>
        /// The status cache is cleared first so the statuses computed while LoadSettings runs are
        /// read fresh, not cached from a previous opening.
        /// </summary>
        public override void ViewLoaded()
        {
            _librarySyncStatusProvider?.ResetCache();
            LoadSettings();
            LoadBrowserLibraryLocationConfig();
        }


        /// <summary>
        /// Rebuilds all view state from the repository. It runs on load and after every saved
        /// change.
        /// </summary>
        private void LoadSettings()
        {
            Settings = _settingsRepository.Load();

            // Groups are built from a fresh list copy of AvailableLibraries rather than from the
            // settings list itself.
            GroupedLibraryLocations = GroupedLibraryLocationVM.Construct(Settings.AvailableLibraries
                .Select(x => x).ToList());

            // The active group is the one whose folder equals the stored active library's
            // StorageDirectory. Without a match, or without an active library, the first group is
            // used; with no libraries it is null.
            var activeGroupedLibraryLocation = _groupedLibraryLocations?.Find(x => x.StorageLocation == _settings.ActiveLibrary()?.StorageDirectory) ??
                                    _groupedLibraryLocations?.FirstOrDefault();

            // The library is matched by StorageName inside the chosen group and falls back to the
            // group's first library. Only its name is used below.
            var activeLibraryLocation =
                activeGroupedLibraryLocation?.Libraries?.Find(x => x.StorageName == _settings.ActiveLibrary()?.StorageName) ??
                activeGroupedLibraryLocation?.Libraries?.FirstOrDefault();

            // Order matters here. Setting the folder text selects the group, which resets the
            // active library to its first entry. The name text then re-selects the intended
            // library, and the two location texts copy the active entries picked by that cascade.
            StorageLibraryLocationText = activeGroupedLibraryLocation?.StorageLocation;
            StorageLibraryNameText = activeLibraryLocation?.StorageName;
            FamiliesLocationText = ActiveFamiliesLocation;
            ExtraFilesLocationText = ActiveExtraFilesLocation;
            // Not a real property name. It just fires the shared handler so command states refresh
            // after the reload.
            OnPropertyChanged("LoadSettings");
        }


        /// <summary>
        /// A missing repository or a null load leaves the config null, and
        /// BrowserLibraryLocationType then stays at its default.
        /// </summary>
        private void LoadBrowserLibraryLocationConfig()
        {
            _browserLibraryLocationConfig = _browserLibraryLocationRepository?.Load();

            if (_browserLibraryLocationConfig != null)
            {
                BrowserLibraryLocationType = _browserLibraryLocationConfig.BrowserLibraryType;
            }
        }

        /// <summary>
        /// The provider receives the known libraries and the current folder. A non-null result is
        /// appended, made active and saved, and the view is rebuilt; a null result changes nothing.
        /// </summary>
        private void ExecuteSelectExistingCommand(object obj)
        {

            var newLibraryLocation = _existingLibraryLocationProvider?.Provide(
                new LibraryLocationFromLibraryXMLProviderArgs(_settings.AvailableLibraries,
                    ActiveLibraryLocation?.StorageDirectory));

            if (newLibraryLocation != null)
            {
                _settings.ActiveLibraryID = newLibraryLocation.ID;
                _settings.AvailableLibraries.Add(newLibraryLocation);
                _settingsRepository.Save(_settings);
                LoadSettings();
            }
        }

        /// <summary>
        /// Opens at the active library's folder when it exists. The selection is accepted only on
        /// OK and only if the chosen directory exists.
        /// </summary>
        private void ExecuteBrowseCommandStorageLocation(object obj)
        {
            var folderBrowser = new FolderBrowserDialog();

            if (InputOutputUtilities.DirectoryExists(ActiveLibraryLocation?.StorageDirectory))
            {
                folderBrowser.SelectedPath = ActiveLibraryLocation.StorageDirectory;
            }

            if (folderBrowser.ShowDialog() == DialogResult.OK && InputOutputUtilities.DirectoryExists(folderBrowser.SelectedPath))
            {
                var foundGroupedLocation = GroupedLibraryLocations?.Find(x => x.StorageLocation == folderBrowser.SelectedPath);

                // A known folder selects its group and its first library. For a new folder the
                // selection is cleared first, so the old library's lists go away, and the path is
                // kept only as text.
                if (foundGroupedLocation != null)
                {
                    SelectedGroupedLibraryLocations = foundGroupedLocation;
                }
                else
                {
                    SelectedGroupedLibraryLocations = null;
                    StorageLibraryLocationText = folderBrowser.SelectedPath;
                }
            }
        }


        /// <summary>
        /// Runs only after the user confirms. Any exception from the file work is shown in a dialog
        /// instead of being thrown.
        /// </summary>
        private void ExecuteMakeBackupCommand(object obj)
        {
            if (_messageService.ShowYesNoDialog(ConfigAppDomain.GetComponentDisplayName(),
                    SmartBrowserMui.GetString("messageAreYouSureYouWantToMakeBackup"),
                    MessageDialogResult.Yes) ==
                MessageDialogResult.Yes)
            {
                try
                {
                    var fileInfo = new FileInfo(ActiveLibraryLocation.StorageLocation);
                    string filename = Path.Combine(fileInfo.DirectoryName,
                                          "BackUp_" + Path.GetFileNameWithoutExtension(fileInfo.Name)) +
                                      fileInfo.Extension;

                    // File.Copy without the overwrite flag throws if the backup file already
                    // exists, and the catch below reports that.
                    File.Copy(fileInfo.FullName, filename);

                    if (!InputOutputUtilities.FileExists(filename))
                    {
                        _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(),
                            string.Format(SmartBrowserMui.GetString("messageFailedToCopyFile"), ActiveLibraryLocation.StorageLocation),
                            MessageDialogResult.Ok);
                    }
                    else
                    {
                        // The backup gets its own copies of both location lists, so editing one
                        // library's lists later does not change the other's.
                        var libraryLocation = new LibraryLocation(filename)
                        {
                            ExtraFilesLocations = ActiveLibraryLocation?.ExtraFilesLocations?.Select(x => x).ToList(),
                            FamiliesLocations = ActiveLibraryLocation?.FamiliesLocations?.Select(x => x).ToList()
                        };

                        // The backup becomes the active library and is saved, then the view
                        // reloads and selects it.
                        _settings.ActiveLibraryID = libraryLocation.ID;
                        _settings.AvailableLibraries.Add(libraryLocation);
                        _settingsRepository.Save(_settings);
                        LoadSettings();
                    }
                }
                catch (Exception e)
                {
                    _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(),
                        string.Format(SmartBrowserMui.GetString("messageUnexpectedError"), e.ToString()),
                        MessageDialogResult.Ok);
                }
            }
        }


        /// <summary>
        /// Asks for confirmation with the full storage path in the message, then deletes the file
        /// and removes its entry from the settings.
        /// </summary>
        private void ExecuteDeleteCommand(object obj)
        {
            if (_messageService.ShowYesNoDialog(ConfigAppDomain.GetComponentDisplayName(),
                    SmartBrowserMui.GetString("messageAreYouSure") + " " + ActiveLibraryLocation.StorageLocation + " ?",
                    MessageDialogResult.Yes) ==
                MessageDialogResult.Yes)
            {
                try
                {
                    File.Delete(ActiveLibraryLocation.StorageLocation);

                    // The settings entry is removed only after the file is confirmed gone, so a
                    // file that survives keeps its entry and gets a failure message.
                    if (!InputOutputUtilities.FileExists(ActiveLibraryLocation.StorageLocation))
                    {
                        // Removes every entry with the active library's ID. The first remaining
                        // library becomes active, or null when none remain.
                        _settings.AvailableLibraries.RemoveAll(x => x.ID == ActiveLibraryLocation.ID);
                        _settings.ActiveLibraryID = _settings.AvailableLibraries.FirstOrDefault()?.ID;
                        _settingsRepository.Save(_settings);
                        LoadSettings();
                    }
                    else
                    {
                        _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(),
                            string.Format(SmartBrowserMui.GetString("messageFailedToDeleteFile"),
                                ActiveLibraryLocation.StorageLocation),
                            MessageDialogResult.Ok);
                    }
                }
                catch (Exception e)
                {
                    _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(),
                        string.Format(SmartBrowserMui.GetString("messageUnexpectedError"), e.ToString()),
                        MessageDialogResult.Ok);
                }
            }
        }


        /// <summary>
        /// Opens the library's information in edit mode through the provider. The command is
        /// enabled only when the storage file exists.
        /// </summary>
        private void ExecuteShowEditDescriptionCommand(object obj)
        {
            _xmlInformationProvider.Provide(
                new XmlInformationProviderArgs(ActiveLibraryLocation.StorageLocation, FormState.Edit,
                    RepositoryMode.Fast));
        }

        /// <summary>
        /// Accepts a folder only when it exists and the permission check passes; a failed check
        /// shows its own message.
        /// </summary>
        public void ExecuteBrowseCommandReadFamilies(object parameter)
        {
            var folderBrowser = new FolderBrowserDialog();

            if (InputOutputUtilities.DirectoryExists(ActiveFamiliesLocation))
            {
                folderBrowser.SelectedPath = ActiveFamiliesLocation;
            }

            if (folderBrowser.ShowDialog() == DialogResult.OK && InputOutputUtilities.DirectoryExists(folderBrowser.SelectedPath) && CheckDirectoryForWritePermissions(folderBrowser.SelectedPath))
            {
                var foundFamiliesLocation = FamiliesLocations?.Find(x => x == folderBrowser.SelectedPath);

                // A listed folder becomes active. For an unlisted one the active entry is cleared
                // and the path is kept as text, where it stays unmatched until a read or
                // synchronize adds it to the list.
                if (foundFamiliesLocation != null)
                {
                    ActiveFamiliesLocation = foundFamiliesLocation;
                }
                else
                {
                    ActiveFamiliesLocation = null;
                    FamiliesLocationText = folderBrowser.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Same flow as the families browse, applied to the extra-files folder list and text.
        /// </summary>
        public void ExecuteBrowseExtraFilesLocationCommand(object parameter)
        {
            var folderBrowser = new FolderBrowserDialog();

            if (InputOutputUtilities.DirectoryExists(ActiveExtraFilesLocation))
            {
                folderBrowser.SelectedPath = ActiveExtraFilesLocation;
            }

            if (folderBrowser.ShowDialog() == DialogResult.OK &&
                InputOutputUtilities.DirectoryExists(folderBrowser.SelectedPath)  && CheckDirectoryForWritePermissions(folderBrowser.SelectedPath))
            {
                var foundExtraFilesLocation = ExtraFilesLocations?.Find(x => x == folderBrowser.SelectedPath);

                if (foundExtraFilesLocation != null)
                {
                    ActiveExtraFilesLocation = foundExtraFilesLocation;
                }
                else
                {
                    ActiveExtraFilesLocation = null;
                    ExtraFilesLocationText = folderBrowser.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Depends only on the typed texts, so reading can create a library that is not in the
        /// settings yet.
        /// </summary>
        private bool CanExecuteReadFamilies(object obj)
        {
            return StorageFolderExist();
        }

        private void ExecuteReadFamilies(object obj)
        {
            CallReader(ReaderMode.Read);
        }

        /// <summary>
        /// The parameter is not needed by StorageFileExists, so null is passed.
        /// </summary>
        private bool CanExecuteSyncFamilies(object obj)
        {
            return StorageFileExists(null);
        }

        private void ExecuteSynchronizeCommand(object obj)
        {
            CallReader(ReaderMode.Output);
        }

        /// <summary>
        /// Shared by Read and Output modes. The target library is identified by the file path built
        /// from the typed folder and name, not by the current selection.
        /// </summary>
        private void CallReader(ReaderMode mode)
        {
            try
            {
                // For example, folder D:\Libs and name Doors give D:\Libs\Doors.xml. A null folder
                // or name makes Path.Combine throw, which the catch reports.
                var path = Path.Combine(StorageLibraryLocationText, StorageLibraryNameText + ".xml");

                var currentLibrary = _settings.AvailableLibraries.Find(x => x.StorageLocation == path);

                // An unknown path gets a new library whose lists each hold only the typed folder,
                // but it is added to the settings only if the reader is not canceled.
                if (currentLibrary == null)
                {
                    currentLibrary = new LibraryLocation(path)
                    {
                        ExtraFilesLocations = new List<string> {ExtraFilesLocationText},
                        FamiliesLocations = new List<string> {FamiliesLocationText}
                    };
                }

                var readerResult = _libraryReader.Provide(new LibraryReaderArgs(mode, currentLibrary,
                    FamiliesLocationText,
                    ExtraFilesLocationText,
                    _settings,
                    _librarySynchronizationStatus));

                // On a canceled read nothing is saved or reloaded. Any other result adds or
                // updates the library in the settings.
                if (readerResult.State != ReadStatus.Canceled)
                {
                    var foundLibraryLocation = _settings.AvailableLibraries.Find(x => x.StorageLocation == path);

                    if (foundLibraryLocation == null)
                    {
                        _settings.AvailableLibraries.Add(currentLibrary);
                    }
                    else
                    {
                        // For a known library the typed folders are appended only if they are not
                        // already in its lists, so repeated reads do not add duplicates.
                        if (!foundLibraryLocation.FamiliesLocations.Any(x => x == FamiliesLocationText))
                        {
                            foundLibraryLocation.FamiliesLocations.Add(FamiliesLocationText);
                        }

                        if (!foundLibraryLocation.ExtraFilesLocations.Any(x => x == ExtraFilesLocationText))
                        {
                            foundLibraryLocation.ExtraFilesLocations.Add(ExtraFilesLocationText);
                        }
                    }

                    // Only Output mode recomputes the status, passing true as the second argument,
                    // unlike the active-library setter which passes false.
                    if (mode == ReaderMode.Output)
                    {
                        LibrarySynchronizationStatus =
                            _librarySyncStatusProvider?.Provide(
                                new LibraryStatusProviderArgs(currentLibrary, true)) ?? 0;
                    }

                    // The processed library becomes active and is saved, and the reload then
                    // selects it through the text setters.
                    _settings.ActiveLibraryID = currentLibrary.ID;
                    _settingsRepository.Save(_settings);
                    LoadSettings();
                }
            }
            catch (Exception e)
            {
                _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(),
                    string.Format(SmartBrowserMui.GetString("messageUnexpectedError"), e.ToString()),
                    MessageDialogResult.Ok);
            }
        }

        private void ExecuteCloseCommand(object obj)
        {
            OnClose();
            CloseView(true);
        }


        /// <summary>
        /// Saves the location config and the active library ID, but only while the active library's
        /// file exists. Any exception is discarded so closing always goes ahead.
        /// </summary>
        public void OnClose()
        {
            try
            {
                if (StorageFileExists(null))
                {
                    _browserLibraryLocationRepository.Save(_browserLibraryLocationConfig);
                    _settings.ActiveLibraryID = ActiveLibraryLocation.ID;
                    _settingsRepository.Save(_settings);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The unused parameter gives this the command predicate signature. It reads the field
        /// directly, and a null library or any exception gives false.
        /// </summary>
        private bool StorageFileExists(object obj)
        {
            try
            {
                return InputOutputUtilities.FileExists(_activeLibraryLocation?.StorageLocation);
            }
            catch
            {
            }

            return false;
        }

        private bool StorageFolderExist()
        {
            try
            {
                return IsEnteredStorageDataValid();
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// All four checks must hold: the storage folder exists, the name is not blank, and both
        /// location folders exist. The non-short-circuit &amp; evaluates all four every time.
        /// </summary>
        private bool IsEnteredStorageDataValid()
        {
            try
            {
                var folderExists = InputOutputUtilities.DirectoryExists(_storageLibraryLocationText);
                var isNameCorrect = !string.IsNullOrWhiteSpace(_storageLibraryNameText);
                var extraFilesExists = InputOutputUtilities.DirectoryExists(_extraFilesLocationText);
                var familiesExists = InputOutputUtilities.DirectoryExists(_familiesLocationText);
                return folderExists & isNameCorrect & extraFilesExists & familiesExists;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Shows a message naming the folder and asking for another one when the check fails, so
        /// callers only need to stop on false.
        /// </summary>
        private bool CheckDirectoryForWritePermissions(string directory)
        {
            if (!ApplicationData.CheckWritePermissionsInApplicationDataFolder(directory))
            {
                _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(),
                    string.Format(SmartBrowserMui.GetString("messageNoPermissionsForSave"), directory) + Environment.NewLine +
                    SmartBrowserMui.GetString("messageSelectAnotherFolder"), MessageDialogResult.Ok);
                return false;
            }

            return true;

        }

        #endregion

    }
}
