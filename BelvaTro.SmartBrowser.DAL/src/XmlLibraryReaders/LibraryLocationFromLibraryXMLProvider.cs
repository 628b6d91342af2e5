/*
 * Lets the user pick a library XML file in a file dialog and turns it into a new LibraryLocation.
 * The injected reader lists the root and external folder pairs in the chosen file. Each distinct
 * root becomes a families location, and each distinct external folder that exists becomes an extra
 * files location. A file already registered, or one giving no folders, shows a message dialog and
 * returns null, as does cancelling the dialog.
 */
namespace BelvaTro.SmartBrowser.DAL.XmlLibraryReaders
{
    using BraveNo.Common.ValueProviders.Interfaces;
    using BraveNo.CommonControls.UI.DialogService;
    using BelvaTro.SmartBrowser.Models.BrowserSettings;
    using BraveNo.Utilities;
    using BraveNo.Utilities.AppDomainUtils;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using BelvaTro.SmartBrowser.Mui;

    public class LibraryLocationFromLibraryXMLProvider : IExistingLibraryLocationProvider
    {
        readonly IMessageDialogService _messageDialogService;
        readonly IValueProvider<string, List<RootAndExternalDir>> _xmlRootAndExternalFoldersReader;
        public LibraryLocationFromLibraryXMLProvider(IMessageDialogService messageDialogService, IValueProvider<string, List<RootAndExternalDir>> xmlRootAndExternalFoldersReader)
        {
            this._messageDialogService = messageDialogService;
            this._xmlRootAndExternalFoldersReader = xmlRootAndExternalFoldersReader;
        }
        public LibraryLocation Provide(LibraryLocationFromLibraryXMLProviderArgs args)
        {
            OpenFileDialog oFD = new OpenFileDialog();
            // A blank or nonexistent initial directory leaves the dialog at its default folder.
            if (!string.IsNullOrWhiteSpace(args.InitialDir) && Directory.Exists(args.InitialDir))
            {
                oFD.InitialDirectory = args.InitialDir;
            }
            oFD.Multiselect = false;
            oFD.Filter = "XML files (*.xml)|*.xml|All files| *.*";
            if (oFD.ShowDialog() == DialogResult.OK)
            {
                // A null or empty list means the file gave no usable folders and leads to the
                // message below.
                var roots = this._xmlRootAndExternalFoldersReader.Provide(oFD.FileName);
                if (!CollectionUtils.IsNullOrEmptyIList(roots))
                {
                    // The duplicate check compares StorageLocation with the chosen file name by
                    // exact, case-sensitive string equality.
                    if (args.ExistingLibraryLocations == null || !args.ExistingLibraryLocations.Any(x => x.StorageLocation == oFD.FileName))
                    {
                        LibraryLocation lib = new(oFD.FileName);
                        foreach (var rr in roots)
                        {
                            // Roots shared by several families are added once, e.g. pairs (A, X)
                            // and (A, Y) give one families location A, and extras X and Y if those
                            // folders exist.
                            if (!lib.FamiliesLocations.Any(x => x == rr.Root))
                            {
                                lib.FamiliesLocations.Add(rr.Root);
                            }
                            if (!lib.ExtraFilesLocations.Any(x => x == rr.External) && InputOutputUtilities.DirectoryExists(rr.External))
                            {
                                lib.ExtraFilesLocations.Add(rr.External);
                            }
                        }
                        return lib;
                    }
                    else
                    {
                        // The message names the library by its file name without extension.
                        _messageDialogService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(), string.Format(
                            SmartBrowserMui.GetString("messageLibraryIsAlreadyAvailble", ""),
                            Path.GetFileNameWithoutExtension(oFD.FileName)));
                    }
                }
                else
                {
                    _messageDialogService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(), string.Format(
                    SmartBrowserMui.GetString("messageFileDoesNotContainAnyValidDirectoryWithFamilies", ""),
                    oFD.FileName)); ;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Holds one family's root folder and the folder that holds its preview files.
    /// </summary>
    public class RootAndExternalDir
    {
        public string Root { get; set; }
        public string External { get; set; }
    }
}
