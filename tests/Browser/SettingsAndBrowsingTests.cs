using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.Collections;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Factories;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.Factory;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TypesSearching.Repositories;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities.AppDomainUtils;
using BraveNo.Utilities.SerializationUtils;
using Xunit;

namespace Tests.Browser
{
    // Shares the browser's settings files (and the app domain's data folder) with the WinForms start tests.
    [Collection("WinForms")]
    public class SettingsAndBrowsingTests : IDisposable
    {
        private static readonly string[] SettingsFiles = { "BrowserLibrariesConfiguration.xml", "XMLDataLoadConfiguration.xml", "BrowserSettings.xml", "XMLDataLocationFile.xml" };
        private readonly BrowserLibraryFixture _lib = new BrowserLibraryFixture();

        public void Dispose() => _lib.Dispose();

        [Fact]
        public void The_old_settings_files_are_migrated_into_the_new_settings()
        {
            _lib.WriteFamily("Door.rfa", "OST_Doors", 600);
            _lib.Run(ReaderMode.Read);
            _lib.SaveHeader();
            string other = Path.Combine(_lib.Root, "Other.xml");
            File.Copy(_lib.LibraryFile, other);
            var saved = SettingsFiles.ToDictionary(f => f, f => ApplicationData.GetFileName(f, false));
            var kept = saved.Where(f => File.Exists(f.Value)).ToDictionary(f => f.Key, f => File.ReadAllBytes(f.Value));
            try
            {
                foreach (var file in saved.Values) File.Delete(file);
                // The oldest format: the library files and the DWFX option.
                Serializer.SerializeXml(new DataLoadConfigurationFields { Paths = new List<string> { _lib.LibraryFile, Path.Combine(_lib.Root, "gone.xml") }, Path = _lib.LibraryFile, exportDWFX = true },
                    saved["XMLDataLoadConfiguration.xml"]);
                var migrated = new LibrariesConfigFactory().Construct().Load();
                var library = migrated.AvailableLibraries.Single();
                Assert.Equal(_lib.LibraryFile, library.StorageLocation);
                Assert.Equal(new[] { _lib.Families }, library.FamiliesLocations);
                Assert.Equal(new[] { _lib.Previews }, library.ExtraFilesLocations);
                Assert.True(migrated.Create3DDwf);
                Assert.Equal(library.ID, migrated.ActiveLibraryID);

                // The v2 settings, when the oldest file is gone: its active library, the second, stays active.
                File.Delete(saved["XMLDataLoadConfiguration.xml"]);
                Serializer.SerializeXml(new BrowseSettingsv2
                {
                    DeleteBackupsOnSynchronization = true,
                    ActiveLibraryID = "old",
                    AvailableLibraries = new List<LibraryLocationv2> { new LibraryLocationv2 { ID = "other", StorageLocation = other }, new LibraryLocationv2 { ID = "old", StorageLocation = _lib.LibraryFile, FamiliesLocations = new List<string> { _lib.Families, Path.Combine(_lib.Root, "gone") } } }
                }, saved["BrowserSettings.xml"]);
                migrated = new LibrariesConfigFactory().Construct().Load();
                Assert.True(migrated.DeleteBackupsOnSynchronization);
                Assert.Equal(new[] { _lib.Families }, migrated.ActiveLibrary().FamiliesLocations);

                // Once saved, the new settings win over the old files.
                migrated.UpdateThumbnailsOnSynchronization = true;
                new LibrariesConfigFactory().Construct().Save(migrated);
                Assert.True(new LibrariesConfigFactory().Construct().Load().UpdateThumbnailsOnSynchronization);

                // An old location file not marked as from user locations means an external library.
                Serializer.SerializeXml(new XMLLocation { FromUserLocations = false }, saved["XMLDataLocationFile.xml"]);
                Assert.Equal(BrowserLibraryType.External, new BrowserLibraryLocationRepositoryFactory(SmartBrowserType.CompanySmartBrowser).Construct().Load().BrowserLibraryType);
            }
            finally
            {
                foreach (var file in saved) { File.Delete(file.Value); if (kept.ContainsKey(file.Key)) File.WriteAllBytes(file.Value, kept[file.Key]); }
            }
        }

