/*
 * Manages the configurations stored as files in one folder: it lists them, tracks the selected
 * one, and saves, copies, renames and deletes them. Copy, rename and delete also act on a
 * subfolder named after the configuration with its spaces removed. Initialize must be called to
 * create the commands and, in event mode, to subscribe the handlers. Init then loads the list the
 * same way the selection dialog does. With UseEventForSaving, the Save, Save As and Rename
 * commands only publish "invoked" events. The item-carrying save, save-as and rename events reach
 * SaveItem, SaveAsItem and RenameItem through subscriptions. Every non-null assignment to
 * CurrentConfig publishes RepositoryChangedEvent with its item.
 */
using BraveNo.Repository.Configuration;
using BraveNo.Repository.Configuration.Interfaces;
using BraveNo.Revit.WPFStyles.Base;
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using BraveNo.Repository.Common;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.Events;
using System.Windows;
using System.Collections.Generic;
using Ac.Gui;
using System.IO;
using Ac.Mui;
using Localization = Ac.Mui.Localization;
using SerializationUtils = BraveNo.Utilities.SerializationUtils;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;
using System.Threading.Tasks;
using BraveNo.Utilities;
using BraveNo.CommonControls.UI.GetValueViews;
using Prism.Events;
using System.Windows.Controls;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.Services;

namespace BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.ViewModels
{
    public class RepositoryManager<T> : BindableBase, IConfigManagerVM<T> where T : IConfiguration
    {
        /// <summary>
        /// Read by Initialize when it subscribes, and read by the commands each time they run.
        /// Changing it after Initialize changes what the commands do but adds or removes no
        /// subscriptions.
        /// </summary>
        private bool _useEventForSaving;
        /// <summary>
        /// Использовать события для сохранения? По умолчанию ложь.
        /// </summary>
        public bool UseEventForSaving
        {
            get => _useEventForSaving; set => _useEventForSaving = value;
        }
        /// <summary>
        /// Owner of the name dialog; when it is null, the dialog gets no owner.
        /// </summary>
        public Window ParentWindow { get; set; }
        private IEventAggregator _eventAggregator;
        public IEventAggregator EventAggregator
        {
            get => _eventAggregator;
            set { _eventAggregator = value; }
        }
        public ICommand RepositoryChangedCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand SaveAsCommand { get; set; }
        public ICommand RenameCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        private string _repositoryPath;
        private IFactory<T> _defaultRepProvider;
        private IDirectoryRepository<T> _currentDirectoryRepository;
        private IFactory<IRepository<T>, string> _fileRepFactory;

        private CurrentRepositoryProvider<T> _currentConfigProvider;
        private IProviderAsync<List<DeserializedObjectFromFile<T>>> _availableConfigsProvider;
        private IValueProvider<List<DeserializedObjectFromFile<T>>, List<DeserializedObjectFromFile<T>>> _availableConfigsChecker;

        private DeserializedObjectFromFile<T> _currentConfig;
        public DeserializedObjectFromFile<T> CurrentConfig
        {
            get => _currentConfig;
            set
            {
                SetProperty(ref _currentConfig, value, "CurrentConfig");

                // This publish does not check whether SetProperty changed anything, so assigning
                // the same wrapper again publishes again.
                if (_currentConfig != null)
                    EventAggregator?.GetEvent<RepositoryChangedEvent<T>>()?.Publish(_currentConfig.Item);
            }
        }
        private ObservableCollection<DeserializedObjectFromFile<T>> _availableConfigurations;

        public ObservableCollection<DeserializedObjectFromFile<T>> AvailableConfigurations
        {
            get => _availableConfigurations;
            set
            {
                SetProperty(ref _availableConfigurations, value, "AvailableConfigurations");
            }
        }

