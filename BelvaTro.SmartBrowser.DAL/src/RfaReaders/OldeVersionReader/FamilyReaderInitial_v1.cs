/*
 * Builds and maintains an XML catalogue of Revit family files. ReadFamilies opens each file in a
 * given path set and appends the family it yields; SynchriniseFamilies reopens every listed
 * family, drops entries whose file is gone along with their PNG and DWFX files, and refreshes the
 * rest. Both passes load the catalogue through FamilyReader, attach a Revit dialog handler during
 * the file work, show a cancellable progress bar and save partway at a step held in two instance
 * fields. An old-format catalogue met by ReadFamilies is first synchronised by a second instance,
 * after the user agrees.
 */
namespace BelvaTro.SmartBrowser.DAL.RfaReaders.OldeVersionReader
{
    using System;
    using System.IO;
    using BelvaTro.Revit.SmartBrowser.ParameterUtils;
    using BelvaTro.Revit.SmartBrowser.LoggerUtilities;
    using BelvaTro.Revit.SmartBrowser.CommonFunctions;
    using BraveNo.Utilities.AppDomainUtils;
    using BraveNo.Utilities;
    using System.Collections.Generic;
    using BraveNo.ElementExtentions;
    using BelvaTro.SmartBrowser.Mui;
    using Autodesk.Revit.DB;
    using BelvaTro.SmartBrowser.Models.FamilyLibrary;
    using System.Linq;
    using Autodesk.Revit.UI.Events;
    using BraveNo.CommonControls.UI.DialogService;

    /// <summary>
    /// Старый класс подготовки списка RFA файлов указанной библиотеки. Основание для динамической библиотеки.
    /// Ориентирован на множество Revit-файлов.
    /// </summary>
    public class FamilyReaderInitial_v1
    {
        IMessageDialogService _messageService;

        /// <summary>
        /// Supplies the UI application used for the dialog handler and for each FamilyUtility; both
        /// public passes return false when it is null.
        /// </summary>
        public DocumentContainer _docH { get; set; }

        bool _exportDwfx;

        /// <summary>
        /// Handed to each FamilyUtility as PngDwfxLocation.
        /// </summary>
        string _pngDwfxFolder;

        /// <summary>
        /// This and the next field go unchanged to each FamilyUtility as RootPath and RootFolder.
        /// </summary>
        public string _rootPath;

        public string _rootFolder;

        /// <summary>
        /// Files to add in ReadFamilies; read by position with ElementAt, so the order is the set's
        /// enumeration order and each lookup walks the set from its start.
        /// </summary>
        HashSet<string> _rfaFilePaths;

        /// <summary>
        /// Stamped onto each family read by ReadFamilies, and written as the header version by
        /// SynchriniseFamilies when the stored one is missing or differs.
        /// </summary>
        string _xmlVersion;

        /// <summary>
        /// Catalogue XML path that both passes load from and serialise back to.
        /// </summary>
        string _xml;

        /// <summary>
        /// Loop index for the next intermediate save, moved on by the step below each time it is
        /// reached; both fields are changed by CorrectSWhenToSerilize and the loops and never
        /// reset, so a second pass on one instance starts from what the last pass left.
        /// </summary>
        private int _whenToSerialize = 100;
        private int _addToWhenToSerialize = 100;

        public FamilyReaderInitial_v1(DocumentContainer docH, string xmlVersion, string XMLFilePath, HashSet<string> rfaFilePaths, string rootFolder, string rootPath, bool exportDwfx, string pngDwfxFolder)
        {
            _docH = docH;
            _xmlVersion = xmlVersion;
            _xml = XMLFilePath;
            _rfaFilePaths = rfaFilePaths;
            _rootFolder = rootFolder;
            _rootPath = rootPath;
            _exportDwfx = exportDwfx;
            _pngDwfxFolder = pngDwfxFolder;
        }

