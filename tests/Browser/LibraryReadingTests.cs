using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BelvaTro.SmartBrowser.DAL.LibraryReaders.LibraryControllers;
using BelvaTro.SmartBrowser.DAL.LibraryReaders.RfaFilesReader;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.DAL.XmlLibraryStatusProviders;
using BelvaTro.SmartBrowser.Models;
using Xunit;

namespace Tests.Browser
{
    public class LibraryReadingTests : IDisposable
    {
        private readonly BrowserLibraryFixture _lib = new BrowserLibraryFixture();

        public void Dispose() => _lib.Dispose();

        [Fact]
        public void A_folder_is_read_into_a_new_library_and_a_file_that_is_no_family_is_reported_and_skipped()
        {
            string door = _lib.WriteFamily(Path.Combine("Doors", "Single.rfa"), "OST_Doors", 600, 800);
            _lib.WriteFamily("Window.rfa", "OST_Windows", 1200);
            File.WriteAllText(Path.Combine(_lib.Families, "Broken.rfa"), "not a model");

            Assert.Equal(ReadStatus.Success, _lib.Run(ReaderMode.Read, create3DDwf: true).State);

            var library = _lib.Load();
            Assert.Equal("5.0", library.XmlInformation.Version);
            Assert.Equal(new[] { "Single", "Window" }, library.Family.Select(f => f.FamilyName).OrderBy(n => n));
            var single = library.Family.Single(f => f.FamilyName == "Single");
            Assert.Equal("Doors", single.Category);
            Assert.Equal((int)Autodesk.Revit.DB.BuiltInCategory.OST_Doors, single.CategoryID);
            Assert.Equal(door, single.Path);
            Assert.Equal(_lib.Families, single.RootFolder);
            Assert.Equal(@"Families\Doors", single.ParentFolderName);
            Assert.Equal(new[] { "600 mm", "800 mm" }, single.Types.Select(t => t.Name));
            var width = single.Types[1].Parameters.Single(p => p.ParameterName == "Width");
            Assert.Equal("800", width.ParameterValue);
            Assert.False(width.ParameterIsInstance);
            Assert.True(single.Types[1].Parameters.Single(p => p.ParameterName == "Mark").ParameterIsInstance);
            Assert.True(File.Exists(single.PNGPath));
            Assert.Equal(_lib.Previews, Path.GetDirectoryName(single.PNGPath));
            Assert.True(File.Exists(single.DWFXPath));

            // The file keeps the library format the readers expect.
            XElement family = XDocument.Load(_lib.LibraryFile).Root.Elements("Family").First();
            Assert.Equal("XmlInformation", XDocument.Load(_lib.LibraryFile).Root.Elements().First().Name.LocalName);
            var order = family.Elements().Select(e => e.Name.LocalName).ToList();
            Assert.True(order.IndexOf("RootFolder") < order.IndexOf("DateModified") && order.IndexOf("DateModified") < order.IndexOf("Path")
                && order.IndexOf("Path") < order.IndexOf("PNGPath") && order.IndexOf("PNGPath") < order.IndexOf("DWFXPath"));

            // The broken file is counted as not opened: 2 of 3 added.
            string summary = _lib.Dialogs.Shown.Last();
            Assert.StartsWith("2/3", summary);
            Assert.Contains("1 files could not be opened", summary);

            var categories = new LibraryCategoriesProvider().CollectCategories(library).Result;
            Assert.Equal(new[] { "Doors", "Windows" }, categories.Select(c => c.Name));
            var parameters = new LibraryParametersProvider().CollectLibraryParameters(library).Result;
            Assert.Contains(parameters, p => p.ParameterName == "Width");
        }

        [Fact]
        public void A_synchronisation_updates_a_changed_entry_drops_a_vanished_one_and_a_read_adds_the_new_one()
        {
            string changed = _lib.WriteFamily("Changed.rfa", "OST_Doors", 600);
            string vanished = _lib.WriteFamily("Vanished.rfa", "OST_Doors", 700);
            _lib.WriteFamily("Kept.rfa", "OST_Windows", 900);
            _lib.Run(ReaderMode.Read);
            string vanishedPng = _lib.Load().Family.Single(f => f.Path == vanished).PNGPath;

            _lib.WriteFamily("Changed.rfa", "OST_Doors", 650, 750);
            File.SetLastWriteTime(changed, DateTime.Now.AddMinutes(5));
            File.Delete(vanished);
            _lib.WriteFamily("Added.rfa", "OST_Windows", 1000);

            Assert.Equal(ReadStatus.Success, _lib.Run(ReaderMode.Output).State);
            var library = _lib.Load();
            Assert.Equal(new[] { "Changed", "Kept" }, library.Family.Select(f => f.FamilyName).OrderBy(n => n));
            Assert.Equal(new[] { "650 mm", "750 mm" }, library.Family.Single(f => f.FamilyName == "Changed").Types.Select(t => t.Name));
            Assert.False(File.Exists(vanishedPng));

            Assert.Equal(ReadStatus.Success, _lib.Run(ReaderMode.Read).State);
            Assert.Equal(new[] { "Added", "Changed", "Kept" }, _lib.Load().Family.Select(f => f.FamilyName).OrderBy(n => n));
        }

        [Fact]
        public void The_library_status_flags_outdated_entries_new_files_missing_previews_and_missing_files()
        {
            string door = _lib.WriteFamily("Door.rfa", "OST_Doors", 600);
            _lib.WriteFamily("Window.rfa", "OST_Windows", 900);
            _lib.Run(ReaderMode.Read, create3DDwf: true);
            var status = new XmlLibrarySynchronizationStatusProvider(new XmlFamilyDatePathAndExternalPathReader());
            LibraryStatus Status() => status.Provide(new LibraryStatusProviderArgs(_lib.Location, true));

            Assert.Equal(LibraryStatus._undefined, Status());

            var window = _lib.Load().Family.Single(f => f.FamilyName == "Window");
            File.SetLastWriteTime(door, DateTime.Now.AddMinutes(5));
            _lib.WriteFamily("New.rfa", "OST_Doors", 500);
            File.Delete(window.PNGPath);
            Assert.Equal(LibraryStatus._outDated | LibraryStatus._newFilesFound | LibraryStatus._thumbnailsAreMissingFromDisk, Status());

            _lib.Run(ReaderMode.Output);
            File.Delete(window.DWFXPath);
            Assert.Equal(LibraryStatus._newFilesFound | LibraryStatus._dwfxThumbnailsAreMissingFromDisk, Status());

            File.Delete(door);
            Assert.Equal(LibraryStatus._filesAreMissingFromDisk, Status());
        }
    }
}