        public RepositoryManager(
            string repositoryPath,
            CurrentRepositoryProvider<T> currentConfigProvider,
            IProviderAsync<List<DeserializedObjectFromFile<T>>> availableConfigsProvider,
            IValueProvider<List<DeserializedObjectFromFile<T>>, List<DeserializedObjectFromFile<T>>> availableConfigsChecker,
            IFactory<T> defaultRepProvider,
            IDirectoryRepository<T> currentDirectoryRepository,
            IFactory<IRepository<T>, string> fileRepFactory,
            IEventAggregator eventAggregator = null, bool useEventForSaving = false)
        {
            _eventAggregator = eventAggregator;
            _useEventForSaving = useEventForSaving;
            _repositoryPath = repositoryPath;
            _currentConfigProvider = currentConfigProvider;
            _availableConfigsProvider = availableConfigsProvider;
            _availableConfigsChecker = availableConfigsChecker;

            _defaultRepProvider = defaultRepProvider;
            _currentDirectoryRepository = currentDirectoryRepository;
            _fileRepFactory = fileRepFactory;
        }
        /// <summary>
        /// Kept separate from the constructor; calling it twice replaces the commands and
        /// subscribes each handler a second time.
        /// </summary>
        public void Initialize()
        {
            RepositoryChangedCommand = new RelayCommandWithRS(ExecuteRepositoryChangedCommand, CanExecuteRepositoryChangedCommand);
            SaveCommand = new RelayCommandWithRS(ExecuteSaveCommand, CanExecuteSaveCommand);
            SaveAsCommand = new RelayCommandWithRS(ExecuteSaveAsCommand, CanExecuteSaveAsCommand);
            RenameCommand = new RelayCommandWithRS(ExecuteRenameCommand, CanExecuteRenameCommand);
            DeleteCommand = new RelayCommandWithRS(ExecuteDeleteCommand, CanExecuteDeleteCommand);
            if (_useEventForSaving)
            {
                _eventAggregator?.GetEvent<RepositorySaveEvent<T>>().Subscribe(SaveItem);
                _eventAggregator?.GetEvent<RepositorySaveAsEvent<T>>().Subscribe(SaveAsItem);
                _eventAggregator?.GetEvent<RepositoryRenameEvent<T>>().Subscribe(RenameItem);
            }
        }
        public async Task Init()
        {
            List<DeserializedObjectFromFile<T>> availableNotFilteredConfigs = (await _availableConfigsProvider.Provide());
            // With no checker, every loaded configuration is shown.
            List<DeserializedObjectFromFile<T>> availableConfigs = _availableConfigsChecker?.Provide(availableNotFilteredConfigs) ?? availableNotFilteredConfigs;
            AvailableConfigurations = new ObservableCollection<DeserializedObjectFromFile<T>>(availableConfigs);
            // The collection must be assigned first, because AddDefaultIfEmpty adds to this
            // existing collection rather than replacing it.
            this.AddDefaultIfEmpty(availableNotFilteredConfigs);

            // может получиться экземляр с руинами. Те CurrentConfig точно существует в дефолтном репе, но по каким то причинам может отсутсвовать в  AvailableConfigurations
            T current = _currentConfigProvider.GetCurrentRepository();
            // If the stored GUID matches nothing, the first item is selected; either assignment
            // publishes RepositoryChangedEvent.
            CurrentConfig = AvailableConfigurations.FirstOrDefault(x => x.Item.GUID == current?.GUID) ?? AvailableConfigurations.FirstOrDefault();
        }
        private void AddDefaultIfEmpty(List<DeserializedObjectFromFile<T>> availableNotFilteredConfigs)
        {
            if (CollectionUtils.IsNullOrEmptyIList(AvailableConfigurations))
            {
                var item = _defaultRepProvider.Construct();
                // After a delete, this is called with null, so the default keeps the factory's
                // name and GUID and skips the numbering step.
                if (!CollectionUtils.IsNullOrEmptyIList(availableNotFilteredConfigs))
                {
                    string curName = StringUtils
                        .GetNameWithNumber(Localization.GetString("globalCaptionDefaultConfiguration", "Default Configuration"), availableNotFilteredConfigs.Select(x => x.Item.ConfigurationName).ToList());
                    if (curName != Localization.GetString("globalCaptionDefaultConfiguration", "Default Configuration"))
                    {
                        item.ConfigurationName = curName;
                        item.GUID = Guid.NewGuid().ToString();
                    }
                }
                string path = _currentDirectoryRepository.Save(item.ConfigurationName, item);
                var newDefItem = new DeserializedObjectFromFile<T>(item, path);
                newDefItem.FileRep = _fileRepFactory.Construct(path);

                // Adding to the ObservableCollection notifies the bound list without replacing it.
                AvailableConfigurations.Add(newDefItem);
            }
        }

