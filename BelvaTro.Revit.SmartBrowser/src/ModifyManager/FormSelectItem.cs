/*
 * Shows a category picker above a data grid so the user can tick one row of a chosen category,
 * delete saved jobs, or open a job's history. The constructor rebuilds the base form's layout,
 * then fills the combo box from a dictionary of category tables. Picking a category rebinds the
 * grid to that category's table. Grid selection changes keep a single Select checkbox ticked and
 * refresh the history button. A static helper builds the saved-jobs table, which the delete
 * handler rebuilds after it removes jobs from disk and from the serialized list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BraveNo.Repository;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BraveNo.Utilities;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    /// <summary>
    /// Created a new form for this to be different from the standard one, so that the changes will not influence the other classes which use FormSelectItem incorrectly. In this way, they do not have to be changed as developements are made to this class.
    /// </summary>
    public class FormSelectItem : BraveNo.Revit.Extentions.Common.Forms.FormShowData
    {
        #region Fields

        /// <summary>
        /// When false (the default), SetMultiSelection clears the Select column on every row and
        /// ticks only the current row's cell, so at most one row is ticked.
        /// </summary>
        private bool _multiSelect;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSuper;
        private System.Windows.Forms.ComboBox comboBoxSelectItemCategory;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonShowHistory;

        /// <summary>
        /// Stays false while the grid's data source is being swapped, so SelectionChanged events
        /// raised by rebinding do not reset the Select checkboxes; it becomes true after the first
        /// category is bound.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Holds the view passed to the constructor; the grid is bound back to it when the
        /// saved-jobs category is removed and no other table applies.
        /// </summary>
        private DataView _emptyDataView;
        /// <summary>
        /// Keys are the captions shown in the combo box and values are the tables bound to the
        /// grid; keys must match combo items exactly, because the selection handler looks tables up
        /// by SelectedItem.ToString().
        /// </summary>
        private Dictionary<string, System.Data.DataTable> _filesDictionary;

        #endregion

        #region Properties

        public bool MultiSelect { get => _multiSelect; set => _multiSelect = value; }
        public Button ButtonShowHistory { get => buttonShowHistory; set => buttonShowHistory = value; }
        public Button ButtonDelete { get => buttonDelete; set => buttonDelete = value; }
        public ComboBox ComboBoxSelectItemCategory { get => comboBoxSelectItemCategory; set => comboBoxSelectItemCategory = value; }

        #endregion

        #region Constructors

        /// <summary>
        /// SetFormFields addresses the Select column by name, so dataView is expected to contain
        /// it; RemakeFormDesign must run before FillComboBox because it creates the combo box and
        /// delete button, and _filesDictionary must be set first because FillComboBox and the
        /// handler it triggers read it.
        /// </summary>
        public FormSelectItem(Dictionary<string, System.Data.DataTable> filesDictionary, DataView dataView, string capture, DataGridViewSelectionMode selectionMode, bool[] columnsVisibilityMatrix, int[] columnsWidthsMatrix, string[] columnsHeaderTextsMatrix) : base(dataView, capture, selectionMode, columnsVisibilityMatrix, columnsWidthsMatrix, columnsHeaderTextsMatrix, true)
        {
            _emptyDataView = dataView;
            SetFormFields();
            _msg.Visible = false;
            Width = 677; // Approximately as in Revisions Form.
            Height = 300; // As in Revisions Form.

            // Disable Multiselect.
            dataGrid.MultiSelect = false;

            // Subscribed before any category is bound, so every later data source swap raises this
            // handler and is filtered by _isLoaded.
            dataGrid.SelectionChanged += DataGrid_SelectionChanged;

            RemakeFormDesign();

            _filesDictionary = filesDictionary;

            FillComboBox();
        }

        /// <summary>
        /// Detaches the grid and the base button panel, then re-parents them into a three-row
        /// table: the combo box on top, the grid in a row that takes all remaining height, and the
        /// buttons at the bottom, all wrapped in a padded outer panel.
        /// </summary>
        private void RemakeFormDesign()
        {
            Controls.Remove(dataGrid);
            Controls.Remove(TableLayoutPanel1);

            buttonShowHistory = new Button();
            buttonShowHistory.Anchor = AnchorStyles.Right;
            
            buttonShowHistory.AutoSize = true;
            buttonShowHistory.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonShowHistory.Location = new System.Drawing.Point(3, 3);
            buttonShowHistory.MinimumSize = new System.Drawing.Size(80, 0);
            buttonShowHistory.Name = "buttonShowHistory";
            buttonShowHistory.Size = new System.Drawing.Size(80, 23);
            buttonShowHistory.TabIndex = 27;
            buttonShowHistory.Text = Ac.Mui.Localization.GetString("buttonShowHistory");
            buttonShowHistory.UseVisualStyleBackColor = true;
            buttonShowHistory.Click += new EventHandler(buttonShowHistory_Click);
            buttonShowHistory.Enabled = false;
            // Created hidden; ManageShowHistoryButtonState does nothing while Visible is false, so
            // a caller must set ButtonShowHistory.Visible to true for the button ever to be
            // enabled.
            buttonShowHistory.Visible = false;

            buttonDelete = new Button();
            buttonDelete.Anchor = AnchorStyles.Right;

            buttonDelete.AutoSize = true;
            buttonDelete.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonDelete.Location = new System.Drawing.Point(3, 3);
            buttonDelete.MinimumSize = new System.Drawing.Size(80, 0);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.Size = new System.Drawing.Size(80, 23);
            buttonDelete.TabIndex = 27;
            buttonDelete.Text = Ac.Mui.Localization.GetString("buttonDelete");
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += new EventHandler(buttonDelete_Click);
            // Starts disabled; FillComboBox and the combo selection handler enable it only while
            // the saved-jobs category is shown.
            buttonDelete.Enabled = false;

            TableLayoutPanel1.Controls.Remove(buttonOK);
            TableLayoutPanel1.Controls.Remove(buttonCancel);

            // Gives four button slots in the order history, delete, OK, Cancel, matching the
            // column indexes used in the Add calls below.
            TableLayoutPanel1.ColumnCount = 4;
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            TableLayoutPanel1.Controls.Add(buttonShowHistory, 0, 0);
            TableLayoutPanel1.Controls.Add(buttonDelete, 1, 0);
            //Put the two buttons in.
            TableLayoutPanel1.Controls.Add(buttonOK, 2, 0);
            TableLayoutPanel1.Controls.Add(buttonCancel, 3, 0);



            // DropDownList prevents typed text, so the selected item is always one of the
            // dictionary keys that the selection handler indexes with.
            comboBoxSelectItemCategory = new ComboBox();
            comboBoxSelectItemCategory.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            comboBoxSelectItemCategory.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxSelectItemCategory.FormattingEnabled = true;
            comboBoxSelectItemCategory.Dock = DockStyle.Fill;
            comboBoxSelectItemCategory.Location = new System.Drawing.Point(3, 3);
            comboBoxSelectItemCategory.Name = "comboBoxSelectItemCategory";
            comboBoxSelectItemCategory.Size = new System.Drawing.Size(221, 21);
            comboBoxSelectItemCategory.TabIndex = 16;
            comboBoxSelectItemCategory.SelectedIndexChanged += new EventHandler(comboBoxSelectItemCategory_SelectedIndexChanged);

            tableLayoutPanelMain = new TableLayoutPanel();
            tableLayoutPanelMain.AutoSize = true;
            tableLayoutPanelMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            tableLayoutPanelMain.ColumnCount = 1;
            tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanelMain.Dock = DockStyle.Fill;
            //Put all controls in.
            tableLayoutPanelMain.Controls.Add(comboBoxSelectItemCategory, 0, 0);
            tableLayoutPanelMain.Controls.Add(dataGrid, 0, 1);
            tableLayoutPanelMain.Controls.Add(TableLayoutPanel1, 0, 2);

            tableLayoutPanelMain.Location = new System.Drawing.Point(3, 3);
            tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            tableLayoutPanelMain.RowCount = 3;
            tableLayoutPanelMain.RowStyles.Add(new RowStyle());
            // The grid's row gets 100 percent so it stretches with the form, while the combo and
            // button rows size to their content.
            tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanelMain.RowStyles.Add(new RowStyle());
            tableLayoutPanelMain.Size = new System.Drawing.Size(400, 390);
            tableLayoutPanelMain.TabIndex = 0;



            //Used an additional container in order not to put anchored controls.
            tableLayoutPanelSuper = new TableLayoutPanel();
            tableLayoutPanelSuper.AutoSize = true;
            tableLayoutPanelSuper.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            tableLayoutPanelSuper.ColumnCount = 1;
            tableLayoutPanelSuper.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanelSuper.Controls.Add(tableLayoutPanelMain, 0, 0);
            tableLayoutPanelSuper.Dock = DockStyle.Fill;
            tableLayoutPanelSuper.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanelSuper.Name = "tableLayoutPanelSuper";
            tableLayoutPanelSuper.Padding = new System.Windows.Forms.Padding(8, 8, 8, 2);
            tableLayoutPanelSuper.RowCount = 0;
            tableLayoutPanelSuper.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanelSuper.Size = new System.Drawing.Size(400, 390);
            tableLayoutPanelSuper.TabIndex = 1;

            Controls.Add(tableLayoutPanelSuper);
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Reads the first selected row only; the button is enabled just when exactly one row is
        /// selected, and that row's SavedJob cell must hold a SavedJob object as built by
        /// FormDataTableForSavedJobsForFormSelectItem.
        /// </summary>
        private void buttonShowHistory_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> selectedRows = DgvUtils.GetSelectedRows(dataGrid);
            SavedJob savedJob = selectedRows[0].Cells[SBGlobalConstants.ColumnName_SavedJob].Value as SavedJob;
            savedJob.ShowHistory();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {            
            // Acts only while the saved-jobs category is selected, comparing against the same
            // localized caption used as the dictionary key.
            if (comboBoxSelectItemCategory != null && comboBoxSelectItemCategory.SelectedItem.ToString().Equals(Ac.Mui.Localization.GetString("globalCaptionSavedJobs")))
            {
                if (MessageBox.Show(Ac.Mui.Localization.GetString("messageAreYouSureDeleteSavedJobs"), CurrentComponent.Component.DisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Collects rows whose Select checkbox is ticked, not the highlighted grid
                    // rows; the bool cast needs every row to hold a bool in Select, which the
                    // saved-jobs table fills with false.
                    IEnumerable<DataGridViewRow> selectedRows = DgvUtils.GetDataGridViewRows(dataGrid).Select(item => new { item, select = (bool)item.Cells[SBGlobalConstants.ColumnName_Select].Value }).Where(a => a.select).Select(a => a.item);
                    if (selectedRows != null)
                    {
                        // Reloads the saved-jobs list from storage rather than using the SavedJob
                        // objects held in the grid, and that reloaded list is what gets serialized
                        // back.
                        SavedJobsData savedJobs = SavedJobsData.GetExistingSavedJobs();
                        foreach (DataGridViewRow selectedRow in selectedRows)
                        {
                            try
                            {
                                string jobOriginalFilePath = selectedRow.Cells[SBGlobalConstants.ColumnName_FullPath].Value as string;
                                string jobFolder = selectedRow.Cells[SBGlobalConstants.ColumnName_JobFolder].Value as string;
                                string jobName = selectedRow.Cells[SBGlobalConstants.ColumnName_JobName].Value as string;
                                string originalFilePath = selectedRow.Cells[SBGlobalConstants.ColumnName_OriginailFilePath].Value as string;

                                SavedJob savedJobToRemove = null;
                                if (savedJobs != null && savedJobs.SavedJobs != null && savedJobs.SavedJobs.Count > 0)
                                {
                                    // A job is matched by both JobName and JobOriginalFilePath; if
                                    // several entries match, only the first is removed in this
                                    // pass.
                                    IEnumerable<SavedJob> savedJobsToRemove = savedJobs.SavedJobs.Where(s => s.JobName.Equals(jobName) && s.JobOriginalFilePath.Equals(jobOriginalFilePath));
                                    if (savedJobsToRemove != null && savedJobsToRemove.Count() > 0)
                                    {
                                        savedJobToRemove = savedJobsToRemove.First();
                                    }
                                }
                                if (savedJobToRemove != null)
                                {
                                    savedJobs.SavedJobs.Remove(savedJobToRemove);
                                }

                                // Deletes the job's files and then the whole job folder
                                // recursively; failures are swallowed per row, so one failing row
                                // does not stop the remaining deletions.
                                SavedJobsData.DeleteAllTopFilesofSavedJob(jobFolder, jobName);

                                try
                                {
                                    System.IO.Directory.Delete(jobFolder, true);
                                }
                                catch { }
                            }
                            catch { }
                        }

                        // Writes the updated list after the loop, so list entries removed for rows
                        // whose file deletion failed are still persisted.
                        BraveNo.Utilities.AppDomainUtils.ApplicationData.SerializeXml(savedJobs, SBGlobalConstants.File_SavedJobs);

                        // When no jobs remain, the caption is removed from both the combo box and
                        // the dictionary, keeping them in step for later lookups.
                        if (savedJobs.SavedJobs.Count == 0)
                        {
                            comboBoxSelectItemCategory.Items.Remove(Ac.Mui.Localization.GetString("globalCaptionSavedJobs"));
                            _filesDictionary.Remove(Ac.Mui.Localization.GetString("globalCaptionSavedJobs"));

                            _isLoaded = false; // Without this it does not change the combo text.
                            dataGrid.DataSource = _emptyDataView;
                            _isLoaded = true;

                            if (comboBoxSelectItemCategory.Items.Count > 0)
                            {
                                // Setting index 0 raises
                                // comboBoxSelectItemCategory_SelectedIndexChanged, which rebinds
                                // the grid to that category's table and sets the delete button
                                // state.
                                comboBoxSelectItemCategory.SelectedIndex = 0;
                            }
                            if (buttonDelete != null)
                            {
                                buttonDelete.Enabled = false;
                            }
                        }
                        else
                        {
                            // Rebuilds the table from the updated list and stores it under the
                            // caption, so reselecting the category shows the current jobs; note
                            // the grid is bound to the table here but to its DefaultView in the
                            // selection handler.
                            System.Data.DataTable savedFilesDT = FormDataTableForSavedJobsForFormSelectItem(savedJobs);
                            _filesDictionary[Ac.Mui.Localization.GetString("globalCaptionSavedJobs")] = savedFilesDT;
                            dataGrid.DataSource = savedFilesDT;
                        }
                    }
                }            
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Appends one item per dictionary key in enumeration order without clearing existing
        /// items; setting SelectedIndex to 0 raises the selection handler, which binds the first
        /// category's table to the grid.
        /// </summary>
        public void FillComboBox()
        {
            if (comboBoxSelectItemCategory != null && _filesDictionary != null && _filesDictionary.Count > 0)
            {
                foreach (KeyValuePair<string, System.Data.DataTable> filesEntry in _filesDictionary)
                {
                    comboBoxSelectItemCategory.Items.Add(filesEntry.Key);
                }
                if (comboBoxSelectItemCategory.Items.Count > 0)
                {
                    comboBoxSelectItemCategory.SelectedIndex = 0;
                    if (comboBoxSelectItemCategory.SelectedItem.ToString().Equals(Ac.Mui.Localization.GetString("globalCaptionSavedJobs")))
                    {
                        // Covers the first category being saved jobs; the selection handler sets
                        // the same state on later changes.
                        buttonDelete.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds the grid to the table stored under the selected caption; _isLoaded is false
        /// during the swap so SetMultiSelection ignores the selection events raised by binding.
        /// </summary>
        private void comboBoxSelectItemCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_filesDictionary != null && _filesDictionary.Count > 0)
            {
                _isLoaded = false;
                dataGrid.DataSource = _filesDictionary[comboBoxSelectItemCategory.SelectedItem.ToString()].DefaultView;
                buttonDelete.Enabled = (comboBoxSelectItemCategory.SelectedItem.ToString().Equals(Ac.Mui.Localization.GetString("globalCaptionSavedJobs")));
                _isLoaded = true;
            }
        }

        /// <summary>
        /// Enforces the single ticked row only once data is loaded, but refreshes the history
        /// button on every selection change, including those raised during rebinding.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, System.EventArgs e)
        {
            if (_isLoaded)
            {
                SetMultiSelection(sender, true);
            }
            ManageShowHistoryButtonState();
        }

        /// <summary>
        /// Disables the button first and re-enables it only when exactly one row is selected, its
        /// job folder contains the history subfolder and its ModificationRunDate is non-blank; any
        /// exception, for example a null job folder making Path.Combine throw, leaves it disabled.
        /// </summary>
        private void ManageShowHistoryButtonState()
        {
            if (buttonShowHistory != null && buttonShowHistory.Visible)
            {
                buttonShowHistory.Enabled = false;
                try
                {
                    List<DataGridViewRow> selectedRows = DgvUtils.GetSelectedRows(dataGrid);
                    if (selectedRows.Count == 1)
                    {
                        if (System.IO.Directory.Exists(System.IO.Path.Combine(selectedRows[0].Cells[SBGlobalConstants.ColumnName_JobFolder].Value as string, SBGlobalConstants.Folder_History)) && !string.IsNullOrWhiteSpace(selectedRows[0].Cells[SBGlobalConstants.ColumnName_ModificationRunDate].Value as string))
                        {
                            buttonShowHistory.Enabled = true;
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Select only one element when Multiselect is false.
        /// </summary>
        /// <param name="setNewValue"></param>
        private void SetMultiSelection(object sender, bool setNewValue)
        {
            // Requires both the base form's _isLoded flag and this class's _isLoaded (checked by
            // the caller); for example, with three rows and a click on the second, all three
            // Select cells become false and then the second becomes true.
            try 
            { 
                if (sender is System.Windows.Forms.DataGridView dataGridView 
                    && dataGridView.FindForm() is BraveNo.Revit.Extentions.Common.Forms.FormShowData f 
                    && f._isLoded 
                    && !_multiSelect)
                {
                    foreach (DataGridViewRow item in dataGridView.Rows)
                    {
                        item.Cells[SBGlobalConstants.ColumnName_Select].Value = false;
                    }
                    if (setNewValue)
                    {
                        // If there is no current cell this access throws and the catch swallows
                        // it, leaving every row unticked.
                        dataGridView.CurrentCell.OwningRow.Cells[SBGlobalConstants.ColumnName_Select].Value = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void SetFormFields()
        {
            dataGrid.ReadOnly = false; // This variable overrides the cell ones.
            // Every column is made read-only except Select, so the checkbox is the only editable
            // cell.
            foreach (DataGridViewColumn dgvc in dataGrid.Columns)
            {
                dgvc.ReadOnly = true;
            }
            dataGrid.Columns[SBGlobalConstants.ColumnName_Select].ReadOnly = false;

            dataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Automatic sort mode on Select lets the user sort rows by ticked state.
            dataGrid.Columns[SBGlobalConstants.ColumnName_Select].SortMode = DataGridViewColumnSortMode.Automatic;
        }

        /// <summary>
        /// 'SavedJob'-s are ordered by latest version first.
        /// </summary>
        /// <param name="savedJobs"></param>
        /// <returns></returns>
        public static System.Data.DataTable FormDataTableForSavedJobsForFormSelectItem(SavedJobsData savedJobs)
        {
            // Columns are added in the same order as the values passed to Rows.Add below, so a
            // change to one list must be made to the other; any exception returns null instead of
            // a table.
            try
            {
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add(SBGlobalConstants.ColumnName_SavedJob, typeof(SavedJob));
                dataTable.Columns.Add(SBGlobalConstants.ColumnName_FullPath, typeof(string));
                dataTable.Columns.Add(SBGlobalConstants.ColumnName_JobFolder, typeof(string));
                dataTable.Columns.Add(SBGlobalConstants.ColumnName_OriginailFilePath, typeof(string));
                dataTable.Columns.Add(SBGlobalConstants.ColumnName_Select, typeof(bool));
                dataTable.Columns.Add(SBGlobalConstants.ColumnName_OriginalFileName, typeof(string));
                dataTable.Columns.Add(SBGlobalConstants.ColumnName_JobName, typeof(string));
                dataTable.Columns.Add(SBGlobalConstants.ColumnName_Date, typeof(string));
                dataTable.Columns.Add(SBGlobalConstants.ColumnName_ModificationRunDate, typeof(string));
                if (savedJobs != null && savedJobs.SavedJobs != null && savedJobs.SavedJobs.Count > 0)
                {
                    // Mutates the caller's SavedJobsData: entries whose job file no longer exists
                    // are removed and the list is replaced by the sorted copy.
                    savedJobs.SavedJobs.RemoveAll(x => !InputOutputUtilities.FileExists(x.JobOriginalFilePath));
                    // Sorts by the last write time of each job's own file, newest first.
                    savedJobs.SavedJobs = savedJobs.SavedJobs.OrderByDescending(x => InputOutputUtilities.GetLastWriteTime(x.JobOriginalFilePath)).ToList();
                    foreach (SavedJob savedJob in savedJobs.SavedJobs)
                    {
                        // Rechecks existence per job so a file that disappeared after the prune
                        // above is skipped rather than read.
                        if (InputOutputUtilities.FileExists(savedJob.JobOriginalFilePath))
                        {
                            // The job folder is the directory of JobOriginalFilePath, the same
                            // value the delete handler later passes to Directory.Delete.
                            string jobFolder = System.IO.Path.GetDirectoryName(savedJob.JobOriginalFilePath);
                            // The Date column defaults to the job file's write time and is
                            // replaced by the latest file's write time when
                            // GetLatestFileofSavedJob returns a path that exists.
                            string date = CgTraderWeb.Functions.GetTimestampWithHoursAndMinutes(InputOutputUtilities.GetLastWriteTime(savedJob.JobOriginalFilePath), false);
                            string latestFilePath = SavedJobsData.GetLatestFileofSavedJob(jobFolder, savedJob.JobName);
                            if (InputOutputUtilities.FileExists(latestFilePath))
                            {
                                date = CgTraderWeb.Functions.GetTimestampWithHoursAndMinutes(InputOutputUtilities.GetLastWriteTime(latestFilePath), false);
                            }
                            // Select starts false for every row, so no job is ticked when the
                            // table is shown.
                            dataTable.Rows.Add(savedJob, savedJob.JobOriginalFilePath, jobFolder, savedJob.OriginalFilePath, false, savedJob.OriginalFileName, savedJob.JobName, date, savedJob.ModificationRunDate);

                        }
                    }
                }
                return dataTable;
            }
            catch
            {
                return null;
            }
        }

        #endregion
    }
}
