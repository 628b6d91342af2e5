/*
 * Reads a library's XML header through the header provider, then runs one or two IRfaReader passes
 * chosen by reader mode, header age and synchronisation flags. The caller's LibraryReaderArgs are
 * repackaged with the loaded header into one RfaReaderArgs, and that object feeds every pass. Any
 * exception is swallowed, so the caller gets the last result assigned, which starts as Failed.
 */
using Global = BraveNo.Global;
using Utilities = BraveNo.Utilities;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.ElementExtentions;
using BraveNo.Repository.Repositories;
using BelvaTro.SmartBrowser.DAL.LibraryReaders.RfaFilesReader;
using BelvaTro.SmartBrowser.DAL.XmlInformationReaders;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Mui;
using BraveNo.Utilities.AppDomainUtils;

namespace BelvaTro.SmartBrowser.DAL.RfaReaders
{
    /// <summary>
    /// Класс считывателя данных из RFA файлов.
    /// </summary>
    public class LibraryReader : ILibraryReader, IValueProvider<LibraryReaderArgs, RfaReaderResult>
    {
        DocumentContainer _docH;
        IXmlInformationProvider _xmlInfoFiller;
        /// <summary>
        /// Both fields share one interface, so the constructor's argument order alone decides which
        /// instance reads and which synchronises; swapping the arguments swaps the roles.
        /// </summary>
        IRfaReader _rfaReader;
        IRfaReader _rfaSynchronizer;
        IMessageDialogService _messageService;

        public LibraryReader(DocumentContainer docH, IXmlInformationProvider xmlInfoFiller, IRfaReader rfaReader, IRfaReader rfaSynchronizer, IMessageDialogService messageService)
        {
            _docH = docH;
            _xmlInfoFiller = xmlInfoFiller;
            _rfaReader = rfaReader;
            _rfaSynchronizer = rfaSynchronizer;
            _messageService = messageService;
        }

        /// <summary>
        /// Параметры считывания библиотеки.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public RfaReaderResult Provide(LibraryReaderArgs args)
        {
            // Returned as is when the header can't be loaded, when synchronising an old-format
            // library is declined, or when the first pass throws.
            RfaReaderResult readerResult = new RfaReaderResult(ReadStatus.Failed);

            try
            {
                // An existing storage file gets FormState.New and a missing one FormState.Add; the
                // header is always read in XML repository mode.
                XmlInformation librarySettings = _xmlInfoFiller.Provide(new XmlInformationProviderArgs(
                    args.LibLocation.StorageLocation,
                    BraveNo.Utilities.InputOutputUtilities.FileExists(args.LibLocation.StorageLocation) ? BraveNo.Global.FormState.New : BraveNo.Global.FormState.Add,
                    RepositoryMode.Xml));

                if (librarySettings != null)
                {
                    RfaReaderArgs rfaArgs = new RfaReaderArgs(
                        args.LibLocation, args.FamiliesDir, args.ExtraFilesDirectory,
                        librarySettings, args.Config, args.LibrarySynchronizationStatus);

                    if (args.Mode == ReaderMode.Read)
                    {  // Проверка статуса библиотеки.
                        // An old-format header brings up a Yes/No prompt; declining keeps Failed
                        // and runs no reader.
                        if (Revit.SmartBrowser.CommonFunctions.CommonFunctions.CheckIfXmlIsOldVersion(librarySettings))
                        {  // Если статус "старая библиотека" (без указания применяемого стиля)
                            if (_messageService.ShowYesNoDialog(ConfigAppDomain.GetComponentDisplayName(), string.Format(SmartBrowserMui.GetString("messageOldVersionSynchronize"), args.LibLocation.StorageLocation, ConfigAppDomain.GetComponentDisplayName()), MessageDialogResult.Yes) == MessageDialogResult.Yes)
                            {
                                // The plain reader runs only after the synchroniser reports
                                // Success; otherwise the synchroniser's own result is returned.
                                readerResult = _rfaSynchronizer.Provide(rfaArgs);
                                if (readerResult.State == ReadStatus.Success)
                                    readerResult = _rfaReader.Provide(rfaArgs);
                            }
                        }
                        else  // Если статус "библиотека с указанием применяемого стиля".
                            readerResult = _rfaReader.Provide(rfaArgs);
                    }
                    else
                    {  // Если был выполнен сброс настроек библиотеки.
                        // Any mode other than Read always synchronises first, with no prompt and
                        // no header-age check.
                        readerResult = _rfaSynchronizer.Provide(rfaArgs);

                        // The WithHeaderChange flag adds a plain read whose result replaces the
                        // synchroniser's, whatever state that one had.
                        if (args.LibrarySynchronizationStatus.HasFlag(LibraryStatus.WithHeaderChange))
                            readerResult = _rfaReader.Provide(rfaArgs);
                    }
                }
            }
            catch { }

            return readerResult;
        }
    }
}