        [Fact]
        public void A_library_tree_is_grouped_and_filtered_by_category_and_by_a_type_parameter()
        {
            _lib.WriteFamily("Narrow door.rfa", "OST_Doors", 600);
            _lib.WriteFamily("Wide door.rfa", "OST_Doors", 900, 600);
            _lib.WriteFamily("Window.rfa", "OST_Windows", 600);
            _lib.Run(ReaderMode.Read);
            var families = _lib.Load().Family;
            ParameterData width = families[0].Types[0].Parameters.Single(p => p.ParameterName == "Width");

            var tree = new FilterableCollection<oFamily>();
            tree.Filter(families, new IFilterFactory<oFamily>[] { new EmptyFilterFactory(), new CategoryFilterFactory(_lib.DocH), new FamilyTypeParameterFilterFactory(_lib.DocH, width) });

            FilterTree<oFamily> root = tree.Single();
            Assert.Equal(new[] { "Doors", "Windows" }, root.InnerFilters.Select(n => n.Filter.TextValue));
            FilterTree<oFamily> doors = root.InnerFilters[0];
            // Grouped by the first type's width.
            Assert.Equal(new[] { "600", "900" }, doors.InnerFilters.Select(n => n.Filter.TextValue));

            Assert.Equal(new[] { "Narrow door", "Wide door" }, tree.GetFiltered(new[] { root.Filter, doors.Filter }).Select(f => f.FamilyName).OrderBy(n => n));
            Assert.Equal(new[] { "Narrow door" }, tree.GetFiltered(new[] { root.Filter, doors.Filter, doors.InnerFilters[0].Filter }).Select(f => f.FamilyName));
            Assert.Empty(tree.GetFiltered(new[] { root.Filter, root.InnerFilters[1].Filter, doors.InnerFilters[1].Filter }));
        }

        [Fact]
        public void Families_are_found_by_name_and_by_a_parameter_value()
        {
            _lib.WriteFamily("Narrow door.rfa", "OST_Doors", 600);
            _lib.WriteFamily("Wide door.rfa", "OST_Doors", 700, 900);
            _lib.WriteFamily("Window.rfa", "OST_Windows", 1200);
            _lib.Run(ReaderMode.Read);
            var families = _lib.Load().Family;
            var getters = new FamilyValueGetterModelRepository().Get();
            var filters = new SearchModelRepository().Get();

            var byName = new SearchModel { SearchCriteria = "DOOR", FamilyValueGetterFactory = getters.Single(g => g.Name == "Family Name"), SearchFilterFactory = filters.Single(f => f.Name == "Contains") };
            Assert.Equal(new[] { "Narrow door", "Wide door" }, new FamilyModelSearcherFactory().Construct(byName).Search(families).Select(f => f.FamilyName).OrderBy(n => n));

            // Parameter Name "Width", then its value greater than 800.
            var parameterName = getters.Single(g => g.Name == "Parameter Name");
            var byValue = new SearchModel
            {
                SearchCriteria = "Width",
                FamilyValueGetterFactory = parameterName,
                SearchFilterFactory = filters.Single(f => f.Name == "Equals"),
                InnerSearch = new SearchModel { SearchCriteria = "800", FamilyValueGetterFactory = parameterName.InnerSearch.FamilyValueGetterFactory, SearchFilterFactory = filters.Single(f => f.Name == "Is greater than") }
            };
            var found = new FamilyModelSearcherFactory().Construct(byValue).Search(families).ToList();
            Assert.Equal(new[] { "Wide door", "Window" }, found.Select(f => f.FamilyName).OrderBy(n => n));
            var wide = found.Single(f => f.FamilyName == "Wide door");
            Assert.Equal(new[] { "900 mm" }, new FamilyTypeModelSearcherFactory().Construct(byValue).Search(wide.Types).Select(t => t.Name));
        }
    }
}
