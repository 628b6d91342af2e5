/*
 * Reads Revit family files through the Revit API and turns each one into an oFamily record:
 * category, name, folders, unit system, host type, version, thumbnail path, modified date, and
 * every type with its parameter values. The records are appended to a Families library and
 * serialized as XML to the path found by CommonFunctions. When an existing library is reused,
 * paths already in it are skipped. A cancellable progress bar runs the loop. The library is saved
 * every hundred read files (fewer for small batches), on cancel and at the end. Every exit also
 * detaches the dialog handler and deletes the working template copy. When a .txt file sits beside
 * a family, its parameters are read by loading it into that template copy and opening it for
 * editing, not from the opened file.
 */
using BraveNo.Revit.Extentions.MEP.Global;
using BelvaTro.Revit.SmartBrowser.CommonFunctions;
using BelvaTro.Revit.SmartBrowser.FailuresHandling;
using BelvaTro.Revit.SmartBrowser.LoggerUtilities;
using BelvaTro.Revit.SmartBrowser.ThumbnailCreator;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;
using Ac.Mui;
using Ac.ProgressBar;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BelvaTro.Revit.SmartBrowser.ParameterUtils
{
    /// <summary>
    /// Class that reads the parameters of the rfa files so that smart browser can display them in the browse windows.
    /// </summary>
    public class ReadParameters
    {

        /// <summary>
        /// Variable to mark whether a DWFX file is exported for each family
        /// </summary>
        public bool exportDwfx;

        /// <summary>
        /// Path of the xml file that contains the families library
        /// </summary>
        private string XMLFilePath = string.Empty;

        /// <summary>
        /// Mehtod that reads the parameters of the familiies that are contained in the optiones chosen in the create xml window
        /// and generates the .xml that contains this information.
        /// </summary>
        /// <param name="RfaFilePaths"></param>
        /// <param name="rootFolder"></param>
        /// <param name="rootPath"></param>
        /// <param name="_uiApp"></param>
        /// <param name="newXml"></param>
        public void CollectDataParameters(HashSet<string> RfaFilePaths, string rootFolder, string rootPath, UIApplication _uiApp, bool newXml)
        {

            // With no UIApplication the whole method does nothing: no library is read or saved and
            // no message is shown.
            if (_uiApp != null)
            {
                // XMLFilePath is filled by reference here on every call, so the field always holds
                // the path for the current run. All later saves write to it.
                CommonFunctions.CommonFunctions.GetXMLFilePathWithPermissionCheck(ref XMLFilePath);

                // The handler stays attached while family files are opened and is removed on each
                // return path. Removing a new delegate instance works because delegates for the
                // same static method compare equal.
                _uiApp.DialogBoxShowing += new EventHandler<DialogBoxShowingEventArgs>(DialogWindowsManager.Application_DialogBoxShowing);

                // The creator is made for 128 by 128 images. It is handed to
                // CreatePngWithThumbnailCreator for each family and disposed after the normal end
                // of the loop.
                ThumbnailCreator.ThumbnailCreator _thumbnailCreator = new ThumbnailCreator.ThumbnailCreator(128, 128);

                // The template is copied to a working path, overwriting any earlier copy. The .txt
                // branch loads families into this copy and then deletes it, so that branch copies
                // it again when it is missing.
                System.IO.File.Copy(SBGlobalConstants.FilePath_RfaTemplate, SBGlobalConstants.fullPathTemplateToCopy, true);

                // familyLib collects the records and is the object that gets saved.
                BelvaTro.SmartBrowser.Models.FamilyLibrary.Families familyLib = new BelvaTro.SmartBrowser.Models.FamilyLibrary.Families();

                // familiesLib is a separate snapshot of the library as it was on disk, used only
                // to skip paths that are already recorded. Families added during this run never
                // enter it, but the HashSet input already holds each path once.
                BelvaTro.SmartBrowser.Models.FamilyLibrary.Families familiesLib = new BelvaTro.SmartBrowser.Models.FamilyLibrary.Families();

                // For a new XML both libraries stay empty, so every file is read and whatever was
                // at XMLFilePath is overwritten on the first save.
                if (!newXml)
                {
                    familyLib = FamiliesUtils.OpenFamiliesLibraryFromPath(XMLFilePath, false);

                    familiesLib = FamiliesUtils.OpenFamiliesLibraryFromPath(XMLFilePath, false);
                }

                // Opening the library can yield null (for example, when there is no readable
                // file). A fresh library with an empty list then takes its place, so later Add and
                // Count calls have a list to work on.
                if (familyLib == null)
                {
                    familyLib = new Families();

                    familyLib.Family = new List<oFamily>();
                }

                // Progress is shown as a marquee with a cancel button. WasTerminatedByUser is
                // polled at the top of each pass, after each family is added and inside each error
                // handler.
                Ac.ProgressBar.Progress.Show(Localization.GetString("messageReadingData"), true);

                Ac.ProgressBar.Progress.ProgressMargue();

                Ac.ProgressBar.Progress.ShowCancelButton();


                // j counts families added in this run. It is replaced by the total file count
                // before the final message.
                int j = 0;

                // i indexes RfaFilePaths through ElementAt. It is advanced at the bottom of the
                // loop, or just before the continue in the .txt error path.
                int i = 0;

                // cont is the number of paths to process. With zero paths the loop never runs and
                // only the final save, cleanup and message happen.
                int cont = RfaFilePaths.Count;

                // localIncrement is the index at which the next periodic save happens, and
                // localSaveProcess is the spacing between saves. Both start at 100.
                int localIncrement = 100;

                int localSaveProcess = 100;

                // Small batches save once at their end. For cont = 30, both values become 30, and
                // the clamp further down lowers the save point to index 29, the last file.
                if (cont < localIncrement)
                {
                    localIncrement = cont;

                    localSaveProcess = cont;
                }

                // numElem starts at the total and is reduced for each path skipped as already
                // present and for each file that fails. It ends as the number of families added.
                int numElem = RfaFilePaths.Count;

                while (i < cont)
                {
                    // Cancelling before a file is read saves what has been collected, if anything,
                    // and leaves the method without the thumbnail creator disposal or the final
                    // message.
                    if (Ac.ProgressBar.Progress.WasTerminatedByUser)
                    {
                        if (Ac.ProgressBar.Progress.IsShown)
                        {
                            Ac.ProgressBar.Progress.Hide(true);
                        }

                        try
                        {
                            // An empty library is never written, so cancelling before any family
                            // is read leaves the existing XML untouched.
                            if (familyLib != null && familyLib.Family != null && familyLib.Family.Count > 0)
                            {
                                ApplicationData.SerializeXmlWithPath(familyLib, XMLFilePath);
                            }

                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                LoggingUtilities.WriteToLogFile("Finished Reading RFA Files, serialization error\r\n" + ex.Message, string.Empty, familyLib.Family.Count());

                            }
                            catch
                            {

                            }
                        }
                        _uiApp.DialogBoxShowing -= new EventHandler<DialogBoxShowingEventArgs>(DialogWindowsManager.Application_DialogBoxShowing);

                        ///We delete the template copy (tmpForLoading.rvt) we created
                        InputOutputUtilities.DeleteFile(SBGlobalConstants.fullPathTemplateToCopy);

                        return;
                    }

                    bool create = true;

                    if (familiesLib != null && familiesLib.Family.Count > 0)
                    {
                        // ElementAt(i) enumerates the set up to index i, so positions depend on
                        // the set not changing during the loop. The comparison is an exact,
                        // case-sensitive string match on the stored path.
                        var fams = familiesLib.Family.Where(fam => fam.Path.Equals(RfaFilePaths.ElementAt(i).ToString()));

                        // A path already in the loaded library is not read again and is subtracted
                        // from the added count.
                        if (fams != null && fams.Count() > 0)
                        {
                            create = false;

                            numElem--;
                        }
                    }
                    else
                    {
                        create = true;
                    }

                    if (create)
                    {

                        // This moves the save point forward when skipped files have carried i past
                        // it. Example: with cont = 250, if file 100 was skipped and file 101 is
                        // read, localIncrement becomes 101 + 100 = 201.
                        if (i > localIncrement)
                        {
                            localIncrement = i;

                            localIncrement += localSaveProcess;
                        }

                        // The save point never passes the last index, so the final file always
                        // triggers a save. With cont = 250 and localIncrement 300, it becomes 249.
                        if (localIncrement > cont - 1)
                        {
                            localIncrement = cont - 1;
                        }

                        // The documents and transactions are declared outside the try so both
                        // catch blocks can roll back, dispose and close whatever was opened before
                        // the failure.
                        Document mydoc = null;

                        Document mydoc2 = null;

                        Document newFamDoc = null;

                        Transaction trans = null;

                        Transaction trans2 = null;

                        try
                        {
                            string autoElem = RfaFilePaths.ElementAt(i).ToString();

                            // The progress comment reads like "3/250 C:\Lib\Root\A.rfa", using the
                            // 1-based position and the full path.
                            Ac.ProgressBar.Progress.SetComment((i + 1).ToString() + "/" + cont.ToString() + " " + autoElem);

                            // The path is split on backslashes only. Example:
                            // "C:\Lib\Root\Ducts\Diff\A.rfa" gives [C:, Lib, Root, Ducts, Diff,
                            // A.rfa].
                            string[] pathelems = autoElem.Split('\\');

                            int firstFolder = 0;

                            firstFolder = 0;

                            // The scan stops at the first element equal to rootFolder, checking
                            // every element but the file name. In the example, rootFolder "Root"
                            // gives firstFolder = 2. If no element matches, firstFolder ends at
                            // the file name's index and no parent folder is built.
                            for (; firstFolder < pathelems.Length - 1; firstFolder++)
                            {
                                if (pathelems[firstFolder].Equals(rootFolder))
                                {
                                    break;
                                }
                            }


                            // In the example, nameFile is "A.rfa", folderName is "Diff" and
                            // personalNameFile is "A". The path must have at least two elements or
                            // indexing Length - 2 throws, which the outer catch logs.
                            string nameFile = pathelems[pathelems.Length - 1];

                            string folderName = pathelems[pathelems.Length - 2];

                            string personalNameFile = nameFile.Replace(".rfa", string.Empty);

                            // realPattern is the path with the file name text removed. In the
                            // example it is "C:\Lib\Root\Ducts\Diff\", and it is passed to the
                            // DWFX export.
                            string realPattern = RfaFilePaths.ElementAt(i).ToString().Replace(nameFile, string.Empty);

                            // The thumbnail is named by appending to the full file name, giving
                            // "A.rfa.png" beside the family.
                            string thumbnailImagePath = autoElem + ".png";

                            BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily family = new BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily();

                            bool isFamilyCreated = false;

                            string dateCreated = string.Empty;

                            // This call fills dateCreated by reference, and its result is handed
                            // on to CreatePngWithThumbnailCreator.
                            isFamilyCreated = CommonFunctions.CommonFunctions.CreatePngFromOleStorage(autoElem, thumbnailImagePath, isFamilyCreated, ref dateCreated, false);

                            //If we can't get the date created from the ole compound, we get it this way 
                            if (string.IsNullOrEmpty(dateCreated) || !dateCreated.StartsWith("20"))
                            {
                                // DateTime.ToString() follows the current culture. The first four
                                // characters are taken as the version, which is the year only when
                                // that culture writes the year first.
                                DateTime value = BraveNo.Utilities.InputOutputUtilities.GetLastWriteTime(autoElem);

                                dateCreated = value.ToString().Substring(0, 4);
                            }

                            if (!string.IsNullOrEmpty(dateCreated))
                            {
                                family.Version = dateCreated;
                            }

                            // count is the number of families collected so far. It is passed to
                            // the thumbnail, export and logging calls.
                            int count = familyLib.Family.Count();

                            CommonFunctions.CommonFunctions.CreatePngWithThumbnailCreator(_thumbnailCreator, autoElem, thumbnailImagePath, isFamilyCreated, count, false);

                            family.PNGPath = thumbnailImagePath;

                            // Each file is opened as its own family document. Every path below
                            // closes it without saving.
                            mydoc = _uiApp.Application.OpenDocumentFile(RfaFilePaths.ElementAt(i).ToString());

                            trans = new Transaction(mydoc);

                            // The preprocessor and clear-after-rollback settings must be applied
                            // before Start to take effect for this transaction.
                            FailureHandlingOptions options = trans.GetFailureHandlingOptions();

                            options.SetFailuresPreprocessor(new FailureManager());

                            options.SetClearAfterRollback(true);

                            trans.SetFailureHandlingOptions(options);

                            // The transaction is open while the DWFX export runs, since the export
                            // call receives it. It is committed before the document is closed.
                            trans.Start(ConfigAppDomain.GetComponentDisplayName());

                            family.Types = new List<BelvaTro.SmartBrowser.Models.FamilyLibrary.oType>();

                            // OwnerFamily exists only on a family document, so a path that is not
                            // a family fails here and goes to the outer catch.
                            family.Category = mydoc.OwnerFamily.FamilyCategory.Name;

                            family.FamilyName = personalNameFile;

                            family.FolderName = folderName;

                            family.RootFolder = rootPath;

                            // The stored text is the name of the document's DisplayUnit value.
                            family.UnitType = mydoc.DisplayUnitSystem.ToString();

                            ///We add the parent folder 
                            for (int folder = firstFolder; folder <= pathelems.Length - 2; folder++)
                            {
                                // Every branch appends the folder, so ParentFolderName becomes the
                                // path from rootFolder down to the file's folder. In the example
                                // it is "Root\Ducts\Diff".
                                if (folder == firstFolder)
                                {
                                    family.ParentFolderName += pathelems[folder];
                                }
                                else if (folder == pathelems.Length - 2)
                                {
                                    family.ParentFolderName = family.ParentFolderName + @"\" + pathelems[folder];
                                }
                                else
                                {
                                    family.ParentFolderName = family.ParentFolderName + @"\" + pathelems[folder];
                                }
                            }

                            /// We add the host type
                            FamilyManager familyManager = mydoc.FamilyManager;

                            // The host type's enum name is joined with the localized
                            // "messageBased" text to form the display value.
                            HostTypeManager.HostType famHostType = HostTypeManager.GetFamilyHostType(mydoc, familyManager, true);

                            family.HostType = famHostType.ToString() + Localization.GetString("messageBased");

                            // exportDwfx is set by the caller before this method runs. When true,
                            // each family gets a DWFX export from the open document while the
                            // transaction is running.
                            if (exportDwfx)
                            {
                                CommonFunctions.CommonFunctions.ExportDWFXFileForFamily(family, mydoc, trans, autoElem, nameFile, realPattern, count, "");
                            }

                            ///We add the date modified
                            family.DateModified = BraveNo.Utilities.InputOutputUtilities.GetLastWriteTime(RfaFilePaths.ElementAt(i)).ToString();

                            // Path is set from the input, so the skip check on a later run matches
                            // this same string.
                            family.Path = RfaFilePaths.ElementAt(i).ToString();

                            // The sibling check replaces ".rfa" with ".txt", so "C:\...\A.rfa" is
                            // tested as "C:\...\A.txt". Without that file, parameters are read
                            // from the opened family itself.
                            if (!InputOutputUtilities.FileExists(family.Path.Replace(".rfa", ".txt")))
                            {
                                ///We add the parameter
                                FamilyTypeSet currFamTypes = mydoc.FamilyManager.Types;

                                foreach (FamilyType currentType in currFamTypes)
                                {
                                    bool add = true;

                                    FamilyType currentTypes = currentType;

                                    // With several types, a type with a blank name is left out. A
                                    // lone blank-named type is kept and takes the family name, so
                                    // each family gets at least one type when it has any.
                                    if (currFamTypes.Size > 1 && string.IsNullOrEmpty(currentTypes.Name.Trim()))
                                    {
                                        add = false;
                                    }

                                    if (add)
                                    {
                                        BelvaTro.SmartBrowser.Models.FamilyLibrary.oType tipo = new BelvaTro.SmartBrowser.Models.FamilyLibrary.oType();

                                        tipo.Name = currentTypes.Name;

                                        if (string.IsNullOrEmpty(tipo.Name.Trim()))
                                        {
                                            tipo.Name = family.FamilyName;
                                        }

                                        tipo.Parameters = new List<BelvaTro.SmartBrowser.Models.FamilyLibrary.ParameterData>();

                                        // The parameter set is walked with a plain enumerator and
                                        // a type check, so only FamilyParameter entries are read.
                                        System.Collections.IEnumerator v = mydoc.FamilyManager.Parameters.GetEnumerator();

                                        while (v.MoveNext())
                                        {
                                            if (v.Current is FamilyParameter)
                                            {
                                                FamilyParameter fp = v.Current as FamilyParameter;

                                                // Each value is read for the current type, so the
                                                // same parameter can give a different value under
                                                // each type.
                                                string currValue = GetFamilyParameters.GetParameterValueAsString(mydoc, currentTypes, fp);

                                                bool isnumeric = false;

                                                bool isInstance = fp.IsInstance;


                                                // Only Double storage is marked numeric. Integer,
                                                // string and element id parameters are stored as
                                                // text values.
                                                if (fp.StorageType == StorageType.Double)
                                                {
                                                    isnumeric = true;
                                                }

                                                //We don't export the chart formula since it has been trimmed 
                                                if (!string.IsNullOrEmpty(fp.Definition.Name) && fp.Definition.Name.Trim().Equals(GlobalDiffusersParameters.chartReaderConfiguration))
                                                {
                                                    // The chart reader configuration parameter is kept
                                                    // in the list, but with an empty value.
                                                    currValue = string.Empty;
                                                }


                                                // Parameters without a definition name are dropped
                                                // from the type.
                                                if (!string.IsNullOrEmpty(fp.Definition.Name))
                                                {
                                                    tipo.Parameters.Add(new BelvaTro.SmartBrowser.Models.FamilyLibrary.ParameterData(fp.Definition.Name, currValue, isInstance, isnumeric));
                                                }
                                            }
                                        }

                                        family.Types.Add(tipo);
                                    }

                                }

                                // The transaction is committed only if it is still running, and
                                // the document is closed without saving, so nothing is written
                                // back to the family file.
                                if (trans != null && trans.GetStatus() == TransactionStatus.Started)
                                {
                                    trans.Commit();
                                }
                                mydoc.Close(false);
                            }
                            else
                            {
                                // On the .txt branch the opened family is committed and closed
                                // before the template copy is used. After this, trans is no longer
                                // Started, so the error handler does not roll it back.
                                if (trans != null && trans.GetStatus() == TransactionStatus.Started)
                                {
                                    trans.Commit();
                                }
                                mydoc.Close(false);

                                try
                                {
                                    // The template copy is deleted after each use below, so it is
                                    // recreated here when an earlier family already consumed it.
                                    if (!InputOutputUtilities.FileExists(SBGlobalConstants.fullPathTemplateToCopy))
                                    {
                                        System.IO.File.Copy(SBGlobalConstants.FilePath_RfaTemplate, SBGlobalConstants.fullPathTemplateToCopy, true);
                                    }

                                    Family newFam = null;

                                    newFamDoc = _uiApp.Application.OpenDocumentFile(SBGlobalConstants.fullPathTemplateToCopy);

                                    trans2 = new Transaction(newFamDoc);

                                    FailureHandlingOptions options2 = trans2.GetFailureHandlingOptions();

                                    options2.SetFailuresPreprocessor(new FailureManager());

                                    options2.SetClearAfterRollback(true);

                                    trans2.SetFailureHandlingOptions(options2);

                                    trans2.Start(ConfigAppDomain.GetComponentDisplayName());

                                    // LoadFamily modifies the template document, so it runs inside
                                    // trans2. newFam receives the loaded family.
                                    newFamDoc.LoadFamily(family.Path, out newFam);

                                    // Revit refuses EditFamily while the host document has an open
                                    // transaction, so trans2 must be committed first.
                                    if (trans2.GetStatus() == TransactionStatus.Started)
                                    {
                                        trans2.Commit();
                                    }

                                    // EditFamily opens a separate family document, and the type
                                    // and parameter reading below runs on it in the same way as
                                    // the direct branch.
                                    mydoc2 = newFamDoc.EditFamily(newFam);

                                    FamilyManager newFamManager = mydoc2.FamilyManager;

                                    FamilyTypeSet currFamTypes = mydoc2.FamilyManager.Types;

                                    foreach (FamilyType currentType in currFamTypes)
                                    {

                                        bool add = true;

                                        FamilyType currentTypes = currentType;

                                        if (currFamTypes.Size > 1 && string.IsNullOrEmpty(currentTypes.Name.Trim()))
                                        {
                                            add = false;
                                        }

                                        if (add)
                                        {
                                            BelvaTro.SmartBrowser.Models.FamilyLibrary.oType tipo = new BelvaTro.SmartBrowser.Models.FamilyLibrary.oType();

                                            tipo.Name = currentTypes.Name;

                                            if (string.IsNullOrEmpty(tipo.Name.Trim()))
                                            {
                                                tipo.Name = family.FamilyName;
                                            }

                                            tipo.Parameters = new List<BelvaTro.SmartBrowser.Models.FamilyLibrary.ParameterData>();

                                            System.Collections.IEnumerator v = mydoc2.FamilyManager.Parameters.GetEnumerator();

                                            while (v.MoveNext())
                                            {
                                                if (v.Current is FamilyParameter)
                                                {
                                                    FamilyParameter fp = v.Current as FamilyParameter;

                                                    string currValue = GetFamilyParameters.GetParameterValueAsString(mydoc2, currentTypes, fp);

                                                    bool isnumeric = false;

                                                    bool isInstance = fp.IsInstance;

                                                    if (fp.StorageType == StorageType.Double)
                                                    {
                                                        isnumeric = true;
                                                    }

                                                    //We don't export the chart formula since it has been trimmed 
                                                    if (!string.IsNullOrEmpty(fp.Definition.Name) && fp.Definition.Name.Trim().Equals(GlobalDiffusersParameters.chartReaderConfiguration))
                                                    {
                                                        currValue = string.Empty;
                                                    }

                                                    if (!string.IsNullOrEmpty(fp.Definition.Name))
                                                    {
                                                        tipo.Parameters.Add(new BelvaTro.SmartBrowser.Models.FamilyLibrary.ParameterData(fp.Definition.Name, currValue, isInstance, isnumeric));
                                                    }
                                                }
                                            }

                                            family.Types.Add(tipo);
                                        }
                                    }

                                    // After the commit above, trans2 is already Committed, so this
                                    // check normally does nothing.
                                    if (trans2 != null && trans2.GetStatus() == TransactionStatus.Started)
                                    {
                                        trans2.Commit();
                                    }

                                    // The family editor document is closed before its host
                                    // template, both without saving. The template copy is then
                                    // removed.
                                    mydoc2.Close(false);
                                    newFamDoc.Close(false);

                                    if (InputOutputUtilities.FileExists(SBGlobalConstants.fullPathTemplateToCopy))
                                    {
                                        InputOutputUtilities.DeleteFile(SBGlobalConstants.fullPathTemplateToCopy);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    try
                                    {
                                        // A failure anywhere in the .txt branch is logged with the
                                        // file path. The family is not added and is subtracted
                                        // from the added count.
                                        LoggingUtilities.WriteToLogFile(ex.Message, RfaFilePaths.ElementAt(i).ToString(), familyLib.Family.Count());
                                    }
                                    catch
                                    {

                                    }

                                    numElem--;

                                    if (trans != null && trans.GetStatus() == TransactionStatus.Started)
                                    {
                                        trans.RollBack();
                                    }

                                    // The first document is handled here only when trans2 was
                                    // never created, meaning the failure came before the template
                                    // was opened. Its close is wrapped so a second failure is only
                                    // logged.
                                    if (trans != null && trans2 == null)
                                    {
                                        trans.Dispose();

                                        try
                                        {
                                            mydoc.Close(false);
                                        }
                                        catch (Exception ex2)
                                        {
                                            try
                                            {
                                                LoggingUtilities.WriteToLogFile(ex2.Message, RfaFilePaths.ElementAt(i).ToString(), familyLib.Family.Count());
                                            }
                                            catch
                                            {

                                            }
                                        }
                                    }

                                    if (trans2 != null && trans2.GetStatus() == TransactionStatus.Started)
                                    {
                                        trans2.RollBack();
                                    }

                                    // Once trans2 exists, both the family editor document and the
                                    // template document are closed. Each close is wrapped, so a
                                    // failure on one does not stop the other.
                                    if (trans2 != null)
                                    {
                                        trans2.Dispose();

                                        try
                                        {
                                            mydoc2.Close(false);
                                        }
                                        catch (Exception ex3)
                                        {
                                            try
                                            {
                                                LoggingUtilities.WriteToLogFile(ex3.Message, RfaFilePaths.ElementAt(i).ToString(), familyLib.Family.Count());
                                            }
                                            catch
                                            {

                                            }
                                        }

                                        try
                                        {
                                            newFamDoc.Close(false);
                                        }
                                        catch (Exception ex4)
                                        {
                                            try
                                            {
                                                LoggingUtilities.WriteToLogFile(ex4.Message, RfaFilePaths.ElementAt(i).ToString(), familyLib.Family.Count());
                                            }
                                            catch
                                            {

                                            }
                                        }
                                    }

                                    // A cancel noticed during error handling is treated like the
                                    // one at the top of the loop: save, detach, hide and delete
                                    // the template copy, then return.
                                    if (Ac.ProgressBar.Progress.WasTerminatedByUser)
                                    {
                                        try
                                        {
                                            if (familyLib != null && familyLib.Family != null && familyLib.Family.Count > 0)
                                            {
                                                ApplicationData.SerializeXmlWithPath(familyLib, XMLFilePath);
                                            }

                                        }
                                        catch (Exception ex5)
                                        {
                                            try
                                            {
                                                LoggingUtilities.WriteToLogFile("Finished Reading RFA Files, serialization error\r\n" + ex5.Message, string.Empty, familyLib.Family.Count());

                                            }
                                            catch
                                            {

                                            }
                                        }

                                        _uiApp.DialogBoxShowing -= new EventHandler<DialogBoxShowingEventArgs>(DialogWindowsManager.Application_DialogBoxShowing);

                                        if (Ac.ProgressBar.Progress.IsShown)
                                        {
                                            Ac.ProgressBar.Progress.Hide(true);
                                        }

                                        ///We delete the template copy (tmpForLoading.rvt) we created
                                        InputOutputUtilities.DeleteFile(SBGlobalConstants.fullPathTemplateToCopy);

                                        return;
                                    }

                                    // The index must be advanced here because continue skips the
                                    // increment at the loop's end. Without it, the same failing
                                    // file would be retried forever.
                                    i++;


                                    continue;
                                }
                            }

                            // The family is added only after all reading succeeded, so a failed
                            // file leaves no partial record in the library.
                            familyLib.Family.Add(family);

                            j++;

                            // Cancel is checked again after each added family, so the family just
                            // read is included in the save.
                            if (Ac.ProgressBar.Progress.WasTerminatedByUser)
                            {
                                try
                                {
                                    if (familyLib != null && familyLib.Family != null && familyLib.Family.Count > 0)
                                    {
                                        ApplicationData.SerializeXmlWithPath(familyLib, XMLFilePath);
                                    }

                                }
                                catch (Exception ex)
                                {
                                    try
                                    {
                                        LoggingUtilities.WriteToLogFile("Finished Reading RFA Files, serialization error\r\n" + ex.Message, string.Empty, familyLib.Family.Count());

                                    }
                                    catch
                                    {

                                    }
                                }

                                _uiApp.DialogBoxShowing -= new EventHandler<DialogBoxShowingEventArgs>(DialogWindowsManager.Application_DialogBoxShowing);

                                ///We delete the template copy (tmpForLoading.rvt) we created
                                InputOutputUtilities.DeleteFile(SBGlobalConstants.fullPathTemplateToCopy);

                                if (Ac.ProgressBar.Progress.IsShown)
                                {
                                    Ac.ProgressBar.Progress.Hide(true);
                                }
                                return;
                            }

                            // The periodic save fires only when i lands exactly on the save point.
                            // With cont = 250 and no skips, saves happen at indexes 100, 200 and
                            // 249.
                            if (i == localIncrement)
                            {
                                //I serialize. If a problem happens the save is tried again with the next file

                                try
                                {
                                    if (familyLib != null && familyLib.Family != null && familyLib.Family.Count > 0)
                                    {
                                        ApplicationData.SerializeXmlWithPath(familyLib, XMLFilePath);
                                    }
                                    localIncrement += localSaveProcess;
                                }
                                catch
                                {
                                    // The save point moves to the next index, so the save is
                                    // tried again there without reading this file twice.
                                    localIncrement = i + 1;
                                }
                            }


                        }
                        catch (Exception ex)
                        {

                            try
                            {
                                // Failures outside the .txt branch come here. The file is logged
                                // and not counted, and the loop continues with the next index at
                                // the bottom.
                                LoggingUtilities.WriteToLogFile(ex.Message, RfaFilePaths.ElementAt(i).ToString(), familyLib.Family.Count());
                            }
                            catch
                            {

                            }

                            numElem--;

                            // A failure while trans is still running rolls back its changes.
                            // clear-after-rollback was set when the transaction was configured.
                            if (trans != null && trans.GetStatus() == TransactionStatus.Started)
                            {
                                trans.RollBack();
                            }

                            // This cleanup follows the same order as the .txt branch handler: the
                            // first document when no template was opened, otherwise the editor and
                            // template documents.
                            if (trans != null && trans2 == null)
                            {
                                trans.Dispose();

                                try
                                {
                                    mydoc.Close(false);
                                }
                                catch (Exception ex2)
                                {
                                    try
                                    {
                                        LoggingUtilities.WriteToLogFile(ex2.Message, RfaFilePaths.ElementAt(i).ToString(), familyLib.Family.Count());
                                    }
                                    catch
                                    {

                                    }
                                }
                            }

                            if (trans2 != null && trans2.GetStatus() == TransactionStatus.Started)
                            {
                                trans2.RollBack();
                            }

                            if (trans2 != null)
                            {
                                trans2.Dispose();

                                try
                                {
                                    mydoc2.Close(false);
                                }
                                catch (Exception ex3)
                                {
                                    try
                                    {
                                        LoggingUtilities.WriteToLogFile(ex3.Message, RfaFilePaths.ElementAt(i).ToString(), familyLib.Family.Count());
                                    }
                                    catch
                                    {

                                    }
                                }

                                try
                                {
                                    newFamDoc.Close(false);
                                }
                                catch (Exception ex4)
                                {
                                    try
                                    {
                                        LoggingUtilities.WriteToLogFile(ex4.Message, RfaFilePaths.ElementAt(i).ToString(), familyLib.Family.Count());
                                    }
                                    catch
                                    {

                                    }
                                }
                            }

                            // A cancel seen after a failure saves the collected families and
                            // returns without reading further files.
                            if (Ac.ProgressBar.Progress.WasTerminatedByUser)
                            {
                                try
                                {
                                    if (familyLib != null && familyLib.Family != null && familyLib.Family.Count > 0)
                                    {
                                        ApplicationData.SerializeXmlWithPath(familyLib, XMLFilePath);
                                    }

                                }
                                catch (Exception ex5)
                                {
                                    try
                                    {
                                        LoggingUtilities.WriteToLogFile("Finished Reading RFA Files, serialization error\r\n" + ex5.Message, string.Empty, familyLib.Family.Count());

                                    }
                                    catch
                                    {

                                    }
                                }

                                _uiApp.DialogBoxShowing -= new EventHandler<DialogBoxShowingEventArgs>(DialogWindowsManager.Application_DialogBoxShowing);

                                if (Ac.ProgressBar.Progress.IsShown)
                                {
                                    Ac.ProgressBar.Progress.Hide(true);
                                }

                                ///We delete the template copy (tmpForLoading.rvt) we created
                                InputOutputUtilities.DeleteFile(SBGlobalConstants.fullPathTemplateToCopy);

                                return;
                            }


                        }
                    }

                    // This is the normal advance for read, skipped and failed files. Only the .txt
                    // error path advances the index itself.
                    i++;

                }


                //We save the family library. If a problem happens we try once more

                try
                {
                    // The final save runs after every file was visited. A failed attempt is logged
                    // and retried once, and a second failure is only logged.
                    if (familyLib != null && familyLib.Family != null && familyLib.Family.Count > 0)
                    {
                        ApplicationData.SerializeXmlWithPath(familyLib, XMLFilePath);

                    }

                }
                catch (Exception ex)
                {
                    try
                    {
                        LoggingUtilities.WriteToLogFile("Finished Reading RFA Files, serialization error\r\n" + ex.Message, string.Empty, familyLib.Family.Count());

                    }
                    catch
                    {

                    }

                    try
                    {
                        if (familyLib != null && familyLib.Family != null && familyLib.Family.Count > 0)
                        {
                            ApplicationData.SerializeXmlWithPath(familyLib, XMLFilePath);
                        }

                    }
                    catch (Exception ex3)
                    {
                        try
                        {
                            LoggingUtilities.WriteToLogFile("Finished Reading RFA Files, serialization error\r\n" + ex3.Message, string.Empty, familyLib.Family.Count());

                        }
                        catch
                        {

                        }
                    }


                }

                ///We delete the template copy (tmpForLoading.rvt) we created
                if (InputOutputUtilities.FileExists(SBGlobalConstants.fullPathTemplateToCopy))
                {
                    // The working template copy is removed if it is still present, for example
                    // when the last family needed none.
                    InputOutputUtilities.DeleteFile(SBGlobalConstants.fullPathTemplateToCopy);
                }

                _uiApp.DialogBoxShowing -= new EventHandler<DialogBoxShowingEventArgs>(DialogWindowsManager.Application_DialogBoxShowing);

                Ac.ProgressBar.Progress.Hide();

                // j is reset to the total path count. The message then shows the families added
                // out of all paths given, for example "240/250", where skipped and failed files
                // lower the first number.
                j = RfaFilePaths.Count();

                // A failure while disposing the thumbnail creator is swallowed, so the summary
                // message is still shown.
                if (_thumbnailCreator != null)
                {
                    try
                    {
                        _thumbnailCreator.Dispose();
                    }
                    catch
                    {

                    }
                }
                //We display information to know how many elements have been added 
                MessageBox.Show(numElem.ToString() + "/" + j.ToString() + Localization.GetString("messageElementsWereAddedSuccessfully"), ConfigAppDomain.GetComponentDisplayName(),
                             MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
