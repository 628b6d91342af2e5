/*
 * Drives a dialog where the user picks one configuration from a folder and records it as the
 * current one. ViewLoaded loads the configurations through the async provider and filters them
 * through the checker. If nothing is left, it creates and saves a default. It then preselects the
 * item whose GUID matches the current configuration, or else the first item. OK writes the
 * selected item to its file, stores its GUID and name in the current-configuration provider, and
 * closes with true. Close closes with false. The explicit interface members forward the Close
 * event and CloseView to the base class.
 */
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.Services;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Repository.Common;
using BraveNo.Repository.Configuration.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Revit.WPFStyles.Base;
using Ac.Mui;
using BraveNo.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.ViewModels
{
    public class ConfigurationSelectionViewModel<T> : ViewModelBaseWithUIValidation, IConfigurationSelectionViewModel<DeserializedObjectFromFile<T>> where T : IConfiguration
    {
        #region Fields
        private string _repositoryPath;
        private IFactory<T> _defaultRepProvider;
        private IDirectoryRepository<T> _currentDirectoryRepository;
        private IFactory<IRepository<T>, string> _fileRepFactory;

        private CurrentRepositoryProvider<T> _currentConfigProvider;
        private IProviderAsync<List<DeserializedObjectFromFile<T>>> _availableConfigsProvider;
        /// <summary>
        /// Maps the unfiltered list to the list shown. Unlike in RepositoryManager, it is called
        /// without a null check, so it must be supplied.
        /// </summary>
        private IValueProvider<List<DeserializedObjectFromFile<T>>, List<DeserializedObjectFromFile<T>>> _availableConfigsChecker;

        /// <summary>
        /// The selected wrapper; OK uses both its Item and its FileRep, so it must be non-null when
        /// OK runs.
        /// </summary>
        private DeserializedObjectFromFile<T> _currentConfig;
        private List<DeserializedObjectFromFile<T>> _availableConfigurations;
        #endregion
        #region Props
        public DeserializedObjectFromFile<T> CurrentConfig { get => _currentConfig;
            set
            {
                SetProperty(ref _currentConfig, value);
            }
        }
        public List<DeserializedObjectFromFile<T>> AvailableConfigurations
        {
            get => _availableConfigurations;
            set
            {
                SetProperty(ref _availableConfigurations, value);
            }
        }
        #endregion

        public RelayCommandWithRS OkCommand { get; private set; }
        public RelayCommandWithRS CloseCommand { get; private set; }

        public ConfigurationSelectionViewModel(
            string repositoryPath,
            CurrentRepositoryProvider<T> currentConfigProvider,
            IProviderAsync<List<DeserializedObjectFromFile<T>>> availableConfigsProvider,
            IValueProvider<List<DeserializedObjectFromFile<T>>, List<DeserializedObjectFromFile<T>>> availableConfigsChecker,
            IFactory<T> defaultRepProvider,
            IDirectoryRepository<T> currentDirectoryRepository,
            IFactory<IRepository<T>, string> fileRepFactory)
        {
            _repositoryPath = repositoryPath;
            _currentConfigProvider = currentConfigProvider;
            _availableConfigsProvider = availableConfigsProvider;
            _availableConfigsChecker = availableConfigsChecker;
            _defaultRepProvider = defaultRepProvider;
            _currentDirectoryRepository = currentDirectoryRepository;
            _fileRepFactory = fileRepFactory;
            // The commands are built in the constructor, so they exist before the view binds to
            // them, even though the list is filled only later.
            this.Initialize();
        }
        private void Initialize()
        {
            OkCommand = new RelayCommandWithRS(ExecuteOkCommand, CanExecuteOkCommand);
            CloseCommand = new RelayCommandWithRS(ExecuteCloseCommand);
        }

        #region ViewLoaded
        /// <summary>
        /// This runs as async void from the view's load hook. The two properties are assigned only
        /// after the await, so bindings see them as null until loading finishes.
        /// </summary>
        public async override void ViewLoaded()
        {
            List<DeserializedObjectFromFile<T>> availableNotFilteredConfigs = await _availableConfigsProvider.Provide();
            List<DeserializedObjectFromFile<T>> availableConfigs = _availableConfigsChecker.Provide(availableNotFilteredConfigs);
            AvailableConfigurations = availableConfigs;
            // The unfiltered list is passed so a new default's name is checked against every
            // file's name, including files the checker hid.
            this.AddDefaultIfEmpty(availableNotFilteredConfigs);
            // может получиться экземляр с руинами. Те CurrentConfig точно существует в дефолтном репе, но по каким то причинам может отсутсвовать в  AvailableConfigurations
            T current = _currentConfigProvider.GetCurrentRepository();
            // If no item's GUID equals the stored one, for example after that file was hidden or
            // deleted, the first item is chosen. An empty list leaves CurrentConfig null.
            CurrentConfig = AvailableConfigurations.FirstOrDefault(x => x.Item.GUID == current?.GUID) ?? AvailableConfigurations.FirstOrDefault();
        }
        /// <summary>
        /// Same rule as in RepositoryManager: a default is built, written and added only when no
        /// profile is shown. The list here is a plain List, so it is replaced with a new list
        /// holding the default, which notifies the binding.
        /// </summary>
        private void AddDefaultIfEmpty(List<DeserializedObjectFromFile<T>> availableNotFilteredConfigs)
        {
            if (CollectionUtils.IsNullOrEmptyIList(AvailableConfigurations))
            {
                var item = _defaultRepProvider.Construct();
                // When there are no files at all, the default keeps the name and GUID the factory
                // gave it.
                if (!CollectionUtils.IsNullOrEmptyIList(availableNotFilteredConfigs))
                {
                    string curName = StringUtils
                        .GetNameWithNumber(Localization.GetString("globalCaptionDefaultConfiguration", "Default Configuration"), availableNotFilteredConfigs.Select(x => x.Item.ConfigurationName).ToList());
                    // Only when numbering changed the caption does the item get the new name and a
                    // fresh GUID, so it stays distinct from the existing configurations.
                    if (curName != Localization.GetString("globalCaptionDefaultConfiguration", "Default Configuration"))
                    {
                        item.ConfigurationName = curName;
                        item.GUID = Guid.NewGuid().ToString();
                    }
                }

                // Save returns the path it wrote to; that path builds both the wrapper and its
                // file repository.
                string path = _currentDirectoryRepository.Save(item.ConfigurationName, item);
                var newDefItem = new DeserializedObjectFromFile<T>(item, path);
                newDefItem.FileRep = _fileRepFactory.Construct(path);

                AvailableConfigurations = new List<DeserializedObjectFromFile<T>> { newDefItem };
            }
        }
        #region OkCommand
        private bool CanExecuteOkCommand(object obj)
        {
            // OK stays disabled while any UI validation error is recorded by the base class.
            return !_uiErrors.Any();
        }
        private void ExecuteOkCommand(object obj)
        {
            // The result is OK, and the dialog closes with true only when storing the choice
            // succeeds; otherwise the dialog stays open.
            try
            {
                this.SetCurrentRep();
            }
            catch { return; }
            VmResult = BraveNo.Revit.WPFStyles.Base.ViewModelResult.OK;
            CloseView(true);
        }
        #endregion
        #region CloseCommand
        private void ExecuteCloseCommand(object obj)
        {
            CloseView(false);
        }
        #endregion
        #region SetCurrentRep
        public void SetCurrentRep()
        {
            // The file is written before the provider is updated. If writing throws, the stored
            // current configuration is left unchanged and ExecuteOkCommand keeps the dialog open.
            _currentConfig.FileRep.Save(_currentConfig.Item);
            _currentConfigProvider.Set(_currentConfig.Item.GUID, _currentConfig.Item.ConfigurationName);
        }
        #endregion
        #endregion
        /// <summary>
        /// Subscribers that come through the interface are attached to the base Close event, so
        /// they are notified whenever the base class closes the view.
        /// </summary>
        event Action<bool> IConfigurationSelectionViewModel<DeserializedObjectFromFile<T>>.Close
        {
            add
            {
                base.Close += value;
            }

            remove
            {
                base.Close -= value;
            }
        }
        void IConfigurationSelectionViewModel<DeserializedObjectFromFile<T>>.CloseView(bool result)
        {
            this.CloseView(result);
        }
    }
}
