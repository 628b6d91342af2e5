/*
 * Brings a family library's stored repository in line with the family files on disk. Provide loads
 * the repository and first drops entries whose file no longer exists, deleting their PNG and DWFX
 * files and optionally their backups. It then walks the remaining entries, asks about write
 * permission where a thumbnail is missing, updates each family through FamilyUtility, and saves
 * the repository in chunks at the indices tracked by _whenToSerialize. A final save and a summary
 * dialog follow, and Dispose is called before returning.
 */
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.Progress;
using BraveNo.ElementExtentions;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelvaTro.Revit.SmartBrowser.LoggerUtilities;
using BelvaTro.Revit.SmartBrowser.ParameterUtils;
using BelvaTro.SmartBrowser.Mui;

namespace BelvaTro.SmartBrowser.DAL.LibraryReaders.RfaFilesReader
{
    public class RfaFamilySynchronizer : RfaFamilyReader, IDisposable

    {
        /// <summary>
        /// Adds no state of its own; every service and the repository factory are handed to
        /// RfaFamilyReader and used through its fields.
        /// </summary>
        public RfaFamilySynchronizer(DocumentContainer docH, IMessageDialogService messageService,
            IProgressDialogService progressService, IFamiliesXmlLibraryRepositoryFactory repositoryFactory) : base(docH,
            messageService, progressService, repositoryFactory)
        {

        }

