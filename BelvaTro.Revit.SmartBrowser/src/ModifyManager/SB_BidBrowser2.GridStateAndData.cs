/*
 * Keeps a family grid in step with its selection, sort, scroll position and chosen parameters. The
 * Save/Get methods capture the grid's scroll offsets, selected cells and sort column, and their
 * Restore/Set counterparts put them back after the data is rebuilt. New parameters are merged by
 * name into _selectedParametersInfoList and saved. On refresh, RefillData passes the families to
 * InitializeData, which rebuilds the DataTable, replaces UserFamilies.Family and reapplies the
 * configuration and the saved tree state. Several helpers read each selected row through the
 * FullPath, AGACurrentFamilyTypeInfo and AGAoType cells, and SetReplaceParamAction and the button
 * handlers act on what those helpers return.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BraveNo.ElementExtentions;
using BraveNo.Revit.Extentions;
using BraveNo.Revit.Extentions.Common.Controls;
using BraveNo.Revit.Extentions.Export;
using BraveNo.Revit.Extentions.Utilities;
using BelvaTro.Revit.SmartBrowser.CgTraderWeb;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BraveNo.Revit.UnitUtilities;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;
using Autodesk.Revit.UI;
using Ac.Mui;
using Ac.ProgressBar;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager {
    public partial class SB_BidBrowser2:BidBrowserModify2 {

        /// <summary>
        /// Does nothing for an empty column name, for SortOrder.None, or for a name the grid no
        /// longer has. Any exception from the sort is swallowed, so the grid is then simply left
        /// unsorted. The output of GetSortColumnNameAndSortOrder can be passed straight back here.
        /// </summary>
        private void SetSortOrderForColumn(string colSort, SortOrder order) {
            if (!string.IsNullOrEmpty(colSort) && order != SortOrder.None) {
                try {
                    if (dataGridView.Columns.Contains(colSort)) {
                        if (order == SortOrder.Ascending)
                            dataGridView.Sort(dataGridView.Columns[colSort],
                                ListSortDirection.Ascending);
                        else
                            dataGridView.Sort(dataGridView.Columns[colSort],
                                ListSortDirection.Descending);
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Both arguments are ref so the caller's defaults survive. colSort changes only when the
        /// grid reports a sorted column. order takes the grid's SortOrder, or None if reading it
        /// throws.
        /// </summary>
        private void GetSortColumnNameAndSortOrder(ref string colSort, ref SortOrder order) {
            try {
                DataGridViewColumn dgColumn = dataGridView.SortedColumn;
                if (dgColumn != null) {
                    colSort = dgColumn.Name;
                }
                try { order = dataGridView.SortOrder; }
                catch { order = SortOrder.None; }
            }
            catch { }
        }

        /// <summary>
        /// Reverses SaveDataGridViewState after the grid has been refilled; the indexes are ref so
        /// the caller sees any clamped values. Each scroll step has its own try, so a failure on
        /// one axis still lets the other axis and the selection be restored.
        /// </summary>
        private void RestoreDataGridViewState(ref int rowIndex, ref int columnIndex, Dictionary<int, List<int>> selectedCellsIndexes) {
            try {
                // Clamps an index above Rows.Count to the last row: a saved row 40 with 25 rows
                // left becomes 24. Setting the scroll index can still throw, for example with an
                // empty grid, where the clamp gives -1, and that is then ignored.
                if (rowIndex > dataGridView.Rows.Count) {
                    rowIndex = dataGridView.Rows.Count - 1;
                }
                dataGridView.FirstDisplayedScrollingRowIndex = rowIndex;
            }
            catch { }
            try {
                // Same clamp for columns. The value arriving here is the display index stored by
                // SaveDataGridViewState, not necessarily the first scrolled column.
                if (columnIndex > dataGridView.Columns.Count) {
                    columnIndex = dataGridView.Columns.Count - 1;
                }
                dataGridView.FirstDisplayedScrollingColumnIndex = columnIndex;
            }
            catch { }
            // A null or empty map leaves the grid's own selection in place.
            if (selectedCellsIndexes != null && selectedCellsIndexes.Count > 0) {
                try
                {
                    // Deselects the top-left cell first, so after rebinding it stays selected only
                    // if it is one of the saved cells that the loop below selects again.
                    dataGridView.Rows[0].Cells[0].Selected = false;
                }
                catch { }
                // Keys are row indexes and values are column indexes, as built by
                // SaveDataGridViewState. Each cell is selected in its own try, so indexes that no
                // longer exist after the refill are skipped one by one without stopping the rest.
                foreach (KeyValuePair<int, List<int>> values in selectedCellsIndexes) {
                    if (values.Value != null && values.Value.Count > 0) {
                        foreach (int columnsIndex in values.Value) {
                            try {
                                dataGridView.Rows[values.Key].Cells[columnsIndex].Selected = true;
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Captures the view before a rebuild so RestoreDataGridViewState can reapply it. Selected
        /// cells are grouped by row: cells (2,1), (2,3) and (5,0) give {2: [1, 3], 5: [0]}.
        /// </summary>
        private void SaveDataGridViewState(out int rowIndex, out int columnIndex, out Dictionary<int, List<int>> selectedCellsIndexes) {
            rowIndex = dataGridView.FirstDisplayedScrollingRowIndex;
            columnIndex = dataGridView.FirstDisplayedScrollingColumnIndex;
            selectedCellsIndexes = new Dictionary<int, List<int>>();
            if (dataGridView.SelectedCells != null && dataGridView.SelectedCells.Count > 0) {
                foreach (DataGridViewCell cell in dataGridView.SelectedCells) {
                    if (!selectedCellsIndexes.ContainsKey(cell.RowIndex)) {
                        selectedCellsIndexes.Add(cell.RowIndex, new List<int>());
                    }
                    selectedCellsIndexes[cell.RowIndex].Add(cell.ColumnIndex);
                }
            }
            // columnIndex is then replaced by the DisplayIndex of the last displayed column, and
            // that is the value RestoreDataGridViewState scrolls to. If no column is displayed,
            // GetLastColumn yields null, the access throws, and the first displayed scrolling
            // column index read above is kept.
            try {
                DataGridViewColumn dgColumn = dataGridView.Columns.GetLastColumn(DataGridViewElementStates.Displayed, DataGridViewElementStates.None);
                columnIndex = dgColumn.DisplayIndex;
            }
            catch { }

        }

        /// <summary>
        /// Rebuilds the view from the current _dataTable. Without a configuration controller the
        /// browser is initialised directly; otherwise the controller reapplies the configuration
        /// with true, the value InitializeData passes when a configuration counts as found.
        /// </summary>
        private void ReinitBrowserData() {
            if (_configurationController == null) {
                InitForBrowser(_uiApp, _dataTable, _controler);
            } else {
                _configurationController.InvokeConfiguration(true);
            }
        }

        /// <summary>
        /// Maps every selected cell to its owning row and drops repeats, so a row with three
        /// selected cells appears once, in the order SelectedCells enumerates them. Returns null
        /// instead of throwing.
        /// </summary>
        public List<DataGridViewRow> GetSelectedRows() {
            try {
                return dataGridView.SelectedCells.Cast<DataGridViewCell>()
                    .Select(cell => cell.OwningRow)
                    .Distinct().ToList();
            }
            catch { return null; }
        }

        /// <summary>
        /// Deduplicates by ParameterName, keeping the first entry: Width, Height, Width gives
        /// Width, Height. It then converts the list and merges the new names into
        /// _selectedParametersInfoList. With saveTMP the list is written under the temporary file
        /// constant; otherwise the second argument is an empty string. A null or empty conversion
        /// result saves nothing. addedParameters must not be null, since GroupBy throws on a null
        /// source and nothing here catches it.
        /// </summary>
        private void ResaveSelectedParameters(List<ParameterData> addedParameters, bool saveTMP) {
            addedParameters = addedParameters.GroupBy(p => p.ParameterName)
                .Select(g => g.First()).ToList();
            List<ParameterInfo> convertedParameters = ParameterDataUtils.ConvertParameterDataToParameterInfo(addedParameters);

            if (convertedParameters != null && convertedParameters.Count > 0) {
                if (saveTMP) {
                    ResaveSelectedParametersWithCopy(convertedParameters);
                } else {
                    AddNewParametersToExistingSelectedParameters(convertedParameters);
                    SaveSelectedParameters(_selectedParametersInfoList, "");
                }
            }
        }

        /// <summary>
        /// Same merge as the other path, but any failure in merging or saving is swallowed. If the
        /// save throws, the merged items stay in memory unsaved.
        /// </summary>
        private void ResaveSelectedParametersWithCopy(List<ParameterInfo> convertedParameters) {
            if (convertedParameters != null && convertedParameters.Count > 0) {
                try {
                    AddNewParametersToExistingSelectedParameters(convertedParameters);
                    SaveSelectedParameters(_selectedParametersInfoList, SBGlobalConstants.File_SelectedParametersTMP);

                }
                catch { }
            }
        }

        /// <summary>
        /// Appends only parameters whose Name is not already in the list, leaving existing entries
        /// and their order untouched. The name test is an exact, case-sensitive string match. The
        /// Where is lazy and runs while AddRange adds, so each candidate is checked against the
        /// list including entries added just before it.
        /// </summary>
        private void AddNewParametersToExistingSelectedParameters(List<ParameterInfo> convertedParameters) {
            if (_selectedParametersInfoList == null) {
                _selectedParametersInfoList = new List<ParameterInfo>();
            }

            IEnumerable<ParameterInfo> addedElements = convertedParameters
                .Where(o1 => !_selectedParametersInfoList.Select(o2 => o2.Name).Contains(o1.Name));
            _selectedParametersInfoList.AddRange(addedElements);
        }

        /// <summary>
        /// Saves the tree state first so InitializeData can restore it after the grid is rebuilt.
        /// The merge repeats AddNewParametersToExistingSelectedParameters inline. RefillData runs
        /// even when nothing new was converted, and it passes UserFamilies.Family itself, which
        /// InitializeData takes care not to clear.
        /// </summary>
        private void RefreshDataGridViewWithNewParameter(List<ParameterData> addedParameters) {
            _treeStates = TreeViewUtilities.SaveTreeState(treeView);
            addedParameters = addedParameters.GroupBy(p => p.ParameterName)
                .Select(g => g.First()).ToList();
            List<ParameterInfo> convertedParameters = ParameterDataUtils.ConvertParameterDataToParameterInfo(addedParameters);
            if (convertedParameters != null && convertedParameters.Count > 0) {
                if (_selectedParametersInfoList == null) {
                    _selectedParametersInfoList = new List<ParameterInfo>();
                }
                IEnumerable<ParameterInfo> addedElements = convertedParameters
                    .Where(o1 => !_selectedParametersInfoList.Select(o2 => o2.Name).Contains(o1.Name));
                _selectedParametersInfoList.AddRange(addedElements);
                SaveSelectedParameters(_selectedParametersInfoList, "");

            }
            RefillData(UserFamilies.Family);
        }

        /// <summary>
        /// Crosses every selected row with every column from base.GetSelectedColumns and collects
        /// the row's current parameter whose name or GUID equals the column name. Two rows and
        /// three columns give up to six entries; columns that are not parameters of that type add
        /// nothing. Each row's AGACurrentFamilyTypeInfo cell must hold a FamilyTypeInfo, because
        /// the cast is unguarded.
        /// </summary>
        private List<ParameterData> GetSelectedRowsParams() {
            List<DataGridViewRow> rows = GetSelectedRows();
            List<DataGridViewColumn> cols = base.GetSelectedColumns();
            List<ParameterData> result = new List<ParameterData>();
            foreach (DataGridViewRow row in rows) {
                FamilyTypeInfo typeInfo = (FamilyTypeInfo)row.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value;
                foreach (DataGridViewColumn col in cols) {
                    ParameterData paramData = typeInfo.typeParamsCurrent.Find(p => p.ParameterName == col.Name || p.ParameterNameGuid == col.Name);
                    if (paramData != null) {
                        result.Add(paramData);
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Marks paramData for replacement in the selected families, then rebuilds the browser with
        /// a duplicated XmlInformation whose modification description records what was marked. Any
        /// status other than the two replace statuses, or a null paramData, returns without change.
        /// Exceptions are shown in an error message box instead of propagating.
        /// </summary>
        private void SetReplaceParamAction(ParameterData paramData, ActionStatus replaceAction, SharedParametersSettings sharedParametersSettings) {
            try {
                // Проверка наличия необходимых данных
                if (paramData == null) return;
                if (replaceAction != ActionStatus.replaceParameter && replaceAction != ActionStatus.replaceParameterWithNames) return;

                string paramName = paramData.ParameterName;

                // Despite its name, this collects a "family -> parameter" line for each family
                // where the parameter was found and marked; these lines become the note text.
                List<string> notFoundedParameters = new List<string>();

                // Получаем пути семейств из выбранных ячеек
                List<string> familyPaths = GetFamilyPathsFromSelectedCells();
                bool transactionWillRun = false;
                foreach (string familyPath in familyPaths) {
                    // Path matching is an exact, case-sensitive comparison with oFamily.Path.
                    IEnumerable<oFamily> families = UserFamilies.Family.Where(f => f.Path.Equals(familyPath));
                    // Находим соответствующие семейства и типы в UserFamilies
                    if (families is null || families.Count() <= 0) continue;
                    else {
                        // Both branches below end in break, so only the first family with a given
                        // path is examined. If it lacks the parameter, the path is skipped.
                        // Otherwise the family is noted, its DataTable rows are refreshed, and the
                        // loop stops.
                        foreach (oFamily family in families) {
                            bool parameterFound = false;
                            if (family.Types != null) {
                                foreach (oType type in family.Types) {
                                    // Each type is searched by paramData's column name (GUID if
                                    // shared, else name); paramData also names it in the note.
                                    if (type.Parameters is null) continue;
                                    // Ищем параметр в типе
                                    ParameterData targetParam = type.Parameters.Find(parameter => parameter.ParameterName == paramData.ParameterNameGuid ||
                                                                                                     parameter.ParameterNameGuid == paramData.ParameterNameGuid);
                                    // Если параметр найден - обновляем его состояние
                                    if (targetParam != null) {
                                        // A type may carry no state yet, so one is created to hold
                                        // the replace flag, status and settings. Every matching
                                        // type of the family is marked, not just the first.
                                        if (targetParam.parameterState is null) {
                                            targetParam.parameterState = new ParamInfoForModifyState();
                                        }
                                        targetParam.parameterState.replaceParam = true;
                                        targetParam.parameterState.parameterStatus = replaceAction;
                                        targetParam.parameterState.sharedParametersSettings = sharedParametersSettings;
                                        parameterFound = true;
                                    }
                                }
                            }
                            if (!parameterFound) {
                                break;
                            } else {
                                if (!notFoundedParameters.Contains($"{family.FamilyName} -> {paramName}")) {
                                    notFoundedParameters.Add($"{family.FamilyName} -> {paramName}");
                                }
                            }
                            // Обновляем данные в DataTable для отображения изменений
                            DataManager.UpdateDataTableEntries(ref _dataTable, family, _document, UserFamilies, ref _currentDataGridRows);
                            // Set once any family has been marked; only then is the description
                            // built and the browser rebuilt.
                            transactionWillRun = true;
                            break;
                        }

                    }
                }
                if (transactionWillRun) {
                    XmlInformation tempXMLInformation = XMLInformationUtils.DublicateXMLInformation(_xmlController.XmlInformation);
                    string noteText = String.Empty;
                    // Joins the lines with newlines and no trailing one: ["A -> Width", "B ->
                    // Width"] gives "A -> Width\nB -> Width". The result is placed into the
                    // localized message with a timestamp.
                    for (int i = 0; i < notFoundedParameters.Count; i++) {
                        if (i != notFoundedParameters.Count - 1) {
                            noteText += $"{notFoundedParameters[i]}\n";
                        } else {
                            noteText += notFoundedParameters[i];

                        }
                    }
                    string modificationDescription = String.Format(Localization.GetString("messageModifiedParameters"),
                                   CgTraderWeb.Functions.GetTimestampWithHoursAndMinutes(DateTime.Now, false),
                                   noteText);
                    // When steps is zero the copied description is cleared first, so it then
                    // starts with the blank-line separator followed by this entry. Otherwise the
                    // entry is appended after a blank line to the existing text.
                    if (steps == 0) {
                        tempXMLInformation.ModificationDescription = string.Empty;
                    }
                    tempXMLInformation.ModificationDescription
                    = tempXMLInformation.ModificationDescription + "\n\n" + modificationDescription;

                    List<ParameterData> parameters = new List<ParameterData>() { paramData };
                    ReininBrowserData(parameters, tempXMLInformation, false, true, true);
                }
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, CurrentComponent.Component.DisplayName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens and activates the family file behind SelectedCells[0], which is not necessarily
        /// the first selected cell shown in the grid. A failure to open is shown as an error, and a
        /// missing file as an information message with its path. If the file exists but _uiApp is
        /// null, nothing happens.
        /// </summary>
        public override void buttonDrawTable_Click(object sender, EventArgs e) {
            if (dataGridView.SelectedCells != null && dataGridView.SelectedCells.Count > 0) {
                string fullPath = dataGridView.SelectedCells[0].OwningRow.Cells[SBGlobalConstants.ColumnName_FullPath].Value.ToString();
                if (!string.IsNullOrEmpty(fullPath)) {
                    if (InputOutputUtilities.FileExists(fullPath) && _uiApp != null) {
                        try {
                            _uiApp.OpenAndActivateDocument(fullPath);
                        }
                        catch (Exception ex) {
                            MessageBox.Show(ex.Message, CurrentComponent.Component.DisplayName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        return;
                    }
                    if (!InputOutputUtilities.FileExists(fullPath)) {
                        MessageBox.Show(String.Format(Localization.GetString("messageFileNotFound"), fullPath),
                            CurrentComponent.Component.DisplayName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information
                            );
                    }
                }
            }

        }

        /// <summary>
        /// Builds a new DataTable in two passes, one defining the columns and one filling a row per
        /// grid row, and hands it to Excel. Only visible columns are exported, in the order of the
        /// grid's Columns collection. Nothing happens without a data source.
        /// </summary>
        public override void buttonExport2Excel_Click(object sender, EventArgs e) {
            if (dataGridView != null && dataGridView.DataSource != null) {
                System.Data.DataTable dataTable = new System.Data.DataTable();

                // For each visible column, every row is checked for a formula-driven parameter
                // matching the column by name or GUID. If any row has one, a string column "<name>
                // (Formula)" is added right after it, once. A visible Width with a formula in one
                // row gives the columns Width and Width (Formula).
                foreach (DataGridViewColumn column in dataGridView.Columns) {
                    // Сначала добавляем обычные столбцы
                    if (column.Visible) {
                        dataTable.Columns.Add(column.Name, column.ValueType);
                        foreach (DataGridViewRow row in dataGridView.Rows) {
                            var typeInfo = (FamilyTypeInfo)row.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value;
                            var param = typeInfo.typeParamsCurrent.Find(p => p.ParameterName == column.Name || p.ParameterNameGuid == column.Name);
                            if (param != null && param.IsDeterminedByFormula && !string.IsNullOrWhiteSpace(param.Formula)) {
                                string columnName = $"{column.Name} (Formula)";
                                if (!dataTable.Columns.Contains(columnName)) {
                                    dataTable.Columns.Add(columnName, typeof(string));
                                }
                            }
                        }
                    }
                }

                // Values are copied by column name. Formula text goes only into rows whose own
                // parameter is formula-driven, so other rows leave that cell DBNull.
                foreach (DataGridViewRow row in dataGridView.Rows) {
                    DataRow dataRow = dataTable.NewRow();
                    foreach (DataGridViewColumn column in dataGridView.Columns) {
                        // Сначала добавляем обычные столбцы
                        if (column.Visible) {
                            dataRow[column.Name] = row.Cells[column.Name].Value;
                            var typeInfo = (FamilyTypeInfo)row.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value;
                            var param = typeInfo.typeParamsCurrent.Find(p => p.ParameterName == column.Name || p.ParameterNameGuid == column.Name);
                            if (param != null && param.IsDeterminedByFormula && !string.IsNullOrWhiteSpace(param.Formula)) {
                                string columnName = $"{column.Name} (Formula)";
                                if (dataTable.Columns.Contains(columnName)) {
                                    dataRow[columnName] = param.Formula;
                                }
                            }
                        }
                    }
                    dataTable.Rows.Add(dataRow);
                }

                Excel.ExportToExcel(dataTable);
            }
        }

        /// <summary>
        /// Appends the fixed system column names to _visibleColumns, creating the list if needed
        /// and never adding a name twice, so repeated calls change nothing. The selection helpers
        /// below read the FullPath, AGACurrentFamilyTypeInfo and AGAoType cells by these names.
        /// </summary>
        protected void AddSpecialColumns() {
            if (_visibleColumns == null) {
                _visibleColumns = new List<string>();
            }
            if (!_visibleColumns.Contains(SBGlobalConstants.ColumnName_GUID)) {
                _visibleColumns.Add(SBGlobalConstants.ColumnName_GUID);
            }
            if (!_visibleColumns.Contains(SBGlobalConstants.ColumnName_FullPath)) {
                _visibleColumns.Add(SBGlobalConstants.ColumnName_FullPath);
            }
            if (!_visibleColumns.Contains(SBGlobalConstants.ColumnName_PngPath)) {
                _visibleColumns.Add(SBGlobalConstants.ColumnName_PngPath);
            }
            if (!_visibleColumns.Contains(SBGlobalConstants.ColumnName_DwfxPath)) {
                _visibleColumns.Add(SBGlobalConstants.ColumnName_DwfxPath);
            }

            if (!_visibleColumns.Contains(SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo)) {
                _visibleColumns.Add(SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo);
            }
            if (!_visibleColumns.Contains(SBGlobalConstants.ColumnName_AGAoType)) {
                _visibleColumns.Add(SBGlobalConstants.ColumnName_AGAoType);
            }
            if (!_visibleColumns.Contains(SBGlobalConstants.ColumnName_AGAFamilyParameters)) {
                _visibleColumns.Add(SBGlobalConstants.ColumnName_AGAFamilyParameters);
            }
        }

        /// <summary>
        /// A null list is ignored, and the grid keeps its current data.
        /// </summary>
        public void RefillData(List<oFamily> families) {
            if (families != null) {
                InitializeData(families);
            }
        }

        /// <summary>
        /// Rebuilds everything from families under a marquee progress window. Parameter data is
        /// gathered for all families, a DataTable is built from it, and the families become
        /// UserFamilies.Family before FillParameters runs. The window is hidden only after the
        /// configuration and tree state have been reapplied.
        /// </summary>
        private void InitializeData(List<oFamily> families) {
            Progress.Show(Localization.GetString("globalCaptionProceedingData"), true);
            Progress.ProgressMargue();
            // Starts null and is filled through ref, then feeds the DataTable build together with
            // the form's family type and parameter settings.
            Dictionary<string, List<ParameterData>> parameters = null;
            oFamilyUtils.GetAllParameterNamesWithAllParameterDataForThem(families, ref parameters, true);

            DataTable dataTable = DataManager.BuildDataTableWithoutWorker(new Families { Family = families }, parameters, _uiApp.ActiveUIDocument.Document,
                this.FormModifyFamilies.FamilyTypesAndParameters);
            // The old list is cleared unless it is the very list passed in.
            // RefreshDataGridViewWithNewParameter hands over UserFamilies.Family itself, and
            // clearing that would empty the data just used.
            if (UserFamilies.Family != null && !ReferenceEquals(UserFamilies.Family, families)) {
                UserFamilies.Family.Clear();
            }
            UserFamilies.Family = families;
            FillParameters();
            if (_configurationController == null) {
                InitForBrowser(_uiApp, dataTable, _controler);
            } else {
                _dataTable = dataTable;
                // The configuration counts as not found only during a Save As while the combo box
                // still shows the placeholder caption. SavingAs is reset afterwards, so the next
                // rebuild treats it normally.
                bool isConfigurationFound = true;
                if (_xmlController.SavingAs &&
                    _configurationController.ComboBoxSavedConfiguration.Text.Equals(Localization.GetString("globalCaptionPleaseSelectConfiguration"))) {
                    isConfigurationFound = false;
                }
                _configurationController.InvokeConfiguration(isConfigurationFound);
                _xmlController.SavingAs = false;
            }
            // _treeStates is not cleared here, so later rebuilds reapply the same saved tree
            // state.
            if (_treeStates != null) {
                TreeViewUtilities.RestoreTreeState(base.TreeView, _treeStates);
            }

            if (Progress.IsShown) {
                Progress.Hide();
            }

        }
        /// <summary>
        /// Returns each distinct FullPath among the selected rows in the order first met, so
        /// several types of one family yield its path once: rows with P1, P1, P2 give [P1, P2]. A
        /// cell whose path value is not a string makes the cast throw and is skipped.
        /// </summary>
        private List<string> GetFamilyPathsFromSelectedCells() {
            List<string> familyPaths = new List<string>();
            foreach (DataGridViewCell cell in dataGridView.SelectedCells) {
                try {
                    if (cell.OwningRow != null) {
                        string path = (string)cell.OwningRow.Cells[SBGlobalConstants.ColumnName_FullPath].Value;

                        if (!familyPaths.Contains(path)) {
                            familyPaths.Add(path);
                        }
                    }
                }
                catch { }
            }

            return familyPaths;
        }
        /// <summary>
        /// Groups each selected row's AGAoType value by FullPath, skipping rows with no oType or a
        /// blank path. Types are added per cell, not per row, so three selected cells in one row
        /// add that type three times.
        /// </summary>
        private Dictionary<string, List<oType>> GetFamilyTypesFromSelectedCells() {
            var result = new Dictionary<string, List<oType>>();

            foreach (DataGridViewCell cell in dataGridView.SelectedCells) {
                try {
                    if (cell.OwningRow != null) {
                        string path = (string)cell.OwningRow.Cells[SBGlobalConstants.ColumnName_FullPath].Value;
                        oType type = cell.OwningRow.Cells[SBGlobalConstants.ColumnName_AGAoType].Value as oType;

                        if (type != null && !string.IsNullOrWhiteSpace(path)) {
                            if (!result.ContainsKey(path)) {
                                result.Add(path, new List<oType>());
                            }
                            result[path].Add(type);
                        }
                    }
                }
                catch { }
            }

            return result;
        }
        /// <summary>
        /// Maps each FullPath to the distinct type names of its selected rows. A path is registered
        /// before its type info is checked, so a row without FamilyTypeInfo still leaves an empty
        /// list. A null path makes the dictionary throw, and that cell is skipped.
        /// </summary>
        private Dictionary<string, List<string>> GetFamilyPathsAndTypeNamesFromSelectedCells() {
            Dictionary<string, List<string>> familyPathsAndTypeNames = new Dictionary<string, List<string>>();
            foreach (DataGridViewCell cell in dataGridView.SelectedCells) {
                try {
                    if (cell.OwningRow != null) {
                        string path = (string)cell.OwningRow.Cells[SBGlobalConstants.ColumnName_FullPath].Value;
                        if (!familyPathsAndTypeNames.ContainsKey(path)) {
                            familyPathsAndTypeNames.Add(path, new List<string>());
                        }
                        var typeInfo = (FamilyTypeInfo)cell.OwningRow.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value;
                        if (typeInfo != null) {
                            if (!familyPathsAndTypeNames[path].Contains(typeInfo.typeName)) {
                                familyPathsAndTypeNames[path].Add(typeInfo.typeName);
                            }
                        }


                    }
                }
                catch { }
            }

            return familyPathsAndTypeNames;
        }

        /// <summary>
        /// Keeps one FamilyTypeInfo per pair of file path and type name, the first one met. Rows
        /// holding no FamilyTypeInfo, or a value of another type, are skipped.
        /// </summary>
        private List<FamilyTypeInfo> GetFamilyTypeInfos() {
            List<FamilyTypeInfo> familyTypeInfos = new List<FamilyTypeInfo> ();
            foreach (DataGridViewCell cell in dataGridView.SelectedCells) {
                try {
                    if (cell.OwningRow != null) {
                        FamilyTypeInfo typeInfo = (FamilyTypeInfo)cell.OwningRow.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value;
                        if (typeInfo != null) {
                            if (!familyTypeInfos.Any(x => x.filePath == typeInfo.filePath && x.typeName == typeInfo.typeName)) {
                                familyTypeInfos.Add(typeInfo);
                            }
                        }
                    }
                }
                catch { }
            }
            return familyTypeInfos;
        }
    }
}