        /// <summary>
        /// Проверка применимости синхронизации файлов библиотеки.
        /// </summary>
        /// <returns></returns>
        private bool CheckForSynchronizationAppliance(string path)
        {
            // Stays false unless the user agrees, the path names an existing file and a full
            // synchronisation completes without a progress-bar cancellation.
            bool result = false;

            if (_messageService.ShowYesNoDialog(ConfigAppDomain.GetComponentDisplayName(), string.Format(SmartBrowserMui.GetString("messageOldVersionSynchronize"), path, ConfigAppDomain.GetComponentDisplayName()), MessageDialogResult.Yes) == MessageDialogResult.Yes)
            {  // Если была выбрана команда "Да".
                try
                {  // Запуск процедуры синхронизации файлов библиотеки.
                    if (!string.IsNullOrEmpty(path) && InputOutputUtilities.FileExists(path))
                    {
                        // A fresh instance aimed at the same catalogue with no paths to add, empty
                        // roots and DWFX export off; only the document container and XML version
                        // are shared.
                        FamilyReaderInitial_v1 familyReader = new FamilyReaderInitial_v1(_docH, _xmlVersion, path, null, "", "", false, "");

                        bool _ = false;
                        // All four flags are false: backups are kept, thumbnails aren't forced,
                        // RFA files are reopened and the summary dialog is requested. The local
                        // named _ receives whether the user cancelled from the progress bar.
                        if (familyReader.SynchriniseFamilies(ref _, false, false, false, false))
                        {
                            if (!_)
                                result = true;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Any exception inside the try is reported here and yields false instead of
                    // propagating.
                    _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(), string.Format("Synchronization error:\n{0}", exc.Message), MessageDialogResult.Ok);
                }
            }

            return result;
        }

        /// <summary>
        /// Считывание данных файлов библиотеки.
        /// </summary>
        /// <returns></returns>
        public bool ReadFamilies()
        {
            // With no document container or no paths, nothing is opened and the catalogue is left
            // untouched.
            if (_docH != null && !CollectionUtils.IsNullOrEmpty(_rfaFilePaths))
            {
                // Filled by GetExistingFamilies; paths listed here are passed over in the read
                // loop.
                List<string> skippedRevitFiles = new List<string>();

                // Получение данных файлов библиотеки.
                Families families = FamilyReader.GetExistingFamilies(_xml, ref skippedRevitFiles);

                // Stays true unless the catalogue had to be synchronised, in which case the header
                // that synchronisation saved is kept as reloaded.
                bool willHeaderBeChanged = true;

                // The old-format test runs only on a non-empty catalogue; an empty or missing one
                // goes straight to header handling.
                if (families != null && families.Family != null && families.Family.Count > 0 && CommonFunctions.CheckIfXmlIsOldVersion(families.XmlInformation))
                {  // Если установлен признак старой версии Xml.
                    // A declined, failed or cancelled synchronisation ends the read with false
                    // before any dialog handler is attached.
                    if (!CheckForSynchronizationAppliance(_xml))
                        return false;

                    try
                    {
                        // The in-memory list is emptied and the catalogue reloaded, so reading
                        // continues from what the synchronisation saved.
                        families.Family.Clear();
                    }
                    catch { }

                    families = FamilyReader.GetExistingFamilies(_xml, ref skippedRevitFiles);

                    willHeaderBeChanged = false;
                }

                // The dialog handler stays attached for the whole read loop and is detached before
                // the final save. The early return for a missing header detaches it as well.
                _docH.UiApp.DialogBoxShowing += new EventHandler<DialogBoxShowingEventArgs>(DialogWindowsManager.Application_DialogBoxShowing);

                if (willHeaderBeChanged)
                {
                    // Определить версию приложения.
                    XmlInformation librarySettings = families != null ? families.XmlInformation : null;

                    // A catalogue that doesn't exist yet, or lacks a header, must get one filled
                    // before any file is read.
                    if (families == null || families != null && families.XmlInformation == null)
                    {  // Если дескрипторы файла не найдены (новый файл).

                        if (!FillXmlInformation(ref librarySettings))
                        {
                            _docH.UiApp.DialogBoxShowing -= new EventHandler<DialogBoxShowingEventArgs>(DialogWindowsManager.Application_DialogBoxShowing);
                            return false;
                        }
                    }

                    families.XmlInformation = librarySettings;
                }

                #region Чтение

                // The total includes missing and skipped paths, while the read count covers only
                // families actually appended.
                int revitFilesCount = _rfaFilePaths.Count;
                int revitFilesReadCount = 0;
                int skippedRevitFilesCount = 0;

                // Must run before the loop so the save index fits the path count: 40 paths give
                // index 39 and step 40; 250 paths keep index 100 and step 100, so saves fall at i
                // = 100 and 200.
                CorrectSWhenToSerilize(revitFilesCount);

                Ac.ProgressBar.Progress.Show(SmartBrowserMui.GetString("messageReadingData"), true);
                Ac.ProgressBar.Progress.ProgressMargue();

                Ac.ProgressBar.Progress.ShowCancelButton();

                // One FamilyUtility serves the whole loop; its thumbnail creator is disposed after
                // the loop.
                FamilyUtility fUtility = InitializeFamilyUtility(revitFilesCount);
                fUtility.PngDwfxLocation = _pngDwfxFolder;

                bool mustBeWritten = false;  // Это требуется, чтобы не производить запись, если ничего не изменилось.

                for (int i = 0; i < revitFilesCount; i++)
                {
                    string fItemPath = _rfaFilePaths.ElementAt(i);

                    // Errors while raising the progress window are ignored, so they can't stop the
                    // read.
                    try
                    {
                        if (!Ac.ProgressBar.Progress.IsVisible)
                            Ac.ProgressBar.Progress.BringToFront();
                    }
                    catch { }

                    // A path that no longer exists is shown on the progress bar and skipped, which
                    // also skips the cancel check and the save-index test for that index.
                    if (!InputOutputUtilities.FileExists(fItemPath))
                    {
                        Ac.ProgressBar.Progress.SetComment(string.Format("{0}/{1} {2}\nFile not found", i + 1, revitFilesCount, fItemPath));

                        continue;
                    }
                    else
                    {
                        if (Ac.ProgressBar.Progress.IsShown)
                            Ac.ProgressBar.Progress.SetComment(string.Format("{0}/{1} {2}", i + 1, revitFilesCount, fItemPath));
                    }

                    // Paths that GetExistingFamilies reported as skipped are not reopened.
                    if (!skippedRevitFiles.Contains(fItemPath))
                    {  // Если действующий файл.
                        LoggingUtilities.WriteToLogFileMessage(SmartBrowserMui.GetString("messageOpeningFile"), fItemPath);

                        bool readFailed = false;

                        // A null result adds nothing; readFailed is counted on its own, so one
                        // file can add a family and still count as a failed open.
                        oFamily currentFamily = fUtility.AnalizeFamily(fItemPath, ref readFailed, _exportDwfx);

                        if (currentFamily != null)
                        {
                            currentFamily.XMLVersion = _xmlVersion;

                            // Appended without comparing against entries already in the catalogue.
                            families.Family.Add(currentFamily);

                            mustBeWritten = true;

                            revitFilesReadCount++;
                        }

                        if (readFailed)
                            skippedRevitFilesCount++;
                    }

                    // Cancelling stops the loop, but families read so far are still saved, the
                    // summary still shows and the method returns true.
                    if (Ac.ProgressBar.Progress.IsShown && Ac.ProgressBar.Progress.WasTerminatedByUser)
                    {
                        Ac.ProgressBar.Progress.Hide(true);

                        break;
                    }

                    // Intermediate save: up to three serialisation attempts, made only when
                    // something was appended since the last save; success clears mustBeWritten, so
                    // the final save is skipped unless more is added.
                    if (i == _whenToSerialize)
                    {
                        int serializationFails = 0;
                        bool serializationSuccessed = false;

                        string errorMessage = string.Empty;

                        while (mustBeWritten && (!serializationSuccessed && serializationFails < 3))
                        {  // Пока нет успешной сериализации и количество ошибок сериализации меньше 3.
                            try
                            {
                                if (mustBeWritten && families != null && families.Family != null && families.Family.Count > 0)
                                {
                                    ApplicationData.SerializeXmlWithPath(families, _xml);
                                    mustBeWritten = false;
                                    serializationSuccessed = true;
                                }
                            }
                            catch (Exception exc)
                            {
                                errorMessage = exc.Message;
                                serializationFails++;
                            }
                        }

                        // After three failures the user decides: Yes keeps reading with
                        // mustBeWritten still set, so the final save tries again; any other answer
                        // drops the pending data and ends the loop.
                        if (mustBeWritten && serializationFails > 2)
                        {
                            if (_messageService.ShowYesNoDialog(ConfigAppDomain.GetComponentDisplayName(), string.Format(SmartBrowserMui.GetString("messageSerializationError"), errorMessage), MessageDialogResult.Yes)  != MessageDialogResult.Yes)
                            {
                                mustBeWritten = false;
                                break;
                            }
                        }

                        // The index moves one step whether or not the save succeeded, e.g. from
                        // 100 to 200.
                        _whenToSerialize += _addToWhenToSerialize;
                    }
                }

                if (Ac.ProgressBar.Progress.IsShown)
                    Ac.ProgressBar.Progress.Hide(true);

                if (fUtility != null)
                    fUtility.DisposeThumCreator();

                // Paired with the subscription above; the final save and summary dialog run
                // without the handler.
                _docH.UiApp.DialogBoxShowing -= new EventHandler<DialogBoxShowingEventArgs>(DialogWindowsManager.Application_DialogBoxShowing);
                #endregion

                // The final save needs pending data and a non-empty list; a save error is shown
                // and the method returns false, skipping the summary.
                if (mustBeWritten && families != null && !CollectionUtils.IsNullOrEmptyIList(families.Family))
                {  // если было считано не менее одного файла.
                    #region ЗАПИСЬ ДАННЫХ
                    try
                    {
                        ApplicationData.SerializeXmlWithPath(families, _xml);
                    }
                    catch (Exception exc)
                    {
                        _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(), string.Format(SmartBrowserMui.GetString("messageSaveError"), exc.Message), MessageDialogResult.Ok);
                        return false;
                    }
                    #endregion
                }

                // Сообщить об окончании считывания.
                string resultMessage = string.Format("{0}/{1}{2}", revitFilesReadCount, revitFilesCount, SmartBrowserMui.GetString("messageElementsWereAddedSuccessfully"));

                if (skippedRevitFilesCount > 0)
                    resultMessage += "\n" + string.Format(SmartBrowserMui.GetString("messageFailedToOpen"), skippedRevitFilesCount);

                _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(), resultMessage, MessageDialogResult.Ok);

                // True whether the loop finished, was cancelled, or ended after declined save
                // failures.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Синхронизация данных файлов: удаление пропавших объектов и обновление существующих.
        /// </summary>
        /// <param name="wasTerminated">Прервана пользователем (true) или пройдена (false) синхронизация.</param>
        /// <param name="deleteBackups"></param>
        /// <param name="updateThumbnails"></param>
        /// <param name="onlyRemoveFromXML"></param>
        /// <param name="newFileAdditionWillbeProceedNext">Будет ли далее выполнено добавление новых файлов (сообщения не выводятся).</param>
        /// <param name="showMessage"></param>
        /// <returns>Была ли выполнена перезапись.</returns>
        public bool SynchriniseFamilies(ref bool wasTerminated, bool deleteBackups, bool updateThumbnails, bool onlyRemoveFromXML, bool newFileAdditionWillbeProceedNext, bool showMessage = true)
        {
            // Returns true only when a non-empty catalogue was processed and not cancelled at the
            // write-permission prompt. A missing container or an empty catalogue gives false.
            if (_docH != null)
            {
                List<string> skippedRfaFiles = new List<string>();

                // Получение данных файлов библиотеки.
                Families families = FamilyReader.GetExistingFamilies(_xml, ref skippedRfaFiles);

                if (families != null && !CollectionUtils.IsNullOrEmptyIList(families.Family))
                {
                    #region Определение версии
                    // The stored version is rewritten at save time when the header is missing or
                    // its version differs from _xmlVersion.
                    bool newXmlVersion = false;

                    if (families.XmlInformation == null || families.XmlInformation != null && !families.XmlInformation.Version.Equals(_xmlVersion))
                        newXmlVersion = true;

                    // Runs before the dialog handler is attached, so the false return here needs
                    // no detach.
                    if (families.XmlInformation == null)
                    {  // Если дескрипторы файла не найдены (новый файл).
                        XmlInformation librarySettings = families.XmlInformation;

                        if (!FillXmlInformation(ref librarySettings))
                            return false;

                        families.XmlInformation = librarySettings;
                    }
                    #endregion

                    _docH.UiApp.DialogBoxShowing += new EventHandler<DialogBoxShowingEventArgs>(DialogWindowsManager.Application_DialogBoxShowing);

                    #region Синхронизация наборов

                    // Taken before missing entries are removed and used to size the save index, so
                    // after removals that index can lie past the entries left: 50 entries with 5
                    // removed give index 49 while the loop ends at 44.
                    int itemsCount = families.Family.Count;
                    int itemsUpdatedCount = 0;

                    FamilyUtility fUtility = InitializeFamilyUtility(itemsCount);
                    fUtility.PngDwfxLocation = _pngDwfxFolder;

                    Ac.ProgressBar.Progress.Show(SmartBrowserMui.GetString("messageReadingData"), true);
                    Ac.ProgressBar.Progress.ProgressMargue();

                    Ac.ProgressBar.Progress.ShowCancelButton();

                    CorrectSWhenToSerilize(itemsCount);

                    bool mustBeWritten = false;  // Это требуется, чтобы не производить запись, если ничего не изменилось.
                    // Once the user accepts the missing-permission prompt, later entries skip the
                    // folder check entirely.
                    bool dwfxCreationDisabled = false;  // ОТключение формирования DWFX.
                    // Set by Cancel at the permission prompt; it suppresses the final save and
                    // summary and makes the method return false.
                    bool synchronizationCancelled = false;  // Отмена синхронизации из-за отсутствия прав на запись.

                    // Cleared up front so the caller reads true only after a progress-bar
                    // cancellation in this run.
                    wasTerminated = false;

                    // Folders already found writable, so each is checked only once.
                    List<string> folders = new List<string>();
                    List<string> wrongFolders = new List<string>();

                    int removedFromLibraryCount = 0;

                    List<oFamily> notFoundFamilies = new List<oFamily>();

                    #region Определение ненайденных файлов
                    // Определение Revit-файлов, путь к которым не может быть определен.
                    for (int i = 0; i < itemsCount; i++)
                    {
                        // An entry counts as missing when its RFA path doesn't exist; null entries
                        // are neither counted nor removed.
                        if (families.Family[i] != null && !InputOutputUtilities.FileExists(families.Family[i].Path))
                            notFoundFamilies.Add(families.Family[i]);
                    }
                    #endregion

                    if (notFoundFamilies != null && notFoundFamilies.Count > 0)
                    {  // Если найденные не все Revit-файлы.
                        removedFromLibraryCount = notFoundFamilies.Count;

                        // For each missing entry, backups (if requested), PNG and DWFX files are
                        // deleted and every entry with that path is removed, duplicates included.
                        foreach (oFamily notFoundFamily in notFoundFamilies)
                        {
                            if (deleteBackups)
                                FamilyUtility.DeleteBackupFiles(notFoundFamily.Path);

                            InputOutputUtilities.DeleteFile(notFoundFamily.PNGPath);
                            InputOutputUtilities.DeleteFile(notFoundFamily.DWFXPath);

                            families.Family.RemoveAll(family => family.Path == notFoundFamily.Path);
                        }

                        // E.g. 10 entries all missing, or onlyRemoveFromXML set, saves the pruned
                        // list at once, even if empty, and returns true without opening any RFA
                        // file.
                        if (removedFromLibraryCount == itemsCount || onlyRemoveFromXML)
                        {  // Если не найден ни один файл (поэтому количество удаленных и перечисленных элементов равно),
                            // или вручную требуется удалить только элементы без попыток открыть RFA.

                            if (newXmlVersion)
                            {
                                if (families.XmlInformation == null)
                                    families.XmlInformation = new XmlInformation();

                                families.XmlInformation.Version = _xmlVersion;
                            }

                            // ВЫполняем сериализацию.
                            ApplicationData.SerializeXmlWithPath(families, _xml);

                            if (Ac.ProgressBar.Progress.IsShown)
                                Ac.ProgressBar.Progress.Hide(true);

                            if (!newFileAdditionWillbeProceedNext)
                                _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(), string.Format(SmartBrowserMui.GetString("messageRemovedElementsFromLibrary"), removedFromLibraryCount, itemsCount), MessageDialogResult.Ok);

                            _docH.UiApp.DialogBoxShowing -= new EventHandler<DialogBoxShowingEventArgs>(DialogWindowsManager.Application_DialogBoxShowing);
                            return true;
                        }

                        // The main loop covers only the entries that remain.
                        itemsCount = families.Family.Count;
                    }

                    #region Основной блок обработки
                    for (int i = 0; i < itemsCount; i++)
                    {
                        if (families.Family[i] != null)
                        {
                            string familyPath = families.Family[i].Path;

                            #region Проверка доступа к папкам

                            if (!dwfxCreationDisabled)
                            {
                                // Write access is checked only for entries that have no PNG file
                                // on disk.
                                if (string.IsNullOrEmpty(families.Family[i].PNGPath) ||
                                    !string.IsNullOrEmpty(families.Family[i].PNGPath) && !InputOutputUtilities.FileExists(families.Family[i].PNGPath))
                                {
                                    string currentFolder = Path.GetDirectoryName(families.Family[i].Path);

                                    // A folder that fails the check isn't added to the writable
                                    // list, so answering No brings the prompt back for the next
                                    // entry in that folder.
                                    if (!folders.Contains(currentFolder))
                                    {
                                        if (!wrongFolders.Contains(currentFolder) && !ApplicationData.CheckWritePermissionsInApplicationDataFolder(currentFolder))
                                        {
                                            // The progress bar is hidden for the prompt and shown
                                            // again afterwards unless the run was cancelled.
                                            if (Ac.ProgressBar.Progress.IsShown)
                                                Ac.ProgressBar.Progress.Hide(false);

                                            MessageDialogResult result = _messageService.ShowYesNoCancelDialog(ConfigAppDomain.GetComponentDisplayName(), string.Format(SmartBrowserMui.GetString("messageNoPermissionsForSave"), currentFolder) + "\n" +
                                                SmartBrowserMui.GetString("messagePNGDWFWillNotBeSaved") + "\n" + SmartBrowserMui.GetString("messageSkipMessage"),
                                                MessageDialogResult.Yes);

                                            if (result == MessageDialogResult.Yes)
                                            {
                                                dwfxCreationDisabled = true;
                                            }
                                            else if (result == MessageDialogResult.Cancel)
                                            {
                                                Ac.ProgressBar.Progress.Hide(true);

                                                synchronizationCancelled = true;
                                                break;
                                            }

                                            if (!Ac.ProgressBar.Progress.IsShown)
                                                Ac.ProgressBar.Progress.Show(false);
                                        }
                                        else
                                            folders.Add(currentFolder);
                                    }
                                }
                            }

                            #endregion

                            try
                            {
                                if (!Ac.ProgressBar.Progress.IsVisible)
                                    Ac.ProgressBar.Progress.BringToFront();
                            }
                            catch { }

                            // A file that vanished after pruning is skipped, with no cancel check,
                            // save-index test or backup deletion for that entry.
                            if (!InputOutputUtilities.FileExists(familyPath))
                            {
                                Ac.ProgressBar.Progress.SetComment(string.Format("{0}/{1} {2}\nFile not found", i + 1, itemsCount, familyPath));

                                continue;
                            }
                            else
                            {
                                if (Ac.ProgressBar.Progress.IsShown)
                                    Ac.ProgressBar.Progress.SetComment(string.Format("{0}/{1} {2}", i + 1, itemsCount, familyPath));
                            }

                            bool pngCreated = false;

                            // Синхронизация свойств.
                            oFamily tempFamily = families.Family[i];

                            // UpdateFamily may replace the entry through the ref argument; only a
                            // true result with a non-null family is written back and counted as an
                            // update.
                            if (fUtility.UpdateFamily(ref tempFamily, _exportDwfx, updateThumbnails))
                            {
                                if (tempFamily != null)
                                {
                                    families.Family[i] = tempFamily;

                                    itemsUpdatedCount++;
                                    pngCreated = true;
                                    mustBeWritten = true;
                                }
                            }

                            // A progress-bar cancellation sets wasTerminated and stops the loop;
                            // updates so far are still saved and the method still returns true.
                            if (Ac.ProgressBar.Progress.IsShown && Ac.ProgressBar.Progress.WasTerminatedByUser)
                            {
                                Ac.ProgressBar.Progress.Hide(true);

                                wasTerminated = true;
                                break;
                            }

                            // Unlike ReadFamilies, this save runs only if the entry at this exact
                            // index was updated, and mustBeWritten is left set, so the final save
                            // also writes the catalogue.
                            if (i == _whenToSerialize)
                            {
                                int serializationFails = 0;
                                bool serializationSuccessed = false;

                                string errorMessage = string.Empty;

                                while (pngCreated && (!serializationSuccessed && serializationFails < 3))
                                {  // Пока нет успешной сериализации и количество ошибок сериализации меньше 3.
                                    try
                                    {
                                        if (pngCreated && families != null && families.Family != null && families.Family.Count > 0)
                                        {
                                            ApplicationData.SerializeXmlWithPath(families, _xml);
                                            pngCreated = false;
                                            serializationSuccessed = true;
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        errorMessage = exc.Message;
                                        serializationFails++;
                                    }
                                }

                                // After three failures, any answer but Yes stops the loop;
                                // mustBeWritten is untouched, so the final save below still runs.
                                if (pngCreated && serializationFails > 2)
                                {
                                    if (_messageService.ShowYesNoDialog(ConfigAppDomain.GetComponentDisplayName(), string.Format(SmartBrowserMui.GetString("messageSerializationError"), errorMessage), MessageDialogResult.Yes) != MessageDialogResult.Yes)
                                    {
                                        pngCreated = false;
                                        break;
                                    }
                                }

                                _whenToSerialize += _addToWhenToSerialize;
                            }

                            // Backups are deleted for every existing entry the loop reaches,
                            // updated or not.
                            if (deleteBackups)
                                FamilyUtility.DeleteBackupFiles(families.Family[i].Path);
                        }
                    }

                    _docH.UiApp.DialogBoxShowing -= new EventHandler<DialogBoxShowingEventArgs>(DialogWindowsManager.Application_DialogBoxShowing);

                    // The final save needs no permission-prompt Cancel, an update or a removal,
                    // and a non-empty list; the version is stamped only here, so a run that
                    // changes nothing leaves the stored version as it was.
                    if (!synchronizationCancelled && (mustBeWritten || removedFromLibraryCount > 0) && families != null && families.Family != null && families.Family.Count > 0)
                    {  // если было считано не менее одного файла или удалены ненайденные.
                        #region ЗАПИСЬ ДАННЫХ
                        if (newXmlVersion)
                        {
                            if (families.XmlInformation == null)
                                families.XmlInformation = new XmlInformation();

                            families.XmlInformation.Version = _xmlVersion;
                        }

                        // A serialisation error here isn't caught and leaves the method before the
                        // progress bar is hidden or the summary shown.
                        ApplicationData.SerializeXmlWithPath(families, _xml);
                        #endregion
                    }
                    #endregion

                    if (Ac.ProgressBar.Progress.IsShown)
                        Ac.ProgressBar.Progress.Hide(true);

                    if (!synchronizationCancelled && showMessage && !newFileAdditionWillbeProceedNext)
                    {  // Сообщить об окончании считывания.
                        // The total is the count after removals: 12 entries with 2 missing and 8
                        // updated shows 8/10, followed by the removal line with 2 and 10.
                        string resultMessage = string.Format("{0}/{1}{2}", itemsUpdatedCount, families.Family.Count, SmartBrowserMui.GetString("messageElementsWereUpdatedSuccessfully"));

                        if (removedFromLibraryCount > 0)
                            resultMessage += "\n" + string.Format(SmartBrowserMui.GetString("messageRemovedElementsFromLibrary"), removedFromLibraryCount, families.Family.Count);

                        _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(), resultMessage, MessageDialogResult.Ok);
                    }

                    #endregion

                    if (fUtility != null)
                        fUtility.DisposeThumCreator();

                    // True whether the loop finished or the user cancelled from the progress bar;
                    // only Cancel at the permission prompt gives false.
                    return !synchronizationCancelled;
                }
            }

            return false;
        }