        #region ExecuteRepositoryChangedCommand
        private bool CanExecuteRepositoryChangedCommand(object obj)
        {
            return true;
        }
        private void ExecuteRepositoryChangedCommand(object obj)
        {
        }
        #endregion
        #region SaveCommand
        private bool CanExecuteSaveCommand(object obj)
        {
            return true;
        }
        public void ExecuteSaveCommand(object obj)
        {
            // In event mode nothing is written here. Otherwise the current item is written to its
            // own file, and the stored current configuration is not updated.
            if (_useEventForSaving)
            {
                _eventAggregator.GetEvent<RepositorySaveInvokedEvent>().Publish();
            }
            else _currentConfig.FileRep.Save(_currentConfig.Item);
        }
        /// <summary>
        /// Replaces the wrapper's item, writes it, then SetCurrentRep writes it again and records
        /// its GUID and name as current.
        /// </summary>
        public void SaveItem(T item)
        {
            _currentConfig.Item = item;
            _currentConfig.FileRep.Save(item);
            this.SetCurrentRep();
        }
        #endregion
        #region SaveAsCommand
        private bool CanExecuteSaveAsCommand(object obj)
        {
            return true;
        }
        public void ExecuteSaveAsCommand(object obj)
        {
            if (_useEventForSaving)
            {
                _eventAggregator.GetEvent<RepositorySaveAsInvokedEvent>().Publish();
            }
            else SaveAsItem();
        }

        public void SaveAsItem(T item)
        {
            // SaveAsItem replaces CurrentConfig only when the user entered a name, so a changed
            // reference means a copy was made and should become current.
            var previousConfig = _currentConfig;
            // The old wrapper keeps the edited item in memory, but its file is not rewritten; only
            // the copy is saved.
            _currentConfig.Item = item;
            this.SaveAsItem();
            if (!ReferenceEquals(previousConfig, _currentConfig))
                this.SetCurrentRep();
        }

