/*
 * Backs an editable grid of family types and their parameters, where each row carries its
 * FamilyTypeInfo and a list of family-level ParameterData in columns the handlers read objects
 * from. The constructor wires grid and context-menu events. CellBeginEdit and CellValidating
 * decide whether an edit may start and whether its text is acceptable. CellValueChanged turns each
 * new value into a display string and an internal API value, and groups the events of one
 * multi-cell edit into a batch. At the end of a batch it appends a change description to the XML
 * information and may reload the browser data. When the context menu opens, every menu item's
 * enabled state is recomputed from the current selection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ac;
using BraveNo.Revit.Extentions;
using BraveNo.Revit.Extentions.Common.Controls;
using BraveNo.Revit.UnitUtilities;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;
using BelvaTro.Revit.SmartBrowser;
using BraveNo.ElementExtentions;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure.StructuralSections;
using Autodesk.Revit.UI.Events;
using BraveNo.ElementUtils;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    public partial class SB_BidBrowser2 : BidBrowserModify2
    {

        #region Private Fields

        private List<BraveNo.ElementExtentions.ParameterInfo> _selectedParametersInfoList; // Selected parameters for insertion are saved here

        private ConfigController _configurationController; // controller for FamilyParamterConfgurations.xml

        private XMLController _xmlController; // controler for xml file overview from SmartBrowser

        private string _originalFilePath; //original filePath for xml file overview from SmartBrowser

        private Families _originalFamilies; //original FamiliesClass for xml file overview from SmartBrowser

        /// <summary>
        /// In practice this works as a re-entrance guard: while it is true,
        /// dataGridView_CellValueChanged does nothing. The handler sets it just before writing a
        /// normalised value back into a cell, then clears it, so that write is not processed as a
        /// new user edit.
        /// </summary>
        private bool _formulaDelete; // Add, modify, delete formula by events.

        private System.ComponentModel.IContainer components;

        #endregion Private Fields

        #region Public Properties



        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// InitializeComponent must run first, because every handler hookup below uses controls it
        /// creates, such as cmGrid and dataGridView.
        /// </summary>
        public SB_BidBrowser2() : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The inherited GenericButton is routed to SelectParameters_Click, and AddNewMenuItems
            // runs before the context-menu Opening handler is attached.
            GenericButton.Click += new EventHandler(SelectParameters_Click);
            AddNewMenuItems();




            // Besides data source and configure events, the grid's sort, edit-start, value-change
            // and double-click events are all handled by members of this class.
            this.DataSourceChanged += SB_BidBrowser2_DataSourceChanged;


            this.BeforeConfigure += bidBrowser_BeforeConfigure;
            this.AfterConfigure += bidBrowser_AfterConfigure;
            this.cmGrid.Opening += cmGrid_Opening;

            this.dataGridView.Sorted += dataGridView_Sorted;

            // CellBeginEdit arms _validateCellValue; CellValueChanged does the conversion and
            // batch bookkeeping for every changed cell.
            this.dataGridView.CellValueChanged += dataGridView_CellValueChanged;
            this.dataGridView.CellBeginEdit += dataGridView_CellBeginEdit;

            this.dataGridView.CellDoubleClick += dataGridView_CellDoubleClick;


            // Removes the menu's last separator and hides the delete-rows item. If the separator
            // lookup yields an index RemoveAt cannot use, the exception is swallowed so
            // construction still completes.
            try
            {
                int index = GuiControlUtils.GetLastMenuSeparatorIndex(this.cmGrid.Items);
                this.cmGrid.Items.RemoveAt(index);
                this.menuItemDeleteRows.Visible = false;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Looks up the parameter behind the first selected cell, not the cell in e. The lookup
        /// matches the column name against ParameterName or ParameterNameGuid, first in the type's
        /// current parameters and then in the row's family-level parameters. Editing is refused for
        /// two specific built-in parameter ids; any other edit arms validation.
        /// </summary>
        private void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (this.dataGridView.SelectedCells.Count > 0)
            {
                FamilyTypeInfo typeInfo = this.dataGridView.SelectedCells[0].OwningRow.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value as FamilyTypeInfo;
                ParameterData parameterData = typeInfo.typeParamsCurrent.Find(p => p.ParameterName == this.dataGridView.SelectedCells[0].OwningColumn.Name
                || p.ParameterNameGuid == this.dataGridView.SelectedCells[0].OwningColumn.Name);
                if (parameterData == null)
                {
                    // Fallback for columns that belong to a family-level parameter rather than a
                    // type parameter; these lists come from the hidden family-parameters column of
                    // the row.
                    List<ParameterData> familyParameters = this.dataGridView.SelectedCells[0].OwningRow.Cells[SBGlobalConstants.ColumnName_AGAFamilyParameters].Value as List<ParameterData>;
                    if (!CollectionUtils.IsNullOrEmptyIList(familyParameters))
                    {
                        parameterData = familyParameters.Find(x => x.ParameterName == this.dataGridView.SelectedCells[0].OwningColumn.Name || x.ParameterNameGuid == this.dataGridView.SelectedCells[0].OwningColumn.Name);
                    }
                }

                // -1005501 is the built-in parameter whose text CellValueChanged maps to
                // StructuralSectionShape values. Cells of this parameter and of -1002502 can never
                // enter edit mode.
                if (parameterData != null && ((int)parameterData.BuiltInParam == -1002502 || (int)parameterData.BuiltInParam == -1005501))
                {
                    e.Cancel = true;
                    return;
                }
                this._validateCellValue = true;
            }

        }

        /// <summary>
        /// Runs only when CellBeginEdit has armed it, a selection exists, and the column holds
        /// strings; double columns are left to the grid's own typing. Rejected text cancels the
        /// event, which keeps the editor open and the flag armed, so the retry is checked again.
        /// Accepted text disarms the flag, so later validations of the same cell pass through.
        /// </summary>
        public void dataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (this._validateCellValue && this.dataGridView.SelectedCells != null && this.dataGridView.SelectedCells.Count > 0
                && this.dataGridView.Columns[e.ColumnIndex].ValueType == typeof(string))
            {
                FamilyTypeInfo tempTypeInfo = null;
                ParameterData parameterData = this.ExtractParameterDataFromCell(this.dataGridView.SelectedCells[0], ref tempTypeInfo);
                if (parameterData != null)
                {
                    // Validation uses the parameter's storage type, parameter type and display
                    // unit type against the current document, so the same text can be accepted for
                    // one parameter and refused for another.
                    if (!BraveNo.ElementUtils.ParameterUtils.ValidateValue(this._document, parameterData.ParameterIsDouble, parameterData.BuiltInStorageType,
                    parameterData.BuiltInParameterType, parameterData.UnitTypeByDisplayUnitType, e.FormattedValue.ToString()))
                    {
                        e.Cancel = true;
                        return;
                    }
                    this._validateCellValue = false;
                }
            }
        }

        /// <summary>
        /// Same two-stage lookup as dataGridView_CellBeginEdit, but for an explicit cell. The row's
        /// FamilyTypeInfo is handed back through the ref argument even when no parameter matches,
        /// so callers can still log family and type names. Any exception, such as a missing column
        /// or null type info, makes it return null.
        /// </summary>
        private ParameterData ExtractParameterDataFromCell(DataGridViewCell cell, ref FamilyTypeInfo familyTypeInfo)
        {
            try
            {
                familyTypeInfo = cell.OwningRow.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value as FamilyTypeInfo;
                ParameterData parameterData = familyTypeInfo.typeParamsCurrent.Find(p => p.ParameterName == cell.OwningColumn.Name
                || p.ParameterNameGuid == cell.OwningColumn.Name);
                if (parameterData == null)
                {
                    try
                    {
                        List<ParameterData> familyParameters = cell.OwningRow.Cells[SBGlobalConstants.ColumnName_AGAFamilyParameters].Value as List<ParameterData>;
                        if (!CollectionUtils.IsNullOrEmptyIList(familyParameters))
                        {
                            parameterData = familyParameters.Find(x => x.ParameterName == cell.OwningColumn.Name || x.ParameterNameGuid == cell.OwningColumn.Name);
                        }
                    }
                    catch { }
                }
                return parameterData;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Processes one changed cell. A multi-cell edit raises this once per cell, so the first
        /// event of a batch records the selected-cell count, and i counts the events handled.
        /// Example: with 3 cells selected, the first event sets cellCount=3 and i=0, and the events
        /// raise i to 1, 2 and 3. At 3 the batch closes: the log is written, counters reset, and
        /// steps advances.
        /// </summary>
        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!this._formulaDelete)
            {
                // cellCount of 0 means no batch is open, so this event starts one and clears the
                // family-parameter flag left from earlier.
                if (this.cellCount == 0)
                {
                    this.cellCount = this.dataGridView.SelectedCells.Count;
                    this.i = 0;
                    this.atLeasOneFamilyParameter = false;
                }
                try
                {
                    string columnName = this.dataGridView.Columns[e.ColumnIndex].Name;
                    FamilyTypeInfo familyTypeInfo = null;
                    ParameterData parameterData = this.ExtractParameterDataFromCell(this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex], ref familyTypeInfo);
                    // Work is done only when the cell text differs from the stored ParameterValue.
                    // A null cell value throws here and is swallowed by the outer catch, but the
                    // event still counts toward the batch.
                    if (parameterData != null && parameterData.ParameterValue != this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString())
                    {
                        // Unit-bearing parameters need an internal API value in addition to the
                        // display text.
                        if (parameterData.DisplayUnitTypeParameter != DisplayUnitType.DUT_UNDEFINED)
                        {
                            // Double columns already hold a number in display units, which is
                            // converted to API units. DBNull or blank leaves 0.
                            if (this.dataGridView.Columns[e.ColumnIndex].ValueType == typeof(double))
                            {
                                double newDouble = 0;
                                if (!(this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value is DBNull) && !string.IsNullOrWhiteSpace(this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString()))
                                {
                                    newDouble = (double)(this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                                    newDouble = MyUnit.CovertToAPI(newDouble, parameterData.DisplayUnitTypeParameter);
                                }
                                parameterData.ParameterApiValue = newDouble;
                            }
                            else
                            {
                                // String columns are parsed as text. The unit-aware parser is
                                // tried first, but only for a concrete unit type. If it fails, or
                                // is skipped for custom or undefined units, double.TryParse is
                                // used, which sets d to 0 on failure. Example: "abc" for a custom
                                // unit gives TryParse false and an API value of 0.
                                string newValue = this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                                double d = 0;
                                if (string.IsNullOrWhiteSpace(newValue))
                                {
                                    parameterData.ParameterApiValue = d;   // Convert null value or whitespace to 0
                                }
                                else
                                {
                                    bool isValid = false;
                                    if (parameterData.UnitTypeByDisplayUnitType != UnitType.UT_Custom
                                        && parameterData.UnitTypeByDisplayUnitType != UnitType.UT_Undefined)
                                    {
                                        d = MyUnit.ConvertToApiFromVisibleStringValue(newValue, this._document,
                                        parameterData.UnitTypeByDisplayUnitType, ref isValid);
                                    }
                                    if (!isValid)
                                    {
                                        isValid = double.TryParse(newValue, out d);
                                    }
                                    parameterData.ParameterApiValue = d;
                                }
                            }
                        }
                        // The log entry is built before ParameterValue is overwritten below, so it
                        // records the old value on the left of the arrow and the cell's new text
                        // on the right.
                        if (familyTypeInfo != null)
                        {
                            // Entries are joined with ", ", except for the event that closes the
                            // batch (i equal to cellCount-1), whose entry ends the text.
                            if (this.i != this.cellCount - 1)
                            {
                                cellValueChanges += $"{familyTypeInfo.familyName}:{familyTypeInfo.typeName} - {parameterData.ParameterName}: {parameterData.ParameterValue} -> {this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString()}, ";
                            }
                            else
                            {
                                cellValueChanges += $"{familyTypeInfo.familyName}:{familyTypeInfo.typeName} - {parameterData.ParameterName}: {parameterData.ParameterValue} -> {this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString()}";
                            }
                        }
                        try
                        {
                            string paramValue = this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                            // Numeric storage needs special handling; any other storage type keeps
                            // the cell text as-is.
                            if (parameterData.BuiltInStorageType == StorageType.Integer || parameterData.BuiltInStorageType == StorageType.Double)
                            {
                                // The typed text is stored unchanged. The API value becomes the
                                // integer of the first StructuralSectionShape whose label equals
                                // it. Labels that throw are skipped, and if none matches, the API
                                // value computed earlier stays.
                                if ((int)parameterData.BuiltInParam == -1005501) // Conversion from enum to string and string to enum.
                                {
                                    //Totale section shape https://forums.autodesk.com/t5/revit-api-forum/staad-tab-missing-in-revit-2020/td-p/9464075
                                    parameterData.ParameterValue = paramValue;

                                    foreach (StructuralSectionShape shape in Enum.GetValues(typeof(StructuralSectionShape)))
                                    {
                                        try
                                        {
                                            if (LabelUtils.GetStructuralSectionShapeName(shape) == paramValue)
                                            {
                                                parameterData.ParameterApiValue = (int)shape;
                                                break;
                                            }
                                        }
                                        catch { }
                                    }
                                }
                                else if (parameterData.DisplayUnitTypeParameter != DisplayUnitType.DUT_UNDEFINED && (int)parameterData.DisplayUnitTypeParameter != -1)
                                {
                                    // For unit-bearing numbers, the text is rebuilt from the
                                    // converted API value and written back, so the cell shows the
                                    // normalised display form. The write is ignored by this handler,
                                    // so it does not count as another cell of the batch.
                                    parameterData.ParameterValue = MyUnit.ConvertFromApiToVisibleStringValue(parameterData.ParameterApiValue, this._document,
                                    parameterData.UnitTypeByDisplayUnitType);
                                    this._formulaDelete = true;
                                    this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = parameterData.ParameterValue;

                                }
                                else
                                {
                                    // Blank numeric input is stored as "0". The cell is reset to
                                    // match its column type: numeric 0 for double columns, "0" for
                                    // string columns; this handler ignores that write as well.
                                    parameterData.ParameterValue = string.IsNullOrWhiteSpace(paramValue) ? "0" : paramValue;
                                    if (string.IsNullOrWhiteSpace(paramValue))
                                    {
                                        this._formulaDelete = true;
                                        if (this.dataGridView.Columns[e.ColumnIndex].ValueType == typeof(double))
                                        {
                                            this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = 0;
                                        }
                                        else
                                        {
                                            this.dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "0";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Non-numeric storage stores the text only; ParameterApiValue is
                                // not touched for it.
                                parameterData.ParameterValue = paramValue;
                            }
                        }
                        catch { }
                        // Cleared after the try even if it threw, because the catch is empty. The
                        // write-backs above raise this event synchronously, so those nested calls
                        // returned at once while the flag was still true.
                        this._formulaDelete = false;
                        // Marks the parameter as changed; the state object is created on first
                        // change.
                        if (parameterData.parameterState == null)
                        {
                            parameterData.parameterState = new ParamInfoForModifyState();
                        }
                        parameterData.parameterState.changedValue = true;
                        // Changes to a family-level parameter refresh the data table rows of the
                        // owning family, found by file path. The table and the row-key set are
                        // passed by ref and may be replaced. The flag makes the batch end with a
                        // browser reload.
                        if (parameterData.IsFamilyParameter)
                        {
                            oFamily family = this.UserFamilies.Family.Find(f => f.Path == familyTypeInfo.filePath);
                            if (family != null && !CollectionUtils.IsNullOrEmptyIList(family.FamilyParameters))
                            {
                                DataManager.UpdateDataTableEntries(ref this._dataTable, family, this._document, this.UserFamilies, ref this._currentDataGridRows);
                            }
                            this.atLeasOneFamilyParameter = true;
                        }
                    }
                }
                catch { }
                // Every event that gets past the guard is counted, including unchanged values and
                // failed processing, so the batch closes after exactly cellCount events.
                this.i++;
                if (this.i == this.cellCount)
                {
                    this.i = 0;
                    this.cellCount = 0;
                    // steps of 0 means this is the first recorded batch, so the description is
                    // reset instead of extended.
                    if (this.steps == 0)
                    {
                        this._xmlController.XmlInformation.ModificationDescription = string.Empty;
                    }
                    // Each batch adds a block, separated by a blank line, built from a localized
                    // template, a timestamp and the accumulated change text.
                    this._xmlController.XmlInformation.ModificationDescription += "\n\n" + string.Format(Ac.Mui.Localization.GetString("messageParametersValuesChanged"), BelvaTro.Revit.SmartBrowser.CgTraderWeb.Functions.GetTimestampWithHoursAndMinutes(DateTime.Now, false), this.cellValueChanges);
                    this.cellValueChanges = string.Empty;

                    // Example: when steps goes from 999 to 1000, it is put back to 999 and the
                    // data is fully reinitialised with the last flag true. Each later batch brings
                    // it to 1000 again and takes this branch too.
                    this.steps++;
                    if (this.steps % 1000 == 0) // Reininit, bcz of filling Step arary with big aount of datas could cause "out of memory exceptions"
                    {
                        this.steps--;
                        this.ReininBrowserData(null, this._xmlController.XmlInformation, false, true, true);
                    }
                    else if (this.atLeasOneFamilyParameter)
                    {
                        this.atLeasOneFamilyParameter = false;
                        this.ReininBrowserData(null, this._xmlController.XmlInformation, false, true, false);
                    }
                }
                // Cell colours are refreshed after every processed event, not only at the end of a
                // batch.
                this.ColorCels();
            }
        }

        /// <summary>
        /// Computes the selected rows and columns once and passes them to each Manage helper, which
        /// sets its item's state. The type-name loop runs last, so it overrides whatever earlier
        /// helpers set for the three parameter items. The temporary lists are cleared afterwards.
        /// </summary>
        private void cmGrid_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            List<DataGridViewRow> selectedRows = this.GetSelectedRows();
            List<DataGridViewColumn> selectedColumns = this.GetSelectedColumns();

            this.MangeRenameFamilyMenuItem(selectedRows);
            this.ManageDeleteFamilyMenuItem();
            this.ManageAddSubcategoriesMenuItem();
            this.ManageAddNewTypeMenuItem(selectedRows);
            this.ManageRenameTypeAndDeleteTypeMenuItems(selectedRows);
            this.ManageRenameTypeByConfiguration(selectedColumns);
            this.ManageDeleteTypeMenuItem(selectedRows);
            this.ManageCreateSharedParametersMenuItem();
            this.ManageCreateFamilyParametersMenuItem();
            this.ManageAddSelectedParametersMenuItem();
            this.ManageRenameParametersMenuItem();
            this.ManageModifyParameterMenuItem(selectedColumns);
            this.ManageDeleteParameterMenuItem(selectedRows, selectedColumns);
            this.ManageReplaceParameterMenuItems(selectedRows, selectedColumns);
            this.ManageLockParameterMenuItem(selectedRows, selectedColumns);
            this.ManageCopyValueMenuItem(selectedColumns);
            this.ManageAddFormulaMenuItem(selectedRows, selectedColumns);
            this.ManageChangeFormulaMenuItem(selectedRows, selectedColumns);
            this.ManageRemoveFormulaMenuItem(selectedRows, selectedColumns);
            this.ManageChangeValueClick(selectedColumns);
            // Any selected cell in the type-name column disables renaming, changing type and
            // group, and deleting parameters, whatever the helpers above decided.
            foreach (DataGridViewCell cell in this.dataGridView.SelectedCells)
            {
                if (cell.OwningColumn.Name == SBGlobalConstants.ColumnName_TypeName)
                {
                    if (this.menuItemRenameParameters != null)
                    {
                        this.menuItemRenameParameters.Enabled = false;
                    }
                    if (this.menuItemChangeParameterTypeAndGroup != null)
                    {
                        this.menuItemChangeParameterTypeAndGroup.Enabled = false;
                    }
                    if (this.menuItemDeleteParameter != null)
                    {
                        this.menuItemDeleteParameter.Enabled = false;
                    }
                    break;
                }
            }


            if (selectedRows != null)
            {
                selectedRows.Clear();
            }
            if (selectedColumns != null)
            {
                selectedColumns.Clear();
            }
        }

        /// <summary>
        /// Enables the item only for a single selected column when every FamilyTypeInfo has a
        /// Material-type parameter under that column name, looked up through its indexer. It never
        /// disables the item, and an exception leaves the state unchanged.
        /// </summary>
        private void ManageChangeValueClick(List<DataGridViewColumn> selectedColumns)
        {
            if (this.menuItemChangeValue != null)
            {
                if (selectedColumns.Count == 1)
                {
                    List<FamilyTypeInfo> typeInfos = this.GetFamilyTypeInfos();
                    try
                    {
                        if (!CollectionUtils.IsNullOrEmptyIList(typeInfos) && typeInfos.All(t => t[selectedColumns[0].Name] != null && t[selectedColumns[0].Name].BuiltInParameterType == Autodesk.Revit.DB.ParameterType.Material))
                        {
                            this.menuItemChangeValue.Enabled = true;
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Disabled first, and enabled only if the loop finishes without returning. Every selected
        /// cell must lie outside GroupFields, must not be a family-level parameter, and must not be
        /// in the type, family or category column. An empty selection therefore enables it, and an
        /// exception leaves it disabled.
        /// </summary>
        private void ManageLockParameterMenuItem(List<DataGridViewRow> selectedRows, List<DataGridViewColumn> selectedColumns)
        {
            if (this.menuItemLockParameter != null)
            {
                this.menuItemLockParameter.Enabled = false;
                try
                {
                    foreach (DataGridViewCell cell in this.dataGridView.SelectedCells)
                    {
                        if (this.GroupFields.Contains(cell.OwningColumn.Name))
                        {
                            return;
                        }

                        try
                        {
                            // The family-level check here compares ParameterName only, not
                            // ParameterNameGuid.
                            List<ParameterData> familyParameters = cell.OwningRow.Cells[SBGlobalConstants.ColumnName_AGAFamilyParameters].Value as List<ParameterData>;
                            if (!CollectionUtils.IsNullOrEmptyIList(familyParameters) && familyParameters.Any(x => x.ParameterName == cell.OwningColumn.Name))
                            {
                                return;
                            }
                        }
                        catch { }

                        if (cell.OwningColumn.Name.Equals(SBGlobalConstants.ColumnName_TypeName) || cell.OwningColumn.Name.Equals(SBGlobalConstants.ColumnName_FamilyName)
                            || cell.OwningColumn.Name.Equals(SBGlobalConstants.ColumnName_Category))
                        {
                            return;
                        }
                    }
                    this.menuItemLockParameter.Enabled = true;
                }
                catch { }
            }
        }

        /// <summary>
        /// Same gate as the lock item, without the category exclusion. In addition, every cell
        /// needs row type info and a matching type parameter with Double, Integer or String storage
        /// that is not yet driven by a formula.
        /// </summary>
        private void ManageAddFormulaMenuItem(List<DataGridViewRow> selectedRows, List<DataGridViewColumn> selectedColumns)
        {
            if (this.menuItemAddFormula != null)
            {
                this.menuItemAddFormula.Enabled = false;
                try
                {
                    foreach (DataGridViewCell cell in this.dataGridView.SelectedCells)
                    {
                        if (this.GroupFields.Contains(cell.OwningColumn.Name))
                        {
                            return;
                        }

                        try
                        {
                            List<ParameterData> familyParameters = cell.OwningRow.Cells[SBGlobalConstants.ColumnName_AGAFamilyParameters].Value as List<ParameterData>;
                            if (!CollectionUtils.IsNullOrEmptyIList(familyParameters) && familyParameters.Any(x => x.ParameterName == cell.OwningColumn.Name))
                            {
                                return;
                            }
                        }
                        catch { }

                        if (cell.OwningColumn.Name.Equals(SBGlobalConstants.ColumnName_TypeName) || cell.OwningColumn.Name.Equals(SBGlobalConstants.ColumnName_FamilyName))
                        {
                            return;
                        }
                        // A direct cast, so a DBNull or other object throws and the outer catch
                        // leaves the item disabled.
                        FamilyTypeInfo typeInfo = (FamilyTypeInfo)cell.OwningRow.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value;
                        if (typeInfo == null)
                        {
                            return;
                        }
                        ParameterData parameterData = typeInfo.typeParamsCurrent.Find(x => x.ParameterName == cell.OwningColumn.Name || x.ParameterNameGuid == cell.OwningColumn.Name);
                        if (parameterData != null)
                        {
                            if (parameterData.BuiltInStorageType != Autodesk.Revit.DB.StorageType.Double
                               && parameterData.BuiltInStorageType != Autodesk.Revit.DB.StorageType.Integer
                               && parameterData.BuiltInStorageType != Autodesk.Revit.DB.StorageType.String)
                            {
                                return;
                            }
                            // continue is the only way on to the next cell. A cell with no
                            // matching parameter, or one already driven by a formula, falls
                            // through to the return and leaves the item disabled.
                            if (!parameterData.IsDeterminedByFormula)
                            {
                                continue;
                            }
                        }
                        return;
                    }
                    this.menuItemAddFormula.Enabled = true;
                }
                catch(Exception ex) { }
            }
        }

        /// <summary>
        /// Mirror of the add-formula gate, except that every cell must already be formula-driven.
        /// For a non-empty selection the two items can therefore never both be enabled.
        /// </summary>
        private void ManageChangeFormulaMenuItem(List<DataGridViewRow> selectedRows, List<DataGridViewColumn> selectedColumns)
        {
            if (this.menuItemChangeFormula != null)
            {
                this.menuItemChangeFormula.Enabled = false;
                try
                {
                    foreach (DataGridViewCell cell in this.dataGridView.SelectedCells)
                    {
                        if (this.GroupFields.Contains(cell.OwningColumn.Name))
                        {
                            return;
                        }

                        try
                        {
                            List<ParameterData> familyParameters = cell.OwningRow.Cells[SBGlobalConstants.ColumnName_AGAFamilyParameters].Value as List<ParameterData>;
                            if (!CollectionUtils.IsNullOrEmptyIList(familyParameters) && familyParameters.Any(x => x.ParameterName == cell.OwningColumn.Name))
                            {
                                return;
                            }
                        }
                        catch { }

                        if (cell.OwningColumn.Name.Equals(SBGlobalConstants.ColumnName_TypeName) || cell.OwningColumn.Name.Equals(SBGlobalConstants.ColumnName_FamilyName))
                        {
                            return;
                        }
                        FamilyTypeInfo typeInfo = (FamilyTypeInfo)cell.OwningRow.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value;
                        if (typeInfo == null)
                        {
                            return;
                        }
                        ParameterData parameterData = typeInfo.typeParamsCurrent.Find(p => p.ParameterName == cell.OwningColumn.Name || p.ParameterNameGuid == cell.OwningColumn.Name);
                        if (parameterData != null)
                        {
                            if (parameterData.BuiltInStorageType != Autodesk.Revit.DB.StorageType.Double
                               && parameterData.BuiltInStorageType != Autodesk.Revit.DB.StorageType.Integer
                               && parameterData.BuiltInStorageType != Autodesk.Revit.DB.StorageType.String)
                            {
                                return;
                            }
                            if (parameterData.IsDeterminedByFormula)
                            {
                                continue;
                            }
                        }
                        return;
                    }
                    this.menuItemChangeFormula.Enabled = true;
                }
                catch(Exception ex) { }
            }
        }
        #endregion Private Methods

        /// <summary>
        /// Counts the edit batches recorded since the description was last reset. Read and advanced
        /// only when a batch closes in CellValueChanged.
        /// </summary>
        public int steps = 0;                                    // seting for determine back and reinit board
        /// <summary>
        /// Searched by Path when a family-level parameter changes, and passed to DataManager to
        /// rebuild the table entries.
        /// </summary>
        public Families UserFamilies;

        /// <summary>
        /// Plain pass-through to the backing dictionary, which starts empty rather than null.
        /// </summary>
        public Dictionary<string, List<ParameterData>> ParameterNamesWithAllData
        {
            get { return this._parameterNamesWithAllData; }
            set { this._parameterNamesWithAllData = value; }
        }

        private Dictionary<string, List<ParameterData>> _parameterNamesWithAllData = new Dictionary<string, List<ParameterData>>(); // Saving parameter, all ParameterData for backgroud functions

        public ConfigController ConfigurationController
        {
            get { return this._configurationController; }
            set { this._configurationController = value; }
        }

        public XMLController XmlController
        {
            get { return this._xmlController; }
            set { this._xmlController = value; }
        }

        public string OriginalFilePath
        {
            get { return this._originalFilePath; }
            set { this._originalFilePath = value; }
        }

        /// <summary>
        /// Column names whose cells hold identifiers, file paths and row objects rather than user
        /// values. The handlers above read the current FamilyTypeInfo and family-parameter lists
        /// from two of them.
        /// </summary>
        private List<string> _hiddenColumns = new List<string>()
        {
            SBGlobalConstants.ColumnName_GUID,
            SBGlobalConstants.ColumnName_FullPath,
            SBGlobalConstants.ColumnName_PngPath,
            SBGlobalConstants.ColumnName_DwfxPath,
            SBGlobalConstants.ColumnName_AGAOriginalFamily,
            SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo,
            SBGlobalConstants.ColumnName_AGAoType,
            SBGlobalConstants.ColumnName_AGAFamilyParameters,
        };

        public Dictionary<string, BraveNo.Revit.Extentions.Utilities.TreeState> TreeStates { get => this._treeStates; set => this._treeStates = value; }

        /// <summary>
        /// Fetched once from localization, when the instance is created.
        /// </summary>
        private string _readingData = Ac.Mui.Localization.GetString("messageReadingData");

        /// <summary>
        /// Row keys of the grid, passed by ref to DataManager.UpdateDataTableEntries together with
        /// _dataTable.
        /// </summary>
        private HashSet<string> _currentDataGridRows = new HashSet<string>();

        public Dictionary<string, BraveNo.ElementExtentions.ParameterInfo> allParameters;                                    // Mandatory parameters
        public Dictionary<string, BraveNo.ElementExtentions.ParameterInfo> commonParameters;

        /// <summary>
        /// The context-menu items are null-checked by the opening handler and its helpers before
        /// their Enabled state is set.
        /// </summary>
        private ToolStripMenuItem menuItemCopyValue;

        private ToolStripMenuItem menuItemCreateSharedParameters;

        private ToolStripMenuItem menuItemAddSelectedParameters;

        private ToolStripMenuItem menuItemCreateFamilyParameters;

        private ToolStripMenuItem menuItemDeleteParameter;

        private ToolStripMenuItem menuItemRenameParameters;

        private ToolStripMenuItem menuItemChangeParameterTypeAndGroup;

        private ToolStripMenuItem menuItemAddFormula;

        private ToolStripMenuItem menuItemChangeFormula;

        private ToolStripMenuItem menuItemRemoveFormula;

        private ToolStripMenuItem menuItemLockParameter;

        private ToolStripMenuItem menuItemRenameFamilyName;

        private ToolStripMenuItem menuItemDeleteFamily;

        private ToolStripMenuItem menuItemRenameTypeName;

        private ToolStripMenuItem menuItemRenameTypeNameByConfiguration;

        private ToolStripMenuItem menuItemDeleteType;

        private ToolStripMenuItem menuItemAddNewType;

        private ToolStripMenuItem menuItemModifyCategory;

        private ToolStripMenuItem menuItemReplaceWithFamily;

        private ToolStripMenuItem menuItemAddSubCategories;

        /// <summary>
        /// Temporary old values befor changing any value of parameters.
        /// </summary>
        private Dictionary<string, BraveNo.Revit.Extentions.Utilities.TreeState> _treeStates = new Dictionary<string, BraveNo.Revit.Extentions.Utilities.TreeState>();
        /// <summary>
        /// Zero means no edit batch is open. Otherwise it holds the number of selected cells
        /// captured at the batch's first event.
        /// </summary>
        private int cellCount = 0; // Seting for update , for exact count of changed Cells
        /// <summary>
        /// Number of CellValueChanged events handled in the open batch, from 0 up to cellCount,
        /// when both are reset.
        /// </summary>
        private int i; // Count for final change

        /// <summary>
        /// Change log text of the open batch. It is appended to the modification description and
        /// cleared when the batch closes.
        /// </summary>
        private string cellValueChanges = string.Empty;
        /// <summary>
        /// Armed by CellBeginEdit and disarmed by a successful CellValidating, so each edit session
        /// is validated once it passes.
        /// </summary>
        private bool _validateCellValue;
        /// <summary>
        /// Set when any cell of the batch edited a family-level parameter; it causes a browser
        /// reload when the batch closes.
        /// </summary>
        private bool atLeasOneFamilyParameter = false;
    }


}