        /// <summary>
        /// Вывод экземпляра класса FamilyUtility.
        /// </summary>
        /// <param name="count">Количество Revit-файлов.</param>
        /// <returns>Экземпляр класса FamilyUtility.</returns>
        private FamilyUtility InitializeFamilyUtility(int count)
        {
            // Binds the utility to the Revit UI application with the file count and both roots;
            // callers set PngDwfxLocation afterwards.
            FamilyUtility fUtility = new FamilyUtility(_docH.UiApp)
            {
                Count = count,
                RootFolder = _rootFolder,
                RootPath = _rootPath
            };

            return fUtility;
        }

        /// <summary>
        /// Заполнение заголовка Xml-файла.
        /// </summary>
        /// <param name="xmlInformation"></param>
        /// <returns></returns>
        private bool FillXmlInformation(ref XmlInformation xmlInformation)
        {
            return false;
        }

        /// <summary>
        /// Корректировка значения для шага записи Xml-файла.
        /// </summary>
        /// <param name="count">Количество Revit-файлов.</param>
        private void CorrectSWhenToSerilize(int count)
        {
            // Fewer files than the current index shrink both index and step to the file count,
            // then the index is clamped to the last loop index: count 40 gives 39 and 40, count
            // 100 gives 99 with step 100, and count 0 gives -1, so no intermediate save occurs.
            if (count < _whenToSerialize)
            {
                _whenToSerialize = count;
                _addToWhenToSerialize = count;
            }

            if (_whenToSerialize > (count - 1))
                _whenToSerialize = count - 1;
        }
    }
}
