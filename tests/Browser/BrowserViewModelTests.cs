using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Revit.UI;
using BelvaTro.SmartBrowser.BusinessLogic.SmartBrowserViewModelsProviders;
using BelvaTro.SmartBrowser.DAL.XmlInformationReaders;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Repositories;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.Factory;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.Repositories;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.BrowserTreeOrganizer;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.HelperViewModels;
using BelvaTro.SmartBrowser.UI.ViewModels.OptionsViewModel;
using BraveNo.Common.Excecutors.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Utilities.AppDomainUtils;
using Prism.Events;
using Xunit;

namespace Tests.Browser
{
    /// <summary>
    /// The dockable browser's view models as its composition root joins them, on a library read
    /// from stand-in family files.
    /// </summary>
    public class BrowserViewModelTests : IDisposable
    {
        private readonly BrowserLibraryFixture _lib = new BrowserLibraryFixture();

        public void Dispose() => _lib.Dispose();

        /// <summary>
        /// Runs the host's queued work at once.
        /// </summary>
        public class Executor : IExecutor<Action>
        {
            public UIApplication UiApp { get; set; }
            public void Execute(Action task) => task();
        }

        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(50);
            Assert.True(done());
        }

        [Fact]
        public void The_browser_lists_the_libraries_builds_and_filters_the_tree_and_finds_a_family_by_a_parameter_value()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            _lib.WriteFamily("Narrow door.rfa", "OST_Doors", 600);
            _lib.WriteFamily("Wide door.rfa", "OST_Doors", 700, 900);
            _lib.WriteFamily("Window.rfa", "OST_Windows", 1200);
            _lib.Run(ReaderMode.Read);
            LibraryLocation library = _lib.Location, other = new LibraryLocation(Path.Combine(_lib.Root, "Other.xml"));
            var settings = new BrowserLibrariesConfiguration { AvailableLibraries = new List<LibraryLocation> { other, library }, ActiveLibraryID = library.ID };
            string treeFile = ApplicationData.GetFileName("BrowserTreeFiltersConfiguration.xml", false);
            byte[] kept = File.Exists(treeFile) ? File.ReadAllBytes(treeFile) : null;
            File.Delete(treeFile); // the default tree: by category
            try
            {
                var ea = new EventAggregator();
                var exec = new Executor { UiApp = _lib.DocH.UiApp };
                var progress = new BrowserLibraryFixture.Progress();
                var tree = new FamiliesTreeViewModel(SmartBrowserType.Free, _lib.DocH, ea, exec, _lib.Dialogs, progress,
                    new BrowserTreeOrganizerViewModel(SmartBrowserType.Free, _lib.DocH, ea, exec, _lib.Dialogs, progress, new FilterFactoryDisplayModelRepository(_lib.DocH)),
                    new FilterTreeSearcherFactory<oFamily>());
                var list = new FamilyListViewModel(SmartBrowserType.Free, _lib.DocH, ea, exec, _lib.Dialogs, progress);
                var selected = new SelectedFamilyViewModel(SmartBrowserType.Free, _lib.DocH, ea, exec, _lib.Dialogs, progress, null);
                var search = new FamilySearchViewModel(SmartBrowserType.Free, _lib.DocH, ea, exec, _lib.Dialogs, progress,
                    new FamilyValueGetterModelRepository(), new SearchModelRepository(), new FamilyModelSearcherFactory(), new FamilyTypeModelSearcherFactory(), new SearchSettings());
                var configuration = new SmartBrowserLibraresConfigurationProvider(SmartBrowserType.Free, null,
                    new RepositoryAsSimpleProvider<BrowserLibrariesConfiguration>(settings), null);
                var main = new SmartBrowserMainViewModel(SmartBrowserType.Free, ea, exec, _lib.DocH, _lib.Dialogs, progress, null, null,
                    configuration, new FamiliesXmlLibraryRepositoryFactory(), null, tree, list, selected, search, null, null);

                main.ViewLoaded();
                Assert.Equal(new[] { "Other", "Library" }, main.FamilyRepositories.Select(r => r.Name));
                Assert.Equal(library.ID, main.SelectedFamilyRepository.LibLocation.ID);

                // The tree is built off the UI thread; its first branch shows every family.
                WaitFor(() => tree.Nodes != null && list.Families?.Count == 3);
                var categories = tree.Nodes.Single().Children;
                Assert.Equal(new[] { "Doors", "Windows" }, categories.Select(n => n.Name));
                tree.SelectedNodes.Add(categories[0]);
                Assert.Equal(new[] { "Narrow door", "Wide door" }, list.Families.Select(f => f.FamilyName).OrderBy(n => n));
                // Searching the tree's text keeps the matching branch only.
                tree.SearchCriteria = "wind";
                Assert.Equal(new[] { "Windows" }, tree.Nodes.Single().Children.Select(n => n.Name));

                // Parameter "Width" greater than 800: the families, then the matching types.
                search.ValueGetter = search.ValueGetters.Single(g => g.Name == "Parameter Name");
                search.SearchFilter = search.SearchFilters.Single(f => f.Name == "Equals");
                search.SearchCriteria = "Width";
                search.InnerSearchFilter = search.SearchFilters.Single(f => f.Name == "Is greater than");
                search.InnerSearchCriteria = "800";
                search.SearchCommand.Execute(null);
                Assert.Equal(new[] { "Wide door", "Window" }, list.Families.Select(f => f.FamilyName).OrderBy(n => n));
                list.Selected = new ObservableCollection<oFamily>(list.Families.Where(f => f.FamilyName == "Wide door"));
                Assert.Equal("Wide door", selected.SelectedFamily.FamilyName);
                Assert.Equal(new[] { "900 mm" }, selected.Types.Select(t => t.Name));
            }
            finally
            {
                File.Delete(treeFile);
                if (kept != null) File.WriteAllBytes(treeFile, kept);
            }
        }

        [Fact]
        public void The_tree_organizer_offers_the_predefined_levels_for_a_library_without_type_parameters()
        {
            _lib.WriteFamily("Chair.rfa", "OST_Furniture");
            _lib.Run(ReaderMode.Read);
            var repository = new LibraryRepositoryViewModel(_lib.Location, new FamiliesXmlLibraryRepositoryFactory().Construct(_lib.Location));
            repository.Load(true);
            var organizer = new BrowserTreeOrganizerViewModel(SmartBrowserType.Free, _lib.DocH, new EventAggregator(), new Executor(), _lib.Dialogs,
                new BrowserLibraryFixture.Progress(), new FilterFactoryDisplayModelRepository(_lib.DocH));

            organizer.ChangeRepository(repository);
            Assert.NotNull(organizer.TreeFilterFactories);
            Assert.Contains(organizer.TreeFilterFactories, f => f.GUID == FilterFactoryDisplayModelRepository.CategoryFilterFactoryGUID);
        }

        [Fact]
        public void The_options_add_an_existing_library_back_it_up_and_delete_it()
        {
            _lib.WriteFamily("Door.rfa", "OST_Doors", 600);
            _lib.Run(ReaderMode.Read);
            // Read a second time: its header dialog saves the header again.
            _lib.SaveHeader();
            string copyFolder = Path.Combine(_lib.Root, "Copy");
            Directory.CreateDirectory(copyFolder);
            string copy = Path.Combine(copyFolder, "Company.xml");
            File.Copy(_lib.LibraryFile, copy);
            LibraryLocation library = _lib.Location;
            var repository = new RepositoryAsSimpleProvider<BrowserLibrariesConfiguration>(
                new BrowserLibrariesConfiguration { AvailableLibraries = new List<LibraryLocation> { library }, ActiveLibraryID = library.ID });
            var options = new OptionsMainVM(SmartBrowserType.Free, repository, null, _lib.Dialogs, new PickedLibrary(copy), null, null, null);
            options.ViewLoaded();
            Assert.Equal(library.ID, options.ActiveLibraryLocation.ID);

            // Add: the picked library's family folders come from its file.
            options.SelectExistingCommand.Execute(null);
            var settings = repository.Load();
            LibraryLocation added = settings.AvailableLibraries.Single(l => l.StorageLocation == copy);
            Assert.Equal(new[] { _lib.Families }, added.FamiliesLocations);
            Assert.Equal(added.ID, settings.ActiveLibraryID);
            Assert.Equal(copy, options.ActiveLibraryLocation.StorageLocation);

            // Back up: BackUp_<name>.xml beside it becomes a library of its own.
            options.MakeBackupCommand.Execute(null);
            string backup = Path.Combine(copyFolder, "BackUp_Company.xml");
            Assert.True(File.Exists(backup));
            Assert.Equal(new[] { _lib.LibraryFile, copy, backup }, settings.AvailableLibraries.Select(l => l.StorageLocation));
            Assert.Equal(backup, options.ActiveLibraryLocation.StorageLocation);

            // Delete: the file and its entry go.
            options.DeleteCommand.Execute(null);
            Assert.False(File.Exists(backup));
            Assert.Equal(new[] { _lib.LibraryFile, copy }, settings.AvailableLibraries.Select(l => l.StorageLocation));
            Assert.Equal(library.ID, settings.ActiveLibraryID);
            // Its confirmations (backup, delete) show texts, no bare keys.
            Assert.Contains("Make a backup copy of the library?", _lib.Dialogs.Shown);
            Assert.DoesNotContain(_lib.Dialogs.Shown, BrowserLibraryFixture.IsBareKey);
        }

        [Fact]
        public void The_company_librarys_description_is_opened_for_editing()
        {
            _lib.WriteFamily("Door.rfa", "OST_Doors", 600);
            _lib.Run(ReaderMode.Read);
            var description = new DescriptionDialog();
            var company = new CompanyLibraryRepositoryVM(null, null, description, _lib.Dialogs) { ActiveLibraryLocation = _lib.Location };
            company.ShowEditDescriptionCommand.Execute(null);
            Assert.Equal(BraveNo.Global.FormState.Edit, description.Mode);
        }

        /// <summary>
        /// The library description dialog (WPF), which notes the mode it is opened in.
        /// </summary>
        private class DescriptionDialog : IXmlInformationProvider
        {
            public BraveNo.Global.FormState? Mode;
            public XmlInformation Provide(XmlInformationProviderArgs args) { Mode = args.UiMode; return null; }
        }

        [Fact]
        public void The_ribbon_toggle_shows_the_browser_pane_and_hides_it_again()
        {
            var uiApp = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
            var id = new DockablePaneId(Guid.NewGuid());
            new UIControlledApplication(uiApp).RegisterDockablePane(id, "Smart Family Browser", new HiddenPane());
            BelvaTro.SmartBrowser.Commands.cSmartBrowserVisibilityToggle.SmartBrowserDockDockablePaneId = id;
            var toggle = new BelvaTro.SmartBrowser.Commands.cSmartBrowserVisibilityToggle();
            toggle.Start(uiApp);
            Assert.True(uiApp.GetDockablePane(id).IsShown());
            toggle.Start(uiApp);
            Assert.False(uiApp.GetDockablePane(id).IsShown());
        }

        /// <summary>
        /// A pane set up as the browser's (hidden at first).
        /// </summary>
        private class HiddenPane : IDockablePaneProvider
        {
            public void SetupDockablePane(DockablePaneProviderData data) { data.VisibleByDefault = false; }
        }

        /// <summary>
        /// The library a user picks in the file dialog, read as the options' provider reads it.
        /// </summary>
        private class PickedLibrary : IExistingLibraryLocationProvider
        {
            private readonly string _file;
            public PickedLibrary(string file) { _file = file; }

            public LibraryLocation Provide(LibraryLocationFromLibraryXMLProviderArgs args)
            {
                var lib = new LibraryLocation(_file);
                foreach (RootAndExternalDir dir in new XmlRootAndExternalFoldersReader().Provide(_file))
                {
                    if (!lib.FamiliesLocations.Contains(dir.Root)) lib.FamiliesLocations.Add(dir.Root);
                }
                return lib;
            }
        }
    }
}
