using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.UI;
using BelvaTro.SmartBrowser.DAL.LibraryReaders.RfaFilesReader;
using BelvaTro.SmartBrowser.DAL.RfaReaders;
using BelvaTro.SmartBrowser.DAL.XmlInformationReaders;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.Progress;
using BraveNo.ElementExtentions;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Repositories;
using BraveNo.Repository.Repositories.Implementations;
using BelvaTro.SmartBrowser.UI.ViewModels.LibraryInformation;

namespace Tests.Browser
{
    /// <summary>
    /// A temp folder of stand-in family files (the host stand-in's model format) and the browser's
    /// library reader over it, with dialogs answered and recorded.
    /// </summary>
    public class BrowserLibraryFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "browser-" + Guid.NewGuid());
        public string Families => Path.Combine(Root, "Families");
        public string Previews => Path.Combine(Root, "Previews");
        public string LibraryFile => Path.Combine(Root, "Library.xml");
        public readonly Messages Dialogs = new Messages();
        public readonly DocumentContainer DocH = new DocumentContainer(new UIApplication(new Autodesk.Revit.ApplicationServices.Application()));

        public BrowserLibraryFixture()
        {
            Directory.CreateDirectory(Families);
            Directory.CreateDirectory(Previews);
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }

        /// <summary>
        /// A family file with one Width (length) parameter and a type per width.
        /// </summary>
        public string WriteFamily(string relativePath, string category, params int[] widths)
        {
            string path = Path.Combine(Families, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new XElement("model", new XAttribute("kind", "family"), new XAttribute("units", "METRIC"),
                new XElement("element", new XAttribute("class", "Family"), new XAttribute("id", 10), new XAttribute("name", Path.GetFileNameWithoutExtension(path)),
                    new XElement("property", new XAttribute("name", "FamilyBuiltInCategory"), new XAttribute("value", category))),
                new XElement("familyParameter", new XAttribute("name", "Width"), new XAttribute("storage", "Double"), new XAttribute("parameterType", "Length"), new XAttribute("instance", "false")),
                new XElement("familyParameter", new XAttribute("name", "Mark"), new XAttribute("storage", "String"), new XAttribute("instance", "true")),
                widths.Select(w => new XElement("familyType", new XAttribute("name", w + " mm"),
                    new XElement("value", new XAttribute("parameter", "Width"), new XAttribute("value", w))))).Save(path);
            return path;
        }

        public LibraryLocation Location => new LibraryLocation(LibraryFile)
        {
            FamiliesLocations = new List<string> { Families },
            ExtraFilesLocations = new List<string> { Previews }
        };

        /// <summary>
        /// Reads (Read) or synchronises (Output) the library as the options window does.
        /// </summary>
        public RfaReaderResult Run(ReaderMode mode, bool create3DDwf = false)
        {
            var repositories = new FamiliesXmlLibraryRepositoryFactory();
            var reader = new LibraryReader(DocH, new Header(),
                new RfaFamilyReader(DocH, Dialogs, new Progress(), repositories),
                new RfaFamilySynchronizer(DocH, Dialogs, new Progress(), repositories), Dialogs);
            var config = new BrowserLibrariesConfiguration { Create3DDwf = create3DDwf, Create3DDwfOnSynchronization = create3DDwf };
            return reader.Provide(new LibraryReaderArgs(mode, Location, Families, Previews, config, LibraryStatus._undefined));
        }

        /// <summary>
        /// The header saved again, as its dialog (over XmlInformationProvider's repository) does
        /// when the library is read a second time.
        /// </summary>
        public void SaveHeader()
        {
            var header = new FileInformationViewModel(Dialogs, new XmlFileRepository<XmlInformation>(LibraryFile,
                new XmlPartialReader<XmlInformation>(LibraryFile, "XmlInformation"), new XmlInformationDefaultFactory()) { Mode = RepositoryMode.Xml }, BraveNo.Global.FormState.New);
            header.ViewLoaded();
            header.OkCommand.Execute(null);
        }

        /// <summary>
        /// The texts a window shows: of its controls, their context menus and grid column headers.
        /// </summary>
        public static IEnumerable<string> Texts(System.Windows.Forms.Control control) =>
            new[] { control.Text }
                .Concat((control as System.Windows.Forms.DataGridView)?.Columns.Cast<System.Windows.Forms.DataGridViewColumn>().Select(c => c.HeaderText) ?? new string[0])
                .Concat(control.ContextMenuStrip?.Items.Cast<System.Windows.Forms.ToolStripItem>().Select(i => i.Text) ?? new string[0])
                .Concat(control.Controls.Cast<System.Windows.Forms.Control>().SelectMany(Texts));

        /// <summary>
        /// A text that is a resource key shown as it is (no text found for it).
        /// </summary>
        public static bool IsBareKey(string text) =>
            System.Text.RegularExpressions.Regex.IsMatch(text ?? "", "^(Form|button|menuItem|message|label|column_|globalCaption|comboBoxItem)[A-Z0-9_]");

        public Families Load() => new FamiliesXmlLibraryRepositoryFactory().Construct(Location).Load();

        public class Header : IXmlInformationProvider
        {
            public XmlInformation Provide(XmlInformationProviderArgs args) =>
                new XmlInformation { Version = "5.0", CompanyName = "Test", PersonCreated = "tester" };
        }

        public class Messages : IMessageDialogService
        {
            public readonly List<string> Shown = new List<string>();
            public MessageDialogResult ShowOkDialog(string title, string text, MessageDialogResult result = MessageDialogResult.Ok) { Shown.Add(text); return MessageDialogResult.Ok; }
            public MessageDialogResult ShowYesNoDialog(string title, string text, MessageDialogResult result = MessageDialogResult.Yes) { Shown.Add(text); return MessageDialogResult.Yes; }
            public MessageDialogResult ShowYesNoCancelDialog(string title, string text, MessageDialogResult result = MessageDialogResult.Yes) { Shown.Add(text); return MessageDialogResult.Yes; }
            public MessageDialogResult ShowOkCancelDialog(string title, string text, MessageDialogResult result = MessageDialogResult.Ok) { Shown.Add(text); return MessageDialogResult.Ok; }
        }

        public class Progress : IProgressDialogService
        {
            private bool _shown;
            public void Show(string caption, bool topMost) { _shown = true; }
            public void Show(bool topMost) { _shown = true; }
            public void Hide() { _shown = false; }
            public void Hide(bool close) { _shown = false; }
            public void ProgressInit(int steps) { }
            public void ProgressNext() { }
            public bool IsShown() => _shown;
            public void BringToFront() { }
            public void ProgressMargue() { }
            public void ShowCancelButton() { }
            public void SetComment(string comment) { }
            public bool WasTerminatedByUser() => false;
        }
    }
}
