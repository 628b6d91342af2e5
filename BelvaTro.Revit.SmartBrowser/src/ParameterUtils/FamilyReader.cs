/*
 * Builds and maintains an XML catalogue of Revit family files. ReadFamilies loads the catalogue
 * from _XML and offers to synchronize an outdated one first. It then analyses each input path not
 * yet listed and appends the result. SynchriniseFamilies drops entries whose files are gone and
 * re-updates the rest. Both runs attach DialogWindowsManager to UIApp.DialogBoxShowing for the
 * batch, drive the shared progress bar with a cancel button and hand per-file work to a fresh
 * FamilyUtility. They write the catalogue at index checkpoints (WhenToSerialize) and once at the
 * end.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelvaTro.Revit.SmartBrowser.CgTraderWeb;
using BelvaTro.Revit.SmartBrowser.CommonFunctions;
using BelvaTro.Revit.SmartBrowser.LoggerUtilities;
using BelvaTro.Revit.SmartBrowser.ModifyManager;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace BelvaTro.Revit.SmartBrowser.ParameterUtils
{
    public class FamilyReader
    {
        /// <summary>
        /// The input set of family file paths for ReadFamilies. SynchriniseFamilies does not read
        /// it, so the synchronizing reader built in CheckForSynchronizationAppliance passes null.
        /// </summary>
        private HashSet<string> _rfaFilePaths;
        private string _rootFolder;
        private string _rootPath;
        /// <summary>
        /// Path of the catalogue XML that each run loads at its start and writes back to.
        /// </summary>
        private string _XML;

        /// <summary>
        /// Passed through to FamilyUtility.AnalizeFamily and UpdateFamily for each file.
        /// </summary>
        public bool ExportDwfx { get; set; }
        /// <summary>
        /// Must be set: both runs return false when it is null, and they attach and detach the
        /// dialog handler on it.
        /// </summary>
        public UIApplication UIApp { get; set; }

        /// <summary>
        /// Handed, together with RootPath, to each FamilyUtility that InitializeFamilyUtility
        /// creates.
        /// </summary>
        public string RootFolder
        {
            get => _rootFolder;
            set => _rootFolder = value;
        }

        public string RootPath
        {
            get => _rootPath;
            set => _rootPath = value;
        }

        public HashSet<string> RfaFilePath
        {
            get => _rfaFilePaths;
            set => _rfaFilePaths = value;
        }

        /// <summary>
        /// Assigned to FamilyUtility.PngDwfxLocation at the start of each run.
        /// </summary>
        private string _pngDwfxFolder;

        /// <summary>
        /// The loop index at which the next intermediate save happens; each checkpoint raises it by
        /// AddToWhenToSerialize. CorrectSWhenToSerilize clamps both values for short lists. The
        /// changes stay on this instance, so a second run on the same reader starts from the
        /// adjusted values.
        /// </summary>
        public int WhenToSerialize = 100;
        public int AddToWhenToSerialize = 100;

        public FamilyReader(UIApplication uiApp, string XMLFilePath, HashSet<string> rfaFilePaths, string rootFolder, string rootPath, bool exportDwfx, string pngDwfxFolder)
        {
            UIApp = uiApp;
            _XML = XMLFilePath;
            _rfaFilePaths = rfaFilePaths;
            _rootFolder = rootFolder;
            _rootPath = rootPath;
            ExportDwfx = exportDwfx;
            _pngDwfxFolder = pngDwfxFolder;
        }

        /// <summary>
        /// Asks whether to synchronize the outdated catalogue at path. On Yes it runs
        /// SynchriniseFamilies on a second reader with no input paths, empty root folders and no
        /// DWFX export. It returns true only if that run succeeds and was not stopped from the
        /// progress bar. No, a missing file or an exception gives false; an exception also shows an
        /// error box first.
        /// </summary>
        private bool CheckForSynchronizationAppliance(string path, Families families)
        {
            var result = false;
            if (MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageOldVersionSynchronize"), path,
                    CurrentComponent.Component.DisplayName), CurrentComponent.Component.DisplayName,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    if (!string.IsNullOrEmpty(path) && InputOutputUtilities.FileExists(path))
                    {
                        var updater = new FamilyReader(UIApp, path, null, "", "", false, "");
                        var isTerminated = false;
                        if (updater.SynchriniseFamilies(ref isTerminated, false,false,false,false) && !isTerminated)
                            result = true;
                    }
                }
                catch (System.Exception e)
                {
                    MessageBox.Show(
                        "Synchronization error:\n" + e.Message,
                        CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return result;
        }

        private void CallUpdate()
        {

        }

        /// <summary>
        /// Adds families from the input set to the catalogue. It returns false without UIApp or
        /// input paths, if synchronization is declined or fails, if the header form is cancelled,
        /// or if the final save throws. Otherwise it returns true after the summary box, even when
        /// the user stopped the run.
        /// </summary>
        public bool ReadFamilies()
        {
            if (UIApp != null && _rfaFilePaths != null && _rfaFilePaths.Count > 0)
            {
                var existingPaths = new List<string>();

                var fams = GetExistingFamilies(_XML, ref existingPaths);

                var createXMLInformation = true;
                if (fams != null && fams.Family != null &&
                    fams.Family.Count > 0 && CommonFunctions.CommonFunctions.CheckIfXmlIsOldVersion(fams.XmlInformation))
                {
                    // An outdated catalogue that has entries must be synchronized first. Declining
                    // aborts before the dialog handler is attached.
                    if (!CheckForSynchronizationAppliance(_XML, fams))
                        return false;

                    try
                    {
                        fams.Family.Clear();
                    }
                    catch
                    {

                    }
                    // Reloads from disk so the loop works on the synchronized catalogue.
                    // existingPaths is reassigned only if the reloaded file still has entries;
                    // otherwise it keeps the earlier list. The header form block below is then
                    // skipped.
                    fams = GetExistingFamilies(_XML, ref existingPaths);
                    createXMLInformation = false;
                }

                // Attached for the whole batch; each later return detaches it first.
                UIApp.DialogBoxShowing += DialogWindowsManager.Application_DialogBoxShowing;

                if (createXMLInformation)
                {
                    var xmlInformation = fams.XmlInformation;
                    // fams is never null here, because GetExistingFamilies creates an empty
                    // catalogue when needed. The header form therefore appears only when the file
                    // has no XmlInformation, and cancelling it returns false.
                    if (fams == null || fams != null && fams.XmlInformation == null)
                    {
                        if (!XmlInformationDataFill(ref xmlInformation))
                        {
                            UIApp.DialogBoxShowing -= DialogWindowsManager.Application_DialogBoxShowing;
                            return false;
                        }
                    }
                    fams.XmlInformation = xmlInformation;
                }

                var total = _rfaFilePaths.Count;
                var added = 0;
                var failed = 0;

                // With total 30, the checkpoint index becomes 29 (the last index) and the step
                // becomes 30. With total 250 the defaults stay, so intermediate saves fall on
                // indexes 100 and 200.
                CorrectSWhenToSerilize(total);

                Ac.ProgressBar.Progress.Show(Ac.Mui.Localization.GetString("messageReadingData"), true);
                Ac.ProgressBar.Progress.ProgressMargue();
                Ac.ProgressBar.Progress.ShowCancelButton();

                // A fresh utility for this run; DisposeThumCreator is called on it after the loop.
                var ufFamily = InitializeFamilyUtility(total);
                ufFamily.PngDwfxLocation = _pngDwfxFolder;
                var isToSerialize = false;

                for (var n = 0; n < total; n++)
                {
                    // ElementAt walks the set from its start on each call, and the order is the
                    // set's enumeration order.
                    var el = _rfaFilePaths.ElementAt(n);
                    try
                    {
                        if (!Ac.ProgressBar.Progress.IsVisible)
                        {
                            Ac.ProgressBar.Progress.BringToFront();
                        }
                    }
                    catch { }

                    // A missing file only updates the progress text. It counts as neither added
                    // nor failed, and it skips the cancel check and the checkpoint for this index.
                    if (!InputOutputUtilities.FileExists(el))
                    {
                        Ac.ProgressBar.Progress.SetComment((n + 1) + "/" + total + " " + el + "\nFile not found");
                    }
                    else
                    {
                        if (Ac.ProgressBar.Progress.IsShown)
                            Ac.ProgressBar.Progress.SetComment((n + 1) + "/" + total + " " + el);

                        // Paths already in the catalogue are matched as exact strings and skipped
                        // without being opened.
                        if (!existingPaths.Contains(el))
                        {
                            LoggingUtilities.WriteToLogFileMessage(Ac.Mui.Localization.GetString("messageOpeningFile"), el);
                            var isFailed = false;
                            // A null result adds nothing. isFailed is counted separately, so a
                            // file can be neither added nor failed.
                            var f = ufFamily.AnalizeFamily(el, ref isFailed, ExportDwfx, null, false, "", "", true, false, true);

                            if (f != null)
                            {
                                f.XMLVersion = SBGlobalConstants.XML_Version;
                                fams.Family.Add(f);
                                isToSerialize = true;
                                added++;
                            }
                            if (isFailed)
                                failed++;
                        }
                        // Stopping from the progress bar leaves the loop. Families analysed so far
                        // are still saved after it, because isToSerialize stays true.
                        if (Ac.ProgressBar.Progress.IsShown && Ac.ProgressBar.Progress.WasTerminatedByUser)
                        {
                            Ac.ProgressBar.Progress.Hide(true);
                            break;
                        }
                        if (n == WhenToSerialize)
                        {
                            var serializeFails = 0;
                            var serialized = false;
                            var failMessage = string.Empty;
                            // Makes up to three attempts; the body runs only while new entries
                            // remain unsaved.
                            while (isToSerialize && !serialized && serializeFails < 3)
                            {
                                try
                                {
                                    if (isToSerialize && fams != null && fams.Family != null && fams.Family.Count > 0)
                                    {
                                        ApplicationData.SerializeXmlWithPath(fams, _XML);
                                        isToSerialize = false;
                                        serialized = true;
                                    }
                                }
                                catch (System.Exception exception)
                                {
                                    failMessage = exception.Message;
                                    serializeFails++;
                                }
                            }

                            // After three failures the user chooses. Yes keeps isToSerialize true,
                            // so the next checkpoint or the final save tries again. Any other
                            // answer gives up on saving and ends the loop; the method still shows
                            // the summary and returns true.
                            if (isToSerialize && serializeFails > 2 && MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageSerializationError"), failMessage),
                                    CurrentComponent.Component.DisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Error) != DialogResult.Yes)
                            {
                                isToSerialize = false;
                                break;
                            }
                            // Advances even when nothing needed saving, for example from 100 to
                            // 200.
                            WhenToSerialize += AddToWhenToSerialize;
                        }
                    }
                }
                if (Ac.ProgressBar.Progress.IsShown)
                    Ac.ProgressBar.Progress.Hide(true);

                ufFamily?.DisposeThumCreator();
                UIApp.DialogBoxShowing -= DialogWindowsManager.Application_DialogBoxShowing;
                // Writes only if something was added after the last successful checkpoint.
                if (isToSerialize && fams != null && fams.Family != null && fams.Family.Count > 0)
                {
                    try
                    {
                        ApplicationData.SerializeXmlWithPath(fams, _XML);
                    }
                    catch (System.Exception e)
                    {
                        MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageSaveError"), e.Message),
                            CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // By this point the handler is already detached and the utility disposed,
                        // so this return needs no further cleanup.
                        return false;
                    }
                }

                // Counts against all input paths, including those skipped as already listed or
                // missing; for example, 3 new of 10 paths gives 3/10.
                var strMessage = added + "/" + total + Ac.Mui.Localization.GetString("messageElementsWereAddedSuccessfully");
                if (failed > 0)
                    strMessage += "\n" + string.Format(Ac.Mui.Localization.GetString("messageFailedToOpen"), failed);

                MessageBox.Show(strMessage, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Removes entries whose files are gone, then updates the rest. Returns false without
        /// UIApp, with an empty catalogue, if the details form is cancelled, or on Cancel at the
        /// permission prompt. wasTerminated is
        /// assigned only after those early returns.
        /// </summary>
        public bool SynchriniseFamilies(ref bool wasTerminated, bool deleteBackups, bool updateThumbnails,bool onlyRemoveFromXML, bool newFileAdditionWillbeProceedNext)
        {
            if (UIApp != null)
            {
                var existingPaths = new List<string>();
                // The returned catalogue always has a non-null Family list, so reading Count below
                // is fine.
                var fams = GetExistingFamilies(_XML, ref existingPaths);

                if (fams != null && fams.Family.Count > 0)
                {
                    var needToUpdateXMLVerion = false;
                    // The version is only stamped into the header when the catalogue is saved.
                    if (fams.XmlInformation == null || fams.XmlInformation != null && fams.XmlInformation.Version != SBGlobalConstants.XML_Version)
                        needToUpdateXMLVerion = true;

                    if (fams.XmlInformation == null)
                    {
                        var xmlInformation = fams.XmlInformation;
                        // The header form runs only when the file has no header at all.
                        if (!XmlInformationDataFill(ref xmlInformation))
                            return false;
                        fams.XmlInformation = xmlInformation;
                    }

                    UIApp.DialogBoxShowing += DialogWindowsManager.Application_DialogBoxShowing;

                    var total = fams.Family.Count;
                    var updated = 0;
                    var ufFamily = InitializeFamilyUtility(total);
                    ufFamily.PngDwfxLocation = _pngDwfxFolder;

                    Ac.ProgressBar.Progress.Show(Ac.Mui.Localization.GetString("messageReadingData"), true);
                    Ac.ProgressBar.Progress.ProgressMargue();
                    Ac.ProgressBar.Progress.ShowCancelButton();

                    CorrectSWhenToSerilize(total);

                    var isNewUpdated = false;
                    var skipPermissionMessage = false;
                    var cancellationSelected = false;
                    wasTerminated = false;
                    var noPermissionsFolders = new List<string>();
                    var foldersCheckedForWritePermissions = new List<string>();
                    var notFoundCount = 0;
                    var notFoundFamilies = new List<oFamily>();
                    // Missing files are gathered first, so removing them does not shift indexes
                    // while the list is being walked.
                    for (var n = 0; n < total; n++)
                    {
                        if (fams.Family[n] != null && !InputOutputUtilities.FileExists(fams.Family[n].Path))
                            notFoundFamilies.Add(fams.Family[n]);
                    }
                    if (notFoundFamilies != null && notFoundFamilies.Count > 0)
                    {
                        notFoundCount = notFoundFamilies.Count;
                        foreach (var notFoundFamily in notFoundFamilies)
                        {
                            if (deleteBackups)
                            {
                                FamilyUtility.DeleteBackupFiles(notFoundFamily.Path);
                            }

                            InputOutputUtilities.DeleteFile(notFoundFamily.PNGPath);
                            InputOutputUtilities.DeleteFile(notFoundFamily.DWFXPath);
                            // Along with the entry, its thumbnail and DWFX files are deleted.
                            // RemoveAll drops every entry that shares the path.
                            fams.Family.RemoveAll(a => a.Path == notFoundFamily.Path);
                        }

                        // This early exit is reached only when at least one file was missing; with
                        // none missing, onlyRemoveFromXML has no effect and the update loop runs.
                        // It saves even when every entry was removed, leaving an empty catalogue,
                        // which the final save at the end would not write.
                        if (notFoundCount == total || onlyRemoveFromXML)
                        {
                            if (needToUpdateXMLVerion)
                            {
                                if (fams.XmlInformation == null)
                                {
                                    fams.XmlInformation = new XmlInformation();
                                }

                                fams.XmlInformation.Version = SBGlobalConstants.XML_Version;
                            }

                            ApplicationData.SerializeXmlWithPath(fams, _XML);


                            if (Ac.ProgressBar.Progress.IsShown)
                                Ac.ProgressBar.Progress.Hide(true);

                            if (!newFileAdditionWillbeProceedNext)
                                MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageRemovedElementsFromLibrary"), notFoundCount, total), ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Information);

                            UIApp.DialogBoxShowing -= DialogWindowsManager.Application_DialogBoxShowing;

                            return true;
                        }
                        else
                        {
                            // Shrinks the bound to the remaining entries so that fams.Family[n]
                            // stays in range; for example, 12 entries with 2 missing leaves 10.
                            total = fams.Family.Count;
                        }
                    }

                    for (var n = 0; n < total; n++)
                    {
                        if (fams.Family[n] != null)
                        {
                            var filepath = fams.Family[n].Path;
                            if (!skipPermissionMessage)
                            {
                                // Write access is checked only for entries whose thumbnail path is
                                // unset or points to a file missing on disk.
                                if (string.IsNullOrEmpty(fams.Family[n].PNGPath) ||
                                    (!string.IsNullOrEmpty(fams.Family[n].PNGPath) && !InputOutputUtilities.FileExists(fams.Family[n].PNGPath)))
                                {
                                    var dir = Path.GetDirectoryName(fams.Family[n].Path);
                                    // A folder that passes the check is added to
                                    // foldersCheckedForWritePermissions and not checked again. A
                                    // folder that fails is not recorded, so the next entry in it
                                    // prompts again unless Yes was chosen.
                                    if (!foldersCheckedForWritePermissions.Contains(dir))
                                    {
                                        if (!noPermissionsFolders.Contains(dir) && !ApplicationData.CheckWritePermissionsInApplicationDataFolder(dir))
                                        {
                                            if (Ac.ProgressBar.Progress.IsShown)
                                                Ac.ProgressBar.Progress.Hide(false);

                                            var res = MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageNoPermissionsForSave"), dir) + "\n" + Ac.Mui.Localization.GetString("messagePNGDWFWillNotBeSaved") + "\n" + Ac.Mui.Localization.GetString("messageSkipMessage"),
                                                CurrentComponent.Component.DisplayName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information);

                                            // Yes turns off all further permission checks for the
                                            // run. No continues with this entry. Cancel leaves the
                                            // loop, after which nothing is saved, no summary is
                                            // shown and false is returned.
                                            if (res == DialogResult.Yes)
                                            {
                                                skipPermissionMessage = true;
                                            }
                                            else if (res == DialogResult.Cancel)
                                            {
                                                Ac.ProgressBar.Progress.Hide(true);
                                                cancellationSelected = true;
                                                break;
                                            }

                                            if (!Ac.ProgressBar.Progress.IsShown)
                                                Ac.ProgressBar.Progress.Show(false);
                                        }
                                        else
                                        {
                                            foldersCheckedForWritePermissions.Add(dir);
                                        }
                                    }

                                }
                            }
                            try
                            {
                                if (!Ac.ProgressBar.Progress.IsVisible)
                                {
                                    Ac.ProgressBar.Progress.BringToFront();
                                }
                            }
                            catch { }
                            // An entry whose file is gone gets only a progress note: no update, no
                            // cancel check, no checkpoint and no backup deletion.
                            if (!InputOutputUtilities.FileExists(filepath))
                            {
                                Ac.ProgressBar.Progress.SetComment((n + 1) + "/" + total + " " + filepath + "\nFile not found");
                            }
                            else
                            {
                                if (Ac.ProgressBar.Progress.IsShown)
                                    Ac.ProgressBar.Progress.SetComment((n + 1) + "/" + total + " " + filepath);

                                var isNew = false;
                                var fam = fams.Family[n];
                                // UpdateFamily receives the entry by ref. Only a true result with
                                // a non-null family replaces the entry and counts as updated.
                                if (ufFamily.UpdateFamily(ref fam, ExportDwfx, updateThumbnails, false) && fam != null)
                                {
                                    fams.Family[n] = fam;
                                    updated++;
                                    isNew = true;
                                    isNewUpdated = true;
                                }
                                // Stopping sets wasTerminated and leaves the loop. Updates made so
                                // far are still saved below, and the method returns true.
                                if (Ac.ProgressBar.Progress.IsShown && Ac.ProgressBar.Progress.WasTerminatedByUser)
                                {
                                    Ac.ProgressBar.Progress.Hide(true);
                                    wasTerminated = true;
                                    break;
                                }

                                // isNew is per entry, so a checkpoint writes only if the entry at
                                // that exact index was updated; the index advances either way. For
                                // example, with 250 entries and entry 100 unchanged, nothing is
                                // written until index 200 or the end.
                                if (n == WhenToSerialize)
                                {
                                    var serializeFails = 0;
                                    var serialized = false;
                                    var failMessage = string.Empty;
                                    while (isNew && !serialized && serializeFails < 3)
                                    {
                                        try
                                        {
                                            if (isNew && fams != null && fams.Family != null && fams.Family.Count > 0)
                                            {
                                                ApplicationData.SerializeXmlWithPath(fams, _XML);
                                                isNew = false;
                                                serialized = true;
                                            }
                                        }
                                        catch (System.Exception exception)
                                        {
                                            failMessage = exception.Message;
                                            serializeFails++;
                                        }
                                    }

                                    // Declining after three failed attempts ends the loop, but
                                    // isNewUpdated stays true, so the final save below still tries
                                    // once more.
                                    if (isNew && serializeFails > 2 && MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageSerializationError"), failMessage),
                                            CurrentComponent.Component.DisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Error) != DialogResult.Yes)
                                    {
                                        isNew = false;
                                        break;
                                    }
                                    WhenToSerialize += AddToWhenToSerialize;
                                }

                                // Runs for every existing entry the loop reaches, whether or not
                                // it was updated.
                                if (deleteBackups)
                                {
                                    FamilyUtility.DeleteBackupFiles(fams.Family[n].Path);
                                }
                            }
                        }
                    }
                    UIApp.DialogBoxShowing -= DialogWindowsManager.Application_DialogBoxShowing;
                    // Needs at least one update or one removed missing entry.
                    if (!cancellationSelected && (isNewUpdated || notFoundCount > 0) && fams != null && fams.Family != null && fams.Family.Count > 0)
                    {
                        if (needToUpdateXMLVerion)
                        {
                            if (fams.XmlInformation == null)
                            {
                                fams.XmlInformation = new XmlInformation();
                            }

                            fams.XmlInformation.Version = SBGlobalConstants.XML_Version;
                        }

                        // This save is not in a try block. An exception from it leaves the method,
                        // and CheckForSynchronizationAppliance reports it as a synchronization
                        // error.
                        ApplicationData.SerializeXmlWithPath(fams, _XML);
                    }

                    if (Ac.ProgressBar.Progress.IsShown)
                        Ac.ProgressBar.Progress.Hide(true);

                    if (!cancellationSelected && !newFileAdditionWillbeProceedNext)
                    {
                        // Counts against the entries left after removal; for example, 2 of 12
                        // missing and 7 updated gives 7/10.
                        var strMessage = updated + "/" + fams.Family.Count + Ac.Mui.Localization.GetString("messageElementsWereUpdatedSuccessfully");
                        if (notFoundCount > 0)
                        {
                            strMessage += "\n" + string.Format(Ac.Mui.Localization.GetString("messageRemovedElementsFromLibrary"), notFoundCount, fams.Family.Count);
                        }

                        MessageBox.Show(strMessage, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    ufFamily?.DisposeThumCreator();
                    // A stop from the progress bar still returns true; here only Cancel at the
                    // permission prompt returns false.
                    return !cancellationSelected;
                }
            }
            return false;
        }


        /// <summary>
        /// Shows the catalogue header form modally. Only on OK does it replace xmlInformation with
        /// the form's object and return true. Any other result leaves the argument unchanged and
        /// returns false.
        /// </summary>
        public static bool XmlInformationDataFill(ref XmlInformation xmlInformation, bool modifyInformation = false, string formCaption = "", bool showEdit = false, string buttonOkText = "", bool disableOk = false, bool disablePersonModifiedField = false)
        {
            var formXmlInformation = new FormXMLInformation();
            if (!string.IsNullOrEmpty(formCaption))
                formXmlInformation.Text = formCaption;
            if (!string.IsNullOrEmpty(buttonOkText))
                formXmlInformation.ButtonOK.Text = buttonOkText;
            formXmlInformation.ShowEdit = showEdit;
            // A null header opens the form in creation mode with the created date set to now. The
            // person-modified box is disabled unless showEdit is set.
            if (xmlInformation == null)
            {
                formXmlInformation.CreatingNewXML = true;

                if (!showEdit)
                    formXmlInformation.TextBoxPersonModified.Enabled = false;
                formXmlInformation.TextBoxDateCreated.Text = Functions.GetTimestampWithHoursAndMinutes(System.DateTime.Now, false);
            }
            else
            {
                // An existing header is loaded into the form. The person-created and company boxes
                // are locked unless showEdit is set.
                formXmlInformation.CreatingNewXML = false;
                formXmlInformation.XmlInformation = xmlInformation;
                formXmlInformation.AssignInitialData();
                if (!showEdit)
                {
                    formXmlInformation.TextBoxPersonCreated.Enabled = false;
                    formXmlInformation.TextBoxCompanyName.Enabled = false;
                }
            }

            // Makes the form read-only: OK and every field are disabled, whatever the earlier
            // settings were.
            if (disableOk)
            {
                formXmlInformation.ButtonOK.Enabled = false;
                formXmlInformation.TextBoxCompanyName.Enabled = false;
                formXmlInformation.TextBoxPersonCreated.Enabled = false;
                formXmlInformation.TextBoxPersonModified.Enabled = false;
                formXmlInformation.TextBoxDateCreated.Enabled = false;
                formXmlInformation.TextBoxDateModified.Enabled = false;
                formXmlInformation.TextBoxShortDescription.Enabled = false;
                formXmlInformation.RichTextBoxDescription.Enabled = false;
            }

            if (disablePersonModifiedField)
            {
                formXmlInformation.TextBoxPersonModified.Enabled = false;
            }

            if (formXmlInformation.ShowDialog() == DialogResult.OK)
            {
                xmlInformation = formXmlInformation.XmlInformation;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Each run gets its own utility carrying the item count and both roots. Callers then set
        /// PngDwfxLocation and dispose its thumbnail creator at the end.
        /// </summary>
        private FamilyUtility InitializeFamilyUtility(int count)
        {
            return new FamilyUtility(UIApp)
            {
                Count = count,
                RootFolder = RootFolder,
                RootPath = RootPath
            };
        }

        /// <summary>
        /// For count 30, both fields become 30, then the index is clamped to 29 so the one
        /// checkpoint falls on the last item. For count 250 nothing changes. The second clamp also
        /// lowers an index already raised by earlier checkpoints, for example 300 with count 250
        /// becomes 249.
        /// </summary>
        private void CorrectSWhenToSerilize(int count)
        {
            if (count < WhenToSerialize)
            {
                WhenToSerialize = count;
                AddToWhenToSerialize = count;
            }

            if (WhenToSerialize > count - 1)
            {
                WhenToSerialize = count - 1;
            }
        }

        /// <summary>
        /// Loads the catalogue at XML and never returns null. A null result from
        /// OpenFamiliesLibraryFromPath yields an empty Families, and a null Family list is replaced
        /// by an empty one.
        /// </summary>
        public static Families GetExistingFamilies(string XML, ref List<string> existingPaths)
        {
            var fams = FamiliesUtils.OpenFamiliesLibraryFromPath(XML, false);
            if (fams == null)
                fams = new Families();
            if (fams != null && fams.Family != null && fams.Family.Count > 0)
            {
                try
                {
                    // Collects the distinct paths of the listed families. If any entry is null,
                    // fam.Path throws and the list falls back to empty. With no entries,
                    // existingPaths stays as the caller passed it.
                    existingPaths = fams.Family.Select(fam => fam.Path).Distinct().ToList();
                }
                catch
                {
                    existingPaths = new List<string>();
                }
            }

            if (fams.Family == null)
                fams.Family = new List<oFamily>();
            return fams;
        }
    }
}
