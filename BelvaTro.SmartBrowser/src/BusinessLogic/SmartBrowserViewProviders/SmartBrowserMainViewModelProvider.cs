/*
 * Builds the browser's main view model by creating every service and child view model it depends
 * on and wiring them into one object graph. Provide creates one event aggregator, one document
 * container bound to the executor's UI application, one message dialog service and one progress
 * dialog service. It passes these same instances to the child view models, which therefore share
 * events, document access and dialogs. The browser type given to the constructor is passed to most
 * children, while the options view model is built from Core.SmartBrowserVersion. Each call to
 * Provide returns a new, independent graph, and nothing is cached between calls.
 */
using EldeMex.Menu;
using BraveNo.Common.Excecutors.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.Progress;
using BraveNo.ElementExtentions;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Repositories.Interfaces;
using BelvaTro.SmartBrowser.BusinessLogic.XmlInformationProviders;
using BelvaTro.SmartBrowser.BusinessLogic.SmartBrowserViewModelsProviders;
using BelvaTro.SmartBrowser.BusinessLogic.FamilyLoadManagers;
using BelvaTro.SmartBrowser.DAL;
using BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository;
using BelvaTro.SmartBrowser.DAL.FamilyManagers;
using BelvaTro.SmartBrowser.DAL.LibraryReaders.RfaFilesReader;
using BelvaTro.SmartBrowser.DAL.RfaReaders;
using BelvaTro.SmartBrowser.DAL.XmlInformationReaders;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.DAL.XmlLibraryStatusProviders;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Searching;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Repositories;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.Factory;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.Repositories;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.BrowserTreeOrganizer;
using BelvaTro.SmartBrowser.UI.ViewModels.OptionsViewModel;
using Prism.Events;
using System;
using BelvaTro.SmartBrowser.BusinessLogic.ModifyFamiliesInvokers;
using BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering;

namespace BelvaTro.SmartBrowser.BusinessLogic.SmartBrowserViewProviders
{
    public class SmartBrowserMainViewModelProvider : IProvider<SmartBrowserMainViewModel>
    {
        #region Private Fields

        /// <summary>
        /// Its UiApp feeds the document container, and the executor itself goes to the view models
        /// that run work through it.
        /// </summary>
        private IExecutor<Action> _taskExecutor;
        private SmartBrowserType _browserType;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Only stores its arguments; all construction is deferred to Provide.
        /// </summary>
        public SmartBrowserMainViewModelProvider(SmartBrowserType browserType,
            IExecutor<Action> taskExecutor)
        {
            _browserType = browserType;
            _taskExecutor = taskExecutor;
        }

        #endregion

        #region Public Methods

