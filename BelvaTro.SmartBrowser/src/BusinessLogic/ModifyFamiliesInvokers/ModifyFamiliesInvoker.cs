/*
 * Starts modification jobs for a chosen set of library families, and adds families to jobs that
 * are already saved. InvokeNewJob asks for a job name and its XML information, writes the families
 * to a job XML file under a folder named after the source library, records the job in the
 * saved-jobs list and opens the modification form on it. InvokeElementAdditionToExistingJob lets
 * the user pick a saved job and appends the families that job's files lack. If no saved jobs
 * exist, it hands over to InvokeNewJob. Both methods show any exception in a message dialog
 * instead of throwing it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BraveNo.Common.Excecutors.Interfaces;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.CommonControls.UI.GetValueViews;
using BraveNo.CommonControls.UI.Progress;
using BraveNo.ElementExtentions;
using BraveNo.Global;
using BraveNo.Repository.Repositories;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Revit.Extentions.Common.Forms;
using BelvaTro.Revit.SmartBrowser;
using BelvaTro.Revit.SmartBrowser.CommonFunctions;
using BelvaTro.Revit.SmartBrowser.ModifyManager;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.DAL.FamilyManagers;
using BelvaTro.SmartBrowser.DAL.XmlInformationReaders;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Models.FamilyLibrary.Comparers;
using BelvaTro.SmartBrowser.Mui;
using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;
using Prism.Events;

namespace BelvaTro.SmartBrowser.BusinessLogic.ModifyFamiliesInvokers {
    /// <summary>
    /// Drives the modal dialogs for creating or extending a modification job, holding the services
    /// it is given at construction. File writes go through repositories built by the factory for
    /// each job file.
    /// </summary>
    public class ModifyFamiliesInvoker : IModifyFamiliesInvoker {
        /// <summary>
        /// The MODIFY default is replaced by the constructor argument.
        /// </summary>
        private SmartBrowserType _browserType = SmartBrowserType.MODIFY;
        private IEventAggregator _eventAggregator;
        private IExecutor<System.Action> _taskExecutor;
        private DocumentContainer _docH;
        private IMessageDialogService _messageDialogService;
        private IProgressDialogService _progressDialogService;
        private IXmlInformationProvider _xmlInfoFiller;
        private FamiliesXmlLibraryRepositoryFactory _familiesXmlLibraryRepositoryFactory;

        public ModifyFamiliesInvoker(SmartBrowserType browserType, DocumentContainer docH, IEventAggregator eventAggregator,
            IExecutor<System.Action> taskExecutor, IMessageDialogService messageDialogService, IProgressDialogService progressDialogService,
            IXmlInformationProvider xmlInfoFiller, FamiliesXmlLibraryRepositoryFactory familiesXmlLibraryRepositoryFactory) {
            _browserType = browserType;
            _docH = docH;
            _eventAggregator = eventAggregator;
            _taskExecutor = taskExecutor;
            _messageDialogService = messageDialogService;
            _progressDialogService = progressDialogService;
            _xmlInfoFiller = xmlInfoFiller;
            _familiesXmlLibraryRepositoryFactory = familiesXmlLibraryRepositoryFactory;
        }


        /// <summary>
        /// Builds a new job from the given families. It returns early and quietly when the family
        /// list is empty, when the library XML is an old version (after a message), or when the
        /// user cancels the name prompt or the XML information form. If a job with the same name
        /// and path exists and the user agrees, the old job folder is deleted and rewritten. It
        /// ends by showing the modification form modally.
        /// </summary>
        public void InvokeNewJob(LibraryLocation libLocation, Families familiesRepository, IEnumerable<oFamily> families) {
            try {
                // Removes duplicates using the path comparer, so one family listed twice is saved
                // once.
                List<oFamily> oFamilies = families.Select(x => x).Distinct(new oFamilyByPathComparer()).ToList();

                if (!CollectionUtils.IsNullOrEmptyIList(oFamilies)) {
                    if (CommonFunctions.CheckIfXmlIsOldVersion(familiesRepository.XmlInformation)) {
                        _messageDialogService.ShowOkDialog(CurrentComponent.Component.DisplayName,
                            string.Format(SmartBrowserMui.GetString("messageOldVersion", ""), libLocation.StorageLocation, CurrentComponent.Component.DisplayName),
                            MessageDialogResult.Ok);
                        return;
                    }

                    string jobName = string.Empty;
                    GetValue gv;
                    // Repeats until a non-empty name is given. Closing the prompt exits the
                    // method. An empty name offers OK, which asks again, or Cancel, which exits.
                    while (true) {
                        gv = new GetValue(true);
                        gv.Title = SmartBrowserMui.GetString("FormEnterModificationName", "");
                        gv.labelValue.Content = SmartBrowserMui.GetString("labelEnterModificationName", "");
                        gv.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                        bool? dRes = gv.ShowDialog();
                        if (dRes != true) { return; }

                        if (string.IsNullOrEmpty(gv.UserValue)) {
                            if (_messageDialogService.ShowOkCancelDialog(CurrentComponent.Component.DisplayName,
                                SmartBrowserMui.GetString("labelEnterModificationName", ""), MessageDialogResult.Cancel) == MessageDialogResult.Ok) {
                                continue;
                            }
                            return;
                        }
                        break;
                    }

                    //create the Xml information
                    XmlInformation xmlInformationTmp = XMLInformationUtils.DublicateXMLInformation(familiesRepository.XmlInformation);
                    xmlInformationTmp.PersonModified = string.Empty;
                    xmlInformationTmp.ModificationDescription = string.Empty;
                    xmlInformationTmp.ShortDescription = string.Empty;
                    xmlInformationTmp.ModificationDescription = string.Empty;

                    // Opens the information form in add/write mode with the cleared copy. A null
                    // result ends the method without creating anything.
                    XmlInformation xmlInformation = _xmlInfoFiller.Provide(new XmlInformationProviderArgs(xmlInformationTmp, FormState.Add, RepositoryMode.Write));
                    if (xmlInformation != null) {

                        SavedJobsData savedJobsData = SavedJobsData.GetExistingSavedJobs();
                        jobName = gv.UserValue;
                        if (!string.IsNullOrEmpty(jobName)) {
                            Families jobFamilies = new Families();
                            jobFamilies.Family = oFamilies;

                            // Example: StorageLocation "C:\lib\Doors.xml" with job name "Run1"
                            // gives destinationDir InitialDirectory\Doors\Run1 and jobXmlFilePath
                            // InitialDirectory\Doors\Run1\Run1.xml. The Doors folder is created
                            // here and Run1 after the duplicate check.
                            string subFolder = System.IO.Path.GetFileNameWithoutExtension(libLocation.StorageLocation);
                            string destinationDir = System.IO.Path.Combine(SBGlobalConstants.InitialDirectory, subFolder);
                            if (!System.IO.Directory.Exists(destinationDir)) { System.IO.Directory.CreateDirectory(destinationDir); }
                            string xmlFileName = jobName + ".xml";
                            destinationDir = System.IO.Path.Combine(destinationDir, jobName);
                            string jobXmlFilePath = System.IO.Path.Combine(destinationDir, xmlFileName);
                            bool isJobNameNewName = true;
                            if (!CollectionUtils.IsNullOrEmptyIList(savedJobsData?.SavedJobs)) {
                                // An existing job counts as a duplicate only when both its name
                                // and its stored job file path match. The same name under another
                                // library folder is treated as new.
                                if (savedJobsData.SavedJobs.Find(s => { return s.JobName == jobName && s.JobOriginalFilePath == jobXmlFilePath; }) != null) {
                                    if (_messageDialogService.ShowYesNoDialog(CurrentComponent.Component.DisplayName,
                                        string.Format(SmartBrowserMui.GetString("messageJobAlreadyExists", ""), jobName), MessageDialogResult.Yes) == MessageDialogResult.No) {
                                        return;
                                    }
                                    isJobNameNewName = false;
                                    // Confirming the overwrite deletes the whole job folder
                                    // recursively, including any files kept beside the job XML.
                                    // The folder is then recreated empty below.
                                    System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(jobXmlFilePath), true);
                                }
                            }

                            if (!System.IO.Directory.Exists(destinationDir)) { System.IO.Directory.CreateDirectory(destinationDir); }

                            //save the original family into the saved jobs directory
                            LibraryLocation libLocTmp = new LibraryLocation(jobXmlFilePath);
                            IRepository<Families> repositoryTemp = _familiesXmlLibraryRepositoryFactory.Construct(libLocTmp);
                            jobFamilies.XmlInformation = xmlInformation;
                            // Saves the new job file, then loads it back so the form works on the
                            // data as stored on disk, with the chosen XmlInformation attached.
                            repositoryTemp.Save(jobFamilies);
                            jobFamilies = repositoryTemp.Load();

                            SavedJob savedJob = new SavedJob(jobName, jobXmlFilePath, libLocation.StorageLocation);
                            // An overwritten job keeps its existing saved-jobs entry, so the list
                            // is only appended to and re-serialized for a new name.
                            if (isJobNameNewName) {
                                savedJobsData.SavedJobs.Add(savedJob);
                                BraveNo.Utilities.AppDomainUtils.ApplicationData.SerializeXml(savedJobsData, SBGlobalConstants.File_SavedJobs);
                            }

                            bool isMultiConfig = false;
                            //check if the name of the loaded file is a multiconfiguration file to proceed the finding of the families out side the topfolder
                            string currentFilename = System.IO.Path.GetFileNameWithoutExtension(libLocation.StorageLocation);
                            string subTopFolder = jobName + ".xml";
                            string topLevelFolder = System.IO.Path.GetFileNameWithoutExtension(libLocation.StorageLocation);
                            // For the example, TopFolder becomes "Doors\Run1". The multi-config
                            // and sort-filter folders below are built under it.
                            topLevelFolder = topLevelFolder + "\\" + jobName;
                            FormModifyFamilies.TopFolder = topLevelFolder;
                            FormModifyFamilies.JobName = jobName;
                            // A source file name with exactly five hyphens, such as "a-b-c-d-e-f",
                            // counts as a multi-configuration file. The title suffix then becomes
                            // "Run1.xml/a-b-c-d-e-f" and that configuration is preselected after
                            // initialization.
                            string[] parts = currentFilename.Split('-');
                            if (parts != null && parts.Count() == 6) {
                                subTopFolder = subTopFolder + "/" + currentFilename;
                                isMultiConfig = true;
                            }
                            // These static values, together with TopFolder and JobName on the form
                            // class, stay in place after this call returns. Later code that reads
                            // them sees the most recently started job.
                            SBGlobalConstants.Folder_CurrentMultiConfig = topLevelFolder + "\\" + SBGlobalConstants.Folder_MultiConfig;
                            SBGlobalConstants.Folder_CurrentSortFilter = topLevelFolder + "\\" + SBGlobalConstants.Folder_SortFilter;
                            FormModifyFamilies formModifyFamilies = new FormModifyFamilies(_docH.UiApp, jobName, jobFamilies);
                            formModifyFamilies.OriginalFilePath = jobXmlFilePath;
                            formModifyFamilies.bidBrowser.OriginalFilePath = jobXmlFilePath;
                            FormModifyFamilies.JobDirectory = destinationDir;
                            formModifyFamilies.Text = formModifyFamilies.Text + " - " + subTopFolder;
                            formModifyFamilies.XmlInformation = xmlInformation;
                            // InitializeConfiguration runs only after the file path, job directory
                            // and XmlInformation are set. XmlController is null-checked before the
                            // configuration is selected on it.
                            formModifyFamilies.InitializeConfiguration();
                            if (isMultiConfig && formModifyFamilies.XmlController != null) { formModifyFamilies.XmlController.SetSelected(currentFilename); }
                            formModifyFamilies.bidBrowser.buttonDrawTable.Visible = false;
                            formModifyFamilies.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex) {
                // Any failure in the flow, including file or folder errors, ends here as a plain
                // message. Files or folders written before the failure stay on disk.
                _messageDialogService.ShowOkDialog(CurrentComponent.Component.DisplayName, ex.Message, MessageDialogResult.Ok);
            }
        }

        /// <summary>
        /// Adds the given families to one saved job that the user selects. Every existing file of
        /// that job, its backups plus its main XML, is extended with the families it does not yet
        /// contain, matched by Path. The method then reports how many were added, the last file
        /// error, or that nothing was missing.
        /// </summary>
        public void InvokeElementAdditionToExistingJob(LibraryLocation libLocation, Families familiesRepository, IEnumerable<oFamily> families1) {
            try {
                Dictionary<string, DataTable> dataTables = new Dictionary<string, DataTable>();

                // With no saved jobs, or a null table, the user goes straight to creating a new
                // job from the same families.
                DataTable tables = FormSelectItem.FormDataTableForSavedJobsForFormSelectItem(SavedJobsData.GetExistingSavedJobs());
                if (tables != null && tables.Rows.Count > 0) {
                    dataTables.Add(SmartBrowserMui.GetString("globalCaptionSavedJobs", ""), tables);
                }
                else {
                    InvokeNewJob(libLocation, familiesRepository, families1);
                    return;
                }

                List<oFamily> oFamilies = families1.Select(x => x).Distinct(new oFamilyByPathComparer()).ToList();

                if (!CollectionUtils.IsNullOrEmptyIList(oFamilies)) {
                    // Nine columns in a fixed order. Each of the three arrays passed to the form
                    // below also has nine entries, position for position, and the first four
                    // entries there are false with width 10.
                    DataTable dt = new DataTable();
                    dt.Columns.Add(SBGlobalConstants.ColumnName_SavedJob, typeof(SavedJob));
                    dt.Columns.Add(SBGlobalConstants.ColumnName_FullPath, typeof(string));
                    dt.Columns.Add(SBGlobalConstants.ColumnName_JobFolder, typeof(string));
                    dt.Columns.Add(SBGlobalConstants.ColumnName_OriginailFilePath, typeof(string));
                    dt.Columns.Add(SBGlobalConstants.ColumnName_Select, typeof(bool));
                    dt.Columns.Add(SBGlobalConstants.ColumnName_OriginalFileName, typeof(string));
                    dt.Columns.Add(SBGlobalConstants.ColumnName_JobName, typeof(string));
                    dt.Columns.Add(SBGlobalConstants.ColumnName_Date, typeof(string));
                    dt.Columns.Add(SBGlobalConstants.ColumnName_ModificationRunDate, typeof(string));

                    FormSelectItem formSelectItem = new FormSelectItem(dataTables, dt.DefaultView, SmartBrowserMui.GetString("FormSelectItem", ""),
                                DataGridViewSelectionMode.FullRowSelect, new bool[] { false, false, false, false, true, true, true, true, true },
                                new int[] { 10, 10, 10, 10, 50, 160, 120, 120, 180 },
                                new string[] { SBGlobalConstants.ColumnName_SavedJob, SBGlobalConstants.ColumnName_FullPath, SBGlobalConstants.ColumnName_JobFolder,
                                        SBGlobalConstants.ColumnName_OriginailFilePath, " ", SBGlobalConstants.ColumnName_OriginalFileName,
                                        SBGlobalConstants.ColumnName_Name, SBGlobalConstants.ColumnName_Date,
                                        SBGlobalConstants.ColumnName_ModificationRunDate });
                    dt.Dispose();
                    // Hides the delete button and, when a category combo box exists, disables it,
                    // so the dialog is only used to pick a job.
                    formSelectItem.ButtonDelete.Visible = false;
                    if (formSelectItem.ComboBoxSelectItemCategory != null) { formSelectItem.ComboBoxSelectItemCategory.Enabled = false; }

                    if (formSelectItem.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                        string sjFullPath = string.Empty;
                        string sjTopPath = string.Empty;
                        // Only rows whose Select cell is true are looked at, and the break takes
                        // the first of them. The job file path and the job folder are read from
                        // that row. Errors while reading its cells are swallowed, and the next
                        // checked row is tried.
                        foreach (DataGridViewRow row in formSelectItem.dataGrid.GetDataGridViewRows().Select(item => new { item = item, y = (bool)item.Cells[SBGlobalConstants.ColumnName_Select].Value }).Where(b => { return b.y; }).Select(b => { return b.item; })) {
                            try {
                                sjFullPath = row.Cells[SBGlobalConstants.ColumnName_FullPath].Value as string;
                                sjTopPath = row.Cells[SBGlobalConstants.ColumnName_JobFolder].Value as string;
                                string sjName = row.Cells[SBGlobalConstants.ColumnName_JobName].Value as string;
                                string sjOriginailFilePath = row.Cells[SBGlobalConstants.ColumnName_OriginailFilePath].Value as string;
                                break;
                            }
                            catch { }
                        }
                        // If no row was checked or the path cell was empty, the method ends
                        // without a message.
                        if (!string.IsNullOrEmpty(sjFullPath)) {
                            List<string> allFilesForTheCurrentJob = new List<string>();
                            // The backup files of the job folder are handled first, and the main
                            // job file is appended last. A null backup list is treated as empty.
                            allFilesForTheCurrentJob = SavedJobsData.GetAllBackUpFiles(sjTopPath);
                            if (allFilesForTheCurrentJob == null) { allFilesForTheCurrentJob = new List<string>(); }
                            allFilesForTheCurrentJob.Add(sjFullPath);
                            int corrector = 0;
                            bool haveOneUpdate = false;
                            Exception fileError = null;
                            // Files that are missing, fail to load, or fail to save are skipped.
                            // Only successful saves count toward the result dialog.
                            foreach (string file in allFilesForTheCurrentJob) {
                                if (InputOutputUtilities.FileExists(file)) {
                                    Families familiesTmp = new Families();
                                    try {
                                        LibraryLocation libLocTmp = new LibraryLocation(file);
                                        IRepository<Families> repositoryTmp = _familiesXmlLibraryRepositoryFactory.Construct(libLocTmp);
                                        familiesTmp = repositoryTmp.Load();
                                        if (familiesTmp != null) {
                                            // Keeps the selected families whose Path does not
                                            // appear in this file. Example: selecting A, B and C
                                            // against a file holding B adds A and C, so corrector
                                            // is 2.
                                            List<oFamily> updateFamilies = oFamilies.FindAll((oFamily o1) => { return familiesTmp.Family.Any((oFamily o2) => { return o2.Path == o1.Path; }) == false; });
                                            if (!CollectionUtils.IsNullOrEmptyIList(updateFamilies)) {
                                                // corrector is overwritten for each file that needs
                                                // additions. The message therefore shows the count
                                                // of the last such file, not a total.
                                                corrector = updateFamilies.Count();
                                                familiesTmp.Family.AddRange(updateFamilies);
                                                try {
                                                    // A save failure is kept in fileError and the loop
                                                    // goes on with the other files. If any save
                                                    // succeeds, haveOneUpdate makes the success message
                                                    // take priority over the error.
                                                    repositoryTmp.Save(familiesTmp);
                                                    if (!haveOneUpdate) { haveOneUpdate = true; }
                                                }
                                                catch (Exception saveEx) { fileError = saveEx; }
                                            }
                                        }
                                    }
                                    catch (Exception loadEx) {
                                        fileError = loadEx;
                                    }
                                }
                            }
                            if (haveOneUpdate) {
                                // More than one addition uses the plural message. Otherwise the
                                // singular message is shown. If no file was changed, a file error
                                // is shown if one occurred; otherwise the user is told the
                                // families are already in the job.
                                if (corrector > 1) { _messageDialogService.ShowOkDialog(CurrentComponent.Component.DisplayName, string.Format(SmartBrowserMui.GetString("messageElementsAddedSuccessfully", ""), corrector), MessageDialogResult.Ok); }
                                else { _messageDialogService.ShowOkDialog(CurrentComponent.Component.DisplayName, string.Format(SmartBrowserMui.GetString("messageElementAdded", ""), corrector), MessageDialogResult.Ok); }
                            }
                            else if (fileError != null) { _messageDialogService.ShowOkDialog(CurrentComponent.Component.DisplayName, fileError.Message, MessageDialogResult.Ok); }
                            else { _messageDialogService.ShowOkDialog(CurrentComponent.Component.DisplayName, string.Format(SmartBrowserMui.GetString("messageElementsAlreadyIsAdded", ""), System.IO.Path.GetFileName(sjFullPath)), MessageDialogResult.Ok); }
                        }
                    }

                }
            }
            catch (Exception ex) {
                // Exceptions not caught per file, such as failures while building the saved-jobs
                // table or the selection form, are shown here.
                _messageDialogService.ShowOkDialog(CurrentComponent.Component.DisplayName, ex.Message, MessageDialogResult.Ok);
            }
        }
    }
}
