/*
 * Drives the activation window: it keeps one screen model in CurrentContentTemplate and switches
 * it between key activation, trial and free-tool registration, client details, local and network
 * licence management, checkouts and advanced options. Commands bound by the view and events
 * received through the Prism event aggregator lead into the same mode flags and screen switches,
 * and results go back out as published events. The mode flags, ActivationKey and the pair of pack
 * name and GUID are shared by several flows. The constructor wires commands and subscriptions but
 * creates no repositories. Load must run before the licence and client-info methods, because it
 * builds the repositories and child view models they use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using DranoVio.Activation.ActivationControllers;
using DranoVio.Activation.Events;
using DranoVio.Activation.MainViewModel;
using DranoVio.Activation.Models;
using DranoVio.Activation.NLM;
using DranoVio.Activation.Services;
using DranoVio.Data.DataProviders;
using DranoVio.Data.Interfaces;
using DranoVio.Events;
using BraveNo.Repository.Repositories.Interfaces;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Models.BaseClasses;
using Ac21.T4RDock.Models.ExtensionMethods;
using Ac21.T4RDock.Mui;
using Ac21.T4RDock.Services;
using Ac21.T4RDock.Services.Logger;
using Ac21.T4RDock.Services.WebServices;
using Ac21.T4RDock.Style.ValidationUtils;
using Prism.Events;
using Jalvavel.Agent;

namespace DranoVio.Activation
{
    /// <summary>
    /// The instance is itself a screen: Load, Refresh and ManageLicenses put it into
    /// CurrentContentTemplate, and its string indexer builds the validation message for
    /// ActivationKey.
    /// </summary>
    public class ActivationViewModel : ViewModelBaseWithUIValidation, IActivationViewModel
    {
        private IEventAggregator _eventAggregator;
        public Dispatcher ParentDispatcher { get; set; }
        /// <summary>
        /// Created once in the constructor; ActivateAppsAsync hands it the current key.
        /// </summary>
        private ActivationByKeyService _activationByKeyService;
        /// <summary>
        /// Null until Load or StartTrial builds it, so StartActivation, RemoveLicense and the
        /// free-tool methods need one of those to have run first.
        /// </summary>
        private IRepository<ClientInfoProvider> _clientInfoProvider;
        /// <summary>
        /// Built and read in Load, and the licence list and network view models are handed this
        /// same instance. ActivateAppsAsync rebuilds it if it is still null and rereads the
        /// licences after a successful activation.
        /// </summary>
        private ActivatedAppsRepository _activatedAppsRepository;
        private IViewModel _currentContentTemplate;
        private NLMViewModel _nlm;
        private ClientInfoViewModel _clientInfoViewModel;
        private LicenseListViewModel _licenseListViewModel;
        private ManualActivationViewModel _manualActivationModel;
        private AdvancedOptionsViewModel _advancedOptionsVm;
        /// <summary>
        /// These mode flags are what the view binds to. Refresh clears the trial, confirmation,
        /// free-tool, licence-management and network flags together, while ManageLicenses clears
        /// the network, advanced and free-tool flags but leaves IsTrialMode as it is.
        /// </summary>
        private bool _trialConfirmationVisible;
        private bool _isTrialMode;
        private bool _isFreeToolRegistration;
        private bool _isLicenseManagement;
        private bool _isNetworkManagementMode;
        /// <summary>
        /// Product picked for a trial or free-tool registration. StartTrial or
        /// StartFreeToolRegistration sets it and Refresh clears it to empty; SendTrialRequest and
        /// CompleteFreeToolRegistration look the product up by this GUID and name pair.
        /// </summary>
        private string _packToBeActivatedName;
        private string _packToBeActivatedGuid;
        private bool _isAdvancedOptionsMode;
        private string _activationKey;
        
        /// <summary>
        /// Written only by StartTrial; the FAQ link and its text are non-empty only while it is
        /// TrialForThirtyDays.
        /// </summary>
        public TrialType ProductTrialType { get; private set; }
        public string FaqLink
        {
            get
            {
                return GetFaqLink();
            }
        }
        
        public string FaqLinkText
        {
            get
            {
                return GetFaqLinkText();
            }
        }

        /// <summary>
        /// Any exception while checking the trial type falls through to an empty string, so the
        /// binding gets no link rather than an error.
        /// </summary>
        private string GetFaqLink()
        {
            try
            {
                if (ProductTrialType == TrialType.TrialForThirtyDays)
                {
                    return "https://www.vendor.example/blog/30-day-trial-faq";
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Translation failures are caught the same way, giving empty text instead of the fallback
        /// English sentence.
        /// </summary>
        private string GetFaqLinkText()
        {
            try
            {
                if (ProductTrialType == TrialType.TrialForThirtyDays)
                {
                    return MuiHelper.TranslateText("labelSeeFaqForMorInfo", "See FAQ for more info");
                }
            }
            catch
            {

            }
            return string.Empty;
        }

        public NLMViewModel Nlm
        {
            get { return _nlm; }
            set
            {
                _nlm = value;
                OnPropertyChanged(nameof(Nlm));
            }
        }

        public ClientInfoViewModel ClientInfoViewModel
        {
            get { return _clientInfoViewModel; }
            set
            {
                _clientInfoViewModel = value;
                OnPropertyChanged(nameof(ClientInfoViewModel));
            }
        }

        public LicenseListViewModel LicenseListModel
        {
            get { return _licenseListViewModel; }
            set
            {
                _licenseListViewModel = value;
                OnPropertyChanged(nameof(LicenseListModel));
            }
        }

        public ManualActivationViewModel ManualActivationModel
        {
            get { return _manualActivationModel; }
            set
            {
                _manualActivationModel = value;
                OnPropertyChanged(nameof(ManualActivationModel));
            }
        }

        public bool IsAdvancedOptionsMode
        {
            get { return _isAdvancedOptionsMode; }
            set
            {
                _isAdvancedOptionsMode = value;
                OnPropertyChanged(nameof(IsAdvancedOptionsMode));
            }
        }

        private bool _forLicenseManagementOnly;

        /// <summary>
        /// Set to false in the constructor. Unlike the other properties, assigning it raises no
        /// change notification, so a bound view will not refresh from it.
        /// </summary>
        public bool ForLicenseManagementOnly
        {
            get
            {
                return _forLicenseManagementOnly;
            }
            set
            {
                _forLicenseManagementOnly = value;
            }
        }

        /// <summary>
        /// The view shows whatever view model is placed here. Switching screens means assigning
        /// this property, which is why Nlm, the client-info form, a checkout model or this instance
        /// are stored here in turn.
        /// </summary>
        public IViewModel CurrentContentTemplate
        {
            get { return _currentContentTemplate; }
            set
            {
                _currentContentTemplate = value;
                OnPropertyChanged(nameof(CurrentContentTemplate));
            }
        }

        /// <summary>
        /// The stored value is normalised before the change notification goes out, so bindings and
        /// CanActivate see the cleaned key.
        /// </summary>
        public string ActivationKey
        {
            get { return _activationKey; }
            set
            {
                _activationKey = value;
                try
                {
                    // Dash look-alikes (em dash, en dash, Unicode hyphen and macron) become an
                    // ASCII hyphen, so a pasted key with en dashes between its groups still passes
                    // the length and format checks. A null value makes Replace throw; the empty
                    // catch then leaves the key null and the notification still fires.
                    _activationKey = _activationKey.Replace("—", "-");
                    _activationKey = _activationKey.Replace("–", "-");
                    _activationKey = _activationKey.Replace("‐", "-");
                    _activationKey = _activationKey.Replace("¯", "-");
                }
                catch { }
                OnPropertyChanged(nameof(ActivationKey));
            }
        }

        /// <summary>
        /// Fixed key length used by CanActivate and the validation indexer; a 28- or 30-character
        /// key is rejected before the format check runs.
        /// </summary>
        public int ActivationKeyRequiredLength
        {
            get
            {
                return 29;
            }
        }

        /// <summary>
        /// First gate in CanActivate; inside this class it is written only through
        /// SetActivationInProgress.
        /// </summary>
        public bool IsActivationInProgress { get; private set; }

        /// <summary>
        /// Recomputed on each read by asking InternetConnectionService for server access, so
        /// CanActivate, CanAddLicenses and Load each make a fresh check.
        /// </summary>
        public bool IsOffline
        {
            get
            {
                return !InternetConnectionService.ServerConnectionAvailable();
            }
        }

        public bool IsTrialMode
        {
            get { return _isTrialMode; }
            set
            {
                _isTrialMode = value;
                OnPropertyChanged(nameof(IsTrialMode));
            }
        }

        public bool IsLicenseManagementMode
        {
            get { return _isLicenseManagement; }
            set
            {
                _isLicenseManagement = value;
                OnPropertyChanged(nameof(IsLicenseManagementMode));
            }
        }

        public bool TrialConfirmationVisible
        {
            get { return _trialConfirmationVisible; }
            set
            {
                _trialConfirmationVisible = value;
                OnPropertyChanged(nameof(TrialConfirmationVisible));
            }
        }

        public bool IsFreeToolRegistration
        {
            get { return _isFreeToolRegistration; }
            set
            {
                _isFreeToolRegistration = value;
                OnPropertyChanged(nameof(IsFreeToolRegistration));
            }
        }
        
        public bool IsNlmMode
        {
            get { return _isNetworkManagementMode; }
            set
            {
                _isNetworkManagementMode = value;
                OnPropertyChanged(nameof(IsNlmMode));
            }
        }

        public AdvancedOptionsViewModel AdvancedOptionsVm
        {
            get { return _advancedOptionsVm; }
            set
            {
                _advancedOptionsVm = value;
                OnPropertyChanged(nameof(AdvancedOptionsVm));
            }
        }

        public RelayCommandWithRS ActivateCommand { get; private set; }

        public RelayCommandWithRS GetTrialCodeCommand { get; private set; }

        public ICommand CancelActivationCommand { get; private set; }

        public ICommand CancelTrialCommand { get; private set; }

        public ICommand CancelFreeToolRegistrationCommand { get; private set; }

        public RelayCommandWithRS RegisterFreeToolCommand { get; private set; }

        public ICommand CloseLicenseManagerCommand { get; private set; }

        public ICommand AddLicensesCommand { get; private set; }

        public ICommand ManageNetworkLicensesCommand { get; private set; }

        public ICommand ReleaseLicensesCommand { get; private set; }

        public ICommand ShowAdvancedOptionsCommand { get; private set; }

        /// <summary>
        /// Commands built with RelayCommandWithRS receive a can-execute predicate; the RelayCommand
        /// ones get none here.
        /// </summary>
        private void LoadCommands()
        {
            ActivateCommand = new RelayCommandWithRS(StartActivation, CanActivate);
            GetTrialCodeCommand = new RelayCommandWithRS(GetTrialCode, CanGetTrialCode);
            CancelActivationCommand = new RelayCommand(CancelActivation);
            CancelTrialCommand = new RelayCommand(LeaveTrialMode);
            CancelFreeToolRegistrationCommand = new RelayCommand(CloseFreeToolRegistrationForm);
            RegisterFreeToolCommand = new RelayCommandWithRS(CompleteFreeToolRegistration, CanCompleteFreeToolRegistration);
            CloseLicenseManagerCommand = new RelayCommand(CloseLicenseManager);
            // Adding licences returns this view to its starting state through Refresh, and is
            // enabled only while online.
            AddLicensesCommand = new RelayCommandWithRS(Refresh, CanAddLicenses);
            ManageNetworkLicensesCommand = new RelayCommand(OpenNetworkLicenseManager);
            ReleaseLicensesCommand = new RelayCommand(ReleaseLicenses);
            ShowAdvancedOptionsCommand = new RelayCommand(ShowAdvancedOptions);
        }

        /// <summary>
        /// Leaves network licence mode: after the agent call it tells listeners to reload free
        /// tools, leaves licence management, clears the list selection and returns to the previous
        /// view. If a step throws, the exception is logged and the remaining steps are skipped.
        /// </summary>
        private void ReleaseLicenses(object obj)
        {
            try
            {
                LoggerInternal.WriteLine("Releasing network licenses");

                // The selector hands back an empty feature array for whatever features are
                // offered, so no distributed features are asked for; the surrounding log lines
                // describe this call as releasing the network licences.
                SpAgent.Distributed.Acquire(features => new string[0]);
                _eventAggregator.GetEvent<FreeToolLoadEvent>().Publish();
                IsLicenseManagementMode = false;
                _licenseListViewModel.DisableSelection(null);

                LoggerInternal.WriteLine("Releasing network licenses completed. Returning to previous view");
                _eventAggregator.GetEvent<LoadPreviousViewModelEvent>().Publish();
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine(ex);
            }
            
        }

        /// <summary>
        /// Only commands and event subscriptions are set up here, apart from storing the
        /// dependencies. Load must follow before licence or client-info work, since the
        /// repositories and child view models are created there.
        /// </summary>
        public ActivationViewModel(IEventAggregator eventAggregator, IAllAppsRepository allAppsRepo)
        {
            _eventAggregator = eventAggregator;
            _activationByKeyService = new ActivationByKeyService();
            _allAppsRepo = allAppsRepo;
            _forLicenseManagementOnly = false;
            LoadCommands();
            LoadEvents();
        }

        /// <summary>
        /// Events from other parts of the app drive screen changes here: opening a given screen
        /// type, resuming activation, opening licence management and borrowing a network licence.
        /// </summary>
        private void LoadEvents()
        {
            _eventAggregator.GetEvent<OpenActivationViewEvent>()
              .Subscribe(SetCurrentTemplate);

            _eventAggregator.GetEvent<ContinueActivationEvent>()
                .Subscribe(StartActivation);

            _eventAggregator.GetEvent<OpenLicenseManagerEvent>()
              .Subscribe(ManageLicenses);

            _eventAggregator.GetEvent<BorrowLicenseEvent>()
               .Subscribe(BorrowLicense);

            // A checkout screen shown here in place of the network licences goes back to them.
            _eventAggregator.GetEvent<ShowNlmMainViewEvent>().Subscribe(() => CurrentContentTemplate = Nlm);
        }

        /// <summary>
        /// Builds the repositories and child view models in dependency order: licences are read
        /// first, then the licence list and network view models get that same repository and load
        /// their lists from it.
        /// </summary>
        public void Load()
        {
            try
            {
                // A failure here is ignored so that loading continues with whatever the stores
                // hold.
                SpAgent.Configuration.VerifyStoresInitialized();
            }
            catch (Exception)
            {
            }

            _activatedAppsRepository = new ActivatedAppsRepository(_eventAggregator);
            _activatedAppsRepository.ReadLicenses();

            _clientInfoProvider = ClientInfoProvider.ConstructRepository();
            _nlm = new NLMViewModel(_eventAggregator, _activatedAppsRepository, _allAppsRepo);
            _licenseListViewModel = new LicenseListViewModel(_eventAggregator, _activatedAppsRepository, _allAppsRepo);
            _licenseListViewModel.LoadAllActiveLicenses();
            _nlm.LoadNetworkLicenseList();

            // The manual activation view model is only created when offline, using the key as it
            // stands at load time, and its request is asked for as the screen shows it. Otherwise
            // ManualActivationModel stays null.
            if (IsOffline)
            {
                ManualActivationModel = new ManualActivationViewModel(_activatedAppsRepository, ActivationKey);
                ManualActivationModel.GenerateManualActivationRequest();
            }

            // Set last, after the lists this screen shows have been loaded.
            CurrentContentTemplate = this; //Initial Template Set
        }

        /// <summary>
        /// Only Product and ProductGroup products are handled. A group goes one level down into its
        /// sub-products, and any other product type is left unchanged.
        /// </summary>
        public void SetAppActivationStatus(ProductModel product)
        {
            // For a single product, each feature first gets its local status from the repository
            // and then its network status, and the product-level updates run after all of its
            // features are done.
            if (product.Type == ProductType.Product)
            {
                foreach (AppModel app in product.Features)
                {
                    _activatedAppsRepository.LoadAppActivationStatus(app);
                    _nlm.SetAppNetworkActivationStatus(app);
                }
                _licenseListViewModel.UpdateProductActivationStatus(product);
                _nlm.UpdateProductNetworkActivationStatus(product);
            }

            else if (product.Type == ProductType.ProductGroup)
            {
                // The same steps run for each direct sub-product; the group's own Features list is
                // not read here.
                foreach (ProductModel subProduct in product.Products)
                {
                    foreach (AppModel app in subProduct.Features)
                    {
                        _activatedAppsRepository.LoadAppActivationStatus(app);
                        _nlm.SetAppNetworkActivationStatus(app);
                    }
                    _licenseListViewModel.UpdateProductActivationStatus(subProduct);
                    _nlm.UpdateProductNetworkActivationStatus(subProduct);
                }

            }
        }

        /// <summary>
        /// Resets this screen to key entry: clears the key, the confirmation, trial, free-tool,
        /// licence-management and network flags, the pending pack name and GUID, and the licence
        /// selection. IsAdvancedOptionsMode and ForLicenseManagementOnly are left alone. Needs Load
        /// to have created the licence list view model.
        /// </summary>
        public void Refresh(object obj)
        {
            CurrentContentTemplate = this;
            ActivationKey = string.Empty;
            TrialConfirmationVisible = false;
            IsTrialMode = false;
            IsFreeToolRegistration = false;
            IsLicenseManagementMode = false;
            IsNlmMode = false;
            _packToBeActivatedName = "";
            _packToBeActivatedGuid = "";
            _licenseListViewModel.DisableSelection(null);
        }


        /// <summary>
        /// Hands out the repository's licence list as read by Load or by the last successful
        /// activation.
        /// </summary>
        public List<LicenseItemModel> GetAllActiveLicenses()
        {
            return _activatedAppsRepository.Licenses;
        }

        #region Activate

        /// <summary>
        /// Works on a local copy of the key, replacing the same dash look-alikes as the setter, and
        /// asks the licensing agent whether it is well formed. An agent exception is logged and
        /// counts as not well formed.
        /// </summary>
        private bool IsActivationKeyWellFormed()
        {
            string wellFormedActivationKey = ActivationKey;
            try
            {
                if (!string.IsNullOrWhiteSpace(wellFormedActivationKey))
                {
                    wellFormedActivationKey = wellFormedActivationKey.Replace("—", "-");
                    wellFormedActivationKey = wellFormedActivationKey.Replace("–", "-");
                    wellFormedActivationKey = wellFormedActivationKey.Replace("‐", "-");
                    wellFormedActivationKey = wellFormedActivationKey.Replace("¯", "-");
                }
            }
            catch
            {

            }
            try
            {
                return SpAgent.Product.Activation.IsWellFormedKey(wellFormedActivationKey);
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine(ex);
            }
            return false;
        }

        /// <summary>
        /// Parameterless overload used as the ContinueActivationEvent handler.
        /// </summary>
        private void StartActivation()
        {
            StartActivation(null);
        }

        /// <summary>
        /// Activation cannot start without stored client details: if none are saved, a new
        /// client-info form becomes the screen and the method stops. Otherwise StartActivationEvent
        /// is published and the key activation itself is left to the event's handlers.
        /// </summary>
        private void StartActivation(object obj)
        {
            LoggerInternal.WriteLine("ACTIVATION: Activation started.");
            if (_clientInfoProvider.Load().ClientInfo == null)
            {
                ClientInfoViewModel =
                    new ClientInfoViewModel(_eventAggregator, _clientInfoProvider);
                CurrentContentTemplate = ClientInfoViewModel;
                return;
            }

            _eventAggregator.GetEvent<StartActivationEvent>().Publish();
        }

        public string LastActivationResultMessage { get; private set; }
        public Exception LastActivationResultException { get; private set; }
        public bool LastActivationSucceeded { get; private set; }

        /// <summary>
        /// Activates the current key through the service and returns the features it unlocked. On
        /// failure the service message is published as an error and an empty list comes back. On
        /// success the licences are reread, the new licence is looked up by key, its features are
        /// returned, and the client details are sent along with the key and the licence.
        /// </summary>
        public async Task<List<string>> ActivateAppsAsync()
        {
            List<string> activatedFeatures = new List<string>();
            LoggerInternal.WriteLine("Activating apps");
            ActivationByKeyResult result = await _activationByKeyService.ActivateAppsAsync(ActivationKey);
            if (result.State == ActivationResult.Failed)
            {
                _eventAggregator.GetEvent<ErrorOccuredEvent>()
                    .Publish(new ErrorOccuredEventArgs() { Message = result.Message });
            }
            else
            {
                // The key is copied before it is cleared because the licence lookup and the
                // client-info upload below still need it.
                string localKey = ActivationKey;
                ActivationKey = string.Empty;

                // Rebuilt here if Load has not created them, so this method can run without Load
                // having filled these fields.
                if (_activatedAppsRepository == null)
                    _activatedAppsRepository = new ActivatedAppsRepository(_eventAggregator);
                _activatedAppsRepository.ReadLicenses();

                if (_licenseListViewModel == null)
                    this._licenseListViewModel = new LicenseListViewModel(this._eventAggregator, this._activatedAppsRepository, _allAppsRepo);
                this._licenseListViewModel.LoadAllActiveLicenses();

                // A licence that is not found, or one with a null Features list, is reported as a
                // key without features and an empty list is returned.
                LicenseItemModel newLicense = _activatedAppsRepository.GetLicenceByActivationKey(localKey);

                if (newLicense?.Features != null)
                {
                    activatedFeatures = newLicense.Features.ToList();
                    // An empty feature list is reported as an unexpected error, but the client
                    // details are still sent below and the empty list is returned.
                    if (activatedFeatures.Count == 0)
                    {
                        _eventAggregator.GetEvent<ErrorOccuredEvent>()
                                .Publish(new ErrorOccuredEventArgs()
                                {
                                    Message = string.Format(MuiHelper.TranslateText("messageUnexpectedError",
                                    "Unexpected error occurred: {0}"),
                                    MuiHelper.TranslateText("messageActivationKeyEmpty", "Activation key does not contain any features"))
                                }); 
                    }
                    // A fresh ClientInfoViewModel supplies the client details that are sent
                    // together with the key, the licence and the feature names.
                    ClientInfoViewModel = new ClientInfoViewModel(_eventAggregator, _clientInfoProvider);
                    var webRequestService = new WebRequestService();
                    webRequestService.SendClientInfo(ClientInfoViewModel.ClientInfo, localKey, newLicense, activatedFeatures);
                }
                else
                {
                    _eventAggregator.GetEvent<ErrorOccuredEvent>()
                            .Publish(new ErrorOccuredEventArgs()
                            {
                                Message = MuiHelper.TranslateText("messageActivationKeyEmpty", "Activation key does not contain any features")
                            });
                }
            }
            return activatedFeatures;
        }

        /// <summary>
        /// Checks run in this order and stop at the first failure: busy flag, empty key, length,
        /// format, online state. So the server probe in IsOffline only runs for a key that has
        /// passed the others, and a 29-character key the agent rejects never reaches it.
        /// </summary>
        private bool CanActivate(object obj)
        {
            if (IsActivationInProgress)
            {
                LoggerInternal.WriteLine("CanActivate - activation already running");
                return false;
            }

            if (string.IsNullOrEmpty(ActivationKey))
            {
                LoggerInternal.WriteLine("CanActivate check for key - empty key");
                return false;
            }

            if (ActivationKey.Length != ActivationKeyRequiredLength)
            {
                LoggerInternal.WriteLine("Key length does not meet criteria");
                return false;
            }

            if (IsActivationKeyWellFormed() == false)
            {
                LoggerInternal.WriteLine("Activation key is not well formed");
                return false;
            }

            if (IsOffline)
            {
                LoggerInternal.WriteLine("CanActivate - internet connection unavailable. State offline");
                return false;
            }

            return true;
        }

        private void SetActivationInProgress(bool isInProgress)
        {
            IsActivationInProgress = isInProgress;
        }

        /// <summary>
        /// Collects the features of every selected licence first, then deactivates each selected
        /// key through RemoveLicense and reloads the list. The returned features come from the
        /// selection as it was, whatever RemoveLicense reports for each key; an exception is logged
        /// and yields an empty list.
        /// </summary>
        public List<string> Deactivate()
        {
            try
            {
                List<string> features = _licenseListViewModel.SelectedLicenses.SelectMany(f => f.Features).ToList();

                foreach (string key in _licenseListViewModel.SelectedLicenses.Select(s => s.LicenseKey))
                {
                    RemoveLicense(key);
                }

                _licenseListViewModel.LoadAllActiveLicenses();
                return features;
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine(ex);
            }
            
            return new List<string>();
        }

        /// <summary>
        /// Deactivates one licence through the service, passing a LicenseMapper built on the
        /// client-info provider. When the service reports success the key's store entry is deleted
        /// and the licence leaves the repository list; a refusal or any exception returns false,
        /// with the exception logged.
        /// </summary>
        public bool RemoveLicense(string licenseKey)
        {
            try
            {
                DeactivationService deactivationService = new DeactivationService();
                LicenseItemModel licenseToDeactivate = _activatedAppsRepository.GetLicenceByActivationKey(licenseKey);
                if (licenseKey != null && deactivationService.DeactivateLicense(licenseToDeactivate, new LicenseMapper(this._clientInfoProvider)))
                {
                    SpAgent.Product.Stores.Delete(licenseKey);
                    _activatedAppsRepository.Licenses.Remove(licenseToDeactivate);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine(ex);
            }
            
            return false;
        }

        #endregion Activate

        #region Trial

        /// <summary>
        /// Enters trial mode for one product: the free-tool flag is cleared, a client-info form is
        /// prepared, and the pack name, GUID and trial type are kept for SendTrialRequest and the
        /// FAQ link.
        /// </summary>
        public void StartTrial(string packForTrialName, string packForTrialGuid, TrialType trialType)
        {
            LoggerInternal.WriteLine("ACTIVATION: Start trial clicked.");
            IsTrialMode = true;
            IsFreeToolRegistration = false;

            if (_clientInfoProvider == null)
            {
                _clientInfoProvider = ClientInfoProvider.ConstructRepository();
            }
            this.ClientInfoViewModel = new ClientInfoViewModel(_eventAggregator, _clientInfoProvider);
            _packToBeActivatedName = packForTrialName;
            _packToBeActivatedGuid = packForTrialGuid;
            ProductTrialType = trialType;
        }

        /// <summary>
        /// Sends the trial request and reports whether the server granted it. The work runs in a
        /// thread-pool task, so the ActivationKey and TrialConfirmationVisible updates inside it
        /// happen off the calling thread. Returns false when the client details are invalid, the
        /// response is null, the server refuses or an exception occurs.
        /// </summary>
        public async Task<bool> SendTrialRequest(bool isAutoactivation)
        {
            bool success = false;
            bool usedGenericClientInfo = false;
            // For automatic activation with incomplete client details, generic placeholder details
            // with no newsletter are filled in so the request can still be sent; the flag is
            // checked before the local save below.
            if(isAutoactivation && ClientInfoViewModel.HasErrorsLocal())
            {
                ClientInfoViewModel.FirstName = "Audodesk AppStore";
                ClientInfoViewModel.LastName = "Auto Activated";
                ClientInfoViewModel.Email = "accounts@vendor.example";
                ClientInfoViewModel.Newsletter = false;
                usedGenericClientInfo = true;
            }
            await Task.Run(() =>
            {
                try
                {
                    // Details are checked again inside the task; a form still in error ends the
                    // request with false and nothing sent.
                    if (!ClientInfoViewModel.HasErrorsLocal())
                    {
                        LoggerInternal.WriteLine("ACTIVATION: Filling client info.");
                        var clientInfoRepository = _clientInfoProvider.Load();
                        clientInfoRepository.ClientInfo = ClientInfoViewModel.ClientInfo;
                        if(!usedGenericClientInfo)
                        {
                            _clientInfoProvider.Save(clientInfoRepository); //disable local saving if auto-activation with limited information
                        }
                        LicenseRequestModel trialRequest = new LicenseRequestModel();
                        trialRequest.ClientData = ClientInfoViewModel.ClientInfo;
                        
                        try
                        {
                            // If reading the machine name throws, ComputerID is left as it was and
                            // the request goes ahead.
                            trialRequest.ClientData.ComputerID = Environment.MachineName;
                        }
                        catch
                        {

                        }
                        // With a chosen pack, the requested features are the product's app short
                        // names, leaving out the two stand-alone commercial types, together with
                        // the trial type's enum name, the pack name and the GUID. Without a pack
                        // name none of these are added.
                        if (!String.IsNullOrEmpty(_packToBeActivatedName))
                        {
                            IEnumerable<string> featuresToTrial = _allAppsRepo.GetProductByName(_packToBeActivatedGuid, _packToBeActivatedName)
                                .Features.Where(f => f.AppCommerceType != AppCommercialType.Stand_alone && f.AppCommerceType != AppCommercialType.StandaloneFree).Select(a => a.AppShortName);
                            trialRequest.RequestedFeatures.AddRange(featuresToTrial);
                            trialRequest.TrialType = ProductTrialType.ToString();
                            trialRequest.GroupName = _packToBeActivatedName;
                            trialRequest.RequestedFeaturesProductGuid = _packToBeActivatedGuid;
                        }

                        // The trials endpoint address passes through VendorWebService.Redirect
                        // before use.
                        string trialEndPointUrl = VendorWebService.Redirect("https://api.vendor.example/public/trials");

                        WebRequestService serviceTwo = new WebRequestService();
                        LoggerInternal.WriteLine("ACTIVATION: Sending client info.");

                        using (WebResponse response = serviceTwo.SendClientInfoAndGetResponse(trialRequest, trialEndPointUrl))
                        {
                            // A null response ends with false and no error event.
                            if (response != null)
                            {
                                string trialResult = new StreamReader(response.GetResponseStream()).ReadToEnd();

                                bool requestSuccessful = false;
                                string licenseKey = string.Empty;
                                try
                                {
                                    // Do not change naming of the model fields.
                                    using (var stream = new MemoryStream(Encoding.Unicode.GetBytes(trialResult)))
                                    {
                                        var licenseResult =
                                            (LicenseResponceModel)new System.Runtime.Serialization.Json
                                                .DataContractJsonSerializer(typeof(LicenseResponceModel))
                                                .ReadObject(stream);
                                        // A success value of 1 is the grant. The returned code
                                        // becomes ActivationKey through the setter, so it is
                                        // normalised like a typed key.
                                        requestSuccessful = licenseResult.success == 1;
                                        licenseKey = licenseResult.code;
                                        ActivationKey = licenseKey;
                                    }       
                                }
                                catch
                                {
                                    // If the body does not deserialise, success is judged from the
                                    // raw text: it must contain both "success" and "1" anywhere.
                                    requestSuccessful = trialResult.Contains("success") && trialResult.Contains("1");
                                }                        
                                
                                if (requestSuccessful)
                                {
                                    TrialConfirmationVisible = true;
                                    _eventAggregator.GetEvent<TrialCompleteEvent>().Publish(new TrialCompleteEventArgs() { CompletionStatus = TrialCompletionStatus.CompletedWithConfirmation });
                                    success = true;
                                }
                                else
                                {
                                    // The server's message is extracted from the body; a blank
                                    // message means no error event is published and the method
                                    // just returns false.
                                    string errorMessage = new WebResponseReader().ReadResponseMessage(trialResult);
                                    if (!String.IsNullOrWhiteSpace(errorMessage))
                                    {
                                        _eventAggregator.GetEvent<ErrorOccuredEvent>()
                                            .Publish(new ErrorOccuredEventArgs()
                                            {
                                                Message = string.Format(MuiHelper.TranslateText("messageErrorOccuredDuringTrialRequestWithParams",
                                                "Error occurred while getting free trial:\n{0}\nPlease contact support."), errorMessage)
                                            });
                                    }
                                    
                                }

                            }
                        }
                    }
                    else
                    {
                        success = false;
                    }
                }
                catch (Exception ex)
                {
                    LoggerInternal.WriteLine(ex);
                    success = false;
                }
            });

            return success;
        }

        /// <summary>
        /// Only publishes StartTrialActivationEvent; nothing is sent from here.
        /// </summary>
        private void GetTrialCode(object obj)
        {
            LoggerInternal.WriteLine("ACTIVATION: Get trial code clicked.");
            _eventAggregator.GetEvent<StartTrialActivationEvent>().Publish();
        }

        /// <summary>
        /// Listeners hear of the cancellation before trial mode is left.
        /// </summary>
        private void LeaveTrialMode(object obj)
        {
            _eventAggregator.GetEvent<TrialCompleteEvent>().Publish(new TrialCompleteEventArgs()
            {
                CompletionStatus = TrialCompletionStatus.Cancelled
            });
            IsTrialMode = false;
        }

        /// <summary>
        /// Enabled only when a client form with data exists, its fields pass local validation and
        /// the server is reachable.
        /// </summary>
        private bool CanGetTrialCode(object obj)
        {
            if (ClientInfoViewModel != null && ClientInfoViewModel.ClientInfo != null)
            {
                return !this.ClientInfoViewModel.HasErrorsLocal() && InternetConnectionService.ServerConnectionAvailable();
            }

            return false;
        }

        #endregion Trial

        #region Validation

        /// <summary>
        /// No object-level error; validation is per property through the indexer below.
        /// </summary>
        public string Error => null;

        /// <summary>
        /// Validates only ActivationKey; other property names get null. An empty key gives no
        /// message, so a blank box is not shown in error, while CanActivate still refuses it.
        /// Length is checked before format, so a 10-character key reports the length rule with 29
        /// as its argument.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;

                if (columnName == nameof(ActivationKey))
                {
                    if (String.IsNullOrEmpty(ActivationKey))
                    {
                        result = null;
                    }
                    else if (ActivationKey.Length != ActivationKeyRequiredLength)
                    {
                        result = String.Format(MuiHelper.TranslateText("messageActivationKeyLengthRequirement",
                            "Activation key should be exactly {0} characters long"), ActivationKeyRequiredLength);
                    }
                    else if (IsActivationKeyWellFormed() == false)
                    {
                        result = MuiHelper.TranslateText("messageActivationKeyWrongFormat",
                            "Activation key is not in the correct format");
                    }
                }

                return result;
            }
        }

        #endregion Validation

        #region Free Tool

        /// <summary>
        /// Used across the class, not only by the free-tool code: trial feature lookup, product
        /// mapping and the child view models all rely on it.
        /// </summary>
        private IAllAppsRepository _allAppsRepo;

        /// <summary>
        /// Refresh runs first because it clears IsFreeToolRegistration and the pack fields; setting
        /// them before it would undo them.
        /// </summary>
        public void StartFreeToolRegistration(StartFreeToolActivationEventArgs args)
        {
            Refresh(null);
            IsFreeToolRegistration = true;
            _packToBeActivatedName = args.PackName;
            _packToBeActivatedGuid = args.PackGuid;
            ClientInfoViewModel = new ClientInfoViewModel(_eventAggregator, _clientInfoProvider);
        }

        private void CloseFreeToolRegistrationForm(object obj)
        {
            IsFreeToolRegistration = false;
            _eventAggregator.GetEvent<FreeToolRegistrationCancelledEvent>().Publish();
        }

        /// <summary>
        /// Saves the entered client details, activates the free tool, then asks for the product to
        /// be downloaded and installed, or announces completion when it is already installed.
        /// Errors from activation or the install check are published with their message. The
        /// details are saved before the try, so a failed activation keeps them.
        /// </summary>
        private void CompleteFreeToolRegistration(object obj)
        {
            ClientInfoProvider cie = _clientInfoProvider.Load();
            cie.ClientInfo = ClientInfoViewModel.ClientInfo;
            _clientInfoProvider.Save(cie);

            FreeToolActivationController freeToolActivationController = new FreeToolActivationController();
            ProductModel chkProduct = _allAppsRepo.GetProductByName(_packToBeActivatedGuid, _packToBeActivatedName);
            try
            {
                freeToolActivationController.ExecuteFreeToolActivation(chkProduct, _packToBeActivatedGuid, ClientInfoViewModel.ClientInfo);
                if (!chkProduct.IsInstalled())
                {
                    _eventAggregator.GetEvent<DownloadAndInstallSingleProductEvent>()
                            .Publish(new DownloadAndInstallSingleProductEventArgs()
                            {
                                ProductName = _packToBeActivatedName,
                                ProductGuid = _packToBeActivatedGuid
                            });
                }
                else
                {
                    _eventAggregator.GetEvent<FreeToolActivationCompleteEvent>()
                             .Publish(new FreeToolActivationCompleteEventArgs() { ActivatedFreeTool = chkProduct });
                }
            }
            catch (Exception ex)
            {
                _eventAggregator.GetEvent<ErrorOccuredEvent>()
                    .Publish(new ErrorOccuredEventArgs()
                    {
                        Message = string.Format(MuiHelper.TranslateText("messageUnexpectedError", "Unexpected error occurred:\n{0}"), ex.Message)
                    });
            }
        }

        private bool CanCompleteFreeToolRegistration(object obj)
        {
            if (ClientInfoViewModel != null
                && EmailValidationUtils.IsValidEmail(ClientInfoViewModel.Email)
                && ClientInfoViewModel.ConfirmedEmail == ClientInfoViewModel.Email
                && !String.IsNullOrEmpty(ClientInfoViewModel.Country)
                && ClientInfoViewModel.Newsletter != null)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Network License Management

        /// <summary>
        /// Adding licences needs a server connection.
        /// </summary>
        private bool CanAddLicenses(object obj)
        {
            return !IsOffline;
        }

        #endregion

        #region Advanced

        /// <summary>
        /// The new view model goes into the field directly, so AdvancedOptionsVm raises no change
        /// notification; the view picks it up through CurrentContentTemplate instead.
        /// </summary>
        private void ShowAdvancedOptions(object obj)
        {
            _advancedOptionsVm = new AdvancedOptionsViewModel(_eventAggregator);
            IsAdvancedOptionsMode = true;
            CurrentContentTemplate = AdvancedOptionsVm;
        }

        #endregion

        /// <summary>
        /// Switches to network licence management: leaves advanced options, opens and refreshes the
        /// network view, shows it, and publishes StartNlmManagementEvent.
        /// </summary>
        private void OpenNetworkLicenseManager(object obj)
        {
            IsNlmMode = true;
            IsAdvancedOptionsMode = false;
            Nlm.ShowNlmWindow();
            Nlm.LoadNetworkLicenseList();
            CurrentContentTemplate = Nlm;
            _eventAggregator.GetEvent<StartNlmManagementEvent>().Publish();
        }

        /// <summary>
        /// Leaves licence management, drops the selection and asks listeners to restore the
        /// previous screen.
        /// </summary>
        private void CloseLicenseManager(object obj)
        {
            IsLicenseManagementMode = false;
            _licenseListViewModel.DisableSelection(null);
            _eventAggregator.GetEvent<LoadPreviousViewModelEvent>().Publish();
        }

        /// <summary>
        /// After the cancellation is announced, the licence management view is shown with both
        /// licence lists reloaded.
        /// </summary>
        private void CancelActivation(object o)
        {
            _eventAggregator.GetEvent<ActivationCancelledEvent>().Publish();
            ManageLicenses();
        }

        /// <summary>
        /// Shows the checkout choices for the product carried by the event; ShowNlmMainViewEvent
        /// brings the network screen back.
        /// </summary>
        private void BorrowLicense(BorrowLicenseEventArgs obj)
        {
            CurrentContentTemplate = new AvailableCheckoutsViewModel(_eventAggregator, obj.ProductToBorrow);
        }

        private void SetCurrentTemplate(OpenActivationViewEventArgs args)
        {
            SetCurrentTemplateInternal(args.ViewModelType);
        }

        /// <summary>
        /// A null type does nothing, and a type not listed here leaves the current screen
        /// unchanged. Checkout screens and the client-info form are built anew on each request.
        /// </summary>
        private void SetCurrentTemplateInternal(Type type)
        {
            if (type != null)
            {
                // The network list is reloaded before the window is shown here, the reverse of
                // OpenNetworkLicenseManager, and IsNlmMode is not set.
                if (type == typeof(NLMViewModel))
                {
                    Nlm.LoadNetworkLicenseList();
                    Nlm.ShowNlmWindow();
                    CurrentContentTemplate = Nlm;
                }

                if (type == typeof(AvailableCheckoutsViewModel))
                {
                    CurrentContentTemplate = new AvailableCheckoutsViewModel(_eventAggregator, _allAppsRepo);
                }

                if (type == typeof(CurrentCheckoutViewModel))
                {
                    CurrentContentTemplate = new CurrentCheckoutViewModel(_eventAggregator);
                }

                if (type == typeof(ClientInfoViewModel))
                {
                    ClientInfoViewModel = new ClientInfoViewModel(_eventAggregator, _clientInfoProvider);
                    CurrentContentTemplate = ClientInfoViewModel;
                }

                if (type == typeof(ActivationViewModel))
                {
                    CurrentContentTemplate = this;
                }
            }
        }

        /// <summary>
        /// Opens local licence management on this screen: both lists are reloaded, management mode
        /// is set, and the network, advanced and free-tool modes are cleared.
        /// </summary>
        public void ManageLicenses()
        {
            _licenseListViewModel.LoadAllActiveLicenses();
            _nlm.LoadNetworkLicenseList();
            IsLicenseManagementMode = true;
            IsNlmMode = false;
            IsAdvancedOptionsMode = false;
            IsFreeToolRegistration = false;
            CurrentContentTemplate = this;
        }

        /// <summary>
        /// Copies the network view model's current licences into a new list, so later additions or
        /// removals there do not alter the returned list.
        /// </summary>
        public List<LicenseListItemModel> GetNetworkLicenses()
        {
            return Nlm.NetworkLicenses.ToList();
        }

        /// <summary>
        /// Maps an activation key and its features to products. When the standalone key information
        /// holds the key, compared after lowercasing both sides, the product GUIDs of every
        /// matching entry are combined and products are chosen by GUID and feature; otherwise
        /// products are found by the feature short names alone.
        /// </summary>
        public List<ProductModel> GetProductsBeingActivated(string activationKey, List<string> features)
        {
            List<ProductModel> productsBeingActivated = null;
            
            // Loaded on each call, so the lookup below uses the key information as it stands now.
            _activatedAppsRepository.LoadStandaloneKeysProductInformation();
            if (_activatedAppsRepository.LinensesInformation?.LicsKeysInfos?.Any(x => x.Code.ToLower() == activationKey.ToLower()) == true)
            {
                List<string> productGuids = _activatedAppsRepository.LinensesInformation?.LicsKeysInfos?.FindAll(x => x.Code.ToLower() == activationKey.ToLower())?.SelectMany(x => x.Guids)?.ToList();
                productsBeingActivated = _allAppsRepo.AllProducts.GetProductsByProductGuidsAndFeatures(productGuids, features, checkProductList: true);
            }
            else
            {
                productsBeingActivated = _allAppsRepo.AllProducts.GetProductsByAppShortNames(features);
            }

            return productsBeingActivated;
        }
    }
}
