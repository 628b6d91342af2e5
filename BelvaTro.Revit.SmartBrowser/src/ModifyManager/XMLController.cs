/*
 * Keeps timestamp-named XML backups of a job's family list inside a Windows Forms user control.
 * The combo box lists a localized "Original" entry and the backups found in _jobDirectory, and
 * _fileNamePath maps each shown name to its file path. Selecting an entry loads that file into the
 * _bidBrowser browser. It also points the shared static configuration paths in SBGlobalConstants
 * and SB_CommonControlers at that entry's folder and prefixed files. Save As writes the browser's
 * families to a new file and copies the current configuration to it, while Save writes a new file,
 * then deletes the replaced backup and renames its configuration. The _isLoaded flag stops
 * programmatic selections from reloading data, and a timer keeps the save buttons off while the
 * current timestamp still equals the selected name.
 */
#region NameSpaces

using Ac.Mui;
using Ac.ProgressBar;
using BraveNo.Revit.Extentions.Utilities;
using BelvaTro.Revit.SmartBrowser.CgTraderWeb;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

#endregion NameSpaces

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    /// <summary>
    /// Set BidBrowser and pass a ConfigController through the four-argument constructor before any
    /// save or selection runs. The save paths and the selection handler use both without checking
    /// for null, except SaveConfigControllerSelectedFilters, which checks the config controller.
    /// </summary>
    public class XMLController : UserControl
    {
        #region Private Fields

        private readonly string _readingData = Localization.GetString("globalCaptionProceedingData");
        private readonly string _savingData = Localization.GetString("messageSavingData");
        /// <summary>
        /// Name of the entry selected when the timer started; _timer_Tick compares the current
        /// timestamp against it.
        /// </summary>
        private string _compare = string.Empty;
        private ConfigController _configController;
        private SB_BidBrowser2 _bidBrowser;
        private BelvaTro.SmartBrowser.Models.FamilyLibrary.XmlInformation _xmlInformation;
        private System.Windows.Forms.Timer _timer;
        private Dictionary<string, string> _fileNamePath;
        /// <summary>
        /// Folder where new backups are written and where GetExistingFolderAndFiles looks for
        /// existing ones; SaveResultInformation.initialFolder also comes from it.
        /// </summary>
        private string _jobDirectory = SBGlobalConstants.InitialDirectory;

        #endregion Private Fields

        public Dictionary<string, string> FileNamePath { get => _fileNamePath; set => _fileNamePath = value; }
        public BelvaTro.SmartBrowser.Models.FamilyLibrary.XmlInformation XmlInformation { get => _xmlInformation; set => _xmlInformation = value; }
        public ConfigController ConfigController => _configController;
        public SB_BidBrowser2 BidBrowser { get => _bidBrowser; set => _bidBrowser = value; }
        public Button ButtonSaveAs { get => buttonSaveAs; set => buttonSaveAs = value; }
        public Button ButtonDelete { get => buttonDelete; set => buttonDelete = value; }
        public Button ButtonShowEdit { get => buttonShowEdit; set => buttonShowEdit = value; }
        public Button ButtonSave { get => buttonSave; set => buttonSave = value; }
        public TextBox TextBoxShortDescription { get => textBoxShortDescription; set => textBoxShortDescription = value; }
        public ComboBox ComboBoxSaved { get => comboBoxSaved; set => comboBoxSaved = value; }
        /// <summary>
        /// Path stored under the "Original" key by FillComboBoxWithSavedBackUps, so set it before
        /// that call.
        /// </summary>
        public string OriginalFilePath { get => _originalFilePath; set => _originalFilePath = value; }
        public string JobDirectory { get => _jobDirectory; set => _jobDirectory = value; }

        /// <summary>
        /// Replaces the selected backup with a new file. The new file is named from the current
        /// timestamp, and data.currentFileDate (the old name) travels back as
        /// result.previousFileName. The old name's dictionary key, combo item and XML file are then
        /// removed, and its configuration files and folder are renamed to the new name.
        /// </summary>
        private void InvokeSaveFunction(TableAndFamilies data)
        {
            Progress.Show(Localization.GetString("globalCaptionProceedingData"), true);
            Progress.ProgressMargue();

            Families ff = new Families();
            ff.Family = data.families;

            Thread.Sleep(1);
            // The bool argument selects the overload that records saveWithChanges in the result.
            SaveResultInformation result = SaveFamiliesBackUpFile(data.xmlInformation, ff, data.saveWithChanges, data.currentFileDate);
            if (result != null)
            {
                if (_fileNamePath == null) { _fileNamePath = new Dictionary<string, string>(); }
                // If the timestamp still yields a name already listed, nothing in the list, title
                // or configuration changes, though the file has already been written.
                if (!_fileNamePath.ContainsKey(result.fileName))
                {
                    // Turns off the selection handler while the new item is selected, so the
                    // families already shown are not reloaded from the file just written.
                    _isLoaded = false;

                    _fileNamePath.Add(result.fileName, result.filePath);
                    // Dictionary.Remove and Items.Remove do nothing for a missing key, so an empty
                    // previousFileName is harmless here.
                    _fileNamePath.Remove(result.previousFileName);
                    comboBoxSaved.Items.Remove(result.previousFileName);

                    comboBoxSaved.Items.Add(result.fileName);
                    comboBoxSaved.SelectedItem = result.fileName;

                    if (InputOutputUtilities.FileExists(Path.Combine(result.initialFolder, result.previousFileName + ".xml")))
                    {
                        InputOutputUtilities.DeleteFile(Path.Combine(result.initialFolder, result.previousFileName + ".xml"));
                    }

                    // Runs after the selection change so the shared static paths end up pointing
                    // at the new name.
                    RenameConfigurationControllerFolder(result.fileName, result.initialFolder, result.previousFileName);

                    if (this.FindForm() is FormModifyFamilies frm) { frm.Text = this.Text = Localization.GetString("FormModifyFamilies") + " - " + FormModifyFamilies.JobName + ".xml/" + comboBoxSaved.SelectedItem.ToString(); }

                    _isLoaded = true;
                }
            }

            if (AfterSaveAs != null) { AfterSaveAs.Invoke(null, null); }

            if (Progress.IsShown) { Progress.Hide(); }
        }

        #region Methods

        /// <summary>
        /// Moves the current backup's configuration to a new name. The current selected-parameter
        /// and grouping file names are resolved while the static names still hold the old value,
        /// then the names are switched and the files are moved. Example: with previousFileName A
        /// and fileName B, files under Prefix__sp + "A.xml" and Prefix__sg + "A.xml" become the
        /// same prefixes + "B.xml". Finally the folder initialFolder\A moves to initialFolder\B.
        /// </summary>
        private void RenameConfigurationControllerFolder(string fileName, string initialFolder, string previousFileName)
        {
            try
            {
                string selectedParametersFile = ApplicationData.GetFileName(SB_CommonControlers.selectedParametersFileName, ApplicationData.FileExistsAction.ReturnNull);
                string groupingFile = ApplicationData.GetFileName(SB_CommonControlers.groupingFileName, ApplicationData.FileExistsAction.ReturnNull);

                SB_CommonControlers.selectedParametersFileName = SBGlobalConstants.Prefix__sp + fileName + ".xml";
                SB_CommonControlers.groupingFileName = SBGlobalConstants.Prefix__sg + fileName + ".xml";

                string newSelectedParametersFileName = ApplicationData.GetFileName(SB_CommonControlers.selectedParametersFileName, ApplicationData.FileExistsAction.ReturnNull);
                string newGroupingFileName = ApplicationData.GetFileName(SB_CommonControlers.groupingFileName, ApplicationData.FileExistsAction.ReturnNull);

                // A failed move is ignored so the static paths below are still updated.
                try
                {
                    if (InputOutputUtilities.FileExists(selectedParametersFile)) { File.Move(selectedParametersFile, newSelectedParametersFileName); }
                    if (InputOutputUtilities.FileExists(groupingFile)) { File.Move(groupingFile, newGroupingFileName); }
                }
                catch { }

                // Per-backup configuration lives under TopFolder\<backup name>\ with the
                // multi-config and sort-filter subfolders.
                SBGlobalConstants.Folder_CurrentMultiConfig = FormModifyFamilies.TopFolder + @"\" + fileName + @"\" + SBGlobalConstants.Folder_MultiConfig;
                SBGlobalConstants.Folder_CurrentSortFilter = FormModifyFamilies.TopFolder + @"\" + fileName + @"\" + SBGlobalConstants.Folder_SortFilter;

                _configController.SortFilterController.AppSubFolder = SBGlobalConstants.Folder_CurrentSortFilter;

                string previousFolder = Path.Combine(initialFolder, previousFileName);
                if (Directory.Exists(previousFolder))
                {
                    try
                    {
                        string newFolder = Path.Combine(initialFolder, fileName);
                        Directory.Move(previousFolder, newFolder);
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Adds a new backup without removing the current one. When saveWithChanges is false, the
        /// new item is selected while _isLoaded is off, so nothing reloads. When it is true, the
        /// new item is selected at the end with _isLoaded unchanged, so the selection handler
        /// reloads the browser from the just-saved file.
        /// </summary>
        private void InvokeSaveAsFunction(TableAndFamilies data)
        {
            Progress.Show(Localization.GetString("globalCaptionProceedingData"), true);
            Progress.ProgressMargue();

            Families ff = new Families();
            ff.Family = data.families;

            Thread.Sleep(1);
            SaveResultInformation result = SaveFamiliesBackUpFile(data.xmlInformation, ff, data.saveWithChanges);
            if (result != null)
            {
                if (_fileNamePath == null) { _fileNamePath = new Dictionary<string, string>(); }
                if (!_fileNamePath.ContainsKey(result.fileName))
                {
                    if (!result.saveWithChanges) { _isLoaded = false; }

                    _fileNamePath.Add(result.fileName, result.filePath);
                    comboBoxSaved.Items.Add(result.fileName);
                    if (!result.saveWithChanges) { comboBoxSaved.SelectedItem = result.fileName; }

                    // Copies the configuration of the entry being saved from to the new name and
                    // repoints the shared static paths.
                    SaveConfigControllerSelectedFilters(result.fileName, result.initialFolder);

                    // When saveWithChanges is true, the selection has not moved yet, so the title
                    // shows the previously selected entry.
                    if (this.FindForm() is FormModifyFamilies frm) { frm.Text = this.Text = Localization.GetString("FormModifyFamilies") + " - " + FormModifyFamilies.JobName + ".xml/" + comboBoxSaved.SelectedItem.ToString(); }

                    textBoxShortDescription.Text = _xmlInformation.ShortDescription;

                    if (!result.saveWithChanges) { _isLoaded = true; }
                    if (result.saveWithChanges)
                    {
                        comboBoxSaved.SelectedItem = result.fileName;
                    }
                }
            }

            if (AfterSaveAs != null) { AfterSaveAs.Invoke(null, null); }

            // A pending close request set on the form is honoured only after the save has
            // finished.
            if (FormModifyFamilies.Saving)
            {
                FormModifyFamilies.Saving = false;
                if (this.FindForm() is FormModifyFamilies frm) { frm.Close(); }
            }

            if (Progress.IsShown) { Progress.Hide(); }

            // Starts a timer that keeps Save and Save As disabled while the current timestamp
            // still equals the new backup's name.
            StartTimer();
        }

        /// <summary>
        /// Each call creates a new timer with the default WinForms interval of 100 ms. _compare
        /// keeps its previous value when nothing is selected.
        /// </summary>
        private void StartTimer()
        {
            if (comboBoxSaved.SelectedItem != null) { _compare = comboBoxSaved.SelectedItem.ToString(); }

            _timer = new System.Windows.Forms.Timer();
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Enabled = true;
        }

        /// <summary>
        /// A save within the same timestamp would produce a name already in _fileNamePath, which
        /// the save methods skip. The buttons therefore stay off until the timestamp moves on, and
        /// then this timer disposes itself and turns them back on.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            string _nowS = Functions.GetTimestampWithHoursAndMinutesS(DateTime.Now, true);
            if (!_nowS.Equals(_compare))
            {
                _timer.Enabled = false;
                _timer.Dispose();
                DisableControl(false);
            }
            else { DisableControl(true); }
        }

        /// <summary>
        /// Copies edited parameters from the table back into the family objects and appends each
        /// family to familiesBackUp. A type takes typeParamsCurrent from every row whose type name,
        /// family name and full path all match, so with duplicate rows the last match wins. Null
        /// families and errors are skipped silently, but the family reference is still appended.
        /// </summary>
        private static void RefillFamiliesWithNewData(BackgroundWorker worker, TableAndFamilies data, Families familiesBackUp, double count)
        {
            for (int i = 0; i < count; i++)
            {
                // Percent done, counted from one. Example: with count 4, i = 0 reports 25 and i =
                // 3 reports 100.
                worker.ReportProgress((int)((((double)i + 1) / count) * 100));

                BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily currentFamily = data.families[i] as BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily;

                try
                {
                    if (currentFamily != null && currentFamily.Types != null && currentFamily.Types.Count > 0)
                    {
                        foreach (oType type in currentFamily.Types)
                        {
                            for (int j = 0; j < data.dt.Rows.Count; j++)
                            {
                                if (data.dt.Rows[j][SBGlobalConstants.ColumnName_TypeName].Equals(type.Name) &&
                                    data.dt.Rows[j][SBGlobalConstants.ColumnName_FamilyName].Equals(currentFamily.FamilyName) &&
                                    data.dt.Rows[j][SBGlobalConstants.ColumnName_FullPath].Equals(currentFamily.Path)
                                    )
                                {
                                    try
                                    {
                                        FamilyTypeInfo value = (FamilyTypeInfo)data.dt.Rows[j][SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo];
                                        type.Parameters = value.typeParamsCurrent;
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }
                catch { }

                familiesBackUp.Family.Add(currentFamily);

                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Copies the current configuration to a new backup name p. The current multi-config folder
        /// and the sp/sg file names are resolved before the static values are overwritten, and then
        /// the copies are made to the paths derived from p. Does nothing when _configController is
        /// null or p is empty.
        /// </summary>
        private void SaveConfigControllerSelectedFilters(string p, string folder, bool saveConfigurations = false)
        {
            if (_configController != null)
            {
                string newName = p;
                if (!string.IsNullOrEmpty(newName))
                {
                    string currentMultiConfigPath = ApplicationData.GetFileName(
                        SBGlobalConstants.Folder_CurrentMultiConfig,
                        ApplicationData.FileExistsAction.ReturnNull
                        );

                    SBGlobalConstants.Folder_CurrentMultiConfig = FormModifyFamilies.TopFolder + @"\" + newName + @"\" + SBGlobalConstants.Folder_MultiConfig;
                    SBGlobalConstants.Folder_CurrentSortFilter = FormModifyFamilies.TopFolder + @"\" + newName + @"\" + SBGlobalConstants.Folder_SortFilter;

                    _configController.SortFilterController.AppSubFolder = SBGlobalConstants.Folder_CurrentSortFilter;

                    if (Directory.Exists(currentMultiConfigPath))
                    {
                        string newMultiConfig = ApplicationData.GetFileName(SBGlobalConstants.Folder_CurrentMultiConfig, ApplicationData.FileExistsAction.ReturnNull);
                        // CopyDirectory from Microsoft.VisualBasic copies the whole folder tree,
                        // including subfolders.
                        new Microsoft.VisualBasic.Devices.Computer().FileSystem.CopyDirectory(currentMultiConfigPath, newMultiConfig);
                    }

                    string selectedParametersFileTMP = ApplicationData.GetFileName(SBGlobalConstants.File_SelectedParametersTMP, ApplicationData.FileExistsAction.ReturnNull);
                    string selectedParametersFile = ApplicationData.GetFileName(SB_CommonControlers.selectedParametersFileName, ApplicationData.FileExistsAction.ReturnNull);
                    string groupingFile = ApplicationData.GetFileName(SB_CommonControlers.groupingFileName, ApplicationData.FileExistsAction.ReturnNull);

                    SB_CommonControlers.selectedParametersFileName = SBGlobalConstants.Prefix__sp + newName + ".xml";
                    SB_CommonControlers.groupingFileName = SBGlobalConstants.Prefix__sg + newName + ".xml";

                    string newSelectedParametersFile = ApplicationData.GetFileName(SB_CommonControlers.selectedParametersFileName, ApplicationData.FileExistsAction.ReturnNull);
                    string newGroupingFile = ApplicationData.GetFileName(SB_CommonControlers.groupingFileName, ApplicationData.FileExistsAction.ReturnNull);

                    try
                    {
                        // A pending temporary selected-parameters file takes precedence over the
                        // current entry's file.
                        if (InputOutputUtilities.FileExists(selectedParametersFileTMP)) { File.Copy(selectedParametersFileTMP, newSelectedParametersFile); }
                        else if (InputOutputUtilities.FileExists(selectedParametersFile)) { File.Copy(selectedParametersFile, newSelectedParametersFile); }

                        if (InputOutputUtilities.FileExists(groupingFile))
                        {
                            // File.Copy without overwrite throws if the target exists. Any
                            // exception in this block ends it silently, so the SaveClick step
                            // below is skipped, while the TMP deletion after the block still runs.
                            File.Copy(groupingFile, newGroupingFile);

                            // When the saved-configuration combo only shows the "please select"
                            // placeholder, the configuration name is cleared after the grouping
                            // file is copied.
                            if (_configController.ComboBoxSavedConfiguration.SelectedItem != null && _configController.ComboBoxSavedConfiguration.Text.Equals(Localization.GetString("globalCaptionPleaseSelectConfiguration")))
                            {
                                _configController.DeleteConfigurationName();
                            }
                        }

                        // Saves the selected configuration only when a real configuration row is
                        // chosen. This happens either because a TMP file is pending or because the
                        // caller asked for it (QuickSaveAs passes true).
                        if ((InputOutputUtilities.FileExists(selectedParametersFileTMP) || saveConfigurations) && _configController != null)
                        {
                            try
                            {
                                DataRowView drv = _configController.ComboBoxSavedConfiguration.SelectedItem as DataRowView;
                                if (drv != null)
                                {
                                    string selectedValue_ar = drv[_configController.ComboBoxSavedConfiguration.DisplayMember].ToString();

                                    if (!_configController.ComboBoxSavedConfiguration.Text.Equals(Localization.GetString("globalCaptionPleaseSelectConfiguration")))
                                    {
                                        _configController.SaveClick();
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    catch { }

                    // The TMP file is consumed by this save whether or not the copies succeeded.
                    if (InputOutputUtilities.FileExists(selectedParametersFileTMP)) { InputOutputUtilities.DeleteFile(selectedParametersFileTMP); }
                }
            }
        }

        /// <summary>
        /// Serializes the families, with their XmlInformation attached, to
        /// _jobDirectory\&lt;timestamp&gt;.xml and creates the folder if needed. Example: if the
        /// timestamp is S, path is _jobDirectory\S.xml, fileName is S, and previousFileName is
        /// currentFileDate. On a serialization error the message is shown and null is returned,
        /// which callers treat as "no change".
        /// </summary>
        private SaveResultInformation SaveFamiliesBackUpFile(XmlInformation xmlInformation, Families familiesBackUp, bool saveWithChanges, string currentFileDate = "")
        {
            familiesBackUp.XmlInformation = xmlInformation;

            string folder = FormModifyFamilies.OpendFileNameWithoutExtension;

            string newFileName = Functions.GetTimestampWithHoursAndMinutesS(DateTime.Now, true) + ".xml";
            string path = Path.Combine(_jobDirectory, newFileName);

            if (!Directory.Exists(_jobDirectory)) { Directory.CreateDirectory(_jobDirectory); }

            try
            {
                ApplicationData.SerializeXmlWithPath(familiesBackUp, path);
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }

            return new SaveResultInformation
            {
                fileName = newFileName.Replace(".xml", ""),
                filePath = path,
                folder = folder,
                initialFolder = _jobDirectory,
                savedFamilies = familiesBackUp,
                previousFileName = currentFileDate,
                saveWithChanges = saveWithChanges
            };
        }

        /// <summary>
        /// Same as the overload above except saveWithChanges is left false. Calls with two
        /// arguments, or with a string as the third, resolve here.
        /// </summary>
        private SaveResultInformation SaveFamiliesBackUpFile(XmlInformation xmlInformation, Families familiesBackUp, string currentFileDate = "")
        {
            familiesBackUp.XmlInformation = xmlInformation;

            string folder = FormModifyFamilies.OpendFileNameWithoutExtension;

            string newFileName = Functions.GetTimestampWithHoursAndMinutesS(DateTime.Now, true) + ".xml";
            string path = Path.Combine(_jobDirectory, newFileName);

            if (!Directory.Exists(_jobDirectory)) { Directory.CreateDirectory(_jobDirectory); }

            try
            {
                ApplicationData.SerializeXmlWithPath(familiesBackUp, path);
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }

            return new SaveResultInformation
            {
                fileName = newFileName.Replace(".xml", ""),
                filePath = path,
                folder = folder,
                initialFolder = _jobDirectory,
                savedFamilies = familiesBackUp,
                previousFileName = currentFileDate
            };
        }

        #endregion Methods

        /// <summary>
        /// Every action button and the combo box start disabled; enabling them is left to code
        /// elsewhere that has access through the public properties or DisableControl.
        /// </summary>
        public XMLController()
        {
            InitializeComponent();

            buttonSaveAs.Enabled = false;
            buttonSave.Enabled = false;
            comboBoxSaved.Enabled = false;

            buttonDelete.Enabled = false;
            buttonShowEdit.Enabled = false;

            Localization.SetControlsText(this);
        }

        /// <summary>
        /// Places the control in the given cell of a host layout and stores the configuration
        /// controller that the save paths depend on.
        /// </summary>
        public XMLController(TableLayoutPanel place, int row, int column, ConfigController configController) : this()
        {
            place.Controls.Add(this, column, row);
            _configController = configController;
        }

        /// <summary>
        /// Loads the chosen entry into the browser, but only for user-driven or deliberate
        /// selections while _isLoaded is true. The static configuration names first reset to
        /// job-level values under TopFolder and the job name, and then entries other than
        /// "Original" override them with their own folder and file names. An empty or missing file
        /// leaves the browser unchanged, and any exception, including a name missing from
        /// _fileNamePath, is swallowed.
        /// </summary>
        private void comboBoxSaved_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isLoaded && comboBoxSaved.SelectedItem != null && !string.IsNullOrEmpty(comboBoxSaved.SelectedItem.ToString()))
            {
                try
                {
                    _bidBrowser.steps = 0;
                    Families ff = FamiliesUtils.OpenFamiliesLibraryFromPath(_fileNamePath[comboBoxSaved.SelectedItem.ToString()], true);
                    if (ff != null) { FamiliesUtils.OrderFamiliesByFolderParentName(ff); }

                    SBGlobalConstants.Folder_CurrentMultiConfig = FormModifyFamilies.TopFolder + @"\" + SBGlobalConstants.Folder_MultiConfig;
                    SBGlobalConstants.Folder_CurrentSortFilter = FormModifyFamilies.TopFolder + @"\" + SBGlobalConstants.Folder_SortFilter;

                    SB_CommonControlers.selectedParametersFileName = SBGlobalConstants.Prefix__sp + FormModifyFamilies.JobName + ".xml";
                    SB_CommonControlers.groupingFileName = SBGlobalConstants.Prefix__sg + FormModifyFamilies.JobName + ".xml";

                    if (!comboBoxSaved.SelectedItem.ToString().Equals(Localization.GetString("comboBoxItemOriginal")))
                    {
                        SBGlobalConstants.Folder_CurrentMultiConfig = FormModifyFamilies.TopFolder + @"\" + comboBoxSaved.SelectedItem.ToString() + @"\" + SBGlobalConstants.Folder_MultiConfig;
                        SBGlobalConstants.Folder_CurrentSortFilter = FormModifyFamilies.TopFolder + @"\" + comboBoxSaved.SelectedItem.ToString() + @"\" + SBGlobalConstants.Folder_SortFilter;

                        SB_CommonControlers.selectedParametersFileName = SBGlobalConstants.Prefix__sp + comboBoxSaved.SelectedItem.ToString() + ".xml";
                        SB_CommonControlers.groupingFileName = SBGlobalConstants.Prefix__sg + comboBoxSaved.SelectedItem.ToString() + ".xml";
                    }

                    if (ff != null && ff.Family != null && ff.Family.Count > 0)
                    {
                        _bidBrowser._treeRows.Clear();
                        _bidBrowser.treeView.Nodes.Clear();

                        _bidBrowser.dataGridView.DataSource = null;
                        _xmlInformation = ff.XmlInformation;
                        // Browser tree, rows and grid are cleared first so RefillData starts from
                        // an empty view.
                        _bidBrowser.RefillData(ff.Family);

                        if (AfterSelectBackUp != null) { AfterSelectBackUp.Invoke(sender, e); }
                    }

                    #region Auto Save

                    // Clearing _compare before StartTimer means the next tick re-enables the
                    // buttons unless the selected name equals the current timestamp.
                    _compare = string.Empty;
                    if (_timer != null && _timer.Enabled) { _timer.Enabled = false; }
                    StartTimer();

                    #endregion Auto Save
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Asks for the job information first; a cancelled prompt (false) saves nothing.
        /// </summary>
        private void buttonSaveAs_Click(object sender, EventArgs e)
        {
            if (ParameterUtils.FamilyReader.XmlInformationDataFill(
              ref _xmlInformation, false, Localization.GetString("FormJobStoringInformation"), false, "", false, false
              ))
            {
                SaveAs();
            }
        }

        /// <summary>
        /// The original file is never overwritten in place: with "Original" selected, Save prompts
        /// for information and creates a new backup instead. The code assumes an item is selected.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (!comboBoxSaved.SelectedItem.ToString().Equals(Localization.GetString("comboBoxItemOriginal")))
            { Save(); }
            else
            {
                if (ParameterUtils.FamilyReader.XmlInformationDataFill(
                  ref _xmlInformation, false, "", false, "", false, false
                  ))
                {
                    SaveAs();
                }
            }
        }

        /// <summary>
        /// Selects a backup by name without reloading it. A name not in the list leaves the
        /// selection unchanged.
        /// </summary>
        public void SetSelected(string fileNameWithoutExt)
        {
            _isLoaded = false;

            try { comboBoxSaved.SelectedItem = fileNameWithoutExt; }
            catch { }

            _isLoaded = true;
        }

        /// <summary>
        /// Guarantees the "Original" entry (mapped to _originalFilePath) and every backup in
        /// _jobDirectory are listed, then selects "Original" without reloading and restores the
        /// previous _isLoaded value.
        /// </summary>
        internal void FillComboBoxWithSavedBackUps()
        {
            if (!comboBoxSaved.Items.Contains(Localization.GetString("comboBoxItemOriginal")))
            {
                comboBoxSaved.Items.Add(Localization.GetString("comboBoxItemOriginal"));
                if (_fileNamePath == null) { _fileNamePath = new Dictionary<string, string>(); }
                if (!_fileNamePath.ContainsKey(Localization.GetString("comboBoxItemOriginal")))
                {
                    _fileNamePath.Add(Localization.GetString("comboBoxItemOriginal"), _originalFilePath);
                }
            }

            GetExistingFolderAndFiles();

            if (_fileNamePath != null)
            {
                foreach (KeyValuePair<string, string> file in _fileNamePath)
                {
                    if (!comboBoxSaved.Items.Contains(file.Key)) { comboBoxSaved.Items.Add(file.Key); }
                }
            }

            bool beforeLoaded = _isLoaded;
            _isLoaded = false;
            comboBoxSaved.SelectedItem = Localization.GetString("comboBoxItemOriginal");
            _isLoaded = beforeLoaded;
        }

        /// <summary>
        /// Dictionary.Add throws on a name already present, so a second scan over the same folder
        /// throws from the first file whose name is already in _fileNamePath. Keys are file names
        /// without extension, matching the combo items.
        /// </summary>
        public void GetExistingFolderAndFiles()
        {
            List<string> files = SavedJobsData.GetAllBackUpFiles(_jobDirectory);

            if (files != null && files.Count > 0)
            {
                if (_fileNamePath == null) { _fileNamePath = new Dictionary<string, string>(); }

                foreach (string fileName in files) { _fileNamePath.Add(Path.GetFileNameWithoutExtension(fileName), fileName); }
            }
        }

        /// <summary>
        /// Only runs when the browser has a data table and user families. BeforeSaveAs fires first.
        /// With saveWithChanges, the tree state is stored on the browser so it can be restored
        /// after the reload that follows.
        /// </summary>
        public void SaveAs(bool saveWithChanges = false)
        {
            if (_bidBrowser != null && _bidBrowser._dataTable != null && _bidBrowser.UserFamilies != null)
            {
                if (BeforeSaveAs != null) { BeforeSaveAs.Invoke(null, null); }

                if (saveWithChanges)
                {
                    BidBrowser.TreeStates = TreeViewUtilities.SaveTreeState(BidBrowser.treeView);
                }

                SavingAs = true;
                TableAndFamilies data = new TableAndFamilies(_bidBrowser._dataTable, _bidBrowser.UserFamilies.Family, _xmlInformation, saveWithChanges);
                InvokeSaveAsFunction(data);
            }
        }

        /// <summary>
        /// Creates a new backup from the browser's current families without a progress window,
        /// prompt, events or timer. The configuration is copied with saveConfigurations set. The
        /// title is built before the new item is selected, so it names the previous selection.
        /// </summary>
        public void QuickSaveAs()
        {
            SaveResultInformation result = SaveFamiliesBackUpFile(_xmlInformation, _bidBrowser.UserFamilies);
            if (result != null)
            {
                if (_fileNamePath == null) { _fileNamePath = new Dictionary<string, string>(); }
                if (!_fileNamePath.ContainsKey(result.fileName))
                {
                    _isLoaded = false;

                    _fileNamePath.Add(result.fileName, result.filePath);
                    comboBoxSaved.Items.Add(result.fileName);

                    SaveConfigControllerSelectedFilters(result.fileName, result.initialFolder, true);

                    if (this.FindForm() is FormModifyFamilies frm) { frm.Text = this.Text = Localization.GetString("FormModifyFamilies") + " - " + FormModifyFamilies.JobName + ".xml/" + comboBoxSaved.SelectedItem.ToString(); }

                    textBoxShortDescription.Text = _xmlInformation.ShortDescription;

                    comboBoxSaved.SelectedItem = result.fileName;
                    _isLoaded = true;
                }
            }

            if (FormModifyFamilies.Saving)
            {
                FormModifyFamilies.Saving = false;
                if (this.FindForm() is FormModifyFamilies frm) { frm.Close(); }
            }
        }

        /// <summary>
        /// Silent counterpart of Save: it replaces the selected backup and removes its old file and
        /// configuration name. When "Original" is selected it falls back to QuickSaveAs, so the
        /// original file is kept.
        /// </summary>
        public void QuickSave()
        {
            if (!comboBoxSaved.SelectedItem.ToString().Equals(Localization.GetString("comboBoxItemOriginal")))
            {
                SaveResultInformation result = SaveFamiliesBackUpFile(_xmlInformation, _bidBrowser.UserFamilies, comboBoxSaved.SelectedItem.ToString());
                if (result != null)
                {
                    if (_fileNamePath == null) { _fileNamePath = new Dictionary<string, string>(); }
                    if (!_fileNamePath.ContainsKey(result.fileName))
                    {
                        _isLoaded = false;

                        _fileNamePath.Add(result.fileName, result.filePath);
                        _fileNamePath.Remove(result.previousFileName);
                        comboBoxSaved.Items.Remove(result.previousFileName);

                        comboBoxSaved.Items.Add(result.fileName);
                        comboBoxSaved.SelectedItem = result.fileName;

                        if (InputOutputUtilities.FileExists(Path.Combine(result.initialFolder, result.previousFileName + ".xml")))
                        {
                            InputOutputUtilities.DeleteFile(Path.Combine(result.initialFolder, result.previousFileName + ".xml"));
                        }

                        RenameConfigurationControllerFolder(result.fileName, result.initialFolder, result.previousFileName);

                        if (this.FindForm() is FormModifyFamilies frm) { frm.Text = this.Text = Localization.GetString("FormModifyFamilies") + " - " + FormModifyFamilies.JobName + ".xml/" + comboBoxSaved.SelectedItem.ToString(); }

                        _isLoaded = true;
                    }
                }
            }
            else { QuickSaveAs(); }
        }

        /// <summary>
        /// Records the selected entry's name as currentFileDate so InvokeSaveFunction knows which
        /// backup to remove afterwards.
        /// </summary>
        public void Save(bool saveWithChanges = false)
        {
            if (_bidBrowser != null && _bidBrowser._dataTable != null && _bidBrowser.UserFamilies != null)
            {
                if (BeforeSaveAs != null) { BeforeSaveAs.Invoke(null, null); }
                TableAndFamilies data = new TableAndFamilies(_bidBrowser._dataTable, _bidBrowser.UserFamilies.Family, _xmlInformation, saveWithChanges);
                data.currentFileDate = comboBoxSaved.SelectedItem.ToString();
                InvokeSaveFunction(data);
            }
        }

        /// <summary>
        /// true disables Save and Save As, false enables them.
        /// </summary>
        public void DisableControl(bool status)
        {
            buttonSave.Enabled = !status;
            buttonSaveAs.Enabled = !status;
        }

        /// <summary>
        /// "Original" cannot be deleted. After deletion, selecting "Original" with _isLoaded on
        /// reloads the original families. The combo item is removed even if deletion threw.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (comboBoxSaved.SelectedItem != null && !comboBoxSaved.SelectedItem.ToString().Equals(Localization.GetString("comboBoxItemOriginal")))
            {
                string path = _fileNamePath[comboBoxSaved.SelectedItem.ToString()];

                try
                {
                    SavedJobsData.DeleteAllByFileName(path);
                    comboBoxSaved.SelectedItem = Localization.GetString("comboBoxItemOriginal");
                }
                catch { }

                comboBoxSaved.Items.Remove(Path.GetFileNameWithoutExtension(path));
            }
        }

        /// <summary>
        /// Edits the job information and rewrites the selected entry's file with it. With
        /// "Original" selected, that file is _originalFilePath. Errors, including a missing
        /// selection, are swallowed.
        /// </summary>
        private void buttonShowEdit_Click(object sender, EventArgs e)
        {
            if (ParameterUtils.FamilyReader.XmlInformationDataFill(
                ref _xmlInformation, true, Localization.GetString("FormJobStoringInformation"), false, Localization.GetString("buttonSave"), false, false
                ))
            {
                try
                {
                    _bidBrowser.UserFamilies.XmlInformation = _xmlInformation;
                    ApplicationData.SerializeXmlWithPath(_bidBrowser.UserFamilies, _fileNamePath[comboBoxSaved.SelectedItem.ToString()]);
                    textBoxShortDescription.Text = _xmlInformation.ShortDescription;
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Bundle of everything one save needs: the grid table, the family list, the job
        /// information, whether the save keeps edits, and currentFileDate, the name of the backup
        /// being replaced (empty for Save As).
        /// </summary>
        public class TableAndFamilies
        {
            public TableAndFamilies()
            {
            }

            public TableAndFamilies(DataTable dt, List<BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily> families, XmlInformation xmlInformation, bool saveWithChanges)
            {
                this.dt = dt;
                this.families = families;
                this.xmlInformation = xmlInformation;
                this.saveWithChanges = saveWithChanges;
            }

            public DataTable dt;
            public List<BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily> families;
            public XmlInformation xmlInformation;
            public bool saveWithChanges;
            public string currentFileDate = string.Empty;
        }

        /// <summary>
        /// Outcome of a successful SaveFamiliesBackUpFile call. fileName is the new name without
        /// extension, previousFileName is the name to replace (empty for a new backup), and
        /// initialFolder is the job directory the file was written to.
        /// </summary>
        public class SaveResultInformation
        {
            public SaveResultInformation()
            {
            }

            public SaveResultInformation(string folder, string initialFolder, string filePath, string fileName, Families savedFamilies, bool saveWithChanges)
            {
                this.folder = folder;
                this.initialFolder = initialFolder;
                this.filePath = filePath;
                this.fileName = fileName;
                this.savedFamilies = savedFamilies;
                this.saveWithChanges = saveWithChanges;
            }

            public string folder;
            public string initialFolder;
            public string filePath;
            public string fileName;
            public Families savedFamilies;
            public string previousFileName;
            public bool saveWithChanges;
        }

        /// <summary>
        /// Raised after a selection has loaded non-empty families into the browser.
        /// </summary>
        public EventHandler AfterSelectBackUp;
        public EventHandler BeforeSaveAs;
        /// <summary>
        /// Raised after Save or Save As, whether or not writing succeeded, with null sender and
        /// arguments.
        /// </summary>
        public EventHandler AfterSaveAs;
        public bool SavingAs = false;
        /// <summary>
        /// When false, comboBoxSaved_SelectedIndexChanged ignores selection changes; code that
        /// selects items programmatically turns it off around the change.
        /// </summary>
        private bool _isLoaded = true;
        private string _originalFilePath = string.Empty;

        #region Designer

        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanelControls;
        private Button buttonSave;
        public ComboBox comboBoxSaved;
        private Button buttonSaveAs;
        private GroupBox groupBoxXMLController;
        private Button buttonDelete;
        private Button buttonShowEdit;
        private TableLayoutPanel tableLayoutPanel1;
        private Label labelShortDescription;
        private TextBox textBoxShortDescription;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The combo box and the Save As, Save, Delete and Show/Edit buttons share the first row in
        /// columns 0 to 4. The short-description label and a disabled text box fill a second row
        /// spanning all five columns.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanelControls = new TableLayoutPanel();
            this.buttonSave = new Button();
            this.comboBoxSaved = new ComboBox();
            this.buttonSaveAs = new Button();
            this.buttonDelete = new Button();
            this.buttonShowEdit = new Button();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.labelShortDescription = new Label();
            this.textBoxShortDescription = new TextBox();
            this.groupBoxXMLController = new GroupBox();
            this.tableLayoutPanelControls.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBoxXMLController.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelControls
            // 
            this.tableLayoutPanelControls.AutoSize = true;
            this.tableLayoutPanelControls.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelControls.ColumnCount = 5;
            this.tableLayoutPanelControls.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelControls.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelControls.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelControls.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelControls.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelControls.Controls.Add(this.buttonSave, 2, 0);
            this.tableLayoutPanelControls.Controls.Add(this.comboBoxSaved, 0, 0);
            this.tableLayoutPanelControls.Controls.Add(this.buttonSaveAs, 1, 0);
            this.tableLayoutPanelControls.Controls.Add(this.buttonDelete, 3, 0);
            this.tableLayoutPanelControls.Controls.Add(this.buttonShowEdit, 4, 0);
            this.tableLayoutPanelControls.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.tableLayoutPanelControls.Dock = DockStyle.Fill;
            this.tableLayoutPanelControls.Location = new Point(3, 13);
            this.tableLayoutPanelControls.Margin = new Padding(0);
            this.tableLayoutPanelControls.Name = "tableLayoutPanelControls";
            this.tableLayoutPanelControls.RowCount = 2;
            this.tableLayoutPanelControls.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelControls.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelControls.Size = new Size(567, 61);
            this.tableLayoutPanelControls.TabIndex = 0;
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = AnchorStyles.Left;
            this.buttonSave.AutoSize = true;
            this.buttonSave.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.buttonSave.Location = new Point(266, 3);
            this.buttonSave.MinimumSize = new Size(80, 23);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new Size(80, 23);
            this.buttonSave.TabIndex = 2;
            this.buttonSave.Text = "Save";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
            // 
            // comboBoxSaved
            // 
            this.comboBoxSaved.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSaved.FormattingEnabled = true;
            this.comboBoxSaved.Location = new Point(3, 3);
            this.comboBoxSaved.Name = "comboBoxSaved";
            this.comboBoxSaved.Size = new Size(171, 21);
            this.comboBoxSaved.TabIndex = 0;
            this.comboBoxSaved.SelectedIndexChanged += new EventHandler(this.comboBoxSaved_SelectedIndexChanged);
            // 
            // buttonSaveAs
            // 
            this.buttonSaveAs.Anchor = AnchorStyles.Left;
            this.buttonSaveAs.AutoSize = true;
            this.buttonSaveAs.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.buttonSaveAs.Location = new Point(180, 3);
            this.buttonSaveAs.MinimumSize = new Size(80, 23);
            this.buttonSaveAs.Name = "buttonSaveAs";
            this.buttonSaveAs.Size = new Size(80, 23);
            this.buttonSaveAs.TabIndex = 1;
            this.buttonSaveAs.Text = "Save As";
            this.buttonSaveAs.UseVisualStyleBackColor = true;
            this.buttonSaveAs.Click += new EventHandler(this.buttonSaveAs_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Anchor = AnchorStyles.Left;
            this.buttonDelete.AutoSize = true;
            this.buttonDelete.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.buttonDelete.Location = new Point(352, 3);
            this.buttonDelete.MinimumSize = new Size(80, 23);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new Size(80, 23);
            this.buttonDelete.TabIndex = 3;
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
            // 
            // buttonShowEdit
            // 
            this.buttonShowEdit.Anchor = AnchorStyles.Left;
            this.buttonShowEdit.AutoSize = true;
            this.buttonShowEdit.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.buttonShowEdit.Location = new Point(438, 3);
            this.buttonShowEdit.MinimumSize = new Size(80, 23);
            this.buttonShowEdit.Name = "buttonShowEdit";
            this.buttonShowEdit.Size = new Size(123, 23);
            this.buttonShowEdit.TabIndex = 4;
            this.buttonShowEdit.Text = "Show/Edit Description";
            this.buttonShowEdit.UseVisualStyleBackColor = true;
            this.buttonShowEdit.Click += new EventHandler(this.buttonShowEdit_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanelControls.SetColumnSpan(this.tableLayoutPanel1, 5);
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.labelShortDescription, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBoxShortDescription, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(3, 32);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(561, 26);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // labelShortDescription
            // 
            this.labelShortDescription.AutoSize = true;
            this.labelShortDescription.Location = new Point(3, 8);
            this.labelShortDescription.Margin = new Padding(3, 8, 3, 0);
            this.labelShortDescription.Name = "labelShortDescription";
            this.labelShortDescription.Size = new Size(88, 13);
            this.labelShortDescription.TabIndex = 0;
            this.labelShortDescription.Text = "Short Description";
            // 
            // textBoxShortDescription
            // 
            this.textBoxShortDescription.Dock = DockStyle.Fill;
            this.textBoxShortDescription.Enabled = false;
            this.textBoxShortDescription.Location = new Point(97, 3);
            this.textBoxShortDescription.Name = "textBoxShortDescription";
            this.textBoxShortDescription.Size = new Size(461, 20);
            this.textBoxShortDescription.TabIndex = 1;
            // 
            // groupBoxXMLController
            // 
            this.groupBoxXMLController.AutoSize = true;
            this.groupBoxXMLController.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupBoxXMLController.Controls.Add(this.tableLayoutPanelControls);
            this.groupBoxXMLController.Dock = DockStyle.Fill;
            this.groupBoxXMLController.Location = new Point(0, 0);
            this.groupBoxXMLController.Name = "groupBoxXMLController";
            this.groupBoxXMLController.Padding = new Padding(3, 0, 3, 3);
            this.groupBoxXMLController.Size = new Size(573, 77);
            this.groupBoxXMLController.TabIndex = 1;
            this.groupBoxXMLController.TabStop = false;
            this.groupBoxXMLController.Text = "XML Modification";
            // 
            // XMLController
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.groupBoxXMLController);
            this.Name = "XMLController";
            this.Size = new Size(573, 77);
            this.tableLayoutPanelControls.ResumeLayout(false);
            this.tableLayoutPanelControls.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupBoxXMLController.ResumeLayout(false);
            this.groupBoxXMLController.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Designer
    }
}
