using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Revit.UI;
using BelvaTro.SmartBrowser;
using BelvaTro.SmartBrowser.BusinessLogic.SmartBrowserViewProviders;
using BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BraveNo.Common.Excecutors.Implementations;
using BraveNo.Utilities.AppDomainUtils;
using Xunit;

namespace Tests.Browser
{
    /// <summary>
    /// 012's start as far as Mono runs it: the pane's view model as its composition root builds it
    /// when the pane loads. The user's browser settings are put back as they were.
    /// </summary>
    [Collection("WinForms")]
    public class DockableBrowserStartTests : IDisposable
    {
        private static readonly string[] SettingsFiles = { "BrowserLibrariesConfiguration.xml", "XMLDataLoadConfiguration.xml", "BrowserSettings.xml", "XMLDataLocationFile.xml", "BrowserTreeFiltersConfiguration.xml" };
        private readonly BrowserLibraryFixture _lib = new BrowserLibraryFixture();
        private readonly Dictionary<string, string> _files = SettingsFiles.ToDictionary(f => f, f => ApplicationData.GetFileName(f, false));
        private readonly Dictionary<string, byte[]> _kept = new Dictionary<string, byte[]>();

        public DockableBrowserStartTests()
        {
            foreach (var file in _files.Where(f => File.Exists(f.Value))) _kept[file.Key] = File.ReadAllBytes(file.Value);
            foreach (string file in _files.Values) File.Delete(file);
        }

        public void Dispose()
        {
            foreach (var file in _files) { File.Delete(file.Value); if (_kept.ContainsKey(file.Key)) File.WriteAllBytes(file.Value, _kept[file.Key]); }
            _lib.Dispose();
        }

        [Fact]
        public void The_pane_lists_the_user_s_libraries_and_shows_the_active_one_s_families()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            _lib.WriteFamily("Door.rfa", "OST_Doors", 600, 900);
            _lib.WriteFamily("Window.rfa", "OST_Windows", 1200);
            _lib.Run(ReaderMode.Read);
            LibraryLocation library = _lib.Location, other = new LibraryLocation(Path.Combine(_lib.Root, "Other.xml"));
            File.Copy(_lib.LibraryFile, other.StorageLocation);
            new LibrariesConfigFactory().Construct().Save(new BrowserLibrariesConfiguration { AvailableLibraries = new List<LibraryLocation> { other, library }, ActiveLibraryID = library.ID });
            var uiApp = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());

            var main = new SmartBrowserMainViewModelProvider(Core.SmartBrowserVersion, new ActionExecutor(uiApp)).Provide();
            main.ViewLoaded();

            Assert.Equal(new[] { "Other", "Library" }, main.FamilyRepositories.Select(r => r.Name));
            Assert.Equal(library.ID, main.SelectedFamilyRepository.LibLocation.ID);
            var list = main.FamiliesListVM;
            for (int i = 0; i < 200 && list.Families?.Count != 2; i++) { uiApp.RaiseIdling(); Thread.Sleep(50); }
            Assert.Equal(new[] { "Door", "Window" }, list.Families.Select(f => f.FamilyName).OrderBy(n => n));
        }
    }
}
