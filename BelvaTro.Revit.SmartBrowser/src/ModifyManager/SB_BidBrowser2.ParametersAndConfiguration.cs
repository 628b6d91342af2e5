/*
 * Chooses which parameter columns the family-type grid shows and tints each cell by the state of
 * the parameter behind it. The chosen parameters are stored as XML in application data. On load
 * they are checked against the parameters of the current family set, and any the family no longer
 * has are dropped and the shortened list is written back. The remaining names, plus the special
 * columns, become the visible column list that is passed to the base grid's Init. Selecting
 * parameters through the dialog saves the list, may also save the active named configuration,
 * rebuilds the columns, and then restores the tree expansion and row filter captured beforehand.
 * The grouping button rebuilds the tree from the grouping fields chosen in a filter dialog. Every
 * data-source change reapplies column visibility and recolors the cells.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BraveNo.ElementExtentions;
using BraveNo.Revit.Extentions.Common;
using BraveNo.Revit.Extentions.Common.Controls;
using BraveNo.Revit.Extentions.Utilities;
using BelvaTro.Revit.SmartBrowser.CommonFunctions;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;
#endregion

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    /// <summary>
    ///  second version
    /// </summary>
    /// 
    public partial class SB_BidBrowser2 : BidBrowserModify2
    {
        /// <summary>
        /// Takes a fresh snapshot of every row's GUID cell into _currentDataGridRows and discards
        /// any earlier contents. SelectParameters_Click takes this snapshot before its dialog, so
        /// FilterRowsByCollectedGUIDS can bring back the same rows after the grid is rebuilt. If
        /// the grid has no GUID column, the set ends up empty. A null cell value is kept as one
        /// null entry.
        /// </summary>
        public void CollectCurrentGridRowsGUIDS()
        {
            // The set is created on first use. The clear that follows then runs on either the new
            // empty set or the previous snapshot.
            if (_currentDataGridRows == null)
            {
                _currentDataGridRows = new HashSet<string>();
            }
            if (_currentDataGridRows != null)
            {
                _currentDataGridRows.Clear();
            }
            foreach (DataGridViewRow tmpRow in this.dataGridView.Rows)
            {
                // The column test gives the same answer for every row. Without a GUID column, no
                // row adds anything.
                if (this.dataGridView.Columns.Contains(SBGlobalConstants.ColumnName_GUID))
                {
                    _currentDataGridRows.Add((string)tmpRow.Cells[SBGlobalConstants.ColumnName_GUID].Value);
                }
            }
        }

        /// <summary>
        /// Adds the GUIDs of rows not yet in the set and does not clear it, so repeated calls build
        /// a union. For example, a set {A, B} and grid rows B and C give {A, B, C}. Nothing happens
        /// until CollectCurrentGridRowsGUIDS has created the set.
        /// </summary>
        public void CollectCurrentMissingGridRowsGUIDS()
        {
            if (_currentDataGridRows != null)
            {
                foreach (DataGridViewRow tmpRow in this.dataGridView.Rows)
                {
                    if (this.dataGridView.Columns.Contains(SBGlobalConstants.ColumnName_GUID))
                    {
                        if (!_currentDataGridRows.Contains((string)tmpRow.Cells[SBGlobalConstants.ColumnName_GUID].Value))
                        {
                            _currentDataGridRows.Add((string)tmpRow.Cells[SBGlobalConstants.ColumnName_GUID].Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry point that prepares the columns before the grid is built. The steps run in this
        /// order: fill the family parameters, load the saved selection (which also prunes and
        /// rewrites it), fall back to the controller's defaults, build the visible column names,
        /// add the special columns, then call Init.
        /// </summary>
        public void InitForBrowser(Autodesk.Revit.UI.UIApplication uiApp, DataTable dataTable, BidBrowserControler controler)
        {
            // FillParameters sets both fields at once, so this test is true only before the first
            // fill.
            if (this.allParameters == null && this.commonParameters == null)
            {
                this.FillParameters();
            }
            this._selectedParametersInfoList = this.LoadSelectedParameters();
            // The controller defaults are used only when loading yields null. A failed load
            // returns an empty list instead, and an empty list does not trigger this fallback.
            if (this._selectedParametersInfoList == null && controler != null)
            {
                // A controller of any other type gives a null cast result, and the defaults are
                // skipped.
                SB_CommonControlers sBControler = controler as SB_CommonControlers;
                // Defaults are taken only when there is at least one. An empty default list leaves
                // the selection null, and the columns then start empty.
                if (sBControler != null && sBControler.FormDefaultParameters != null && sBControler.FormDefaultParameters.Count > 0)
                {
                    this._selectedParametersInfoList = sBControler.FormDefaultParameters;
                }
            }

            if (this._selectedParametersInfoList != null)
            {
                // Visible columns are the names of the selected parameters, kept in their saved
                // order.
                this._visibleColumns = new List<string>(from x in this._selectedParametersInfoList
                                                        select x.Name);
            }
            else
            {
                this._visibleColumns = new List<string>();
            }
            // Runs after _visibleColumns has been assigned. SelectParameters_Click and both
            // RefreshConfiguration overloads keep this same order.
            this.AddSpecialColumns();
            this.Init(uiApp, dataTable, controler);
        }

        /// <summary>
        /// Shows every column not named in _hiddenColumns, including columns that were hidden
        /// earlier. Visibility must be settled before ColorCels runs, because ColorCels picks
        /// editable columns only when they are visible.
        /// </summary>
        private void SB_BidBrowser2_DataSourceChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewColumn col in ((DataGridView)sender).Columns)
            {
                col.Visible = !this._hiddenColumns.Contains(col.Name);
            }
            this.ColorCels();
        }


        #region  SelectParameters_Click
        private void SelectParameters_Click(object sender, EventArgs e)
        {
            if (this.allParameters == null && this.commonParameters == null)
            {
                this.FillParameters();
            }
            // The tree expansion state is saved before anything rebuilds the tree. It is restored
            // and then dropped at the end of the handler, whether the dialog returned OK or not.
            _treeStates = TreeViewUtilities.SaveTreeState(base.TreeView);
            // Records which rows are shown now, so the same rows can be filtered back in after the
            // columns change.
            this.CollectCurrentGridRowsGUIDS();

            // The dialog receives the same dictionary twice, because FillParameters makes the
            // common parameters the same object as all parameters. It is preselected with the
            // selection currently stored on disk.
            SelectElementsForm uiSelectElements = new SelectElementsForm(this.allParameters, 
                this.commonParameters,this.LoadSelectedParameters());
            uiSelectElements.ColorParameterCellsByType = true;
            // The common-parameters option is hidden because both parameter sources are the same
            // set here.
            uiSelectElements.CheckBoxCommonParameters.Visible = false;
            uiSelectElements.ShowDialog();
            if (uiSelectElements.DialogResult == System.Windows.Forms.DialogResult.OK)
            {                
                // An empty file name writes to the shared selection file that
                // LoadSelectedParameters reads.
                this.SaveSelectedParameters(uiSelectElements.SelectedParameters, "");
                // ulozim okno pokud nejak je
                if (this._configurationController != null)
                {
                    // Any exception while saving the configuration is swallowed, so the columns
                    // are still updated.
                    try
                    {
                        DataRowView selectedRow = this._configurationController.ComboBoxSavedConfiguration.SelectedItem as DataRowView;
                        if (selectedRow != null)
                        {
                            // The combo's display text serves as the configuration identity. An
                            // empty text or the localized "please select" caption means no real
                            // configuration is chosen, and nothing is saved.
                            string id = selectedRow[this._configurationController.ComboBoxSavedConfiguration.DisplayMember].ToString();
                            if (!string.IsNullOrEmpty(id) &&
                                !id.Equals(Ac.Mui.Localization.GetString("globalCaptionPleaseSelectConfiguration")))
                            {

                                // Runs only after the new parameter list has already been written
                                // to the selection file.
                                this._configurationController.SaveClick();
                            }
                        }
                    }
                    catch
                    {}
                }
                                
                // The in-memory selection is taken straight from the dialog. RefreshConfiguration
                // then reloads it from the file just written and replaces these values with the
                // pruned copy.
                this._selectedParametersInfoList = uiSelectElements.SelectedParameters;
                this._visibleColumns = new List<string>(from x in uiSelectElements.SelectedParameters
                                                        select x.Name);
                this.AddSpecialColumns();
                // Reinitializes the base grid with the new column list and reapplies any sort and
                // filter from the configuration controller.
                this.RefreshConfiguration();
            }
            // Runs after both OK and cancel, so the row set captured before the dialog is always
            // reapplied.
            this.FilterRowsByCollectedGUIDS();
            TreeViewUtilities.RestoreTreeState(base.TreeView, _treeStates);
            if(_treeStates != null)
            {
                // The saved state is cleared and set to null, so the next click starts from a
                // fresh snapshot.
                _treeStates.Clear();
                _treeStates = null;
            }
        }



        /// <summary>
        /// Reads every parameter of the current family set as a collection keyed by parameter name,
        /// which is how LoadSelectedParameters looks entries up. The common parameters point to the
        /// same object, so a change through either field is seen through both.
        /// </summary>
        private void FillParameters()
        {
            this.allParameters = XMLDataClases.oFamilyUtils.GetAllParameterAsParameterInfo(this.UserFamilies.Family, true);
            this.commonParameters = this.allParameters;
        }
        #endregion

        #region SaveSelectedParameters
        /// <summary>
        /// Serializes the list as XML into application data. A null or empty file name falls back
        /// to the shared selection file. Any other name writes a separate file, which
        /// LoadSelectedParameters in this class does not read.
        /// </summary>
        public void SaveSelectedParameters(List<ParameterInfo> selectedParameters, string tmpFileName = "")
        {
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
        #endregion

        #region LoadSelectedParameters
        /// <summary>
        /// Reads the saved selection and drops every entry whose name the current family set does
        /// not contain. Each kept entry gets the live FamilyParam copied onto it, and the pruned
        /// list is written back. Example: saved Width, Height, Old against a family with Width and
        /// Height returns Width and Height with FamilyParam set, and the file now holds two
        /// entries. A null or empty read is returned as it is, with no rewrite. Any exception
        /// returns an empty list.
        /// </summary>
        public List<ParameterInfo> LoadSelectedParameters()
        {
            try
            {
                // Only allParameters is checked, since FillParameters sets both fields together.
                if (this.allParameters == null)
                {
                    this.FillParameters();
                }

                List<ParameterInfo> selectedParameters = (List<ParameterInfo>)BraveNo.Utilities.AppDomainUtils.ApplicationData.DeserializeXml(typeof(List<ParameterInfo>),
                    SB_CommonControlers.selectedParametersFileName);

                if (selectedParameters != null && selectedParameters.Count > 0)
                {
                    // check if exists
                    if (this.allParameters != null)
                    {
                        // Missing entries are collected first and removed after the loop, because
                        // removing from a List inside its own foreach throws
                        // InvalidOperationException.
                        List<ParameterInfo> parametrsInfoNotInFamily = new List<ParameterInfo>();
                        foreach (ParameterInfo oParameter in selectedParameters)
                        {
                            if (!this.allParameters.ContainsKey(oParameter.Name))
                            {
                                parametrsInfoNotInFamily.Add(oParameter);
                            }
                            else
                            {
                                oParameter.FamilyParam = this.allParameters[oParameter.Name].FamilyParam;
                            }
                        }
                        if (parametrsInfoNotInFamily != null && parametrsInfoNotInFamily.Count > 0)
                        {
                            foreach (var oParameter in parametrsInfoNotInFamily)
                            {
                                selectedParameters.Remove(oParameter);
                            }
                        }
                        // The file is rewritten even when nothing was removed, so the stored list
                        // always matches the last successful check against the family.
                        this.SaveSelectedParameters(selectedParameters);
                    }
                }

                return selectedParameters;
            }
            catch
            {
                return new List<ParameterInfo>();
            }
        }
        #endregion


        /// <summary>
        /// Runs the grouping setup in this order: raise BeforeConfigure, reset the OK flag, get the
        /// filter from the controller, then show the dialog titled with the button's caption. On OK
        /// it calls CollectUiData, takes the selected grouping fields, rebuilds the tree, sets the
        /// flag, raises both after-events, then calls SetUiData. On cancel the flag stays false and
        /// no after-event is raised.
        /// </summary>
        protected override void buttonConfigureGrouping_Click(object sender, EventArgs e)
        {
            if (this.BeforeConfigure != null)
            {
                this.BeforeConfigure(sender, e);
            }

            // The flag is reset first, so a cancelled dialog leaves it false for anyone reading it
            // after BeforeConfigure.
            this.ConfigureGroupingOK = false;
            // Both filter objects are filled through out parameters and then passed unchanged to
            // the dialog.
            this._controler.GetFilter(out this._filter,out this._filterSelected);
            FormConfgirueFilterModify2 uiFormConfigureFilter = new FormConfgirueFilterModify2(this._filter, this._filterSelected, ((Button)sender).Text);
            uiFormConfigureFilter.ShowDialog();
            if (uiFormConfigureFilter.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // Called before the tree is rebuilt. Its partner SetUiData is called only after
                // both after-events have been raised.
                this.CollectUiData();

                // These grouping fields are also read by ColorCels, which uses them to decide
                // which columns get the subcategory tint.
                this._groupFields = this._filter.DeserializeSelected().Fields;

                this.UpdateTree();
                this.ConfigureGroupingOK = true;
                if (this.AfterConfigure != null)
                {
                    this.AfterConfigure(sender, e);
                }
                if (this.AfterConfigureQuantity != null)
                {
                    // AfterConfigureQuantity receives the data table as its sender, not the
                    // button.
                    this.AfterConfigureQuantity(this._dataTable, e);
                }
                this.SetUiData();
            }
        }

        /// <summary>
        /// Reloads and prunes the stored selection, rebuilds the visible columns, and reinitializes
        /// the base grid with that explicit column list. It then reapplies the sort and filter, but
        /// only when a configuration controller with a sort-filter controller exists.
        /// </summary>
        public void RefreshConfiguration()
        {
            this._selectedParametersInfoList = this.LoadSelectedParameters();
            if (this.allParameters == null && this.commonParameters == null)
            {
                this.FillParameters();
            }
            // The column order follows the order of the stored selection.
            this._visibleColumns = new List<string>(from x in this._selectedParametersInfoList
                                                    select x.Name);
            this.AddSpecialColumns();
            // Calls the base Init overload that takes the column list, instead of the Init used by
            // InitForBrowser.
            base.Init(this._uiApp, this._dataTable, this._visibleColumns, this._controler);
            if (this.ConfigurationController != null && this.ConfigurationController.SortFilterController != null)
            {
                this.ConfigurationController.SetSortFilter();
            }
        }


        /// <summary>
        /// Rebuilds the visible column list the same way but does not reinitialize the base grid
        /// here. The sort and filter are applied from the given file only when the file exists. A
        /// missing path leaves the current sort and filter as they are.
        /// </summary>
        public void RefreshConfiguration(string sfsPath)
        {
            this._selectedParametersInfoList = this.LoadSelectedParameters();
            this._visibleColumns = new List<string>(from x in this._selectedParametersInfoList
                                                    select x.Name);
            this.AddSpecialColumns();
            
            if (this.ConfigurationController != null && this.ConfigurationController.SortFilterController != null)
            {
                if (InputOutputUtilities.FileExists(sfsPath))
                {
                    this.ConfigurationController.SetSortFilter(sfsPath);
                }
            }
        }





        /// <summary>
        /// Tints cells in visible editable columns and, whatever their state, in the type, family
        /// and category columns. Each row's parameter data is read from its hidden cells. Within a
        /// cell, later assignments overwrite earlier ones, so the order of the blocks decides the
        /// final color. The outer catch swallows every exception, so a failure stops the remaining
        /// cells from being colored without any sign.
        /// </summary>
        private void ColorCels()
        {
            try
            {
                foreach (DataGridViewColumn col in dataGridView.Columns)
                {
                    if ((!col.ReadOnly && col.Visible) || col.Name.Equals(SBGlobalConstants.ColumnName_TypeName)
                    || col.Name.Equals(SBGlobalConstants.ColumnName_FamilyName) || col.Name.Equals(SBGlobalConstants.ColumnName_Category))
                    {
                        foreach (DataGridViewRow row in dataGridView.Rows)
                        {
                            // The type information comes from a hidden cell. It is null when the
                            // cell holds anything else, and then every parameter lookup for this
                            // row falls through to the no-parameter tint unless the family-level
                            // list has a match.
                            FamilyTypeInfo oType = row.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value as FamilyTypeInfo;
                            if (oType != null && oType.createSubcategories)
                            {
                                // Grouping columns of types that create subcategories get the
                                // subcategory tint. For the three name columns this tint stays,
                                // because only the text color changes afterwards. For parameter
                                // columns the later state tints can replace it.
                                if (this._groupFields.Any(x => x == col.Name))
                                {
                                    row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_CreateSubCategories;
                                }
                            }
                            // podbarveni pro editaci parametru

                            if (!col.Name.Equals(SBGlobalConstants.ColumnName_TypeName)
                                && !col.Name.Equals(SBGlobalConstants.ColumnName_FamilyName)
                                && !col.Name.Equals(SBGlobalConstants.ColumnName_Category))
                            {
                                // The type's current parameters are matched on either the plain
                                // name or the GUID-qualified name.
                                ParameterData tmpParameter = oType == null ? null : oType.typeParamsCurrent.Find(x => x.ParameterName == col.Name
                                || x.ParameterNameGuid == col.Name);
                                if (tmpParameter != null)
                                {
                                    // A parameter with a GUID is dropped when the table has its
                                    // own GUID-named column. This keeps a plain-name column from
                                    // using it, while the fallback below can still find it for the
                                    // GUID-named column itself.
                                    if (!string.IsNullOrWhiteSpace(tmpParameter.Guid))
                                    {
                                        if (_dataTable.Columns.Contains(tmpParameter.ParameterNameGuid))
                                        {
                                            tmpParameter = null;
                                        }
                                    }
                                }

                                if (tmpParameter == null)
                                {
                                    try
                                    {
                                        // The fallback looks first at the family-level parameter
                                        // list in the row, then in the type list by GUID-qualified
                                        // name only. Errors here are swallowed, which leaves the
                                        // cell with the no-parameter tint.
                                        List<ParameterData> listSummaryParam = row.Cells[SBGlobalConstants.ColumnName_AGAFamilyParameters].Value as List<ParameterData>;
                                        if (!CollectionUtils.IsNullOrEmptyIList(listSummaryParam))
                                        {
                                            tmpParameter = listSummaryParam.Find(x => x.ParameterName == col.Name
                                            || x.ParameterNameGuid == col.Name);
                                        }
                                        if (tmpParameter == null && oType != null)
                                        {
                                            tmpParameter = oType.typeParamsCurrent.Find(x => x.ParameterNameGuid == col.Name);
                                        }
                                    }
                                    catch { }
                                }
                                // The background is chosen in priority order: missing parameter
                                // (also locked), then new or modified shared parameter, then new,
                                // replaced, modified or locked parameter, then family or type
                                // parameter, then shared parameter. After that come overrides for
                                // changed value, formula, and rebind or sort-tie.
                                if (tmpParameter != null)
                                {
                                    // novy a upraveny parametry
                                    if (tmpParameter.parameterState != null && tmpParameter.parameterState.missingParam)
                                    {
                                        row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_missingParameter;
                                        row.Cells.Cell(col.Name, true).ReadOnly = true;
                                    }
                                    else
                                    {
                                        // This test runs before the common branch. A modified
                                        // shared parameter therefore gets its tint here, even
                                        // though the next branch would also match it.
                                        if (tmpParameter.isShared && tmpParameter.parameterState != null &&
                                                (tmpParameter.parameterState.parameterStatus == ActionStatus.detectNewSharedParam ||
                                                tmpParameter.parameterState.modified))
                                        {
                                            if (tmpParameter.parameterState.parameterStatus == ActionStatus.detectNewSharedParam)
                                            {
                                                row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_newSharedParameter;
                                            }
                                            else
                                            {
                                                if (tmpParameter.parameterState != null && tmpParameter.parameterState.modified)
                                                {
                                                    row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_modifiedParameter;
                                                }
                                            }
                                        }
                                        else if (tmpParameter.parameterState != null &&
                                            (tmpParameter.parameterState.parameterStatus == ActionStatus.detectNewCommonParam ||
                                            tmpParameter.parameterState.modified ||
                                            tmpParameter.parameterState.lockParameter ||
                                            tmpParameter.parameterState.replaceParam))
                                        {
                                            // Inside this branch, a new parameter takes priority
                                            // over a replaced one, and a replaced one over a
                                            // modified or locked one, although the last two use
                                            // the same tint.
                                            if (tmpParameter.parameterState.parameterStatus == ActionStatus.detectNewCommonParam)
                                            {
                                                row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_newParameter;
                                            }
                                            else if (tmpParameter.parameterState.replaceParam)
                                            {
                                                row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_modifiedParameter;
                                            }
                                            else
                                            {
                                                if (tmpParameter.parameterState.modified || tmpParameter.parameterState.lockParameter)
                                                {
                                                    row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_modifiedParameter;
                                                }
                                            }
                                        }
                                        // last ElseIf
                                        else if ((!tmpParameter.isShared && ((!tmpParameter.ParameterIsInstance &&
                                            tmpParameter.parameterState == null) ||
                                            (!tmpParameter.ParameterIsInstance && tmpParameter.parameterState != null && tmpParameter.parameterState.parameterStatus == ActionStatus.OK && tmpParameter.parameterState.renamedParameter) ||
                                            (!tmpParameter.ParameterIsInstance && tmpParameter.parameterState != null && tmpParameter.parameterState.parameterStatus == ActionStatus.replaceParam && tmpParameter.parameterState.changedValue) ||
                                            (!tmpParameter.ParameterIsInstance && tmpParameter.parameterState != null && tmpParameter.parameterState.parameterStatus == ActionStatus.OK && tmpParameter.parameterState.changedValue) ||
                                            (!tmpParameter.ParameterIsInstance && tmpParameter.parameterState != null && tmpParameter.parameterState.parameterStatus == ActionStatus.addNewParameter && tmpParameter.parameterState.renamedParameter))) ||
                                            (!tmpParameter.ParameterIsInstance && tmpParameter.parameterState != null && tmpParameter.parameterState.parameterStatus == ActionStatus.OK &&
                                            !tmpParameter.parameterState.changedValue && !tmpParameter.parameterState.missingParam &&
                                            !tmpParameter.parameterState.modified && !tmpParameter.parameterState.newParameter && !tmpParameter.parameterState.renamedParameter && (
                                            tmpParameter.parameterState.oldParameterName == null ||
                                            (tmpParameter.parameterState.oldParameterName != null && tmpParameter.parameterState.oldParameterName.Count == 0))))
                                        {
                                            // Reached only by non-instance parameters. These are
                                            // either unshared ones with no state or in one of the
                                            // listed rename or changed-value states, or any
                                            // non-instance parameter in OK state with no change
                                            // flags and no old names. Only family parameters take
                                            // their read-only flag from isReadOnly.
                                            if (tmpParameter.IsFamilyParameter)
                                            {
                                                row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_FamilyParameter;
                                                row.Cells.Cell(col.Name, true).ReadOnly = tmpParameter.isReadOnly;
                                            }
                                            else
                                            {
                                                row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_typeParameter;
                                            }
                                        }
                                        else if (tmpParameter.parameterState == null && tmpParameter.isShared ||
                                            (tmpParameter.parameterState != null && tmpParameter.isShared
                                            && tmpParameter.parameterState.parameterStatus == ActionStatus.OK &&
                                            tmpParameter.parameterState.renamedParameter))
                                        {
                                            // Shared parameters with no state, or in OK state and
                                            // renamed, get the shared tint. Instance parameters
                                            // can reach this tint.
                                            row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_sharedParameter;
                                        }
                                    }
                                    // A changed value always gets the changed-value text color.
                                    // For shared parameters it also resets the background to the
                                    // shared tint, replacing a new or modified tint chosen above.
                                    if (tmpParameter.parameterState != null && !tmpParameter.parameterState.missingParam &&
                                        tmpParameter.parameterState.changedValue)
                                    {
                                        row.Cells.Cell(col.Name, true).Style.ForeColor = SBGlobalConstants.Color_changedValue;
                                        if (tmpParameter.isShared)
                                        {
                                            row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_sharedParameter;
                                        }
                                    }

                                    // Formula-driven parameters that are not missing get the
                                    // formula tint, which replaces any state tint. Hovering the
                                    // cell shows the formula text.
                                    if (tmpParameter.IsDeterminedByFormula)
                                    {
                                        if (tmpParameter.parameterState == null || !tmpParameter.parameterState.missingParam)
                                        {
                                            row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_definedByFormula;
                                            row.Cells.Cell(col.Name, true).ToolTipText = tmpParameter.Formula;
                                        }
                                    }
                                    if (tmpParameter.parameterState != null)
                                    {
                                        // These two statuses set the modified tint last, so it
                                        // wins over the formula tint. Only a rebind also changes
                                        // the text color.
                                        if (tmpParameter.parameterState.parameterStatus == ActionStatus.rebindParam ||
                                            tmpParameter.parameterState.parameterStatus == ActionStatus.tieSortParametersToOtherParameters)
                                        {
                                            row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_modifiedParameter;
                                            if (tmpParameter.parameterState.parameterStatus == ActionStatus.rebindParam)
                                            {
                                                row.Cells.Cell(col.Name, true).Style.ForeColor = SBGlobalConstants.Color_changedValue;
                                            }
                                        }
                                    }
                                    // Cells of element-id storage, family-type or material
                                    // parameters, and the built-in parameter tested below are
                                    // locked. Their text is grayed unless the value has changed.
                                    // An exception here is swallowed and also skips the formula
                                    // lock that follows in the same block.
                                    try
                                    {
                                        if (tmpParameter.BuiltInStorageType == Autodesk.Revit.DB.StorageType.ElementId)
                                        {
                                            row.Cells.Cell(col.Name, true).ReadOnly = true;
                                            if (tmpParameter.parameterState == null ||
                                                (tmpParameter.parameterState != null && !tmpParameter.parameterState.changedValue))
                                            {
                                                row.Cells.Cell(col.Name, true).Style.ForeColor = SBGlobalConstants.Color_readOnlyValue;
                                            }

                                        }
                                        else if (tmpParameter.BuiltInParameterType == Autodesk.Revit.DB.ParameterType.FamilyType ||
                                            tmpParameter.BuiltInParameterType == Autodesk.Revit.DB.ParameterType.Material)
                                        {
                                            row.Cells.Cell(col.Name, true).ReadOnly = true;
                                            if (tmpParameter.parameterState == null ||
                                                (tmpParameter.parameterState != null && !tmpParameter.parameterState.changedValue))
                                            {
                                                row.Cells.Cell(col.Name, true).Style.ForeColor = SBGlobalConstants.Color_readOnlyValue;
                                            }
                                        }
                                        // Type Image.   
                                        else if ((int)tmpParameter.BuiltInParam == -1012843)
                                        {
                                            row.Cells.Cell(col.Name, true).ReadOnly = true;
                                            if (tmpParameter.parameterState == null ||
                                                (tmpParameter.parameterState != null && !tmpParameter.parameterState.changedValue))
                                            {
                                                row.Cells.Cell(col.Name, true).Style.ForeColor = SBGlobalConstants.Color_readOnlyValue;
                                            }
                                        }

                                        // Formula-driven cells are locked unless the parameter is
                                        // missing or its value has changed. The text is grayed
                                        // only when a non-blank formula fails ValidateFormula.
                                        if (tmpParameter.IsDeterminedByFormula)
                                        {
                                            if (tmpParameter.parameterState == null ||
                                                (tmpParameter.parameterState != null && (!tmpParameter.parameterState.missingParam &&
                                                !tmpParameter.parameterState.changedValue)))
                                            {
                                                if (tmpParameter.parameterState == null || !tmpParameter.parameterState.missingParam)
                                                {
                                                    row.Cells[col.Name].ReadOnly = true;
                                                    if (!string.IsNullOrWhiteSpace(tmpParameter.Formula))
                                                    {
                                                        if (!CommonFunctions.CommonFunctions.ValidateFormula(tmpParameter.Formula))
                                                        {
                                                            row.Cells.Cell(col.Name, true).Style.ForeColor = SBGlobalConstants.Color_readOnlyValue;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    // No matching parameter was found for this row, so the cell
                                    // gets the no-parameter tint and is locked. A type that lacks
                                    // a parameter therefore cannot be edited in that column.
                                    row.Cells.Cell(col.Name, true).Style.BackColor = SBGlobalConstants.Color_noParameter;
                                    row.Cells.Cell(col.Name, true).ReadOnly = true;
                                }
                            }
                            else
                            {
                                // podbarveni pro zmenene parametry
                                if (col.Name.Equals(SBGlobalConstants.ColumnName_FamilyName))
                                {
                                    // The name columns only change their text color: family
                                    // renamed, category changed, type renamed, or the row's
                                    // separate type object marked as a new type.
                                    if (oType != null && oType.renamedFamily)
                                    {
                                        row.Cells.Cell(col.Name, true).Style.ForeColor = SBGlobalConstants.Color_changedValue;
                                    }
                                }
                                if (col.Name.Equals(SBGlobalConstants.ColumnName_Category))
                                {
                                    if (oType != null && oType.changeCategory)
                                    {
                                        row.Cells.Cell(col.Name, true).Style.ForeColor = SBGlobalConstants.Color_changedValue;
                                    }
                                }
                                if (col.Name.Equals(SBGlobalConstants.ColumnName_TypeName))
                                {
                                    if (oType != null && oType.renamedType)
                                    {
                                        row.Cells.Cell(col.Name, true).Style.ForeColor = SBGlobalConstants.Color_changedValue;
                                    }
                                    try
                                    {
                                        // The hard cast sits inside its own try. A cell holding
                                        // another type throws, and that row's type name keeps its
                                        // current color.
                                        oType oType2 = (oType)row.Cells[SBGlobalConstants.ColumnName_AGAoType].Value;
                                        if (oType2 != null && oType2.TypeStatus != null)
                                        {
                                            if (oType2.TypeStatus.action == ActionStatus.newType)
                                            {
                                                row.Cells.Cell(col.Name, true).Style.ForeColor = SBGlobalConstants.Color_changedValue;
                                            }
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }

            }
            catch { }
        }
    }
}