        /// <summary>
        /// The result starts as Failed and changes only on specific paths. A null or empty family
        /// list returns Failed with no progress shown, and any exception is logged and the result
        /// reached so far is returned.
        /// </summary>
        public override RfaReaderResult Provide(RfaReaderArgs args)
        {
            var result = new RfaReaderResult(ReadStatus.Failed);
            try
            {
                var repository = _repositoryFactory.Construct(args.LibLocation);
                var families = repository.Load();
                if (!CollectionUtils.IsNullOrEmptyIList(families?.Family))
                {
                    AssignHandlers();
                    families.XmlInformation = args.XmlInfo;
                    int count = families.Family.Count;
                    int updatedCount = 0;
                    // RootFolder is the parent of FamiliesDir; for example "Lib\Families" gives
                    // "Lib".
                    var family_utility = new FamilyUtility(_docH.UiApp)
                    {
                        Count = count,
                        RootFolder = Path.GetDirectoryName(args.FamiliesDir),
                        RootPath = args.FamiliesDir,
                        PngDwfxLocation = args.ExtraFilesDirectory,
                    };
                    _progressService.Show(SmartBrowserMui.GetString("messageReadingData"), true);
                    _progressService.BringToFront();
                    _progressService.ProgressMargue();
                    _progressService.ShowCancelButton();
                    // Runs before the update loop, which compares each index with _whenToSerialize
                    // and advances it by _addToWhenToSerialize after each chunk.
                    CorrectWhenToSerialize(count);
                    bool modificationsMade = false;
                    bool skipPermissionMessage = false;
                    bool noPermissionsToCopyThumbnails = false;
                    List<string> noOkDirs = new();
                    // Caches folders that passed the write-permission check, so each folder is
                    // checked only once per run.
                    List<string> okDirs = new();
                    //Delete not existing families
                    int notExistingCount = 0;
                    // Missing entries are gathered first and removed afterwards, so removal does
                    // not shift the indices of the loop that finds them.
                    List<oFamily> notFullPath = new();
                    for (int i = 0; i < count; i++)
                    {
                        if (families.Family[i] is not null &&
                            !InputOutputUtilities.FileExists(families.Family[i].Path))
                        {
                            notFullPath.Add(families.Family[i]);
                        }
                    }

                    bool showTechnicalMessage = true;
                    if (!CollectionUtils.IsNullOrEmptyIList(notFullPath))
                    {
                        notExistingCount = notFullPath.Count;
                        foreach (var notFoundFamily in notFullPath)
                        {
                            if (args.Config.DeleteBackupsOnSynchronization)
                            {
                                FamilyUtility.DeleteBackupFiles(notFoundFamily.Path);
                            }
                            InputOutputUtilities.DeleteFile(notFoundFamily.PNGPath);
                            InputOutputUtilities.DeleteFile(notFoundFamily.DWFXPath);
                            // Removal is by path, so every entry sharing that path goes, including
                            // duplicates.
                            families.Family.RemoveAll(a => a.Path == notFoundFamily.Path);
                            modificationsMade = true;
                        }

                        // When every entry was missing, the emptied list is saved, the update pass
                        // is skipped and the run ends as Success. For example, 5 entries with 5
                        // missing files give this branch.
                        if (notExistingCount == count)
                        {
                            repository.Save(families);
                            _progressService.Hide(true);
                            if (!args.LibrarySynchronizationStatus.HasFlag(LibraryStatus.IncomingSynchronization))
                            {
                                _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(),
                                    string.Format(SmartBrowserMui.GetString("messageRemovedElementsFromLibrary"), notExistingCount, count));
                            }
                            showTechnicalMessage = false;
                            result = new RfaReaderResult(ReadStatus.Success);
                        }
                        // Refreshes the count so the update loop stays inside the shortened list;
                        // for example, 10 entries with 3 missing leave 7.
                        count = families.Family.Count;
                    }

                    if (showTechnicalMessage)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            if (families.Family[i] is not null)
                            {
                                string familyPath = families.Family[i].Path;
                                //Create extra files if deleted
                                if (!skipPermissionMessage && (string.IsNullOrEmpty(families.Family[i].PNGPath) ||
                                    (!string.IsNullOrEmpty(families.Family[i].PNGPath) &&
                                     !InputOutputUtilities.FileExists(families.Family[i].PNGPath)))
                                )
                                {
                                    // The permission check targets the folder that holds the
                                    // family file itself.
                                    string extraFileDir = Path.GetDirectoryName(families.Family[i].Path);
                                    if (!okDirs.Contains(extraFileDir))
                                    {
                                        if (!noOkDirs.Contains(extraFileDir) &&
                                            !ApplicationData.CheckWritePermissionsInApplicationDataFolder(extraFileDir))
                                        {
                                            _progressService.Hide(false);
                                            MessageDialogResult choice = _messageService.ShowYesNoCancelDialog(
                                                ConfigAppDomain.GetComponentDisplayName(),
                                                string.Format(SmartBrowserMui.GetString("messageNoPermissionsForSave"), extraFileDir)
                                                + "\n" + SmartBrowserMui.GetString("messagePNGDWFWillNotBeSaved")
                                                + "\n" + SmartBrowserMui.GetString("messageSkipMessage"));
                                            // Yes sets skipPermissionMessage, which suppresses this
                                            // check for the rest of the run. No continues, and the
                                            // same folder can be asked about again.
                                            if (choice == MessageDialogResult.Yes)
                                            {
                                                skipPermissionMessage = true;
                                            }
                                            else if (choice == MessageDialogResult.Cancel)
                                            {
                                                // Cancel stops the whole pass and sets a flag that
                                                // suppresses the final save and the summary dialog.
                                                // The result is still Failed at the final check, so
                                                // it becomes Success.
                                                _progressService.Hide(true);
                                                noPermissionsToCopyThumbnails = true;
                                                break;
                                            }
                                            _progressService.Show(false);
                                        }
                                        else
                                        {
                                            // A folder is recorded as good only when its
                                            // permission check passes.
                                            okDirs.Add(extraFileDir);
                                        }
                                    }
                                }
                                _progressService.BringToFront();
                                // A file can disappear between the removal pass and this one; such
                                // an entry is reported on the progress line and left in the list.
                                if (!InputOutputUtilities.FileExists(familyPath))
                                {
                                    // Shows the 1-based position; for example, the third of 7
                                    // families reads "3/7" followed by the path.
                                    _progressService.SetComment((i + 1) + "/" + count + " " + familyPath + "\nFile not found");
                                    continue;
                                }

                                _progressService.SetComment((i + 1) + "/" + count + " " + familyPath);
                                bool modified = false;
                                oFamily fam = families.Family[i];
                                var thumbnailUpdateNeeded = CheckIfThumbnailUpdateNeeded(fam, args);
                                // UpdateFamily takes fam by ref and may replace it. The list slot
                                // is overwritten only when it reports an update and the returned
                                // object is not null.
                                var updateFamily = family_utility.UpdateFamily(ref fam, 
                                    args.Config.Create3DDwfOnSynchronization, 
                                    thumbnailUpdateNeeded, 
                                    args.Config.UpdateThumbnailsOnSynchronization);

                                if (updateFamily && fam is not null)
                                {
                                    families.Family[i] = fam;
                                    updatedCount++;
                                    modified = true;
                                    modificationsMade = true;
                                }
                                // Cancellation is checked after each family. The break still lets
                                // the final save below run for changes made so far, and the
                                // Canceled result is kept.
                                if (_progressService.WasTerminatedByUser())
                                {
                                    _progressService.Hide(true);
                                    result = new RfaReaderResult(ReadStatus.Canceled);
                                    break;
                                }
                                //Serialize one chunk at the time
                                if (i == _whenToSerialize)
                                {
                                    // The save runs only when the family at this chunk index was
                                    // modified. Changes from earlier families in the chunk wait
                                    // for a later chunk or the final save.
                                    int serializeAttemptCount = 0;
                                    bool serialized = false;
                                    string serializationMessage = string.Empty;
                                    // Up to three attempts are made. Each exception keeps its
                                    // message and counts as one attempt, and a successful save
                                    // clears modified.
                                    while (modified && !serialized && serializeAttemptCount < 3)
                                    {
                                        try
                                        {
                                            if (modified && families is not null && families.Family is not null &&
                                                families.Family.Count > 0)
                                            {
                                                repository.Save(families);
                                                modified = false;
                                                serialized = true;
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            serializationMessage = e.Message;
                                            serializeAttemptCount++;
                                        }
                                    }
                                    // After three failed attempts the user is asked. Any answer
                                    // but Yes ends the whole update pass, while Yes carries on
                                    // with later families.
                                    if (modified && serializeAttemptCount > 2)
                                    {
                                        if (_messageService.ShowYesNoDialog(ConfigAppDomain.GetComponentDisplayName(),
                                                string.Format(SmartBrowserMui.GetString("messageSerializationError"), serializationMessage)) != MessageDialogResult.Yes)
                                        {
                                            modified = false;
                                            break;
                                        }
                                    }
                                    // The next chunk index advances even when this chunk's save
                                    // failed.
                                    _whenToSerialize += _addToWhenToSerialize;
                                }

                                // When configured, backups are removed for every entry whose file
                                // exists after it is processed, not only for changed ones.
                                if (args.Config.DeleteBackupsOnSynchronization)
                                {
                                    FamilyUtility.DeleteBackupFiles(families.Family[i].Path);
                                }
                            }
                        }
                        // The final save covers any changes not yet stored. It is skipped after a
                        // permission Cancel or when nothing changed; the non-short-circuit & gives
                        // the same result as && on these bools.
                        if (!noPermissionsToCopyThumbnails & modificationsMade &&
                            !CollectionUtils.IsNullOrEmptyIList(families.Family))
                        {
                            repository.Save(families);
                        }

                        _progressService.Hide(true);
                        // The summary is skipped after a permission Cancel and during incoming
                        // synchronization.
                        if (!noPermissionsToCopyThumbnails &&
                            !args.LibrarySynchronizationStatus.HasFlag(LibraryStatus.IncomingSynchronization))
                        {
                            // Reports updated against remaining entries; for example, 4 updated of
                            // 7 gives "4/7" followed by the success text.
                            var resultText = $"{updatedCount}/{families.Family.Count}{SmartBrowserMui.GetString("messageElementsWereUpdatedSuccessfully")}";
                            if (notExistingCount > 0)
                            {
                                resultText += "\n" + string.Format(SmartBrowserMui.GetString("messageRemovedElementsFromLibrary"),
                                                  notExistingCount,
                                                  families.Family.Count);
                            }
                            _messageService.ShowOkDialog(ConfigAppDomain.GetComponentDisplayName(), resultText);
                        }

                        // Only a still-Failed result is turned into Success, so a user
                        // cancellation stays Canceled.
                        if (result.State == ReadStatus.Failed)
                        {
                            result = new RfaReaderResult(ReadStatus.Success);
                        }
                    }
                    // Reached only when the list was non-empty and no exception occurred.
                    family_utility?.DisposeThumCreator();
                }
            }
            catch (Exception e)
            {
                LoggingUtilities.WriteToLogFile(e.ToString());
            }
            // Runs after both normal completion and a logged exception, before the result is
            // returned.
            Dispose();
            return result;
        }

        /// <summary>
        /// Returns true when the PNG file is missing, or when its folder is neither one of the
        /// library's extra-file locations nor the current extra-files directory. For example, an
        /// existing "Lib\Png\a.png" with ExtraFilesDirectory "Lib\Png" returns false.
        /// </summary>
        private bool CheckIfThumbnailUpdateNeeded(oFamily family, RfaReaderArgs args)
        {

            try
            {
                return (!InputOutputUtilities.FileExists(family.PNGPath)) ||
                       (!args.LibLocation.ExtraFilesLocations.Any(x=>x== Path.GetDirectoryName(family.PNGPath)) &&
                        (Path.GetDirectoryName(family.PNGPath) != args.ExtraFilesDirectory));
            }
            catch
            {
                // ignored
            }
            // Any exception, such as Any on a null ExtraFilesLocations, falls through to true, so
            // the thumbnail is treated as needing an update.
            return true;
        }
    }
}
