/*
 * Chooses whether the local or the company repository holds the browser's library configuration,
 * and reads or updates that configuration through the chosen repository. The constructor receives
 * the browser type and three repositories. GetSettingsRepository maps the type to one of the two
 * configuration repositories; for Power and PowerManage it decides by loading the stored library
 * location from the third repository on every call. Provide loads the configuration from the
 * repository chosen at call time. SetActive loads the configuration the same way, changes the
 * active library ID and resolves the repository a second time to save it.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.Repository.Repositories.Interfaces;
using BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.DAL.XmlLibraryStatusProviders;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BelvaTro.SmartBrowser.UI.ViewModels.OptionsViewModel;
using BelvaTro.SmartBrowser.UI.Views;
using BraveNo.Utilities;
using System.Windows;

namespace BelvaTro.SmartBrowser.BusinessLogic.SmartBrowserViewModelsProviders
{
    public class SmartBrowserLibraresConfigurationProvider : 
        ISmartBrowserLibraresConfigurationProvider
    {
        #region Private Fields

        /// <summary>
        /// Fixed for the provider's lifetime and the only input to repository selection besides the
        /// stored library location.
        /// </summary>
        private SmartBrowserType _browserType;
        /// <summary>
        /// Read only for the Power and PowerManage types, where its stored BrowserLibraryType picks
        /// company or local.
        /// </summary>
        private IRepository<BrowserLibraryLocation> _libraryTypeRepository;
        private IRepository<BrowserLibrariesConfiguration> _localRepository;
        private IRepository<BrowserLibrariesConfiguration> _companyRepository;

        #endregion

        #region Public Properties

        /// <summary>
        /// Replacing this after construction changes what later Provide and SetActive calls read
        /// and write for every type mapped to the local repository.
        /// </summary>
        public IRepository<BrowserLibrariesConfiguration> LocalRepository
        {
            get
            {
                return _localRepository;
            }

            set
            {
                _localRepository = value;
            }
        }

        public IRepository<BrowserLibrariesConfiguration> CompanyRepository
        {
            get
            {
                return _companyRepository;
            }

            set
            {
                _companyRepository = value;
            }
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Arguments are stored as given, with no null checks, so a null repository only fails when
        /// a call first selects it.
        /// </summary>
        public SmartBrowserLibraresConfigurationProvider(SmartBrowserType browserType,
            IRepository<BrowserLibraryLocation> libraryTypeRepository,
            IRepository<BrowserLibrariesConfiguration> localRepository,
            IRepository<BrowserLibrariesConfiguration> companyRepository)
        {
            _browserType = browserType;
            _libraryTypeRepository = libraryTypeRepository;
            _localRepository = localRepository;
            _companyRepository = companyRepository;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Because the repository is resolved on each call, a changed library location for the
        /// Power types takes effect on the next Provide without rebuilding the provider.
        /// </summary>
        public BrowserLibrariesConfiguration Provide()
        {
            return GetSettingsRepository().Load();
        }

        /// <summary>
        /// SmartBrowser, Free and any unlisted type map to local, and Simple maps to company. Power
        /// and PowerManage map to company only when the loaded location's BrowserLibraryType is
        /// Company, and to local for any other value.
        /// </summary>
        private IRepository<BrowserLibrariesConfiguration> GetSettingsRepository()
        {
            switch (_browserType)
            {
                case SmartBrowserType.SmartBrowser: return _localRepository;
                case SmartBrowserType.Free: return _localRepository;
                case SmartBrowserType.Simple: return _companyRepository;
                case SmartBrowserType.Power:
                    // Loaded fresh on each call rather than cached, so this hits the location
                    // repository once per Provide and once more per save.
                    BrowserLibraryLocation tType = _libraryTypeRepository.Load();
                    switch (tType.BrowserLibraryType)
                    {
                        case BrowserLibraryType.Company: return _companyRepository;

                        default:
                            return _localRepository;
                    }
                case SmartBrowserType.PowerManage:
                    BrowserLibraryLocation tManageType = _libraryTypeRepository.Load();
                    switch (tManageType.BrowserLibraryType)
                    {
                        case BrowserLibraryType.Company: return _companyRepository;

                        default:
                            return _localRepository;
                    }
                default:
                    return _localRepository;
            }
        }

        /// <summary>
        /// The configuration changes only when lib is non-null and the file at its StorageLocation
        /// exists; otherwise nothing is saved. Any exception from the file check, the load or the
        /// save is caught and discarded, so the caller gets no indication of whether the active
        /// library changed.
        /// </summary>
        public void SetActive(LibraryLocation lib)
        {
            try
            {
                if (lib != null)
                {
                    if (InputOutputUtilities.FileExists(lib?.StorageLocation))
                    {
                        BrowserLibrariesConfiguration tSettings = Provide();
                        tSettings.ActiveLibraryID = lib.ID;
                        // The repository is resolved again here, so for the Power types the
                        // location is loaded a second time before saving.
                        GetSettingsRepository().Save(tSettings);
                    }
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