        private void SaveAsItem()
        {
            // GetName returns null on cancel or error, which skips the whole copy.
            string name = GetName( Localization.GetString("buttonSaveAs", "Save As"), _currentConfig.Item.ConfigurationName);
            if (!string.IsNullOrWhiteSpace(name))
            {
                //копируем вложенные папки - если есть
                try
                {
                    // The subfolder name drops spaces, so "My Config" maps to
                    // "<repository>/MyConfig". Copy failures are ignored and the XML copy is still
                    // saved.
                    string fromdir = Path.Combine(_repositoryPath, _currentConfig.Item.ConfigurationName.Replace(" ", ""));
                    if (InputOutputUtilities.DirectoryExists(fromdir))
                    {
                        string newDir = Path.Combine(_repositoryPath, name.Replace(" ", ""));
                        InputOutputUtilities.CreateDirectory(newDir);
                        InputOutputUtilities.CopyDirectoryAndSubDirectories(fromdir, newDir, true, "*.*");
                    }
                }
                catch { }

                // Cloning through XML gives the copy its own objects; its new name and new GUID
                // keep it distinct from the source.
                T item = SerializationUtils.Serializer.CloneObjectByXml(_currentConfig.Item);
                item.ConfigurationName = name;
                item.GUID = Guid.NewGuid().ToString();

                string path = _currentDirectoryRepository.Save(name, item);
                var newItem = new DeserializedObjectFromFile<T>(item, path);
                newItem.FileRep = _fileRepFactory.Construct(path);

                AvailableConfigurations.Add(newItem);
                // Selecting the copy publishes RepositoryChangedEvent; the stored current
                // configuration is not changed here.
                CurrentConfig = newItem;
            }
        }
        #endregion
        #region RenameCommand
        private bool CanExecuteRenameCommand(object obj)
        {
            return true;
        }
        public void ExecuteRenameCommand(object obj)
        {
            if (_useEventForSaving)
            {
                _eventAggregator.GetEvent<RepositoryRenameInvokedEvent>().Publish();
            }
            else RenameItem();
        }
        /// <summary>
        /// Unlike SaveItem, this does not record the renamed item as current.
        /// </summary>
        public void RenameItem(T item)
        {
            _currentConfig.Item = item;
            RenameItem();
        }
        private void RenameItem()
        {
            string name = GetName( Localization.GetString("buttonRename", "Rename"),_currentConfig.Item.ConfigurationName);
            if (!string.IsNullOrWhiteSpace(name))
            {
                //переименовываем вложенные папки - если есть
                try
                {
                    // Both paths are built before the name changes, because the old folder is
                    // found from the old name.
                    string fromdir = Path.Combine(_repositoryPath, _currentConfig.Item.ConfigurationName.Replace(" ", ""));
                    string newDir = Path.Combine(_repositoryPath, name.Replace(" ", ""));
                    InputOutputUtilities.RenameDirectory(fromdir, newDir);

                }
                catch { }

                // The item is renamed in place, so the old and new wrappers share the same object.
                _currentConfig.Item.ConfigurationName = name;

                // The file is saved under the new name before the old wrapper's repository, which
                // still points at the old path, deletes the old file.
                string path = _currentDirectoryRepository.Save(name, _currentConfig.Item);

                var newItem = new DeserializedObjectFromFile<T>(_currentConfig.Item, path);
                newItem.FileRep = _fileRepFactory.Construct(path);

                _currentConfig.FileRep.Delete();
                // Removing and re-adding moves the renamed item to the end of the list.
                AvailableConfigurations.Remove(_currentConfig);
                AvailableConfigurations.Add(newItem);

                CurrentConfig = newItem;
            }
        }
        /// <summary>
        /// Asks for a name in a modal window that rejects invalid file names and the current names
        /// in the list. It returns the text only when the dialog result is true; an exception
        /// returns null, the same as cancel.
        /// </summary>
        private string GetName(string caption, string currentValue)
        {
            try
            {
                GetValue window =
                   new GetValue(true)
                   {
                       CheckIsValidFileName = true,
                       Title = caption,
                       labelValue = { Content = Localization.GetString("messageEnterConfigurationName") },
                       tbValue = { Text = currentValue },
                       ReservedNames = AvailableConfigurations.Select(x=>x.Item.ConfigurationName).ToList()
                   };

                if (ParentWindow != null)
                {
                    window.Owner = this.ParentWindow;
                }
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // Задаем вопрос
                if (window.ShowDialog() == true)
                {
                    return window.tbValue.Text;
                }
            }
            catch { }
            return null;
        }
        #endregion
        #region DeleteCommand
        private bool CanExecuteDeleteCommand(object obj)
        {
            return true;
        }
        public void ExecuteDeleteCommand(object obj)
        {
            // Задаем вопрос
            string question = string.Format(Localization.GetString("messageAreYouSureYouWantToDeleteFile"), _currentConfig.Item.ConfigurationName);
            if (MessageBox.Show(question, obj?.ToString() ?? "", MessageBoxButton.YesNo,
                MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Удаляем вложенные папки, если есть
                try
                {
                    // Failing to delete the subfolder is ignored, so the file is still deleted.
                    InputOutputUtilities.DeleteDirectory(Path.Combine(_repositoryPath, _currentConfig.Item.ConfigurationName.Replace(" ", ""))); }
                catch { }

                _currentConfig.FileRep.Delete();
                AvailableConfigurations.Remove(_currentConfig);
                // If the last configuration was just deleted, a default is created and saved so
                // the list is never left empty.
                AddDefaultIfEmpty(null);
                //нужно дернуть свойство репы, чтобы перезагрузились View (т.к ICollectionView не отслеживает Item.FileShortName)
                AvailableConfigurations = _availableConfigurations;
                // Selects the first remaining item, which publishes RepositoryChangedEvent. A null
                // current wrapper would make this method throw earlier.
                CurrentConfig = AvailableConfigurations.FirstOrDefault();
            }
        }
        #endregion
        #region SetCurrentRep
        public void SetCurrentRep()
        {
            // The file is written before the provider is updated, so a failed write leaves the
            // stored current configuration unchanged.
            _currentConfig.FileRep.Save(_currentConfig.Item);
            _currentConfigProvider.Set(_currentConfig.Item.GUID,_currentConfig.Item.ConfigurationName);
        }
        public T GetCurentConfigVM()
        {
            // Throws if nothing is selected.
            return _currentConfig.Item;
        }
        #endregion

        public void SaveAndSetDefaultConfig()
        {
            try
            {
                // Failures are ignored, so the caller can't tell whether the item was written or
                // recorded.
                SetCurrentRep();
            }
            catch { }
        }
        public void SaveAndSetCurrentRepWithEvent()
        {
            // Publishing only asks others to save. The GUID and name recorded right after are
            // those of the selected wrapper, and no file is written here.
            _eventAggregator.GetEvent<RepositorySaveInvokedEvent>().Publish();
            _currentConfigProvider.Set(_currentConfig.Item.GUID, _currentConfig.Item.ConfigurationName);
        }
    }
}
