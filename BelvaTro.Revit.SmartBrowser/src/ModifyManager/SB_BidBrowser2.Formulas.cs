/*
 * Lets the user edit cells of the family browser grid through dialogs: a Uniformat assembly code,
 * a structural section shape, or adding, changing and removing parameter formulas. The three
 * formula handlers work the same way. They resolve the selected grid cells to family paths, type
 * names and columns. They edit the matching ParameterData objects in UserFamilies in place and log
 * one localized message per change. Then they refresh the affected data-table rows and rebuild the
 * browser with a copy of the XmlInformation that carries the appended change log. Removing a
 * formula can restore the parameter's value from the original family library, which is loaded on
 * first use and cached.
 */
using BraveNo.Revit.Extentions.Common;
using BraveNo.Revit.Extentions.Common.Controls;
using BraveNo.Revit.Extentions.UniformatClasificationReader;
using BraveNo.Revit.Extentions.UniformatClasificationReader.WPF;
using BelvaTro.Revit.SmartBrowser;
using BelvaTro.Revit.SmartBrowser.CgTraderWeb;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Common;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities.AppDomainUtils;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure.StructuralSections;
using Ac.Gui;
using Ac.Mui;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    public partial class SB_BidBrowser2 : BidBrowserModify2
    {
        /// <summary>
        /// Opens the Uniformat tree dialog for the category of the first selected row, then writes
        /// the chosen entry's Key into every editable selected cell.
        /// </summary>
        private void ChangeAssemblyUniformatCode()
        {
            // Stays empty when the category cannot be read, for example when nothing is selected
            // or the cell value is not a string, because the empty catch swallows the error.
            string category = "";
            try
            {
                // Only the row of the first selected cell decides the category, even when the
                // selection spans rows of different categories.
                category =
                    (string)dataGridView.SelectedCells[0].OwningRow.Cells[SBGlobalConstants.ColumnName_Category].Value;
            }
            catch
            {
            }

            // The dialog gets the active document and the category so it can present the assembly
            // codes that apply to that category.
            var win = new AssemblyUniformatCodeTreeWindow(_document, category);
            var dialogResult = win.ShowDialog();
            // ShowDialog on this window returns a nullable bool, so both HasValue and true are
            // checked; a closed or cancelled dialog changes nothing.
            if (dialogResult.HasValue && dialogResult.Value == true)
            {
                // A duplicate of the selected entry is taken before the window reference is
                // dropped, so the key used below does not depend on the dialog object.
                UniformatEntry newUniformatEntry = win.SelectedPropertyValue.Dublicate();
                win = null;
                // Read-only cells in the selection are skipped silently, so a mixed selection
                // updates only the editable cells.
                foreach (DataGridViewCell dataGridViewCell in dataGridView.SelectedCells)
                    if (!dataGridViewCell.ReadOnly)
                        dataGridViewCell.Value = newUniformatEntry.Key;
                // Focus goes to the export button once the cells are written.
                this.buttonExport2Excel.Focus();
            }
        }

        /// <summary>
        /// Shows a combo box of every StructuralSectionShape value with its localized label,
        /// preselects the parameter's current shape, and writes the chosen label text into the
        /// editable selected cells. Any exception ends the method silently.
        /// </summary>
        private void ChangeStructuralSectionShape(ParameterData info)
        {
            try
            {
                // The current shape is resolved in two steps: first by parsing the displayed value
                // as an enum name or number, then by unboxing the API value as an int.
                var currentShape = default(StructuralSectionShape);
                // Enum.TryParse accepts either a member name or a numeric string, so both a stored
                // name and a stored number such as "3" resolve here.
                if (!Enum.TryParse(info.ParameterValue, out currentShape))
                {
                    try
                    {
                        // The cast to int unboxes the API value, so it throws unless
                        // ParameterApiValue holds a boxed int; that case falls into the catch
                        // below.
                        currentShape = (StructuralSectionShape)(int)info.ParameterApiValue;
                    }
                    catch
                    {
                        // Falls back to the enum's default value, so the combo still opens with
                        // some preselection.
                        currentShape = default(StructuralSectionShape);
                    }
                }
                // Key holds the enum value and Value its label; the combo binds ValueMember to Key
                // and DisplayMember to Value.
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("Key");
                dataTable.Columns.Add("Value");
                // Iterates every defined enum value, so the list shows every shape whose label can
                // be fetched.
                foreach (StructuralSectionShape val in Enum.GetValues(typeof(StructuralSectionShape)))
                {
                    try
                    {
                        // Shapes for which the label lookup throws are left out of the table
                        // instead of stopping the whole list.
                        dataTable.Rows.Add(val, LabelUtils.GetStructuralSectionShapeName(val));
                    }
                    catch
                    {
                    }
                }
                // The generic value form is reused; its free-text box, check box and value label
                // are hidden below, so only the combo box stays visible.
                var formGetValueComboBox = new FormGetValueComboBox(Localization.GetString("menuItemChangeValue"),
                    typeof(string));
                formGetValueComboBox.comboBoxValues.DataSource = dataTable.DefaultView;
                formGetValueComboBox.comboBoxValues.DisplayMember = "Value";
                formGetValueComboBox.comboBoxValues.ValueMember = "Key";
                // Selecting by the enum value matches the Key column, so the current shape is
                // highlighted when the dialog opens.
                formGetValueComboBox.comboBoxValues.SelectedValue = currentShape;
                formGetValueComboBox.Width = 250;
                formGetValueComboBox.FormBorderStyle = FormBorderStyle.FixedSingle;
                formGetValueComboBox.labelValue.Text = "Value";
                formGetValueComboBox.labelValueSelectComboBox.Text = "";
                formGetValueComboBox.labelValue.Visible = false;
                formGetValueComboBox.tbValue.Visible = false;
                formGetValueComboBox.checkBoxValue.Visible = false;
                formGetValueComboBox.Height = 123;
                // The dialog is modal; the cells change only if the form closes with
                // DialogResult.OK.
                formGetValueComboBox.ShowDialog();
                if (formGetValueComboBox.DialogResult == DialogResult.OK)
                {
                    // The combo's Text, meaning the displayed localized label rather than the enum
                    // key, is what goes into each editable selected cell.
                    foreach (DataGridViewCell dataGridViewCell in dataGridView.SelectedCells)
                        if (!dataGridViewCell.ReadOnly)
                            dataGridViewCell.Value = formGetValueComboBox.comboBoxValues.Text;
                    this.buttonExport2Excel.Focus();
                }
            }
            catch { }
        }

        /// <summary>
        /// Adds a formula to the selected parameter cells. The formula manager dialog is offered
        /// the selected cells' existing formulas and the parameters it may reference. Then every
        /// matching parameter of the selected family types is marked as formula driven and logged,
        /// and the browser is rebuilt. Errors are shown in a message box.
        /// </summary>
        private void menuItemAddFormula_Click(object sender, EventArgs e)
        {
            try
            {
                // Filled through the ref argument of the next call and used as the target
                // parameter; if it stays null, the filters below throw and the outer catch reports
                // it.
                ParameterData selectedParameter = null;
                List<string> availableValuesInFromSelectedCellsAssFormulas =
                    GetAvailableValuesInFromSelectedCellsAssFormulas(ref selectedParameter);
                List<ParameterData> parametersFromSelectedFamilies = GetParametersFromSelectedFamilies();
                // The candidates for the formula must share the target's storage type and cannot
                // be the target itself.
                List<ParameterData> list = (from p in parametersFromSelectedFamilies
                                            where p.BuiltInStorageType == selectedParameter.BuiltInStorageType &&
                                            p.ParameterName != selectedParameter.ParameterName
                                            select p).ToList<ParameterData>();
                // A type parameter may only reference other type parameters, so the list is
                // narrowed further. An instance parameter keeps the wider list with both kinds.
                if (!selectedParameter.ParameterIsInstance)
                {
                    list = (from p in parametersFromSelectedFamilies
                            where p.BuiltInStorageType == selectedParameter.BuiltInStorageType &&
                            !p.ParameterIsInstance && p.ParameterName != selectedParameter.ParameterName
                            select p).ToList<ParameterData>();
                }
                // The dialog title uses the change-formula string key even in this add handler.
                var formFormulaManager = new FormFormulaManager(Localization.GetString("menuItemChangeFormula"),
                    availableValuesInFromSelectedCellsAssFormulas, selectedParameter, list);
                if (formFormulaManager.ShowDialog() == DialogResult.OK)
                {
                    // Maps each family path in the selection to the type names selected for it; a
                    // path with a null list is skipped below.
                    Dictionary<string, List<string>> familyPathsAndTypeNamesFromSelectedCells =
                        GetFamilyPathsAndTypeNamesFromSelectedCells();
                    // Each selected column names a parameter. It is matched by display name or by
                    // GUID string in the Find below.
                    List<DataGridViewColumn> selectedColumns = GetSelectedColumns();
                    bool needToRefershDataGridView = false;
                    // Works on a duplicate of the controller's XmlInformation, so the change log
                    // is appended to the copy and only passed on through the rebuild below.
                    XmlInformation xmlInformation = XMLInformationUtils.DublicateXMLInformation(_xmlController.XmlInformation);
                    List<string> messages = new List<string>();
                    // Taken once so every message from this operation carries the same
                    // hour-and-minute timestamp.
                    string timestamp = Functions.GetTimestampWithHoursAndMinutes(DateTime.Now, false);
                    foreach (KeyValuePair<string, List<string>> familyPathTypes in familyPathsAndTypeNamesFromSelectedCells)
                    {
                        if (familyPathTypes.Value != null)
                        {
                            // Families are matched by exact path. The loop below leaves on the
                            // first family either way, so only the first family with that path is
                            // looked at.
                            IEnumerable<oFamily> oFamilies = from f in UserFamilies.Family
                                                             where f.Path.Equals(familyPathTypes.Key)
                                                             select f;
                            if (oFamilies != null && oFamilies.Count<oFamily>() > 0)
                            {
                                foreach (oFamily oFamily in oFamilies)
                                {
                                    // Set when at least one parameter of any selected type in this
                                    // family was changed; it decides whether the family's rows are
                                    // refreshed.
                                    bool typeUpdated = false;
                                    if (oFamily.Types != null)
                                    {
                                        foreach (string typeName in familyPathTypes.Value)
                                        {
                                            foreach (oType familyType in oFamily.Types)
                                            {
                                                if (familyType.Name == typeName)
                                                {
                                                    // For a given family type, every selected column is
                                                    // tried, so selecting several parameter columns
                                                    // applies the formula to all of them.
                                                    using (List<DataGridViewColumn>.Enumerator columnEnumerator = selectedColumns.GetEnumerator())
                                                    {
                                                        while (columnEnumerator.MoveNext())
                                                        {
                                                            DataGridViewColumn selectedColumn = columnEnumerator.Current;
                                                            try
                                                            {
                                                                // A column matches a parameter when the column name
                                                                // equals either the parameter name or its GUID
                                                                // string. Find returns the first such parameter or
                                                                // null.
                                                                ParameterData param = familyType.Parameters.Find(p =>
                                                                {
                                                                    if (!(p.ParameterName == selectedColumn.Name))
                                                                    {
                                                                        return p.ParameterNameGuid == selectedColumn.Name;
                                                                    }
                                                                    return true;
                                                                });
                                                                if (param != null)
                                                                {
                                                                    // Only the formula and its flag are set here;
                                                                    // ParameterValue is left as it was, unlike the
                                                                    // change handler, which also copies the formula into
                                                                    // the value.
                                                                    param.IsDeterminedByFormula = true;
                                                                    param.Formula = formFormulaManager.ResultFormula;
                                                                    // The state object is created on demand, because a
                                                                    // parameter that was never modified may not have
                                                                    // one.
                                                                    if (param.parameterState == null)
                                                                    {
                                                                        param.parameterState = new ParamInfoForModifyState();
                                                                    }
                                                                    param.parameterState.changedValue = true;
                                                                    // The message has the form "Family:Type -  -> Param
                                                                    // -> formula" and is inserted with the timestamp
                                                                    // into the localized template.
                                                                    string typeLabel = oFamily.FamilyName + ":" + familyType.Name + " - ";
                                                                    string formulaChange = param.ParameterName + " -> " + formFormulaManager.ResultFormula;
                                                                    string description = typeLabel + " -> " + formulaChange;
                                                                    messages.Add(string.Format(Localization.GetString("messageParametersFormulaAdded"), timestamp, description));
                                                                    typeUpdated = true;
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // A family with no matched parameter is left without
                                        // refreshing its rows.
                                        if (!typeUpdated)
                                        {
                                            break;
                                        }
                                        // Rewrites the data-table rows for this family from the
                                        // edited object model, so the grid shows the new formula
                                        // after the rebuild.
                                        DataManager.UpdateDataTableEntries(ref _dataTable, oFamily, _document, UserFamilies, ref _currentDataGridRows);
                                        needToRefershDataGridView = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Nothing is rebuilt and the XmlInformation copy is discarded when no
                    // parameter was changed.
                    if (needToRefershDataGridView)
                    {
                        // At step zero the inherited description is cleared first, so the log
                        // starts fresh; at later steps the new messages are appended to the
                        // existing text.
                        if (this.steps == 0)
                        {
                            xmlInformation.ModificationDescription = string.Empty;
                        }
                        // Each message is prefixed with two newlines; for example, two messages at
                        // step zero yield "\n\nm1\n\nm2".
                        if (messages != null && messages.Count > 0)
                        {
                            for (int i = 0; i < messages.Count; i++)
                            {
                                xmlInformation.ModificationDescription = xmlInformation.ModificationDescription +
                                    "\n\n" + messages[i];
                            }
                        }
                        // Rebuilds the browser from the updated table, handing over the
                        // XmlInformation copy with the appended log.
                        ReininBrowserData(null, xmlInformation, false, true, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from a missing selected parameter, ends the
                // operation and shows its message with the component's display name as the
                // caption.
                MessageBox.Show(ex.Message, CurrentComponent.Component.DisplayName, MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Collects the distinct parameters, keyed by name, across every type of the families
        /// behind the selected cells, for use as formula candidates.
        /// </summary>
        private List<ParameterData> GetParametersFromSelectedFamilies()
        {
            // Stays null when no family paths are selected, no parameters are found, or an
            // exception occurs. Callers that filter this list without a null check then throw.
            List<ParameterData> list = null;
            try
            {
                List<string> familyPathsFromSelectedCells = GetFamilyPathsFromSelectedCells();
                if (familyPathsFromSelectedCells != null && familyPathsFromSelectedCells.Count > 0)
                {
                    // When several types or families define the same name, the first ParameterData
                    // seen is kept, so its storage type and instance flag decide the filtering in
                    // the callers.
                    var dictionary = new Dictionary<string, ParameterData>();
                    using (List<string>.Enumerator enumerator = familyPathsFromSelectedCells.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            string familyPath = enumerator.Current;
                            // Takes only the first family with the path; later families with an
                            // equal path are not read.
                            oFamily oFamily = (from f in UserFamilies.Family
                                               where f.Path == familyPath
                                               select f).FirstOrDefault();
                            if (oFamily != null && oFamily.Types != null && oFamily.Types.Count > 0)
                            {
                                foreach (oType type in oFamily.Types)
                                {
                                    if (type != null && type.Parameters != null)
                                    {
                                        foreach (ParameterData parameterData in type.Parameters)
                                        {
                                            // Names are compared exactly, so names that differ
                                            // only in case are kept as separate entries.
                                            if (!dictionary.ContainsKey(parameterData.ParameterName))
                                            {
                                                dictionary.Add(parameterData.ParameterName, parameterData);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // An empty dictionary leaves the result null rather than returning an empty
                    // list.
                    if (dictionary != null && dictionary.Count > 0)
                    {
                        list = dictionary.Values.ToList<ParameterData>();
                    }
                }
            }
            catch
            {
            }
            // Exceptions during the scan are swallowed, and the result is whatever was assigned
            // before the failure, which is null.
            return list;
        }

        /// <summary>
        /// Gets the formulas present in the selected cells and sets the selected parameter through
        /// the ref argument; a null result is replaced with an empty list, so the formula dialog
        /// always gets a list.
        /// </summary>
        private List<string> GetAvailableValuesInFromSelectedCellsAssFormulas(ref ParameterData selectedParameter)
        {
            List<string> list = GetFormulasFromSelectedCells(ref selectedParameter);
            if (list == null)
            {
                list = new List<string>();
            }
            return list;
        }

        /// <summary>
        /// Copies the parameter's value from the original family library into paramData. It looks
        /// the parameter up by family path, then type name, then parameter name. It returns true
        /// only if a matching parameter was found and copied.
        /// </summary>
        private bool RestoreValueFromOriginal(oFamily family, oType type, ref ParameterData paramData)
        {
            bool result = false;
            try
            {
                // Must run first so that _originalFamilies is loaded before it is searched.
                LoadOriginalFamilies();
                if (_originalFamilies != null && _originalFamilies.Family != null)
                {
                    // With several families on the same path, only the first one's types are
                    // searched.
                    IEnumerable<oFamily> matchingFamilies = from oF in _originalFamilies.Family
                                                            where oF.Path == family.Path
                                                            select oF;
                    if (matchingFamilies != null && matchingFamilies.Count<oFamily>() > 0)
                    {
                        // Only ParameterValue is restored later; the formula, flags and state of
                        // paramData are not taken from the original.
                        IEnumerable<oType> matchingTypes = from oT in matchingFamilies.FirstOrDefault<oFamily>().Types
                                                           where oT.Name == type.Name
                                                           select oT;
                        if (matchingTypes != null && matchingTypes.Count<oType>() > 0)
                        {
                            string paramName = paramData.ParameterName;
                            // The name is copied into a local so the query compares against a
                            // fixed value rather than reading through the ref parameter.
                            IEnumerable<ParameterData> matchingParameters = from oP in matchingTypes.FirstOrDefault<oType>().Parameters
                                                                            where paramName == oP.ParameterName
                                                                            select oP;
                            if (matchingParameters != null && matchingParameters.Count<ParameterData>() > 0)
                            {
                                // The first matching parameter supplies the value when several
                                // share the name.
                                paramData.ParameterValue = matchingParameters.FirstOrDefault<ParameterData>().ParameterValue;
                                result = true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Loads the original families library on first call and keeps it in _originalFamilies, so
        /// later restores reuse the same object without reading the file again.
        /// </summary>
        private void LoadOriginalFamilies()
        {
            if (_originalFamilies == null)
            {
                // The result is not checked here; a null result stays null, so the next call tries
                // loading again and the restore reports false.
                _originalFamilies = FamiliesUtils.OpenFamiliesLibraryFromPath(_originalFilePath, false);
            }
        }

        /// <summary>
        /// Replaces the formula of the selected parameter cells with the one chosen in the formula
        /// manager. It logs the old and new formula per parameter and rebuilds the browser. The
        /// candidate filtering, selection mapping and log handling follow the add handler.
        /// </summary>
        private void menuItemChangeFormula_Click(object sender, EventArgs e)
        {
            try
            {
                ParameterData selectedParameter = null;
                List<string> availableValuesInFromSelectedCellsAssFormulas = GetAvailableValuesInFromSelectedCellsAssFormulas(ref selectedParameter);
                List<ParameterData> parametersFromSelectedFamilies = GetParametersFromSelectedFamilies();
                // Same rules as the add handler: same storage type, never the target itself, and
                // only type parameters when the target is a type parameter.
                List<ParameterData> list = parametersFromSelectedFamilies.Where(p => p.BuiltInStorageType == selectedParameter.BuiltInStorageType && p.ParameterName != selectedParameter.ParameterName).ToList();
                if (!selectedParameter.ParameterIsInstance)
                {
                    list = parametersFromSelectedFamilies.Where(p => p.BuiltInStorageType == selectedParameter.BuiltInStorageType && !p.ParameterIsInstance && p.ParameterName != selectedParameter.ParameterName).ToList();
                }
                FormFormulaManager formFormulaManager = new FormFormulaManager(Localization.GetString("menuItemChangeFormula"), availableValuesInFromSelectedCellsAssFormulas, selectedParameter, list);
                if (formFormulaManager.ShowDialog() == DialogResult.OK)
                {
                    Dictionary<string, List<string>> familyPathsAndTypeNamesFromSelectedCells = GetFamilyPathsAndTypeNamesFromSelectedCells();
                    List<DataGridViewColumn> selectedColumns = GetSelectedColumns();
                    bool needToRefresh = false;
                    // The log goes into a duplicate of the XmlInformation, which reaches the
                    // browser only when at least one family was updated.
                    XmlInformation xmlInformation = XMLInformationUtils.DublicateXMLInformation(_xmlController.XmlInformation);
                    List<string> messages = new List<string>();
                    string timestampWithHoursAndMinutes = Functions.GetTimestampWithHoursAndMinutes(DateTime.Now, false);
                    foreach (KeyValuePair<string, List<string>> keyValuePair in familyPathsAndTypeNamesFromSelectedCells)
                    {
                        if (keyValuePair.Value != null)
                        {
                            IEnumerable<oFamily> families = from f in UserFamilies.Family
                                                            where f.Path.Equals(keyValuePair.Key)
                                                            select f;
                            if (families != null && families.Count<oFamily>() > 0)
                            {
                                foreach (oFamily oFamily in families)
                                {
                                    bool typeUpdated = false;
                                    if (oFamily.Types != null)
                                    {
                                        foreach (string typeName in keyValuePair.Value)
                                        {
                                            foreach (oType oType in oFamily.Types)
                                            {
                                                if (oType.Name == typeName)
                                                {
                                                    using (List<DataGridViewColumn>.Enumerator columnEnumerator = selectedColumns.GetEnumerator())
                                                    {
                                                        while (columnEnumerator.MoveNext())
                                                        {
                                                            DataGridViewColumn selectedColumn = columnEnumerator.Current;
                                                            try
                                                            {
                                                                // Matches a selected column by parameter name or
                                                                // GUID string, so columns keyed by either form find
                                                                // their parameter.
                                                                ParameterData parameterData = oType.Parameters.Find(p =>
                                                                {
                                                                    if (!(p.ParameterName == selectedColumn.Name))
                                                                    {
                                                                        return p.ParameterNameGuid == selectedColumn.Name;
                                                                    }
                                                                    else
                                                                    {
                                                                        return true;
                                                                    }
                                                                });
                                                                if (parameterData != null)
                                                                {
                                                                    // The description is built before the formula is
                                                                    // overwritten, so the message shows the old formula
                                                                    // followed by the new one.
                                                                    string typeLabel = oFamily.FamilyName + ":" + oType.Name + " - ";
                                                                    string formulaChange = string.Concat(parameterData.ParameterName, " -> ", parameterData.Formula,
                                                                        "->", formFormulaManager.ResultFormula);
                                                                    string description = typeLabel + " -> " + formulaChange;
                                                                    // The formula text is stored both as the formula and
                                                                    // as the displayed parameter value.
                                                                    parameterData.Formula = formFormulaManager.ResultFormula;
                                                                    // The state is marked as a changed value; the
                                                                    // parameter status is not touched, unlike in the
                                                                    // remove handler.
                                                                    parameterData.ParameterValue = formFormulaManager.ResultFormula;
                                                                    if (parameterData.parameterState == null)
                                                                    {
                                                                        parameterData.parameterState = new ParamInfoForModifyState();
                                                                    }
                                                                    parameterData.parameterState.changedValue = true;
                                                                    messages.Add(string.Format(Localization.GetString("messageParametersFormulaChanged"), timestampWithHoursAndMinutes, description));
                                                                    typeUpdated = true;
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Families with no matched parameter are skipped without a
                                        // row refresh; the loop is left after the first family
                                        // with the path either way.
                                        if (!typeUpdated)
                                        {
                                            break;
                                        }
                                        DataManager.UpdateDataTableEntries(ref _dataTable, oFamily, _document, UserFamilies, ref _currentDataGridRows);
                                        needToRefresh = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // The steps counter decides whether the copied description is reset before the
                    // messages are appended.
                    if (needToRefresh)
                    {
                        if (steps == 0)
                        {
                            xmlInformation.ModificationDescription = string.Empty;
                        }
                        if (messages != null && messages.Count > 0)
                        {
                            for (int i = 0; i < messages.Count; i++)
                            {
                                xmlInformation.ModificationDescription = xmlInformation.ModificationDescription + "\n\n" + messages[i];
                            }
                        }
                        // Passes the copied XmlInformation with the change log into the rebuild.
                        ReininBrowserData(null, xmlInformation, false, true, true);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Clears the formulas of the selected parameter cells after an OK/Cancel confirmation.
        /// Where the original library has the parameter, its original value is restored; otherwise
        /// the value is emptied. The pending action status is adjusted, and the browser is rebuilt
        /// with the removal log.
        /// </summary>
        private void menuItemRemoveFormula_Click(object sender, EventArgs e)
        {
            // The flag is raised for the whole operation and lowered at the end. Every exception
            // is caught in between, so it is reset even when the operation fails.
            _formulaDelete = true;
            try
            {
                // Anything other than OK leaves the data untouched; the flag is still reset below.
                if (MessageBox.Show(Localization.GetString("messageAreYourSureYouWantToClearFormulas"), Localization.GetString("menuItemRemoveFormula"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    Dictionary<string, List<string>> familyPathsAndTypeNamesFromSelectedCells = GetFamilyPathsAndTypeNamesFromSelectedCells();
                    List<DataGridViewColumn> selectedColumns = GetSelectedColumns();
                    bool needToRefresh = false;
                    XmlInformation xmlInformation = XMLInformationUtils.DublicateXMLInformation(_xmlController.XmlInformation);
                    List<string> list = new List<string>();
                    string timestampWithHoursAndMinutes = Functions.GetTimestampWithHoursAndMinutes(DateTime.Now, false);
                    foreach (KeyValuePair<string, List<string>> keyValuePair in familyPathsAndTypeNamesFromSelectedCells)
                    {
                        if (keyValuePair.Value != null)
                        {
                            IEnumerable<oFamily> families = from f in UserFamilies.Family
                                                            where f.Path.Equals(keyValuePair.Key)
                                                            select f;
                            if (families != null && families.Count<oFamily>() > 0)
                            {
                                foreach (oFamily oFamily in families)
                                {
                                    bool typeUpdated = false;
                                    if (oFamily.Types != null)
                                    {
                                        foreach (string typeName in keyValuePair.Value)
                                        {
                                            foreach (oType oType in oFamily.Types)
                                            {
                                                if (oType.Name == typeName)
                                                {
                                                    using (List<DataGridViewColumn>.Enumerator columnEnumerator = selectedColumns.GetEnumerator())
                                                    {
                                                        while (columnEnumerator.MoveNext())
                                                        {
                                                            DataGridViewColumn selectedColumn = columnEnumerator.Current;
                                                            try
                                                            {
                                                                ParameterData parameterData = oType.Parameters.Find(p =>
                                                                {
                                                                    if (!(p.ParameterName == selectedColumn.Name))
                                                                    {
                                                                        return p.ParameterNameGuid == selectedColumn.Name;
                                                                    }
                                                                    return true;
                                                                });
                                                                if (parameterData != null)
                                                                {
                                                                    // The formula flag is cleared before the description
                                                                    // is built; the formula text itself is cleared after
                                                                    // that.
                                                                    parameterData.IsDeterminedByFormula = false;
                                                                    // The message is composed before Formula is cleared,
                                                                    // so it records the formula that is being removed.
                                                                    string typeLabel = oFamily.FamilyName + ":" + oType.Name + " - ";
                                                                    string formulaChange = parameterData.ParameterName + " -> " + parameterData.Formula;
                                                                    string description = typeLabel + " -> " + formulaChange;
                                                                    // The state object is created just below if missing,
                                                                    // because it is read and written after the restore.
                                                                    parameterData.Formula = string.Empty;
                                                                    if (parameterData.parameterState == null)
                                                                    {
                                                                        parameterData.parameterState = new ParamInfoForModifyState();
                                                                    }
                                                                    // When the original value is found it replaces the
                                                                    // current one, and changedValue is left as it was.
                                                                    // When it is not found, the value is emptied and
                                                                    // marked as changed.
                                                                    if (!RestoreValueFromOriginal(oFamily, oType, ref parameterData))
                                                                    {
                                                                        parameterData.ParameterValue = string.Empty;
                                                                        parameterData.parameterState.changedValue = true;
                                                                    }
                                                                    // A parameter with status CreateFormula goes back to
                                                                    // None; any other status becomes RemoveFormula.
                                                                    if (parameterData.parameterState.parameterStatus == ActionStatus.CreateFormula)
                                                                    {
                                                                        parameterData.parameterState.parameterStatus = ActionStatus.None;
                                                                    }
                                                                    else
                                                                    {
                                                                        parameterData.parameterState.parameterStatus = ActionStatus.RemoveFormula;
                                                                    }
                                                                    list.Add(string.Format(Localization.GetString("messageParametersFormulaRemoved"), timestampWithHoursAndMinutes, description));
                                                                    typeUpdated = true;
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (!typeUpdated)
                                        {
                                            break;
                                        }
                                        // Refreshes this family's rows so the cleared formulas and
                                        // restored values show after the rebuild.
                                        DataManager.UpdateDataTableEntries(ref _dataTable, oFamily, _document, UserFamilies, ref _currentDataGridRows);
                                        needToRefresh = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // With no parameter changed, the browser is not rebuilt and the log copy is
                    // dropped.
                    if (needToRefresh)
                    {
                        if (steps == 0)
                        {
                            xmlInformation.ModificationDescription = string.Empty;
                        }
                        if (list != null && list.Count > 0)
                        {
                            for (int i = 0; i < list.Count; i++)
                            {
                                xmlInformation.ModificationDescription = xmlInformation.ModificationDescription + "\n\n" + list[i];
                            }
                        }
                        ReininBrowserData(null, xmlInformation, false, true, true);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            // Lowered here in every path, since the try above catches all exceptions.
            _formulaDelete = false;
        }

        /// <summary>
        /// After a Yes/No confirmation, queues a replace-value-from-type-formula action for the
        /// first parameter of the selected rows. Errors are swallowed without a message.
        /// </summary>
        private void menuItemReplaceWithFamilyParameter_Click(object sender, EventArgs e)
        {
            try
            {
                // The caption here comes from the app-domain configuration rather than
                // CurrentComponent, as the other handlers use.
                if (MessageBox.Show(Localization.GetString("messageQuestionReplaceWithFamilyParameter"), ConfigAppDomain.GetComponentDisplayName(),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Only element zero is used, so the action applies to a single parameter even
                    // when several rows are selected; an empty result does nothing.
                    List<ParameterData> selectedRowsParams = GetSelectedRowsParams();
                    if (selectedRowsParams.Count > 0)
                    {
                        // The third argument is passed as null; the action is recorded with the
                        // ReplaceValueFromFormulaOfType status.
                        SetReplaceParamAction(selectedRowsParams[0], ActionStatus.ReplaceValueFromFormulaOfType, null);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
