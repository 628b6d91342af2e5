/*
 * Imports Revit family files from a folder into an XML-backed family library. Provide loads the
 * existing Families from the repository built for the library location, then walks the files that
 * CollectRfaFiles returns. Each file whose path is not already recorded is analysed through
 * FamilyUtility, and the result is appended. The list is saved at index thresholds kept in
 * instance fields and again after the loop, then a summary dialog reports added and unopened
 * files. AssignHandlers subscribes a Revit dialog handler at the start of Provide, and Dispose
 * removes it at the end.
 */
using AppDomainUtils = BraveNo.Utilities.AppDomainUtils;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.Progress;
using BraveNo.ElementExtentions;
using BelvaTro.Revit.SmartBrowser.CommonFunctions;
using BelvaTro.Revit.SmartBrowser.LoggerUtilities;
using BelvaTro.Revit.SmartBrowser.ParameterUtils;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Mui;
using BraveNo.Utilities;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace BelvaTro.SmartBrowser.DAL.LibraryReaders.RfaFilesReader
{

    public class RfaFamilyReader : IRfaReader
    {
        #region DI fields
        protected IMessageDialogService _messageService;
        protected IProgressDialogService _progressService;
        protected IFamiliesXmlLibraryRepositoryFactory _repositoryFactory;
        public DocumentContainer _docH { get; set; }
        #endregion

        #region Temporary fields
        /// <summary>
        /// Loop index at which the next periodic save runs; CorrectWhenToSerialize clamps it to the
        /// file count, and each periodic save check advances it by _addToWhenToSerialize.
        /// </summary>
        protected int _whenToSerialize = 100;
        /// <summary>
        /// Step between periodic saves; it is reduced to the file count when there are fewer files
        /// than the first threshold.
        /// </summary>
        protected int _addToWhenToSerialize = 100;
        #endregion

        /// <summary>
        /// Construct the class
        /// </summary>
        /// <param name="docH"></param>
        /// <param name="messageService"></param>
        /// <param name="progressService"></param>
        /// <param name="repositoryFactory"></param>
        public RfaFamilyReader(DocumentContainer docH,
          IMessageDialogService messageService, IProgressDialogService progressService,
          IFamiliesXmlLibraryRepositoryFactory repositoryFactory )
        {
            _docH = docH;
            _messageService = messageService;
            _progressService = progressService;
            _repositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// Provides analysis for the files collected
        /// </summary>
        /// <param name="args">Library location, families directory, extra files directory and xml file information</param>
        public virtual RfaReaderResult Provide(RfaReaderArgs args)
        {
            // Stays Failed unless files were found and the run reached the end without an
            // exception; a cancel by the user still gives Success.
            RfaReaderResult results = new RfaReaderResult(ReadStatus.Failed);
             // Subscribed before any file is opened; the Dispose call near the end removes it
             // whether or not processing threw.
             AssignHandlers();

            try
            {
                var repo=  _repositoryFactory.Construct(args.LibLocation);
                Families familiesInRepo = repo.Load();

                List<string> sFilterRfaFiles = args.FamiliesDir.CollectRfaFiles();
                // When no files come back, nothing is processed, no dialog is shown and Failed is
                // returned.
                if (!sFilterRfaFiles.IsNullOrEmptyIList())
                {
                    familiesInRepo.XmlInformation = args.XmlInfo;
                    int rfafilesCount = sFilterRfaFiles.Count;
                    int nOfelements = 0;
                    int filesNotOpened = 0;
                    // Must run before the loop so that the first threshold is an index the loop
                    // can reach.
                    CorrectWhenToSerialize(rfafilesCount);
                    _progressService.Show("messageReadingData".GetString(),  true);
                    _progressService.BringToFront();
                    _progressService.ProgressMargue();
                    _progressService.ShowCancelButton();

                    FamilyUtility getf = new FamilyUtility(_docH.UiApp);
                    getf.Count = rfafilesCount;
                    // For a FamiliesDir of X\Families, GetDirectoryName yields X, the parent
                    // folder.
                    getf.RootFolder = Path.GetDirectoryName(args.FamiliesDir);
                    getf.RootPath = args.FamiliesDir;
                    getf.PngDwfxLocation = args.ExtraFilesDirectory;

                    bool mustSerialize = false;
                    for (int i = 0; i < rfafilesCount; i++)
                    {
                        var oneRfaFile = sFilterRfaFiles[i];
                        _progressService.BringToFront();
                        
                        // A missing file is noted in the progress comment and skipped; it is not
                        // counted as failed to open.
                        if (!InputOutputUtilities.FileExists(oneRfaFile))
                        {
                            _progressService.SetComment($"{i + 1}/{rfafilesCount} {oneRfaFile}\nFile not found");
                            continue;
                        }

                        if (_progressService.IsShown())
                        {
                            _progressService.SetComment($"{i + 1}/{rfafilesCount} {oneRfaFile}");
                        }

                        // A file whose path exactly matches a stored, decoded Path is skipped
                        // without being opened or counted as added.
                        if (!familiesInRepo.Family.Any(f => f.Path.DecodeString() == oneRfaFile))
                        {
                            {
                                LoggingUtilities.WriteToLogFileMessage("messageOpeningFile".GetString(), oneRfaFile);
                                // Reset for each file and set by AnalizeFamily through ref; it is
                                // counted whether or not an element came back.
                                bool reportOpenError = false;
                                var element = getf.AnalizeFamily(oneRfaFile, ref reportOpenError, args.Config.Create3DDwf);
                                if (element!= null)
                                {
                                    // This XmlVersion value will help to rise up not found thumbnails to the top of list
                                    element.XMLVersion = args.XmlInfo.Version; 
                                    familiesInRepo.Family.Add(element);
                                    // Marks unsaved additions, so the periodic and final saves
                                    // only write when something was added since the last save.
                                    mustSerialize = true;
                                    nOfelements++;
                                }

                                if (reportOpenError)
                                {
                                    filesNotOpened++;
                                }
                            }
                        }

                        // Cancelling stops the loop before this file's periodic-save check; the
                        // final save after the loop still writes anything added.
                        if (_progressService.IsShown() && _progressService.WasTerminatedByUser())
                        {
                            _progressService.Hide(true);
                            break;
                        }

                        // With 250 files, periodic saves run at indexes 100 and 200; with 40 files
                        // the threshold becomes 39, the last index.
                        if (i == _whenToSerialize)
                        {
                            int attemps = 0;
                            bool serialized = false;
                            string message = string.Empty;
                            // Makes up to three save attempts, and only while something is
                            // unsaved; each failure keeps its message for the dialog.
                            while (mustSerialize && !serialized && attemps < 3)
                            {
                                try
                                {
                                    if (mustSerialize && familiesInRepo != null && familiesInRepo.Family !=null && familiesInRepo.Family.Count > 0)
                                    {
                                       repo.Save(familiesInRepo);
                                      
                                        mustSerialize = false;
                                        serialized = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    message = ex.Message;
                                    attemps++;
                                }
                            }
                            // After three failures the user is asked. Any answer other than Failed
                            // stops importing and leaves the additions unsaved; otherwise the loop
                            // continues and the final save tries again.
                            if (mustSerialize && attemps > 2)
                            {
                                if (_messageService.ShowYesNoDialog(AppDomainUtils.ConfigAppDomain.GetComponentDisplayName(),
                                  string.Format("messageSerializationError".GetString(), message),
                                  MessageDialogResult.Failed) != MessageDialogResult.Failed)
                                {
                                    mustSerialize = false; 
                                    break;
                                }
                            }
                            // Advanced whether or not a save happened, so the next periodic save
                            // comes one full step later.
                            _whenToSerialize += _addToWhenToSerialize;
                        }
                    }

                    if (_progressService.IsShown())
                    {
                        _progressService.Hide(true);
                    }

                    getf.DisposeThumCreator();
                    // Writes anything added since the last successful periodic save; a failure
                    // here is reported, but the result is still Success.
                    if (mustSerialize && familiesInRepo != null && !familiesInRepo.Family.IsNullOrEmptyIList())
                    {
                        try
                        {
                            repo.Save(familiesInRepo);                    
                            
                        }
                        catch (Exception ex)
                        {
                            _messageService.ShowOkDialog(AppDomainUtils.ConfigAppDomain.GetComponentDisplayName(),
                              string.Format("messageSaveError".GetString(), ex.Message),
                              MessageDialogResult.Information);
                        }
                    }

                    // For 3 added out of 10 files the text starts with 3/10, followed by the
                    // localized success message; files already in the library count in the total
                    // but not as added.
                    string message0 = $"{nOfelements}/{rfafilesCount}{"messageElementsWereAddedSuccessfully".GetString()}";
                    if(filesNotOpened > 0)
                    {
                        message0+="\n"+string.Format("messageFailedToOpen".GetString(), filesNotOpened);
                    }
                    _messageService.ShowOkDialog(AppDomainUtils.ConfigAppDomain.GetComponentDisplayName(),
                              $"{message0}",
                              MessageDialogResult.Information);
                    results = new RfaReaderResult(ReadStatus.Success);
                }
            }
            catch (Exception ex)
            {
                // Any exception up to this point is only logged, and the result stays Failed.
                LoggingUtilities.WriteToLogFile(ex.ToString());
            }

            Dispose();
            return results;
        }

        protected void AssignHandlers()
        {
            // Failures such as a null _docH or UiApp are ignored, so reading goes on without the
            // handler.
            try
            {
                 _docH.UiApp.DialogBoxShowing +=
                       DialogWindowsManager.Application_DialogBoxShowing;
            }
            catch { }
        }

        protected void CorrectWhenToSerialize(int count)
        {
            // Example: 40 files set both fields to 40, and the next check lowers the threshold to
            // 39; 100 files lower it to 99; 250 files leave 100 unchanged.
            if (count < _whenToSerialize)
            {
                _whenToSerialize = count;
                _addToWhenToSerialize = count;
            }
            if (_whenToSerialize > count - 1)
            {
                _whenToSerialize = count - 1;
            }
        }

        /// <summary>
        /// Removes the handler added by AssignHandlers; Provide subscribes once per call, so this
        /// single removal balances it, and errors are ignored.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _docH.UiApp.DialogBoxShowing -= DialogWindowsManager.Application_DialogBoxShowing;
            }
            catch { }
        }
    }
}
