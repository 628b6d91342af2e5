/*
 * Shows family library rows in a grid and lets the user choose which family parameters appear as
 * columns. It also colours each parameter cell from the comparison results stored on the row's
 * oType object. The chosen parameters are saved as XML in application data, reloaded and pruned
 * against the parameters of UserFamilies.Family, and then turned into _visibleColumns together
 * with a fixed set of extra columns. Before grouping or the column set changes, the GUIDs of the
 * rows currently shown are recorded. The rebuilt grid is then filtered back to those GUIDs. Cells
 * flagged with several differences are painted as vertical colour stripes.
 */
using BraveNo.Revit.Extentions.Common.Controls;
using BraveNo.Revit.Extentions.Utilities;
using BelvaTro.Revit.SmartBrowser.ModifyManager;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BelvaTro.Revit.SmartBrowser.ProjectManager
{
    /// <summary>
    /// Adds parameter selection, GUID-based row filtering and comparison colouring to
    /// BidBrowserModify2. UserFamilies must be set before any parameter list is filled, because
    /// FillParameters reads UserFamilies.Family.
    /// </summary>
    public class SB_Reload_BidBrowser2 : BidBrowserModify2
    {
        /// <summary>
        /// Parameters currently shown as grid columns. Stays null when neither the saved file nor
        /// the controller's defaults supply a list.
        /// </summary>
        private List<BraveNo.ElementExtentions.ParameterInfo> _selectedParametersInfoList;

        /// <summary>
        /// Every parameter of UserFamilies.Family, keyed by name. LoadSelectedParameters uses it to
        /// drop saved entries whose name no longer exists.
        /// </summary>
        public Dictionary<string, BraveNo.ElementExtentions.ParameterInfo> allParameters;

        /// <summary>
        /// FillParameters assigns the same dictionary instance as allParameters, so both fields
        /// refer to one object.
        /// </summary>
        public Dictionary<string, BraveNo.ElementExtentions.ParameterInfo> commonParameters;



        /// <summary>
        /// Family source read by FillParameters; it must be assigned before InitForBrowser,
        /// LoadSelectedParameters or the parameter button runs.
        /// </summary>
        public BelvaTro.SmartBrowser.Models.FamilyLibrary.Families UserFamilies;

        /// <summary>
        /// Hidden on every data source change. Most of these names are also forced into
        /// _visibleColumns by AddSpecialColumns, so GUID filtering, opening by full path and
        /// colouring by oType still find their values.
        /// </summary>
        private List<string> _hiddenColumns = new List<string>()
                                              {
                                                  SBGlobalConstants.ColumnName_GUID,
                                                  SBGlobalConstants.ColumnName_FullPath,
                                                  SBGlobalConstants.ColumnName_PngPath,
                                                  SBGlobalConstants.ColumnName_DwfxPath,
                                                  SBGlobalConstants.ColumnName_AGAOriginalFamily,
                                                  SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo,
                                                  SBGlobalConstants.ColumnName_AGAoType
                                              };

        /// <summary>
        /// GUIDs of the rows shown before a reconfiguration. CollectCurrentGridRowsGUIDS fills it,
        /// and FilterRowsByCollectedGUIDS empties it once the filter is applied.
        /// </summary>
        private HashSet<string> _currentDataGridRows = new HashSet<string>();

        /// <summary>
        /// Expanded or collapsed tree state, saved around the parameter dialog and set to null
        /// after it is restored.
        /// </summary>
        private Dictionary<string, TreeState> _treeStates = new Dictionary<string, TreeState>();

        /// <summary>
        /// Status label that is cleared before a family is opened; it is used without a null check,
        /// so it must be assigned before buttonDrawTable_Click runs.
        /// </summary>
        public System.Windows.Forms.ToolStripStatusLabel MessageLabel { set; get; }

        public SB_Reload_BidBrowser2()
        {
            // Creates the components container before any handler is attached.
            InitializeComponent();

            // v tomto know-how neni potreba formular kreslit
            try
            {
                // The draw button is hidden; any failure while hiding it is ignored.
                if (this.buttonDrawTable != null)
                {
                    this.buttonDrawTable.Visible = false;
                }
            }
            catch { }

            // The generic button opens the parameter selection dialog. The Before/AfterConfigure
            // pair below first collects row GUIDs and then refilters, so grouping keeps the
            // current row set.
            this.GenericButton.Click += GenericButton_SelectParameters_Click;
            this.DataSourceChanged += SB_BidBrowser2_DataSourceChanged;
            // Colours are applied again after every sort.
            this.dataGridView.Sorted += dataGridView_Sorted;
            this.BeforeConfigure += bidBrowser_BeforeConfigure;
            this.AfterConfigure += bidBrowser_AfterConfigure;

            // Custom painting draws the multi-colour stripes that ColorCels stores in each cell
            // style's Tag.
            this.dataGridView.CellPainting += new DataGridViewCellPaintingEventHandler(dataGridView_CellPainting);
            // kvuli 218 - zrusil jsem moznost mazat radky; v _selectParametersForm se jela porad dokola databaze
            try
            {
                // try catch kvuli 218
                var index = GuiControlUtils.GetLastMenuSeparatorIndex(this.cmGrid.Items);
                // Removes the context menu item found at the last separator index and hides the
                // delete-rows item, so rows cannot be deleted from the grid.
                this.cmGrid.Items.RemoveAt(index);
                this.menuItemDeleteRows.Visible = false;
            }
            catch { }
        }

        #region public methods

        #region Init

        /// <summary>
        /// Must run before the grid is used. It settles the selected parameter list, builds
        /// _visibleColumns and then calls the base Init. The saved XML file takes priority. Next
        /// come the controller's FormDefaultParameters, used only when the controller is an
        /// SB_CommonControlers with a non-empty list. Otherwise no user columns are set.
        /// </summary>
        public void InitForBrowser(UIApplication uiApp, DataTable dataTable, BidBrowserControler controler)
        {
            // napln seznam vsech parametru
            if (this.allParameters == null && this.commonParameters == null)
            {
                // Fills the parameter dictionaries on first use only; LoadSelectedParameters
                // repeats this check for allParameters.
                this.FillParameters();
            }

            // nacti sherovane parametry
            this._selectedParametersInfoList = LoadSelectedParameters();

            // nejsou uzivatelem ulozeny zadne parametry, pouzij z controleru
            if (this._selectedParametersInfoList == null)
            {
                // Reached only when loading returned null. An empty list, which
                // LoadSelectedParameters returns after an error, skips this fallback and leaves
                // only the extra columns.
                if (controler != null)
                {
                    var c = controler as SB_CommonControlers;
                    if (c != null &&
                        c.FormDefaultParameters != null &&
                        c.FormDefaultParameters.Count > 0)
                    {
                        this._selectedParametersInfoList = c.FormDefaultParameters;
                    }
                }
            }
            if (this._selectedParametersInfoList != null)
            {
                // Column names come from ParameterInfo.Name, the same value LoadSelectedParameters
                // checks against the keys of allParameters.
                this._visibleColumns = new List<string>(this._selectedParametersInfoList.Select(x => x.Name).ToList());
            }
            else
            {
                this._visibleColumns = new List<string>();
            }

            // The extra columns are appended after the user columns and before Init runs.
            this.AddSpecialColumns();

            this.Init(uiApp, dataTable, controler);
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// Handles click on Button buttonDrawTable
        /// </summary>
        public override void buttonDrawTable_Click(object sender, EventArgs e)
        {
            // Opens the family file named in the FullPath cell of the row that owns the first
            // selected cell.
            if (this.dataGridView.SelectedCells != null &&
                this.dataGridView.SelectedCells.Count > 0)
            {
                this.MessageLabel.Text = "";
                // otevri rodinu

                var fullPath = (this.dataGridView.SelectedCells[0].OwningRow.Cells[SBGlobalConstants.ColumnName_FullPath].Value).ToString();
                // A DBNull cell turns into an empty string through ToString and is skipped here.
                if (!string.IsNullOrEmpty(fullPath))
                {
                    if (InputOutputUtilities.FileExists(fullPath))
                    {
                        if (this._uiApp != null)
                        {
                            try
                            {
                                // Opens the family in Revit and makes it the active document. Any
                                // failure is shown in a message box captioned with the button
                                // text.
                                _uiApp.OpenAndActivateDocument(fullPath);

                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, this.buttonDrawTable.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    else if (!InputOutputUtilities.FileExists(fullPath))
                    {
                        // A missing file is reported with the localized messageFileNotFound text,
                        // formatted with the path.
                        MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageFileNotFound"), fullPath), this.buttonDrawTable.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
        }

        /// <summary>
        /// Handles DataSourceCanged by data for tree view
        /// </summary>
        private void SB_BidBrowser2_DataSourceChanged(object sender, EventArgs e)
        {
            // schovej skryte sloupce
            foreach (DataGridViewColumn dgridColumn in ((DataGridView)sender).Columns)
            {
                // Visibility is reset for every column: names in _hiddenColumns are switched off
                // and all others on, overriding any earlier visibility.
                dgridColumn.Visible = _hiddenColumns.Contains(dgridColumn.Name) ? false : true;
            }

            // Colouring runs after visibility is set because ColorCels only colours visible
            // columns.
            this.ColorCels();
        }

        /// <summary>
        /// dataGridView_Sorted
        /// </summary>
        private void dataGridView_Sorted(object sender, EventArgs e)
        {
            // Colours the rows again in their new order.
            this.ColorCels();
        }

        /// <summary>
        /// bidBrowser_AfterConfigure
        /// </summary>
        private void bidBrowser_AfterConfigure(object sender, EventArgs e)
        {
            // filtruj radky
            this.FilterRowsByCollectedGUIDS();
        }


        /// <summary>
        /// bidBrowser_BeforeConfigure
        /// </summary>
        private void bidBrowser_BeforeConfigure(object sender, EventArgs e)
        {
            // ziskej seznam radku ktere jsou ve vysledky hledani
            this.CollectCurrentGridRowsGUIDS();
        }


        /// <summary>
        /// Handles click on genric button
        /// Displays SelectElementsForm
        /// where user can select, wich params will be displayed
        /// </summary>
        private void GenericButton_SelectParameters_Click(object sender, EventArgs e)
        {
            // napln seznam vsech parametru
            if (this.allParameters == null && this.commonParameters == null)
            {
                // Fills the dictionaries on first use so the dialog has the full parameter list.
                this.FillParameters();
            }

            // uloz state tree
            _treeStates = TreeViewUtilities.SaveTreeState(this.TreeView);

            // aktualni radky v gridu
            this.CollectCurrentGridRowsGUIDS();

            // The dialog gets the selection as reloaded and pruned from disk, not the in-memory
            // _selectedParametersInfoList.
            var form = new SelectElementsForm(this.allParameters,
                                              this.commonParameters,
                                              this.LoadSelectedParameters());
            // The common-parameters toggle is hidden, since commonParameters is the same set as
            // allParameters.
            form.CheckBoxCommonParameters.Visible = false;
            form.ShowDialog();
            // On OK the choice is saved first and the columns are rebuilt. On cancel only the row
            // filter and tree state are restored.
            if (form.DialogResult == DialogResult.OK)
            {
                // uloz params
                this.SaveSelectedParameters(form.SelectedParameters);
                // Set selected parameters to new ones => visible columns are changed > matching
                this._selectedParametersInfoList = form.SelectedParameters;
                // The visible columns are replaced with the new names; AddSpecialColumns then puts
                // the extra columns back.
                this._visibleColumns = new List<string>(form.SelectedParameters.Select(x => x.Name).ToList());
                this.AddSpecialColumns();
            }
            // uprav filtr
            this.FilterRowsByCollectedGUIDS();

            // vrat state tree
            TreeViewUtilities.RestoreTreeState(this.TreeView, _treeStates);
            // Saved tree state is dropped after the restore; the next dialog opening saves it
            // again.
            if (_treeStates != null)
            {
                _treeStates.Clear();
                _treeStates = null;
            }
        }


        /// <summary>
        /// Calls BeforeConfigure itself, so the current GUIDs are collected before the filter
        /// dialog opens. The tree and grid are rebuilt only on OK. On cancel the collected set
        /// stays filled until the next collection clears it.
        /// </summary>
        protected override void buttonConfigureGrouping_Click(object sender, EventArgs e)
        {
            if (this.BeforeConfigure != null)
            {
                this.BeforeConfigure(sender, e);
            }

            // nastavim vychozi hodnotu
            this.ConfigureGroupingOK = false;
            // collect current
            this._controler.GetFilter(out _filter, out _filterSelected);

            // _filter and _filterSelected come from the controller just above. The dialog works on
            // them, and the code then reads the chosen grouping back through DeserializeSelected.
            var d = new FormConfgirueFilterModify2(this._filter, this._filterSelected, ((Button)sender).Text);
            d.ShowDialog();
            // The order matters. UI data is collected, the group fields are taken from the filter,
            // and the tree is rebuilt. AfterConfigure then refilters to the collected GUIDs,
            // quantity listeners receive the data table, and SetUiData runs last.
            if (d.DialogResult == DialogResult.OK)
            {
                // vycti stromovou strukturu
                this.CollectUiData();
                // posun cestu podle seznamu v TreeView
                this._groupFields = this._filter.DeserializeSelected().Fields;
                this.UpdateTree();

                // Flag set before the AfterConfigure listeners run, so they can see that the
                // configuration was accepted.
                this.ConfigureGroupingOK = true;

                if (this.AfterConfigure != null)
                {
                    this.AfterConfigure(sender, e);
                }

                // Quantity listeners receive the DataTable as the sender rather than the button.
                if (AfterConfigureQuantity != null)
                {
                    AfterConfigureQuantity(this._dataTable, e);
                }

                {
                    // Update in order to sorting works well (on data with set groups)
                    this.SetUiData();
                }
            }
        }

        /// <summary>
        /// Records the GUID cell value of every grid row in the set. Duplicate GUIDs collapse to
        /// one entry. Without a GUID column the set ends empty, which later turns filtering off.
        /// </summary>
        public void CollectCurrentGridRowsGUIDS()
        {
            if (this._currentDataGridRows == null)
            {
                this._currentDataGridRows = new HashSet<string>();
            }
            // dej do tmp seznamu GUIDs vsech elementu v DataGridView _visibleColumns
            if (this._currentDataGridRows != null)
            {
                this._currentDataGridRows.Clear();
            }
            foreach (DataGridViewRow item in this.dataGridView.Rows)
            {
                // The column check runs inside the loop, so a grid without a GUID column adds
                // nothing.
                if (this.dataGridView.Columns.Contains(SBGlobalConstants.ColumnName_GUID))
                {
                    this._currentDataGridRows.Add((string)item.Cells[SBGlobalConstants.ColumnName_GUID].Value);
                }
            }
        }

        /// <summary>
        /// Keeps only the data rows whose GUID was collected. For example, if the grid showed 3 of
        /// 10 rows before regrouping, only those 3 remain afterwards. An empty set applies no
        /// filter at all. The set is cleared after use, so a later call without a fresh collection
        /// changes nothing.
        /// </summary>
        public void FilterRowsByCollectedGUIDS()
        {
            if (_currentDataGridRows != null &&
                _currentDataGridRows.Count > 0)
            {

                // filtruj pouze radky ktere jsou soucasti _currentDataGridRows
                this.FilterRows(delegate (object row)
                {
                    // The predicate receives DataRow objects from the base FilterRows and reads
                    // the GUID from the table, not from the grid.
                    return _currentDataGridRows.Contains((string)((DataRow)row)[SBGlobalConstants.ColumnName_GUID]);
                });
                try
                {
                    this._currentDataGridRows.Clear();
                }
                catch
                {
                    this._currentDataGridRows = new HashSet<string>();
                }
            }
        }

        /// <summary>
        /// Save selected parameters
        /// </summary>
        public void SaveSelectedParameters(List<BraveNo.ElementExtentions.ParameterInfo> selectedParameters, string tmpFileName = "")
        {
            // By default writes to SB_CommonControlers.selectedParametersFileName in application
            // data, the same file LoadSelectedParameters reads. A non-empty tmpFileName writes to
            // another file.
            if (string.IsNullOrEmpty(tmpFileName))
            {
                BraveNo.Utilities.AppDomainUtils.ApplicationData.SerializeXml(selectedParameters,
                                                            SB_CommonControlers.selectedParametersFileName);
            }
            else
            {
                BraveNo.Utilities.AppDomainUtils.ApplicationData.SerializeXml(selectedParameters,
                                                            tmpFileName);
            }
        }
        /// <summary>
        /// Load previously saved parameters
        /// </summary>
        public List<BraveNo.ElementExtentions.ParameterInfo> LoadSelectedParameters()
        {

            // Any exception, including one from FillParameters or deserialization, produces an
            // empty list rather than null.
            try
            {
                if (this.allParameters == null)
                {
                    FillParameters();
                }
                // A null result is returned unchanged, which lets InitForBrowser fall back to the
                // controller's defaults.
                var parameterNames = (List<BraveNo.ElementExtentions.ParameterInfo>)BraveNo.Utilities.AppDomainUtils.ApplicationData.DeserializeXml(typeof(List<BraveNo.ElementExtentions.ParameterInfo>), SB_CommonControlers.selectedParametersFileName);
                // Pruning runs only when allParameters is available. For example, if the saved
                // list is Width, Height, Old and allParameters holds Width and Height, then Old is
                // removed and the file is rewritten with two entries.
                if (parameterNames != null && parameterNames.Count > 0 && this.allParameters != null)
                {
                    // kontrola jestli jsou parametry ulozene v *.xml opravdu v allParameters
                    List<BraveNo.ElementExtentions.ParameterInfo> parameterInfoNotIn = new List<BraveNo.ElementExtentions.ParameterInfo>();
                    foreach (BraveNo.ElementExtentions.ParameterInfo parameter in parameterNames)
                    {
                        if (!allParameters.ContainsKey(parameter.Name))
                        {
                            parameterInfoNotIn.Add(parameter);
                        }
                    }
                    if (parameterInfoNotIn != null &&
                        parameterInfoNotIn.Count > 0)
                    {
                        foreach (BraveNo.ElementExtentions.ParameterInfo p in parameterInfoNotIn)
                        {
                            // Removes the instances collected above from the same list, so each
                            // entry is found.
                            parameterNames.Remove(p);
                        }
                    }
                    // The list is written back even when nothing was removed.
                    SaveSelectedParameters(parameterNames);
                }
                return parameterNames;

            }
            catch
            {
                return new List<BraveNo.ElementExtentions.ParameterInfo>();
            }
        }


        /// <summary>
        /// Fills dictionaries with family parameters
        /// </summary>
        void FillParameters()
        {
            // Reads the parameters of UserFamilies.Family into a dictionary keyed by parameter
            // name.
            this.allParameters = oFamilyUtils.GetAllParameterAsParameterInfo(this.UserFamilies.Family, false);
            // Both fields share one dictionary, so a change through either is seen by both.
            this.commonParameters = this.allParameters;
        }

        /// <summary>
        /// Returns the rows that own any selected cell, each once thanks to Distinct. Returns null
        /// on exception, while the two getters below return an empty list.
        /// </summary>
        public List<DataGridViewRow> GetSelectedRows()
        {
            try
            {
                return this.dataGridView.SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.OwningRow).Distinct().ToList();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns every grid row, or an empty list if enumeration fails.
        /// </summary>
        public List<DataGridViewRow> GetAllRows()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            try
            {
                foreach (DataGridViewRow item in this.dataGridView.Rows)
                {
                    if (item != null)
                    {
                        rows.Add(item);
                    }
                }
            }
            catch
            {
                rows = new List<DataGridViewRow>();
            }

            return rows;
        }


        /// <summary>
        /// Counts only fully selected rows (SelectedRows). A row with just some cells selected is
        /// left out, unlike in GetSelectedRows.
        /// </summary>
        public List<DataGridViewRow> GetDataGridViewSelectedRows()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            try
            {

                if (this.dataGridView.Rows != null &&
                    this.dataGridView.SelectedRows != null &&
                    this.dataGridView.SelectedRows.Count > 0)
                {
                    foreach (DataGridViewRow item in this.dataGridView.SelectedRows)
                    {
                        if (item!=null)
                        {
                            rows.Add(item);
                        }
                    }
                }
            }
            catch
            {
                rows = new List<DataGridViewRow>();
            }
            return rows;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Appends each fixed column the code depends on if it is missing, keeping the user columns
        /// in their order. Calling it repeatedly adds no duplicates. A null list is replaced by an
        /// empty one first.
        /// </summary>
        protected void AddSpecialColumns()
        {
            if (_visibleColumns == null)
            {
                _visibleColumns = new List<string>();
            }
            if (!this._visibleColumns.Contains(SBGlobalConstants.ColumnName_GUID))
            {
                this._visibleColumns.Add(SBGlobalConstants.ColumnName_GUID);
            }
            if (!this._visibleColumns.Contains(SBGlobalConstants.ColumnName_FullPath))
            {
                this._visibleColumns.Add(SBGlobalConstants.ColumnName_FullPath);
            }
            if (!this._visibleColumns.Contains(SBGlobalConstants.ColumnName_PngPath))
            {
                this._visibleColumns.Add(SBGlobalConstants.ColumnName_PngPath);
            }
            if (!this._visibleColumns.Contains(SBGlobalConstants.ColumnName_DwfxPath))
            {
                this._visibleColumns.Add(SBGlobalConstants.ColumnName_DwfxPath);
            }
            if (!this._visibleColumns.Contains(SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo))
            {
                this._visibleColumns.Add(SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo);
            }
            if (!this._visibleColumns.Contains(SBGlobalConstants.ColumnName_AGAoType))
            {
                this._visibleColumns.Add(SBGlobalConstants.ColumnName_AGAoType);
            }
            if (!this._visibleColumns.Contains(SBGlobalConstants.ColumnName_AGAFamilyParameters))
            {
                this._visibleColumns.Add(SBGlobalConstants.ColumnName_AGAFamilyParameters);
            }
        }


        #region colors
        /// <summary>
        /// Provede prebarveni policek dle porovnani typu a parametru ziskanych v databazi
        /// </summary>
        private void ColorCels()
        {
            // Any exception silently stops colouring for the remaining rows.
            try
            {
                foreach (DataGridViewRow item in this.dataGridView.Rows)
                {
                    // The cell must hold an oType or null. Rows with null are left uncoloured.
                    oType oElement = (oType)item.Cells[SBGlobalConstants.ColumnName_AGAoType].Value;
                    if (oElement != null)
                    {
                        // The TypeName column takes the else branch below. The FamilyName column
                        // and read-only or hidden columns are skipped.
                        foreach (DataGridViewColumn column in this.dataGridView.Columns)
                        {
                            // foreach the column in DataGridView defines parameter in appropriate type in DB
                            if (!column.ReadOnly &&
                                column.Visible &&
                                !column.Name.Equals(SBGlobalConstants.ColumnName_TypeName) &&
                                !column.Name.Equals(SBGlobalConstants.ColumnName_FamilyName))
                            {
                                // Each editable, visible parameter cell is locked before it is
                                // coloured.
                                item.Cells[column.Name].ReadOnly = true;
                                // Try find parameter in DB
                                var ps = from p in oElement.Parameters
                                         where p.ParameterName == column.Name
                                         select p;
                                // The first parameter of the row's type whose name equals the
                                // column name decides the colour.
                                if (ps != null && ps.Count() > 0)
                                {
                                    ParameterData param = ps.First();
                                    if (param != null)
                                    {

                                        List<Color> colors = new List<Color>();


                                        // Sets the base colour. Shared parameters get the shared
                                        // colour whatever their instance flag. Non-shared type
                                        // parameters get the type colour. Non-shared instance
                                        // parameters keep the default background.
                                        if (param.isShared ||
                                            (param.isShared && (!param.ParameterIsInstance || param.ParameterIsInstance)))
                                        {
                                            item.Cells[column.Name].Style.BackColor = SBGlobalConstants.Color_sharedParameter;
                                        }
                                        else if (!param.isShared && !param.ParameterIsInstance)
                                        {
                                            item.Cells[column.Name].Style.BackColor = SBGlobalConstants.Color_typeParameter;
                                        }

                                        // Each detected difference overwrites BackColor, so the
                                        // last matching flag wins as the plain background, and
                                        // each one is also collected for stripes. For example, if
                                        // instance and group both differ, BackColor becomes
                                        // changedGroup and the stripes are changedInstanceType and
                                        // changedGroup, painted as two halves.
                                        if (param.comparisionResult != null)
                                        {
                                            if (param.comparisionResult != null &&
                                                param.comparisionResult.differentParameterNotFound && param.isShared)
                                            {
                                                item.Cells[column.Name].Style.BackColor = SBGlobalConstants.Color_newSharedParameter;
                                                colors.Add(SBGlobalConstants.Color_newSharedParameter);
                                            }
                                            else if (param.comparisionResult != null &&
                                                     param.comparisionResult.differentParameterNotFound && !param.isShared)
                                            {
                                                item.Cells[column.Name].Style.BackColor = SBGlobalConstants.Color_newParameter;
                                                colors.Add(SBGlobalConstants.Color_newParameter);
                                            }

                                            if (param.comparisionResult != null &&
                                                param.comparisionResult.differentIsInstance)
                                            {
                                                item.Cells[column.Name].Style.BackColor = SBGlobalConstants.Color_changedInstanceType;
                                                colors.Add(SBGlobalConstants.Color_changedInstanceType);
                                            }


                                            if (param.comparisionResult != null &&
                                                param.comparisionResult.differentParameterGroup)
                                            {
                                                item.Cells[column.Name].Style.BackColor = SBGlobalConstants.Color_changedGroup;
                                                colors.Add(SBGlobalConstants.Color_changedGroup);
                                            }

                                            if (param.comparisionResult != null &&
                                                param.comparisionResult.differentParameterType)
                                            {
                                                item.Cells[column.Name].Style.BackColor = SBGlobalConstants.Color_changedParameterType;
                                                colors.Add(SBGlobalConstants.Color_changedParameterType);
                                            }

                                            if (param.comparisionResult != null &&
                                                param.comparisionResult.differentBuiltInParameter)
                                            {
                                                item.Cells[column.Name].Style.BackColor = SBGlobalConstants.Color_changedBuiltInParameter;
                                                colors.Add(SBGlobalConstants.Color_changedBuiltInParameter);
                                            }


                                            if (param.comparisionResult != null &&
                                                param.comparisionResult.differentIsShared)
                                            {
                                                item.Cells[column.Name].Style.BackColor = SBGlobalConstants.Color_changedIsShared;
                                                colors.Add(SBGlobalConstants.Color_changedIsShared);
                                            }

                                            // A changed value only sets ForeColor and adds no
                                            // stripe.
                                            if (param.comparisionResult != null &&
                                                param.comparisionResult.differentTypeParameterValue)
                                            {
                                                item.Cells[column.Name].Style.ForeColor = SBGlobalConstants.Color_changedValue;
                                            }
                                        }

                                        // The colour list is stored on the cell style, where
                                        // dataGridView_CellPainting reads it.
                                        if (colors.Count > 0)
                                        {
                                            item.Cells[column.Name].Style.Tag = colors;
                                        }
                                    }
                                }
                                else
                                {// parameter ktery se ukazuje v gridu neni definovan ve vybranem type
                                    // This column has no matching parameter in the row's type.
                                    item.Cells[column.Name].Style.BackColor = SBGlobalConstants.Color_noParameter;

                                }
                            }
                            else if (column.Name.Equals(SBGlobalConstants.ColumnName_TypeName))
                            {
                                // The type name text is coloured when the type itself was not
                                // found.
                                if (oElement.comparisionResult != null &&
                                         oElement.comparisionResult.typeNotFound)
                                {
                                    item.Cells[column.Name].Style.ForeColor = SBGlobalConstants.Color_changedValue;
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// Paints stripes for cells whose style Tag holds colours; selected cells fall through to
        /// normal painting. The cell width is split evenly and the rounding remainder goes to the
        /// last stripe. For example, width 100 with 3 colours gives 33, 33 and 34.
        /// </summary>
        private void dataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex >= 0 &&
                e.ColumnIndex >= 0)
            {

                if (e != null &&
                    e.CellStyle.Tag != null)
                {
                    // Je vybran radek pokud ano pak se barva oramuje z jineho duvodu
                    if ((e.State & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected)
                    {
                        var ls = e.CellStyle.Tag as List<Color>;
                        if (ls != null && ls.Count > 0)
                        {
                            // Integer division; lastSplitSize then absorbs the remainder so the
                            // stripes fill the full width.
                            var splitSize = e.CellBounds.Width / ls.Count;
                            var lastSplitSize = e.CellBounds.Width - (splitSize * (ls.Count - 1));
                            for (int i = 0; i < ls.Count; i++)
                            {
                                if (i == ls.Count - 1)
                                {
                                    e.Graphics.FillRectangle(new SolidBrush(ls[i]),
                                                             new Rectangle(e.CellBounds.X + (splitSize * i), e.CellBounds.Y,
                                                                           lastSplitSize, e.CellBounds.Height));
                                }
                                else
                                {
                                    e.Graphics.FillRectangle(new SolidBrush(ls[i]),
                                                             new Rectangle(e.CellBounds.X + (splitSize * (i + 0)), e.CellBounds.Y,
                                                                           splitSize, e.CellBounds.Height));
                                }
                            }
                        }
                        // After the fill, only the border and content foreground are painted, so
                        // the stripes replace the normal background. Handled stops the default
                        // painting.
                        e.Paint(e.CellBounds,
                                DataGridViewPaintParts.Border |
                                DataGridViewPaintParts.ContentForeground);
                        e.Handled = true;
                    }
                }
            }
        }
        #endregion

        #region Clean up code

        /// <summary>
        /// Disposes the designer container before the base control releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // components
            #region Designer code
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;


            #endregion

        }
        #endregion
        #endregion

        #endregion

        #endregion
    }
}