        public SmartBrowserMainViewModel Provide()
        {
            // One aggregator is shared by the tree, list, selection, search, modify and numbering
            // components and the main view model, so an event published by one reaches the others.
            // Separate instances would leave them unable to hear each other.
            EventAggregator tEventAggreagator =
                new EventAggregator();

            // A single container serves the whole graph, and _taskExecutor.UiApp is read at this
            // point, so it must already be available when Provide runs.
            DocumentContainer tContainer = new DocumentContainer(_taskExecutor.UiApp);

            MessageDialogService tMessageDialogService =
                new MessageDialogService();

            ProgressDialogService tProgressDialogService =
                new ProgressDialogService();

            // The stored library location for this browser type; the configuration provider reads
            // it to choose company or local for the Power types.
            IRepository<BrowserLibraryLocation> tLibtypeRepository =
                new BrowserLibraryLocationRepositoryFactory(_browserType).Construct();

            // These two instances go only to the configuration provider. The options and company
            // folder view models get their own repositories, newly constructed from the same
            // factories.
            IRepository<BrowserLibrariesConfiguration> tLocalRepo = new LibrariesConfigFactory().Construct();
            IRepository<BrowserLibrariesConfiguration> tCompanyRepo = new CompanyLibrariesConfigFactory().Construct();

            // Passed to the main view model; the options view model receives a separate instance
            // built the same way.
            IXmlLibrarySynchronizationStatusProvider tLibSyncrhonizer =
               new XmlLibrarySynchronizationStatusProvider(new XmlFamilyDatePathAndExternalPathReader());

            // One repository factory is shared by the family readers and synchronizers, the modify
            // invoker and the main view model.
            FamiliesXmlLibraryRepositoryFactory tFam = new FamiliesXmlLibraryRepositoryFactory();

            XmlInformationProvider tInfoProvider = new XmlInformationProvider();

            // Built with Core.SmartBrowserVersion instead of _browserType and with its own library
            // reader, location provider, synchronization provider and information provider. It
            // shares only the container, the dialog services and the repository factory with the
            // rest of the graph.
            OptionsMainVM tOptionsView = new OptionsMainVM(
             Core.SmartBrowserVersion,
              new LibrariesConfigFactory().Construct(),
              new BrowserLibraryLocationRepositoryFactory(
                  Core.SmartBrowserVersion).Construct(),
              tMessageDialogService,
              new LibraryLocationFromLibraryXMLProvider(tMessageDialogService,
              new XmlRootAndExternalFoldersReader()),
              new XmlLibrarySynchronizationStatusProvider(new XmlFamilyDatePathAndExternalPathReader()),
              new XmlInformationProvider(),
              new LibraryReader(
                  tContainer,
                  tInfoProvider,
                  new RfaFamilyReader(
                      tContainer,
                      tMessageDialogService,
                      tProgressDialogService,
                      tFam),
                  new RfaFamilySynchronizer(
                      tContainer,
                      tMessageDialogService,
                      tProgressDialogService,
                      tFam),
                  tMessageDialogService));

            // Receives a newly built company configuration repository, not tCompanyRepo, but it
            // shares tInfoProvider and the message dialog service.
            CompanyLibraryRepositoryVM tCompFoldersView = new CompanyLibraryRepositoryVM(
           new CompanyLibrariesConfigFactory().Construct(),
             new LibraryLocationFromLibraryXMLProvider(tMessageDialogService,
               new XmlRootAndExternalFoldersReader()),
           tInfoProvider,
           tMessageDialogService);

            // The main view model uses this provider to read the active library configuration and
            // to set the active library, following the type-based repository selection.
            SmartBrowserLibraresConfigurationProvider tBrowserLibraresConfigurationProvider =
                new SmartBrowserLibraresConfigurationProvider(
                    _browserType,
                    tLibtypeRepository,
                    tLocalRepo,
                    tCompanyRepo);

            LibraryReader tLibraryReader = new LibraryReader(
              tContainer,
              tInfoProvider,
              new RfaFamilyReader(
                  tContainer,
                  tMessageDialogService,
                  tProgressDialogService,
                  tFam
                  ),
              new RfaFamilySynchronizer(
                  tContainer,
                  tMessageDialogService,
                  tProgressDialogService,
                  tFam),
                  tMessageDialogService
              );

            // Passed only to the selected family view model.
            FamilyModelManager tFamilyManager = new FamilyModelManager(
                tContainer,
                tMessageDialogService);

            FilterFactoryDisplayModelRepository tFilterRepository = new FilterFactoryDisplayModelRepository(tContainer);

            // Not handed to the main view model directly; it reaches the graph through the
            // families tree view model, which takes it as its filter organizer.
            BrowserTreeOrganizerViewModel tFilterViewModel = new BrowserTreeOrganizerViewModel(
                _browserType,
                tContainer,
                tEventAggreagator,
                _taskExecutor,
                tMessageDialogService,
                tProgressDialogService,
                tFilterRepository);



            // The searcher factory is typed for oFamily, so the tree's filtering searches work on
            // family nodes.
            FamiliesTreeViewModel tFamilyTree = new FamiliesTreeViewModel(_browserType,
                tContainer,
                tEventAggreagator,
                _taskExecutor,
                tMessageDialogService,
                tProgressDialogService,
                tFilterViewModel,
                new FilterTreeSearcherFactory<oFamily>());

            FamilyListViewModel tListFamily = new FamilyListViewModel(_browserType,
                tContainer,
                tEventAggreagator,
                _taskExecutor,
                tMessageDialogService,
                tProgressDialogService);

            SelectedFamilyViewModel tSelectedFamily = new SelectedFamilyViewModel(_browserType,
                 tContainer,
                tEventAggreagator,
                _taskExecutor,
                tMessageDialogService,
                tProgressDialogService,
                tFamilyManager);

            // Gets new value getter, search model repositories, searcher factories and a default
            // SearchSettings on every Provide, so search settings do not carry over between
            // graphs.
            FamilySearchViewModel tTypeSearchViewModel = new FamilySearchViewModel(
                _browserType,
                tContainer,
                tEventAggreagator,
                _taskExecutor,
                tMessageDialogService,
                tProgressDialogService,
                new FamilyValueGetterModelRepository(),
                new SearchModelRepository(),
                new FamilyModelSearcherFactory(),
                new FamilyTypeModelSearcherFactory(),
                new SearchSettings());

            // Shares tInfoProvider and tFam with the rest of the graph, so it uses the same
            // information dialog path and repository factory as the library readers.
            ModifyFamiliesInvoker tModifyFamilies = new ModifyFamiliesInvoker(
                _browserType, tContainer, tEventAggreagator,
                _taskExecutor,
                tMessageDialogService,
                tProgressDialogService,
                tInfoProvider,
                tFam);

            SortMarkFamiliesNumberer tFamiliesNumererer = new SortMarkFamiliesNumberer(
                tContainer,
                tEventAggreagator,
                _taskExecutor,
                tMessageDialogService,
                tProgressDialogService);


            // Arguments are positional: shared services first, then the options and company folder
            // view models, the configuration provider, repository factory and synchronization
            // provider, and finally the child view models. Reordering the same types would wire
            // them to the wrong parameters.
            SmartBrowserMainViewModel tResult = new SmartBrowserMainViewModel(
               _browserType,
                tEventAggreagator,
                _taskExecutor,
                tContainer,
                tMessageDialogService,
                tProgressDialogService,

                tOptionsView,
                tCompFoldersView,

                tBrowserLibraresConfigurationProvider,
                tFam,
                tLibSyncrhonizer,
                tFamilyTree,
                tListFamily,
                tSelectedFamily,
                tTypeSearchViewModel, 
                tModifyFamilies,
                tFamiliesNumererer);

            // The caller owns the returned graph; this provider keeps no reference to it.
            return tResult;
        }

        #endregion
    }
}
