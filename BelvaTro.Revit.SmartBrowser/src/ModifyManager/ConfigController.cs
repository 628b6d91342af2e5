/*
 * Builds a row of WinForms controls (a drop-down of saved configurations plus Save As, Save,
 * Rename and Delete buttons) and manages named configurations as pairs of XML files kept under
 * SBGlobalConstants.Folder_CurrentMultiConfig. Saving copies the current working parameter and
 * grouping files, resolved through ApplicationData.GetFileName, into a prefixed pair named after
 * the configuration. Opening copies such a pair back over the working files and asks the browser
 * to refresh. Sort and filter state travels alongside through the optional SortFilterController,
 * keyed by the configuration name plus ".xml". The drop-down is bound to a DataTable whose first
 * row is a placeholder with a null value, and the _isLoaded flag decides whether selecting a row
 * opens it; callers construct the controller, set InsertIntoGroupBox and GroupBoxHeaderText, call
 * Initialize, then InvokeConfiguration.
 */
using System;
using Visibility = System.Windows.Visibility;
using System.IO;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using UserControl = System.Windows.Forms.UserControl;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using Ac;
using Ac.Mui;
using AcRvtUtils = BraveNo.Revit.Extentions.Utilities;
using ElementId = Autodesk.Revit.DB.ElementId;
using TextBox = System.Windows.Forms.TextBox;
using System.Data.Common;
using BraveNo.Revit.Extentions.Common.Controls;
using BraveNo.Utilities;
using ApplicationData = BraveNo.Utilities.AppDomainUtils.ApplicationData;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    /// <summary>
    /// Drives the configuration of one SB_BidBrowser2 through its working files. Most handlers
    /// swallow exceptions, so a failure midway ends the operation silently, possibly after some
    /// files were already copied or deleted.
    /// </summary>
    public class ConfigController
    {
        private SB_BidBrowser2 _bidBrowser;
        /// <summary>
        /// While false, comboBoxSavedConfiguration_SelectedIndexChanged does nothing. Code that
        /// changes the selection itself clears it first, so that moving the selection does not copy
        /// a saved configuration over the working files.
        /// </summary>
        private bool _isLoaded;

        private string _configurationFolder = SBGlobalConstants.Folder_CurrentMultiConfig;
        private ElementFilterSelected _elementFilterSelected;
        /// <summary>
        /// Set only by GetSavedConfigurations and read by OpenConfiguration1, so OpenConfiguration1
        /// combines file names with an empty folder until SetSavedConfiguration has run once.
        /// </summary>
        private string _folder = string.Empty;
        private string _originalFilePath = string.Empty;
        
        private GroupBox _groupBoxController;
        
        private TableLayoutPanel _tableLayoutPanelController;
        private TableLayoutPanel _tableLayoutPanelConfigurationControls;

        private ComboBox _comboBoxSavedConfiguration;
        private Button _buttonSaveAs;
        private Button _buttonSave;
        private Button _buttonRename;
        private Button _buttonDelete;

        /// <summary>
        /// Read only inside Initialize; set it before that call to wrap the controls in a GroupBox
        /// captioned with GroupBoxHeaderText, since later changes do not alter controls already
        /// built.
        /// </summary>
        public bool InsertIntoGroupBox;
        /// <summary>
        /// Optional; when null, sort and filter state is neither saved, renamed, deleted nor
        /// applied, and only the two XML files per configuration are handled.
        /// </summary>
        public SB_SortFilterContr SortFilterController;
        public string GroupBoxHeaderText = "Configuration";

        public ElementFilterSelected ElementFilterSelected
        {
            get => _elementFilterSelected;

            set => _elementFilterSelected = value;
        }

        public SB_BidBrowser2 BidBrowser => _bidBrowser;

        public string ConfigurationFolder
        {
            // Null assignments are ignored and keep the previous value.
            set { if(value != null) { _configurationFolder = value; } }
        }


        public Button ButtonSaveAs
        {
            get => _buttonSaveAs;
            set => _buttonSaveAs = value;
        }

        public ComboBox ComboBoxSavedConfiguration
        {
            get => _comboBoxSavedConfiguration;
            set => _comboBoxSavedConfiguration = value;
        }

        public TableLayoutPanel TableLayoutPanelController => _tableLayoutPanelController;

        public string OriginalFilePath
        {
            get => _originalFilePath;
            set => _originalFilePath = value;
        }

        public ConfigController(SB_BidBrowser2 bidBrowser)
        {
            _bidBrowser = bidBrowser;
        }

        /// <summary>
        /// Creates the controls only when tablePanel is not null; with null nothing is built, and
        /// later members that touch the drop-down fail or end in their catch blocks. The inner
        /// panel lays the drop-down and four buttons in five auto-sized columns of a single row,
        /// and the outer panel holds either that panel directly or a GroupBox containing it.
        /// </summary>
        public void Initialize(TableLayoutPanel tablePanel, int row, int column)
        {
            if(tablePanel != null)
            {
                _tableLayoutPanelController = new TableLayoutPanel();
                _tableLayoutPanelConfigurationControls = new TableLayoutPanel();

                _comboBoxSavedConfiguration = new ComboBox();
                _buttonSaveAs = new Button();
                _buttonSave = new Button();
                _buttonRename = new Button();
                _buttonDelete = new Button();

                _tableLayoutPanelController.Anchor = AnchorStyles.Left;
                _tableLayoutPanelController.AutoSize = true;
                _tableLayoutPanelController.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                _tableLayoutPanelController.Padding = new Padding(0);
                _tableLayoutPanelController.Margin = new Padding(0,0,0,4);
                _tableLayoutPanelController.ColumnCount = 2;
                _tableLayoutPanelController.ColumnStyles.Add(new ColumnStyle());
                _tableLayoutPanelController.ColumnStyles.Add(new ColumnStyle());
                _tableLayoutPanelController.Location = new System.Drawing.Point(3, 3);
                _tableLayoutPanelController.Name = "tableLayoutPanelController";
                _tableLayoutPanelController.RowCount = 1;
                _tableLayoutPanelController.RowStyles.Add(new RowStyle());
                _tableLayoutPanelController.Size = new System.Drawing.Size(172, 29);
                _tableLayoutPanelController.TabIndex = 2;


                _tableLayoutPanelConfigurationControls.Anchor = AnchorStyles.Left;
                _tableLayoutPanelConfigurationControls.AutoSize = true;
                _tableLayoutPanelConfigurationControls.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                _tableLayoutPanelConfigurationControls.Padding = new Padding(0);
                _tableLayoutPanelConfigurationControls.Margin = new Padding(0);
                _tableLayoutPanelConfigurationControls.ColumnCount = 5;
                _tableLayoutPanelConfigurationControls.ColumnStyles.Add(new ColumnStyle());
                _tableLayoutPanelConfigurationControls.ColumnStyles.Add(new ColumnStyle());
                _tableLayoutPanelConfigurationControls.ColumnStyles.Add(new ColumnStyle());
                _tableLayoutPanelConfigurationControls.ColumnStyles.Add(new ColumnStyle());
                _tableLayoutPanelConfigurationControls.ColumnStyles.Add(new ColumnStyle());
                _tableLayoutPanelConfigurationControls.Controls.Add(_comboBoxSavedConfiguration, 0, 0);
                _tableLayoutPanelConfigurationControls.Controls.Add(_buttonSaveAs, 1, 0);
                _tableLayoutPanelConfigurationControls.Controls.Add(_buttonSave, 2, 0);
                _tableLayoutPanelConfigurationControls.Controls.Add(_buttonRename, 3, 0);
                _tableLayoutPanelConfigurationControls.Controls.Add(_buttonDelete , 4, 0);
                _tableLayoutPanelConfigurationControls.Location = new System.Drawing.Point(3, 3);
                _tableLayoutPanelConfigurationControls.Name = "tableLayoutPanelConfigurationControls";
                _tableLayoutPanelConfigurationControls.RowCount = 1;
                _tableLayoutPanelConfigurationControls.RowStyles.Add(new RowStyle());
                _tableLayoutPanelConfigurationControls.Size = new System.Drawing.Size(172, 29);
                _tableLayoutPanelConfigurationControls.TabIndex = 2;
                //------------- add to main
                if(!InsertIntoGroupBox)
                {
                    _tableLayoutPanelController.Controls.Add(_tableLayoutPanelConfigurationControls, 0, 0);
                }
                
                //------------- create GroupBox
                if(InsertIntoGroupBox)
                {
                    // Docked to fill so the inner panel takes the GroupBox's client area below its
                    // caption.
                    _tableLayoutPanelConfigurationControls.Dock = DockStyle.Fill;

                    _groupBoxController = new GroupBox();
                    _tableLayoutPanelController.Controls.Add(_groupBoxController, 0, 0);
                    _groupBoxController.AutoSize = true;
                    _groupBoxController.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    _groupBoxController.Controls.Add(_tableLayoutPanelConfigurationControls);
                    _groupBoxController.Dock = DockStyle.Fill;
                    _groupBoxController.Location = new System.Drawing.Point(0, 0);
                    _groupBoxController.Name = "groupBoxController";
                    _groupBoxController.Padding = new Padding(3,0,3,3);
                    _groupBoxController.Size = new System.Drawing.Size(311, 45);
                    _groupBoxController.TabIndex = 1;
                    _groupBoxController.TabStop = false;
                    _groupBoxController.Text = GroupBoxHeaderText;
                }
                // DropDownList style makes the box select-only, so its text is always the display
                // value of one of the bound rows; like the buttons, it starts disabled.
                _comboBoxSavedConfiguration.Dock = DockStyle.Fill;
                _comboBoxSavedConfiguration.FormattingEnabled = true;
                _comboBoxSavedConfiguration.Location = new System.Drawing.Point(3, 4);
                _comboBoxSavedConfiguration.Name = "comboBoxSavedConfiguration";
                _comboBoxSavedConfiguration.Size = new System.Drawing.Size(171, 23);
                _comboBoxSavedConfiguration.TabIndex = 0;
                _comboBoxSavedConfiguration.Anchor = AnchorStyles.Left;
                _comboBoxSavedConfiguration.DropDownStyle = ComboBoxStyle.DropDownList;
                // The handler is attached before any data is bound, but it acts only once
                // _isLoaded is true, which InvokeConfiguration sets.
                _comboBoxSavedConfiguration.SelectedIndexChanged += new EventHandler(comboBoxSavedConfiguration_SelectedIndexChanged);
                _comboBoxSavedConfiguration.Enabled = false;

                _buttonSaveAs.Anchor = AnchorStyles.Left;
                _buttonSaveAs.Location = new System.Drawing.Point(170, 3);
                _buttonSaveAs.Name = "buttonSaveAs";
                _buttonSaveAs.Size = new System.Drawing.Size(80, 23);
                _buttonSaveAs.MinimumSize = new Size(80, 23);
                _buttonSaveAs.TabIndex = 0;
                _buttonSaveAs.Text = Localization.GetString("buttonSaveAs");
                _buttonSaveAs.UseVisualStyleBackColor = true;
                _buttonSaveAs.AutoSize = true;
                _buttonSaveAs.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                _buttonSaveAs.Click += new EventHandler(buttonSaveAs_Click);
                // All four buttons start disabled. SetConfigurationControls later enables Save,
                // Rename and Delete for a selected saved configuration, but it never touches Save
                // As.
                _buttonSaveAs.Enabled = false;

                _buttonSave.Anchor = AnchorStyles.Left;
                _buttonSave.Location = new System.Drawing.Point(251, 3);
                _buttonSave.Name = "buttonSave";
                _buttonSave.Size = new System.Drawing.Size(80, 23);
                _buttonSave.MinimumSize = new Size(80, 23);
                _buttonSave.TabIndex = 0;
                _buttonSave.Text = Localization.GetString("buttonSave");
                _buttonSave.UseVisualStyleBackColor = true;
                _buttonSave.AutoSize = true;
                _buttonSave.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                _buttonSave.Click += new System.EventHandler(buttonSave_Click);
                _buttonSave.Enabled = false;

                _buttonRename.Anchor = AnchorStyles.Left;
                _buttonRename.Location = new System.Drawing.Point(332, 3);
                _buttonRename.Name = "buttonRename";
                _buttonRename.Size = new System.Drawing.Size(80, 23);
                _buttonRename.MinimumSize = new Size(80, 23);
                _buttonRename.TabIndex = 0;
                _buttonRename.Text = Localization.GetString("buttonRename");
                _buttonRename.UseVisualStyleBackColor = true;
                _buttonRename.AutoSize = true;
                _buttonRename.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                _buttonRename.Click += new System.EventHandler(buttonRename_Click);
                _buttonRename.Enabled = false;

                _buttonDelete.Anchor = AnchorStyles.Left;
                _buttonDelete.Location = new System.Drawing.Point(413, 3);
                _buttonDelete.Name = "buttonDelete";
                _buttonDelete.Size = new System.Drawing.Size(80, 23);
                _buttonDelete.MinimumSize = new Size(80, 23);
                _buttonDelete.TabIndex = 0;
                _buttonDelete.Text = Localization.GetString("buttonDelete");
                _buttonDelete.UseVisualStyleBackColor = true;
                _buttonDelete.AutoSize = true;
                _buttonDelete.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                _buttonDelete.Click += new System.EventHandler(_buttonDelete_Click);
                _buttonDelete.Enabled = false;                
                // The outer panel is added to the caller's grid only after every child has been
                // configured.
                tablePanel.Controls.Add(_tableLayoutPanelController, row, column);
            }
        }

        /// <summary>
        /// Loads the grouping settings from the working grouping file. When setSaved is true it
        /// rebuilds the drop-down and selects the row named by the loaded ConfigurationName with
        /// events muted. It then enables the buttons and only afterwards sets _isLoaded, so the
        /// selection made here does not trigger a second open. Finally it opens whatever row ended
        /// up selected; pass false to keep a list that is already bound.
        /// </summary>
        public void InvokeConfiguration(bool setSaved = true)
        {
            // Reading the working grouping file back makes ConfigurationName reflect whichever
            // configuration was last saved or opened into it.
            _elementFilterSelected = ApplicationData.DeserializeXml(typeof(ElementFilterSelected),
                    SB_CommonControlers.groupingFileName) as ElementFilterSelected;
            if(setSaved) { SetSavedConfiguration(true); }
            SetConfigurationControls();
            _isLoaded = true;

            // Connects the browser's row-filter event to the controller, so a raised event runs
            // SortFilterController.SetRowFilter.
            if (SortFilterController != null)
                _bidBrowser.SetRowFilterEvent +=
                    new BraveNo.Revit.Extentions.Common.Controls.BidBrowserModify2.ListOfObjectsEventHandler(
                        SortFilterController.SetRowFilter);

            // Runs even when no saved configuration matched; the placeholder row then reaches the
            // fallback branches of OpenConfiguration.
            OpenConfiguration();
        }

        /// <summary>
        /// Chooses how to load the selected row. A non-empty value opens the saved file pair of
        /// that name. An empty value (the placeholder's DBNull value converts to an empty string)
        /// falls back to the row's IsDefault flag: either it opens a default configuration from the
        /// row's full path, or it re-runs InitForBrowser with the browser's current data table and
        /// controller.
        /// </summary>
        public void OpenConfiguration()
        {
            // SelectedValue yields the whole DataRowView when no ValueMember is in effect; such a
            // value carries no configuration name, so nothing is opened.
            if (_comboBoxSavedConfiguration.SelectedValue is DataRowView)
            {
                return;
            }
            if (!string.IsNullOrEmpty(_comboBoxSavedConfiguration.SelectedValue.ToString()))
                OpenConfiguration1(_comboBoxSavedConfiguration.SelectedValue.ToString());
            else
            {
                if (_comboBoxSavedConfiguration.SelectedItem is DataRowView drv)
                {
                    if (AcRvtUtils.DataSetUtilities.GetValueBool(drv.Row, SBGlobalConstants.variable_IsDefault))
                        OpenConfigurationDefault(drv[SBGlobalConstants.ColumnName_FullPathSort].ToString());
                    else
                        _bidBrowser.InitForBrowser(_bidBrowser.UiApp, _bidBrowser._dataTable,
                            _bidBrowser._controler);
                }
                else
                    _bidBrowser.InitForBrowser(_bidBrowser.UiApp, _bidBrowser._dataTable, _bidBrowser._controler);
            }
        }

        #region 01 control events

        /// <summary>
        /// Opens the newly selected configuration only after InvokeConfiguration has set _isLoaded
        /// and while no code has muted it. Unlike OpenConfiguration it has no InitForBrowser
        /// fallback, so choosing the placeholder loads nothing unless its row is flagged IsDefault.
        /// Button states are refreshed after every unmuted change, and any exception is ignored.
        /// </summary>
        private void comboBoxSavedConfiguration_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (_isLoaded)
                {
                    if (_comboBoxSavedConfiguration.SelectedValue is DataRowView)
                    {
                        return;
                    }

                    // The null checks send a cleared selection on to the IsDefault test instead of
                    // calling ToString on null.
                    if (_comboBoxSavedConfiguration != null && _comboBoxSavedConfiguration.SelectedValue != null &&
                        !string.IsNullOrEmpty(_comboBoxSavedConfiguration.SelectedValue.ToString()))
                        OpenConfiguration1(_comboBoxSavedConfiguration.SelectedValue.ToString());
                    else
                    {
                        if (_comboBoxSavedConfiguration.SelectedItem is DataRowView drv &&
                            AcRvtUtils.DataSetUtilities.GetValueBool(drv.Row, SBGlobalConstants.variable_IsDefault))
                            OpenConfigurationDefault(drv[SBGlobalConstants.ColumnName_FullPathSort].ToString());
                    }

                    SetConfigurationControls();
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Errors from the save-as flow, including failed file copies, end here, because SaveFileAs
        /// itself has no catch.
        /// </summary>
        private void buttonSaveAs_Click(object sender, System.EventArgs e)
        {
            try
            {
                SaveFileAs();
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Save, Rename and Delete each call a virtual method, so a subclass can replace the action
        /// while keeping the event wiring made in Initialize.
        /// </summary>
        private void buttonSave_Click(object sender, System.EventArgs e)
        {
            SaveClick();
        }

        private void buttonRename_Click(object sender, System.EventArgs e)
        {
            RenameClick();
        }

        private void _buttonDelete_Click(object sender, System.EventArgs e)
        {
            DeleteClick();
        }

        /// <summary>
        /// Writes an empty configuration name into the working grouping file, resolved with
        /// FileExistsAction.Version as the save paths do; any failure is ignored.
        /// </summary>
        public virtual void DeleteConfigurationName()
        {
            try
            {
                ElementFilterSelected.SetConfigurationName(
                    ApplicationData.GetFileName(SB_CommonControlers.groupingFileName,
                        ApplicationData.FileExistsAction.Version), "");
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Saves the working state under a new name. The dialog's value is taken only on OK, so
        /// cancelling leaves configurationName null and IsFileNameValid decides whether anything
        /// happens. An existing parameter file for that name stops the save with a warning, which
        /// leaves overwriting to SaveClick.
        /// </summary>
        public virtual void SaveFileAs()
        {
            string configurationName = null;

            FormGetValue editNameForm =
                new FormGetValue(_buttonSaveAs.Text, typeof(string), Ac.Mui.Localization.GetString("messageEnterConfigurationName"));

            if (editNameForm.ShowDialog() == DialogResult.OK)
            {
                configurationName = editNameForm.ReturnValue;
            }

            if (BraveNo.Revit.Extentions.Utilities.FileNameUtils.IsFileNameValid(configurationName, true))
            {
                string dspFFN = null;
                string dsgFFN = null;
                GetFiles(configurationName, out dspFFN, out dsgFFN);

                if (InputOutputUtilities.FileExists(dspFFN))
                {
                    BraveNo.Revit.Extentions.Utilities.MessageBoxUtilities.ShowText(
                        Ac.Mui.Localization.GetString("messageConfiguration001", configurationName), MessageBoxIcon.Exclamation);
                    return;
                }

                string spFFN = ApplicationData.GetFileName(SB_CommonControlers.selectedParametersFileName, 
                    ApplicationData.FileExistsAction.Version);

                string sgFFN = ApplicationData.GetFileName(SB_CommonControlers.groupingFileName, 
                    ApplicationData.FileExistsAction.Version);

                // The name is stamped into the working grouping file before it is copied. As a
                // result the saved grouping file and the reloaded _elementFilterSelected both
                // carry the new ConfigurationName, which SetSavedConfigurationItem then uses to
                // find and select the new row.
                ElementFilterSelected.SetConfigurationName(sgFFN, configurationName);

                // Both copies go from the working files to the named pair built by GetFiles: for a
                // name N, Prefix_sp_ + N + ".xml" and Prefix_sg_ + N + ".xml" under
                // Folder_CurrentMultiConfig.
                InputOutputUtilities.CopyFile(spFFN, dspFFN);
                InputOutputUtilities.CopyFile(sgFFN, dsgFFN);

                // Sort and filter state is written through the controller as N + ".xml", and
                // FromSelection is cleared after that write.
                SerializeSortFilterController(configurationName);
                if (SortFilterController != null)
                {
                    SortFilterController.FromSelection = false;
                }

                // The new row goes straight into the bound table instead of the folder being
                // reread, and the reloaded settings then drive a muted selection of that row.
                AddRow(dspFFN, configurationName);
                _elementFilterSelected = ApplicationData.DeserializeXml(
                    typeof(ElementFilterSelected), SB_CommonControlers.groupingFileName) as ElementFilterSelected;
                SetSavedConfigurationItem(true);
                BraveNo.Revit.Extentions.Utilities.MessageBoxUtilities.ShowMessage1(
                            $"Configuration \'{configurationName}\' was saved", MessageBoxIcon.Information, true, false);
            }
        }

        /// <summary>
        /// Repeats the save-as steps for the name shown in the selected row, skipping empty names
        /// and the placeholder caption. It proceeds only when GetFiles resolves to no existing
        /// parameter file for that name. Instead of appending a row it rebuilds the whole list with
        /// SetSavedConfiguration, which reselects the stamped name with events muted. It has no
        /// catch, so exceptions reach the caller.
        /// </summary>
        internal void ResaveFileAsAndRefill()
        {
            if (_comboBoxSavedConfiguration.SelectedItem is DataRowView drv)
            {
                // The display column is read, so the name used is the one the user sees, which for
                // rows built by GetSavedConfigurations and AddRow equals the value column.
                var prevSelected = drv[_comboBoxSavedConfiguration.DisplayMember].ToString();
                if (!string.IsNullOrEmpty(prevSelected) && !prevSelected.Equals(Localization.GetString("globalCaptionPleaseSelectConfiguration")))
                {
                    String configurationName = prevSelected;

                    string dspFFN = null;
                    string dsgFFN = null;
                    GetFiles(configurationName, out dspFFN, out dsgFFN);

                    if (InputOutputUtilities.FileExists(dspFFN))
                    {
                        BraveNo.Revit.Extentions.Utilities.MessageBoxUtilities.ShowText(Localization.GetString("messageConfiguration001", configurationName),
                            MessageBoxIcon.Exclamation);
                        return;
                    }

                    string spFFN = ApplicationData.GetFileName(SB_CommonControlers.selectedParametersFileName,
                        ApplicationData.FileExistsAction.Version);

                    string sgFFN = ApplicationData.GetFileName(SB_CommonControlers.groupingFileName,
                        ApplicationData.FileExistsAction.Version);

                    ElementFilterSelected.SetConfigurationName(sgFFN, configurationName);

                    InputOutputUtilities.CopyFile(spFFN, dspFFN);
                    InputOutputUtilities.CopyFile(sgFFN, dsgFFN);

                    SerializeSortFilterController(configurationName);
                    if (SortFilterController != null)
                    {
                        SortFilterController.FromSelection = false;
                    }

                    _elementFilterSelected = ApplicationData.DeserializeXml(
                        typeof(ElementFilterSelected), SB_CommonControlers.groupingFileName) as ElementFilterSelected;
                    SetSavedConfiguration(true);
                    BraveNo.Revit.Extentions.Utilities.MessageBoxUtilities.ShowMessage1($"Configuration \'{configurationName}\' was saved", MessageBoxIcon.Information, true, false);
                }
            }
        }

        /// <summary>
        /// Delete configuration
        /// </summary>
        public virtual void DeleteClick()
        {
            // Removes the selected configuration: its file pair, its sort/filter entry when a
            // controller is set, and its row in the drop-down. The placeholder, whose value is
            // DBNull, is never deleted.
            try
            {
                if (_comboBoxSavedConfiguration.SelectedItem is DataRowView drv)
                {
                    if (drv[SBGlobalConstants.ColumnName_ValueSort] is DBNull) { return; }
                }
                // The index captured here still addresses the right row later, because the
                // drop-down is bound to the DataView and lists its rows in the same order.
                int selectedIndex = _comboBoxSavedConfiguration.SelectedIndex;
                // Text is the displayed name, which for saved rows equals the value used to name
                // the files, so GetFiles resolves the pair that was saved.
                string configurationName = _comboBoxSavedConfiguration.Text;
                string dspFFN = null;
                string dsgFFN = null;
                GetFiles(configurationName, out dspFFN, out dsgFFN);

                // Selecting the placeholder first moves the selection off the row about to be
                // removed. With _isLoaded set this also fires the selection handler, which finds
                // no value on the placeholder and then disables Save, Rename and Delete.
                _comboBoxSavedConfiguration.SelectedIndex = 0;
                InputOutputUtilities.DeleteFile(dspFFN);
                InputOutputUtilities.DeleteFile(dsgFFN);

                if (SortFilterController != null)
                {
                    SortFilterController.Delete("", configurationName);
                }

                (_comboBoxSavedConfiguration.DataSource as DataView).Delete(selectedIndex);
                BraveNo.Revit.Extentions.Utilities.MessageBoxUtilities.ShowMessage1(string.Format("Configuration \'{0}\' was deleted", configurationName),
                    MessageBoxIcon.Information, true, false);
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Rename configuration
        /// </summary>
        public virtual void RenameClick()
        {
            // Renames the selected configuration. The old pair is deleted and the new pair is
            // written from the current working files, so the renamed configuration holds the
            // working state at the moment of renaming rather than a copy of the old saved files.
            // The sort/filter entry is renamed by the controller instead.
            try
            {
                // Fewer than two items means only the placeholder, or nothing, is listed, so there
                // is nothing to rename.
                if (_comboBoxSavedConfiguration.Items.Count < 2)
                {
                    return;
                }
                string selectedSpFile = null;
                DataRowView drv = _comboBoxSavedConfiguration.SelectedItem as DataRowView;
                // The placeholder row, whose value is DBNull, is not renamed.
                if (drv[SBGlobalConstants.ColumnName_ValueSort] is DBNull) { return; }
                selectedSpFile = drv[SBGlobalConstants.ColumnName_ValueSort].ToString();

                string configurationName = null;
                FormGetValue editNameForm =
                new FormGetValue(_buttonRename.Text, typeof(string), Ac.Mui.Localization.GetString("messageEnterConfigurationName"));
                // The dialog opens prefilled with the current name; cancelling leaves
                // configurationName null for the validity check.
                editNameForm.TexBoxValue.Text = selectedSpFile;

                if (editNameForm.ShowDialog() == DialogResult.OK)
                {
                    configurationName = editNameForm.ReturnValue;
                }

                if (BraveNo.Revit.Extentions.Utilities.FileNameUtils.IsFileNameValid(configurationName, true))
                {
                    string dspFFN = null;
                    string dsgFFN = null;
                    GetFiles(selectedSpFile, out dspFFN, out dsgFFN);
                    InputOutputUtilities.DeleteFile(dspFFN);
                    InputOutputUtilities.DeleteFile(dsgFFN);

                    string spFFN = ApplicationData.GetFileName(SB_CommonControlers.selectedParametersFileName,
                        ApplicationData.FileExistsAction.Version);
                    string sgFFN = ApplicationData.GetFileName(SB_CommonControlers.groupingFileName,
                        ApplicationData.FileExistsAction.Version);

                    // Stamping the new name into the working grouping file before copying lets the
                    // reload below return it as ConfigurationName.
                    ElementFilterSelected.SetConfigurationName(sgFFN, configurationName);

                    GetFiles(configurationName, out dspFFN, out dsgFFN);
                    InputOutputUtilities.CopyFile(spFFN, dspFFN);
                    InputOutputUtilities.CopyFile(sgFFN, dsgFFN);

                    if (SortFilterController != null)
                    {
                        SortFilterController.Rename("", selectedSpFile, configurationName);
                    }

                    _elementFilterSelected = ApplicationData.DeserializeXml(
                    typeof(ElementFilterSelected), SB_CommonControlers.groupingFileName) as ElementFilterSelected;

                    // The existing row is updated in place: display and value take the new name,
                    // and the full path takes the new parameter file, without rebuilding the list.
                    DataRowView selectedItem = _comboBoxSavedConfiguration.SelectedItem as DataRowView;
                    selectedItem[SBGlobalConstants.ColumnName_FilesSort] = _elementFilterSelected.ConfigurationName;
                    selectedItem[SBGlobalConstants.ColumnName_ValueSort] = _elementFilterSelected.ConfigurationName;
                    selectedItem[SBGlobalConstants.ColumnName_FullPathSort] = dspFFN;
                    // _isLoaded is cleared by hand because SetSavedConfigurationItem is called
                    // without its lock flag. Selecting index 0 and then the renamed row therefore
                    // opens nothing, and the flag is restored after the message.
                    _isLoaded = false;
                    _comboBoxSavedConfiguration.SelectedIndex = 0;
                    SetSavedConfigurationItem();
                    BraveNo.Revit.Extentions.Utilities.MessageBoxUtilities.ShowMessage1(string.Format("Configuration \'{0}\' was renamed to \'{1}\'", selectedSpFile, configurationName),
                    MessageBoxIcon.Information, true, false);
                    _isLoaded = true;
                }
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Overwrites the selected configuration with the current working state. With only the
        /// placeholder listed, or the placeholder selected, it falls back to SaveFileAs so the user
        /// is asked for a name.
        /// </summary>
        public virtual void SaveClick()
        {
            try
            {
                if (_comboBoxSavedConfiguration.Items.Count < 2)
                {
                    SaveFileAs();
                    return;
                }

                if (_comboBoxSavedConfiguration.SelectedItem is DataRowView drv)
                {
                    if (drv[SBGlobalConstants.ColumnName_ValueSort] is DBNull) { SaveFileAs(); return; }

                    var configurationName = drv[SBGlobalConstants.ColumnName_ValueSort].ToString();
                    string dspFFN = null;
                    string dsgFFN = null;
                    GetFiles(configurationName, out dspFFN, out dsgFFN);

                    // The existing pair is removed and then rewritten from the working files,
                    // after the current name has been stamped into the working grouping file.
                    InputOutputUtilities.DeleteFile(dspFFN);
                    InputOutputUtilities.DeleteFile(dsgFFN);

                    string spFFN = ApplicationData.GetFileName(SB_CommonControlers.selectedParametersFileName,
                        ApplicationData.FileExistsAction.Version);

                    string sgFFN = ApplicationData.GetFileName(SB_CommonControlers.groupingFileName,
                        ApplicationData.FileExistsAction.Version);

                    ElementFilterSelected.SetConfigurationName(sgFFN, configurationName);

                    InputOutputUtilities.CopyFile(spFFN, dspFFN);
                    InputOutputUtilities.CopyFile(sgFFN, dsgFFN);
                    // SelectedValue is the same value column read above, so the sort/filter entry
                    // is named N + ".xml", as in SaveFileAs.
                    SerializeSortFilterController(_comboBoxSavedConfiguration.SelectedValue.ToString());
                }
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Открывает сохраненную конфигурацию
        /// </summary>
        /// <param name="configurationName"></param>
        public void OpenConfiguration1(string configurationName)
        {
            // Reverses a save: the named pair under _folder is copied over the working files, and
            // DataRefresh then makes the browser reload them. _folder comes from
            // GetSavedConfigurations, so the list must have been built first.
            string spFFN = Path.Combine(_folder, SBGlobalConstants.Prefix_sp_ + configurationName + ".xml");
            string sgFFN = Path.Combine(_folder, SBGlobalConstants.Prefix_sg_ + configurationName + ".xml");

            // Sources are resolved with FileExistsAction.Version and the working destinations with
            // NoKeep; what each action does is decided by ApplicationData.
            var ins_spFFN = ApplicationData.GetFileName(spFFN, ApplicationData.FileExistsAction.Version);
            var ins_sgFFN = ApplicationData.GetFileName(sgFFN, ApplicationData.FileExistsAction.Version);

            var local_spFFN = ApplicationData.GetFileName(SB_CommonControlers.selectedParametersFileName,
                ApplicationData.FileExistsAction.NoKeep);
            var local_sgFFN = ApplicationData.GetFileName(SB_CommonControlers.groupingFileName,
                ApplicationData.FileExistsAction.NoKeep);

            InputOutputUtilities.CopyFile(ins_spFFN, local_spFFN);
            InputOutputUtilities.CopyFile(ins_sgFFN, local_sgFFN);
            DataRefresh();
        }

        /// <summary>
        /// Loads a configuration from explicit paths. Each working file is replaced only when its
        /// source exists, so a missing source leaves that working file unchanged, and the
        /// sort/filter path is handed on to the browser's refresh.
        /// </summary>
        public void OpenConfigurationFromPaths(string configurationName, string spPath, string sgPath, string sfsPath)
        {
            string spFFN = ApplicationData.GetFileName(SB_CommonControlers.selectedParametersFileName,
                ApplicationData.FileExistsAction.NoKeep);

            string sgFFN = ApplicationData.GetFileName(SB_CommonControlers.groupingFileName,
                ApplicationData.FileExistsAction.NoKeep);

            if (InputOutputUtilities.FileExists(spPath))
            {
                InputOutputUtilities.CopyFile(spPath, spFFN);
            }

            if (InputOutputUtilities.FileExists(sgPath))
            {
                InputOutputUtilities.CopyFile(sgPath, sgFFN);
            }

            DataRefresh(sfsPath);
        }

        /// <summary>
        /// Opens a default configuration whose parameter file is fileName and whose grouping file
        /// sits beside it, with Prefix_grouping_ in front of the same name. For dir\Base.xml, the
        /// grouping source is dir\ + Prefix_grouping_ + Base.xml.
        /// </summary>
        protected void OpenConfigurationDefault(string fileName)
        {
            var ins_spFFN = fileName;
            var dirName = Path.GetDirectoryName(fileName);
            var filename = Path.GetFileName(fileName);
            var ins_sgFFNName = string.Concat(SBGlobalConstants.Prefix_grouping_, filename);
            var ins_sgFFN = Path.Combine(dirName, ins_sgFFNName);

            var local_spFFN = ApplicationData.GetFileName(SB_CommonControlers.selectedParametersFileName,
                ApplicationData.FileExistsAction.NoKeep);
            var local_sgFFN = ApplicationData.GetFileName(SB_CommonControlers.groupingFileName,
                ApplicationData.FileExistsAction.NoKeep);
            InputOutputUtilities.CopyFile(ins_spFFN, local_spFFN);
            InputOutputUtilities.CopyFile(ins_sgFFN, local_sgFFN);
            DataRefresh();
        }

        /// <summary>
        /// Asks the browser to reload from the working files; any exception from the refresh is
        /// ignored, so a failed reload shows no message.
        /// </summary>
        public virtual void DataRefresh()
        {
            try
            {
                _bidBrowser.RefreshConfiguration();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as DataRefresh(), passing the sort/filter path on to the browser.
        /// </summary>
        public virtual void DataRefresh(string sfsPath)
        {
            try
            {
                _bidBrowser.RefreshConfiguration(sfsPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies sort and filter for the selected configuration, using the same empty folder and
        /// name + ".xml" form that SerializeSortFilterController writes when isFullPath is false.
        /// It does nothing without a controller, and errors are ignored.
        /// </summary>
        public void SetSortFilter()
        {
            if (SortFilterController != null)
            {
                try
                {
                    SortFilterController.SetSortAndFilter(ref _bidBrowser, "", 
                        _comboBoxSavedConfiguration.SelectedValue.ToString() + ".xml");
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Applies sort and filter from a full path, the counterpart of serializing with isFullPath
        /// set to true.
        /// </summary>
        public void SetSortFilter(string sfsPath)
        {
            if (SortFilterController != null)
            {
                try
                {
                    SortFilterController.SetSortAndFilter(ref _bidBrowser, sfsPath);
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Builds the saved pair for a configuration name, Prefix_sp_ + name + ".xml" and
        /// Prefix_sg_ + name + ".xml` under Folder_CurrentMultiConfig, each passed through
        /// ApplicationData.GetFileName with Version. It reads the constant directly rather than
        /// _folder, and on an exception both outputs stay null.
        /// </summary>
        protected void GetFiles(string configurationName, out string dspFFN, out string dsgFFN)
        {
            dspFFN = null;
            dsgFFN = null;
            try
            {
                string folder = SBGlobalConstants.Folder_CurrentMultiConfig;
                string spPath = Path.Combine(folder, SBGlobalConstants.Prefix_sp_ + configurationName + ".xml");
                string sgPath = Path.Combine(folder, SBGlobalConstants.Prefix_sg_ + configurationName + ".xml");

                dspFFN = ApplicationData.GetFileName(spPath, ApplicationData.FileExistsAction.Version);
                dsgFFN = ApplicationData.GetFileName(sgPath, ApplicationData.FileExistsAction.Version);
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// With isFullPath false the argument becomes name + ".xml" with an empty folder argument,
        /// leaving the location to the controller; with true it is passed on as a full path.
        /// </summary>
        public void SerializeSortFilterController(string serializationName, bool isFullPath=false)
        {
            if (SortFilterController != null)
            {
                if (!isFullPath)
                {
                    SortFilterController.Serialize("",
                        serializationName + ".xml", _bidBrowser);
                }
                else
                {
                    SortFilterController.Serialize(serializationName, _bidBrowser);
                }
            }
        }

        /// <summary>
        /// Добавляет строку в комбобокс
        /// </summary>
        /// <param name="FullPath">Путь к файлу конфигурации</param>
        /// <param name="name">Имя конфигурации</param>
        private void AddRow(string FullPath, string name)
        {
            // Appends to the table behind the bound DataView, so the drop-down shows the row at
            // once, with IsDefault left unset. Errors are ignored, including a data source that is
            // not a DataView.
            try
            {
                DataTable dataTable = (_comboBoxSavedConfiguration.DataSource as DataView).Table;
                DataRow row = dataTable.NewRow();
                row[SBGlobalConstants.ColumnName_FullPathSort] = FullPath;
                row[SBGlobalConstants.ColumnName_FilesSort] = name;
                row[SBGlobalConstants.ColumnName_ValueSort] = name;
                dataTable.Rows.Add(row);
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Set list of saved configuration
        /// </summary>
        public  void SetSavedConfiguration(bool lockItem = false)
        {
            // Rebuilds the drop-down from the configuration folder, then selects the row matching
            // the loaded ConfigurationName; lockItem is passed on so that this reselection runs
            // with the selection handler muted.
            try
            {
                // The data source is detached first because WinForms does not allow Items.Clear
                // while a DataSource is set.
                _comboBoxSavedConfiguration.DataSource = null;
                _comboBoxSavedConfiguration.Items.Clear();
                DataTable dt = GetSavedConfigurations(SBGlobalConstants.Prefix_sp_);

                // With a null table the list stays empty and unbound, and the reselection below
                // finds no items.
                if (dt != null)
                {
                    _comboBoxSavedConfiguration.DataSource = dt.DefaultView;
                    _comboBoxSavedConfiguration.DisplayMember = SBGlobalConstants.ColumnName_FilesSort;
                    _comboBoxSavedConfiguration.ValueMember = SBGlobalConstants.ColumnName_ValueSort;
                }

                SetSavedConfigurationItem(lockItem);
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Set  SelectedItem SavedConfiguration
        /// </summary>
        private  void SetSavedConfigurationItem(bool lockEvent = false)
        {

            // With lockEvent set, the selection handler is muted for the whole search, and
            // _isLoaded ends as true whatever its earlier value was.
            if (lockEvent)
            {
                _isLoaded = false;
            }

            // Compares each row's display column with _elementFilterSelected.ConfigurationName and
            // selects the first match, then refreshes the buttons. For rows placeholder, Doors and
            // Walls and the name Walls, index 2 is selected. With no match, or a null filter, the
            // selection stays as it was.
            for (int i = 0; i < _comboBoxSavedConfiguration.Items.Count; i++)
            {
                string itemName = (_comboBoxSavedConfiguration.Items[i] as DataRowView)[_comboBoxSavedConfiguration.DisplayMember]?.ToString();
                if (itemName == _elementFilterSelected?.ConfigurationName)
                {
                    _comboBoxSavedConfiguration.SelectedIndex = i;
                    SetConfigurationControls();
                    break;
                }
            }

            if (lockEvent)
            {
                _isLoaded = true;
            }
        }

        /// <summary>
        /// Enables Save, Rename and Delete for a selected saved configuration and disables them for
        /// the placeholder, whose value column is DBNull. With no selected row the buttons keep
        /// their state, and neither Save As nor the drop-down is touched.
        /// </summary>
        public void SetConfigurationControls()
        {
            try
            {
                DataRowView drv = _comboBoxSavedConfiguration.SelectedItem as DataRowView;
                if (drv != null)
                {
                    if (drv[SBGlobalConstants.ColumnName_ValueSort] is DBNull)
                    {
                        _buttonDelete.Enabled = false;
                        _buttonRename.Enabled = false;
                        _buttonSave.Enabled = false;
                    }
                    else
                    {
                        _buttonDelete.Enabled = true;
                        _buttonRename.Enabled = true;
                        _buttonSave.Enabled = true;
                    }
                }
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns a table with columns for full path, display name, value and a boolean IsDefault
        /// flag. It starts with a placeholder row captioned by
        /// globalCaptionPleaseSelectConfiguration, whose path and value are null. A missing or
        /// unreadable folder yields only that row.
        /// </summary>
        private DataTable GetSavedConfigurations(string filePrefix)
        {
            try
            {
                // Also sets _folder, which OpenConfiguration1 later combines with file names.
                _folder = SBGlobalConstants.Folder_CurrentMultiConfig;

                string checkPath = ApplicationData.GetFileName(_folder,
                    ApplicationData.FileExistsAction.Version);

                string[] filePaths = null;
                try
                {
                    if (Directory.Exists(checkPath))
                    {
                        filePaths = Directory.GetFiles(checkPath);
                    }
                }
                catch
                {
                }

                System.Data.DataTable dataTable = new System.Data.DataTable();
                dataTable.Columns.Add(SBGlobalConstants.ColumnName_FullPathSort);
                dataTable.Columns.Add(SBGlobalConstants.ColumnName_FilesSort);
                dataTable.Columns.Add(SBGlobalConstants.ColumnName_ValueSort);
                dataTable.Columns.Add(SBGlobalConstants.variable_IsDefault, typeof(bool));
                string pleaseSelectConfiguration = Localization.GetString("globalCaptionPleaseSelectConfiguration");
                dataTable.Rows.Add(null, pleaseSelectConfiguration, null);//"(Please select configuration)"
                if (filePaths == null || filePaths.Length == 0)
                {
                    if (dataTable.Rows.Count < 1)
                    {
                        return null;
                    }
                }

                if (filePaths != null)
                {
                    foreach (string path in filePaths)
                    {
                        try
                        {
                            string fileName1 = Path.GetFileName(path);

                            // Keeps only files whose name starts with filePrefix; a name shorter
                            // than the prefix makes Substring throw, and the inner catch skips
                            // that file. For a file named Prefix_sp_ + "Walls.xml", the row gets
                            // its path and "Walls" as both display and value, in the order
                            // Directory.GetFiles returns.
                            if (fileName1.Substring(0, filePrefix.Length) == filePrefix)
                            {
                                string fileName = Path.GetFileNameWithoutExtension(fileName1).Substring(filePrefix.Length);

                                dataTable.Rows.Add(path, fileName, fileName);
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                System.GC.Collect();

                return dataTable;
            }
            catch (System.Exception ex)
            {
            }
            // Reached only when an exception escapes the outer try; SetSavedConfiguration then
            // leaves the drop-down unbound.
            return null;
        }
    }
}
