/*
 * Context-menu handlers for the browser grid that mark family types for deletion, rename types by
 * hand or from their parameter values, and rename a family. Each handler resolves the selected
 * grid rows to oFamily objects in UserFamilies by matching the FullPath cell against oFamily.Path.
 * It then changes names or sets a status object (Delete, Modification or FamilyModification) on
 * the type or family, keeping earlier names in lists on that status object. Changed families are
 * refreshed in the grid through DataManager.UpdateDataTableEntries. The timestamped, localized
 * change log goes into the object returned by XMLInformationUtils.DublicateXMLInformation, not
 * into _xmlController.XmlInformation. That object is then passed to ReininBrowserData. Only the
 * configuration rename reports exceptions; the other handlers discard them.
 */
using BraveNo.ElementExtentions;
using BraveNo.Revit.Extentions.Common.Controls;
using BraveNo.Revit.Extentions.Utilities;
using BelvaTro.Revit.SmartBrowser.CgTraderWeb;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DataTable = System.Data.DataTable;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
	public partial class SB_BidBrowser2 : BidBrowserModify2
    {
        #region Class methods



        /// <summary>
        /// Marks the selected types for deletion, grouped by family. Types are only marked in
        /// families where some types stay unselected; every marked type is also logged as "Family
        /// -&gt; Type" in the modification description.
        /// </summary>
        private void menuItemDeleteType_Click(object sender, EventArgs e)
        {
            try
            {
                // A null or empty selection skips the whole handler without any message.
                List<DataGridViewRow> deleteTypeRows = GetSelectedRows();
                if (deleteTypeRows != null && deleteTypeRows.Count > 0)
                {
                    // Both dictionaries are keyed by family path. toBeDeletedRows collects the
                    // selected type names, and fulfilTypesCount holds the oFamily so the number of
                    // selected names can later be compared with Types.Count.
                    Dictionary<string, List<string>> toBeDeletedRows = new Dictionary<string, List<string>>();
                    Dictionary<string, oFamily> fulfilTypesCount = new Dictionary<string, oFamily>();

                    foreach (DataGridViewRow row in deleteTypeRows)
                    {
                        // A row is skipped silently if its FullPath cell is null or its type-info
                        // cell is not a FamilyTypeInfo. In that case "as" yields null and reading
                        // typeName throws inside this try.
                        try
                        {
                            IEnumerable<oFamily> families = UserFamilies.Family.Where(f => f.Path.Equals(row.Cells[SBGlobalConstants.ColumnName_FullPath].Value.ToString()));

                            if (families != null && families.Count() > 0)
                            {
                                oFamily family = families.First();

                                // The first row of a family creates both entries, and later rows
                                // only append. For example, rows Door/A and Door/B give
                                // toBeDeletedRows["<Door path>"] = ["A", "B"].
                                if (!fulfilTypesCount.ContainsKey(family.Path))
                                {
                                    fulfilTypesCount.Add(family.Path, family);
                                    toBeDeletedRows.Add(family.Path, new List<string>());
                                }
                                toBeDeletedRows[family.Path].Add((row.Cells[SBGlobalConstants.ColumnName_AGACurrentFamilyTypeInfo].Value as FamilyTypeInfo).typeName);
                            }
                        }
                        catch
                        {
                        }
                    }

                    // userSelectDeleteAllTypes stops the confirmation prompt from being shown
                    // again once the user has answered Yes. typeDeleted records whether any
                    // selected name matched a type.
                    bool userSelectDeleteAllTypes = false;
                    bool typeDeleted = false;

                    List<string> deletedElementsMessageParts = new List<string>();

                    foreach (KeyValuePair<string, List<string>> typesForDelete in toBeDeletedRows)
                    {
                        // Here the number of selected names equals the family's type count, so
                        // every type is selected. For example, 3 of 3 types. This branch only asks
                        // the user, and neither this loop nor the marking loop below touches such
                        // a family, because both act only when the counts differ.
                        if(typesForDelete.Value.Count == fulfilTypesCount[typesForDelete.Key].Types.Count)
                        {
                            // After a No, the next family with all types selected triggers the
                            // question again. After a Yes, no later family is asked.
                            if(!userSelectDeleteAllTypes)
                            {
                                //If the user selected to delete all types of a family,
                                //ask him again to confirm it. 
                                if(MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageCanNotDeleteAllTypes"), fulfilTypesCount[typesForDelete.Key].FamilyName),
                                    CurrentComponent.Component.DisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                                {
                                    userSelectDeleteAllTypes = true;
                                }
                            }
                        }
                        else if (typesForDelete.Value.Count != fulfilTypesCount[typesForDelete.Key].Types.Count)
                        {
                            // The family is looked up again by path, and the first match is used,
                            // the same one stored in fulfilTypesCount.
                            IEnumerable<oFamily> families = UserFamilies.Family.Where(f => f.Path.Equals(typesForDelete.Key));

                            if (families != null && families.Count() > 0)
                            {
                                oFamily family = families.First();

                                foreach(string deleteName in typesForDelete.Value)
                                {
                                    foreach (oType type in family.Types)
                                    {
                                        if (type.Name.Equals(deleteName))
                                        {
                                            string message = family.FamilyName + " -> " + type.Name;

                                            // Duplicates are dropped, so a type reached through
                                            // two selected rows appears only once in the log.
                                            if (!deletedElementsMessageParts.Contains(message))
                                            {
                                                deletedElementsMessageParts.Add(message);
                                            }

                                            // typeDeleted becomes true as soon as one selected
                                            // name matches an existing type. It decides between
                                            // marking and the "nothing deleted" message.
                                            if (!typeDeleted)
                                            {
                                                typeDeleted = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if(typeDeleted)
                    {
                        // The log is written into the object returned by DublicateXMLInformation,
                        // and that object is what ReininBrowserData receives below.
                        XmlInformation xmlInformDublicate = XMLInformationUtils.DublicateXMLInformation(_xmlController.XmlInformation);
                        string modificationText = string.Empty;
                        // The entries are joined with "\n" and no trailing newline. For example,
                        // ["Door -> A", "Door -> B"] becomes "Door -> A\nDoor -> B".
                        for(int i=0; i < deletedElementsMessageParts.Count; i++)
                        {
                            if(i != deletedElementsMessageParts.Count - 1)
                            {
                                modificationText += deletedElementsMessageParts[i] + "\n";
                            }
                            else
                            {
                                modificationText += deletedElementsMessageParts[i];
                            }
                        }

                        string modificationMessage = string.Format(Ac.Mui.Localization.GetString("messageDeletedTypes"), CgTraderWeb.Functions.GetTimestampWithHoursAndMinutes(DateTime.Now, false), modificationText);

                        // When steps is zero, any description carried over in the copy is
                        // discarded first, so the log holds only this change.
                        if(steps == 0)
                        {
                            xmlInformDublicate.ModificationDescription = string.Empty;
                        }

                        // Each change is appended after two newlines, so after a reset the
                        // description starts with "\n\n".
                        xmlInformDublicate.ModificationDescription = xmlInformDublicate.ModificationDescription + "\n\n" + modificationMessage;

                        // This second pass repeats the lookup and name matching of the first, now
                        // setting the status. It uses the same count condition, so families with
                        // all types selected stay unmarked.
                        foreach (KeyValuePair<string, List<string>> typesForDelete in toBeDeletedRows)
                        {
                            if (typesForDelete.Value.Count != fulfilTypesCount[typesForDelete.Key].Types.Count)
                            {
                                {
                                    IEnumerable<oFamily> families = UserFamilies.Family.Where(f => f.Path.Equals(typesForDelete.Key));

                                    if (families != null && families.Count() > 0)
                                    {
                                        oFamily family = families.First();

                                        foreach (string deleteName in typesForDelete.Value)
                                        {
                                            foreach (oType type in family.Types)
                                            {
                                                if (type.Name.Equals(deleteName))
                                                {
                                                    // TypeStatus is created on first use, and an
                                                    // existing one keeps its other fields while only its
                                                    // action is overwritten.
                                                    if (type.TypeStatus == null)
                                                    {
                                                        type.TypeStatus = new FamilyAndTypeInfo();
                                                    }

                                                    type.TypeStatus.action = ActionStatus.Delete;
                                                }
                                            }
                                        }

                                        // The grid refresh runs once per family after all its
                                        // types are marked. _dataTable and _currentDataGridRows
                                        // are passed by ref, so the call may replace them.
                                        DataManager.UpdateDataTableEntries(ref _dataTable, family, _document, UserFamilies, ref _currentDataGridRows);
                                    }
                                }
                            }
                        }

                        // The browser is reloaded with the copy that now holds the deletion log.
                        ReininBrowserData(null, xmlInformDublicate, false, true, true);
                    }
                    else
                    {
                        // This message is also shown when the only selected families were ones
                        // with all their types selected, since no type was matched for them.
                        MessageBox.Show(Ac.Mui.Localization.GetString("messageNoTypeWasSetAsDeleted"),
                            CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch 
            { 
            }
        }

        /// <summary>
        /// Renames every selected type to one name typed by the user. Each selected row's type in
        /// its family is renamed, unless the family's only type is named like the family or the new
        /// name already exists there.
        /// </summary>
        private void menuItemRenameTypeName_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog is prefilled with the type name of the first selected cell's row.
                // That is only a default, because the entered name is applied to every selected
                // row.
                FormGetValue form = new FormGetValue(Ac.Mui.Localization.GetString("menuItemRenameTypeName"), typeof(string));
                form.TexBoxValue.Text = dataGridView.SelectedCells[0].OwningRow.Cells[SBGlobalConstants.ColumnName_TypeName].Value.ToString();
                // The loop reopens the dialog after an invalid name, keeping the text. It exits
                // after any non-OK result or once a valid name has been processed.
                while (true)
                {
                    form.ShowDialog();

                    if (form.DialogResult == DialogResult.OK)
                    {
                        // The trimmed text is validated, with the localized messages for an empty
                        // name and for invalid symbols passed in.
                        if(FamilySymbolUtilities.CheckForValidName(form.TexBoxValue.Text.Trim(), true, Ac.Mui.Localization.GetString("messageEmptyName"), Ac.Mui.Localization.GetString("messageValidSymbols")))
                        {
                            List<DataGridViewRow> renameTypeNameRows = GetSelectedRows();
                            bool renamed = false;

                            XmlInformation xmlInformDublicate = XMLInformationUtils.DublicateXMLInformation(_xmlController.XmlInformation);

                            // vorherigenamen collects the log lines over all rows.
                            // rowsAlreadyAdded makes the family prefix of every row after the
                            // first start with "\n", which separates rows in the log.
                            string      vorherigenamen = string.Empty;
                            bool        rowsAlreadyAdded = false;

                            foreach(DataGridViewRow row in renameTypeNameRows)
                            {
                                // oldNameChangeAllowed is reset per row, so a rejected row does
                                // not block the remaining rows.
                                bool        oldNameChangeAllowed = true;

                                IEnumerable<oFamily> families = UserFamilies.Family.Where(f => f.Path.Equals(row.Cells[SBGlobalConstants.ColumnName_FullPath].Value.ToString()));
                                string      oldFamilyNameBuffer = string.Empty;

                                if (families != null && families.Count() > 0)
                                {
                                    List<oType> oldType = new List<oType>();

                                    // Only the first family with the row's path is examined,
                                    // because of the unconditional break after the inner loop.
                                    foreach (oFamily family in families)
                                    {
                                        // A family whose single type carries the family's own name
                                        // is left out entirely.
                                        if(family.Types.Count == 1 && family.Types[0].Name.Equals(family.FamilyName))
                                        {
                                            oldNameChangeAllowed = false;
                                            break;
                                        }

                                        foreach (oType type in family.Types)
                                        {
                                            if (type.Name.Equals(row.Cells[SBGlobalConstants.ColumnName_TypeName].Value.ToString()))
                                            {
                                                // Every type of the family is compared with the new
                                                // name, including the type being renamed. Entering a
                                                // type's current name therefore also reports it as
                                                // existing and skips that row.
                                                foreach(oType checkType in family.Types)
                                                {
                                                    if(checkType.Name.Equals(form.TexBoxValue.Text.Trim()))
                                                    {
                                                        MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageTypeNameExists"), family.FamilyName,
                                                            checkType.Name), CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                                                        oldNameChangeAllowed = false;
                                                    }
                                                }

                                                if (oldNameChangeAllowed)
                                                {
                                                    // The family prefix is set once per row, so all
                                                    // lines from one row share it.
                                                    if (string.IsNullOrWhiteSpace(oldFamilyNameBuffer))
                                                    {
                                                        oldFamilyNameBuffer = family.FamilyName;

                                                        if (rowsAlreadyAdded)
                                                        {
                                                            oldFamilyNameBuffer = "\n" + family.FamilyName;
                                                        }

                                                        rowsAlreadyAdded = true;
                                                    }

                                                    oldType.Add(type);
                                                }
                                            }
                                        }
                                        break;
                                    }

                                    // For example, the first row renames Door type A to "B" and
                                    // the second row renames Window type C to "B". The log then
                                    // reads "Door : A->B\nWindow : C->B".
                                    if(oldNameChangeAllowed)
                                    {
                                        for(int i=0; i < oldType.Count; i++)
                                        {
                                            if(i != oldType.Count - 1)
                                            {
                                                vorherigenamen = vorherigenamen + oldFamilyNameBuffer + " : " + oldType[i].Name + "->" + form.TexBoxValue.Text.Trim() + "\n";
                                            }
                                            else
                                            {
                                                vorherigenamen = vorherigenamen + oldFamilyNameBuffer + " : " + oldType[i].Name + "->" + form.TexBoxValue.Text.Trim();
                                            }
                                        }
                                        
                                        // The second pass performs the rename, again on the first
                                        // matching family only, because of the break below.
                                        foreach (oFamily family in families)
                                        {
                                            foreach (oType type in family.Types)
                                            {
                                                // The match uses the row's type-name cell, which
                                                // still holds the old name at this point.
                                                if (type.Name.Equals(row.Cells[SBGlobalConstants.ColumnName_TypeName].Value.ToString()))
                                                {
                                                    if (type.TypeStatus == null)
                                                    {
                                                        type.TypeStatus = new FamilyAndTypeInfo();
                                                    }
                                                    type.TypeStatus.action = ActionStatus.Modification;

                                                    // OldTypeName is a list, so repeated renames keep
                                                    // every earlier name in the order the renames
                                                    // happened.
                                                    if (type.TypeStatus.OldTypeName == null)
                                                    {
                                                        type.TypeStatus.OldTypeName = new List<string>();
                                                    }

                                                    type.TypeStatus.OldTypeName.Add(type.Name);

                                                    type.Name = form.TexBoxValue.Text.Trim();
                                                    // This append comes after the log text is built, so
                                                    // it does not change the log.
                                                    oldType.Add(type);
                                                }
                                            }

                                            // renamed is set only after a row has actually been
                                            // renamed. Rows that were all rejected leave the
                                            // description and the browser data untouched.
                                            DataManager.UpdateDataTableEntries(ref _dataTable, family, _document, UserFamilies, ref _currentDataGridRows);
                                            renamed = true;

                                            break;
                                        }
                                    }

                                }
                            }

                            if (renamed)
                            {
                                // When steps is zero, the description from the copy is cleared
                                // before this change is appended.
                                if(steps == 0)
                                {
                                    xmlInformDublicate.ModificationDescription = string.Empty;
                                }

                                string modificationMessage = string.Format(Ac.Mui.Localization.GetString("messageRenamedTypes"), CgTraderWeb.Functions.GetTimestampWithHoursAndMinutes(DateTime.Now, false), vorherigenamen);
                                xmlInformDublicate.ModificationDescription = xmlInformDublicate.ModificationDescription + "\n\n" + modificationMessage;

                                // The copy holding the rename log is handed to ReininBrowserData.
                                ReininBrowserData(null, xmlInformDublicate, false, true, true);
                            }

                            form.Dispose();
                        }
                        else
                        {
                            // An invalid name returns to the top of the loop and shows the dialog
                            // again.
                            continue;
                        }
                    }

                    // A dialog result other than OK reaches this break directly and ends the
                    // handler.
                    break;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds new type names from parameter values the user picks. Only parameters common to
        /// all selected families are offered, and each chosen value is wrapped in its own prefix
        /// and postfix in the chosen order.
        /// </summary>
        private void menuItemRenameTypeNameByConfiguration_Click(object sender, EventArgs e)
        {
            // Nothing happens when no grid cell is selected.
            if (dataGridView.SelectedCells != null && dataGridView.SelectedCells.Count > 0)
            {
                try
                {
                    //First select the sametypes
                    Dictionary<string, List<oType>> families = GetFamilyTypesFromSelectedCells();
                    // fPData maps each family key from GetFamilyTypesFromSelectedCells to that
                    // family's parameter list, sorted by ParameterName.
                    Dictionary<string, List<ParameterData>> fPData = new Dictionary<string, List<ParameterData>>();
                    //Collect all parameters from the types
                    if (families != null && families.Count > 0)
                    {
                        List<ParameterData> allParameters;
                        foreach (KeyValuePair<string, List<oType>> familyNameOType in families)
                        {
                            if (familyNameOType.Value != null && familyNameOType.Value.Count > 0)
                            {
                                allParameters = oTypeUtils.GetAllParametersFromFamilyTypes(familyNameOType.Value, true);
                                if (allParameters != null)
                                {
                                    try
                                    {
                                        // A failure while sorting or adding only leaves that
                                        // family out of the comparison below.
                                        allParameters = allParameters.OrderBy(x => x.ParameterName).ToList();
                                        fPData.Add(familyNameOType.Key, allParameters);
                                    }
                                    catch { }
                                }
                            }
                        }
                        List<ParameterData> commonParameter = null;
                        // With two or more families, only the common parameters are offered. With
                        // exactly one, its own list is used. With none, commonParameter stays null
                        // and the error message below is shown.
                        if (fPData != null && fPData.Count > 1)
                        {
                            //Compare if parameters contains in all types
                            commonParameter = ParameterDataUtils.CollectCommonParameters(fPData);
                        }
                        else if (fPData.Count == 1)
                        {
                            //If only one type selected, use the parameters from this one
                            commonParameter = fPData.ElementAt(0).Value;
                        }
                        if (commonParameter != null && commonParameter.Count > 0)
                        {
                            // The common list is sorted again by name, so the dialog lists
                            // parameters alphabetically however CollectCommonParameters orders
                            // them.
                            commonParameter = commonParameter.OrderBy(x => x.ParameterName).ToList();
                            List<ParameterInfo> parameterList = ParameterDataUtils.ConvertParameterDataToParameterInfo(commonParameter);

                            List<Revit.SmartBrowser.Forms.ParameterInfoRename> paramInfo = new List<Forms.ParameterInfoRename>();
                            foreach (ParameterInfo p in parameterList)
                            {
                                // Each parameter is wrapped for the dialog, with two empty strings
                                // passed as the first constructor arguments.
                                paramInfo.Add(new Revit.SmartBrowser.Forms.ParameterInfoRename("", "", p));
                            }

                            if (paramInfo != null && paramInfo.Count > 0)
                            {
                                Revit.SmartBrowser.Forms.FormNamingConfiguration configForm = new Revit.SmartBrowser.Forms.FormNamingConfiguration();
                                // AllParameters is assigned before InitializeData is called on the
                                // form.
                                configForm.AllParameters = paramInfo;
                                configForm.InitializeData();
                                if (configForm.ShowDialog() == DialogResult.OK)
                                {
                                    // An OK with no selected parameters changes nothing.
                                    if (configForm.SelectedParametersForNumbering != null && configForm.SelectedParametersForNumbering.Count > 0)
                                    {
                                        List<Revit.SmartBrowser.Forms.ParameterInfoRename> paramSelected = configForm.SelectedParametersForNumbering;

                                        XmlInformation xml = XMLInformationUtils.DublicateXMLInformation(_xmlController.XmlInformation);
                                        bool renamed = false;
                                        string typeNameChangeMessage = string.Empty;

                                        //Loop over types and rename each type
                                        foreach (KeyValuePair<string, List<oType>> familyTypesPair in families)
                                        {
                                            bool typesRenamed = false;
                                            // The dictionary key is compared with oFamily.Path,
                                            // and a key with no matching family is skipped.
                                            oFamily oFamily = UserFamilies.Family.Where(f => f.Path == familyTypesPair.Key).FirstOrDefault();
                                            if (oFamily != null)
                                            {
                                                //Loop over selected types
                                                foreach (oType selectedType in familyTypesPair.Value)
                                                {
                                                    // Selected types without parameters cannot produce a
                                                    // name and are skipped.
                                                    if (selectedType != null && selectedType.Parameters != null && selectedType.Parameters.Count > 0)
                                                    {
                                                        //Loop over typeparameter of selected type
                                                        //Compare names with the oFamily type
                                                        foreach (oType typeToRename in oFamily.Types)
                                                        {
                                                            // The type to rename is the family's type with the
                                                            // same name. Parameter values are read from
                                                            // selectedType, and only typeToRename is changed.
                                                            if (typeToRename != null && typeToRename.Name == selectedType.Name && typeToRename.Parameters != null && typeToRename.Parameters.Count > 0)
                                                            {
                                                                string newName = string.Empty;
                                                                //Loop over user selected parameters
                                                                foreach (Revit.SmartBrowser.Forms.ParameterInfoRename parameterInfoSort in paramSelected)
                                                                {
                                                                    // Parameters are applied in the dialog's selection
                                                                    // order, and any whose value is missing or blank add
                                                                    // nothing. For example, Width with prefix "W" and
                                                                    // Height with prefix "x" and postfix "mm" give
                                                                    // "W900x2100mm" if the value strings are "900" and
                                                                    // "2100".
                                                                    var planeTypeParameter = selectedType.Parameters.Where(pI => pI.isEqual(parameterInfoSort.ParameterInfo)).FirstOrDefault();
                                                                    if(planeTypeParameter != null && !string.IsNullOrWhiteSpace(planeTypeParameter.ParameterValue))
                                                                    {
                                                                        newName += parameterInfoSort.Prefix + ParameterDataUtils.GetParameterValueStringByProject(planeTypeParameter, _document, false) + parameterInfoSort.Postfix;
                                                                    }
                                                                }


                                                                // A type whose selected parameters are all blank
                                                                // keeps its name and status.
                                                                if(!string.IsNullOrWhiteSpace(newName))
                                                                {
                                                                    //Change name to new type name
                                                                    //If the Name alredy exest correct the name by adding a number
                                                                    if (selectedType.Name != newName)
                                                                    {
                                                                        // Only a name that differs from the current one is
                                                                        // passed to CorrectNameByAddingNumber against all
                                                                        // types of the family. An unchanged name is still
                                                                        // marked and logged, as "Old->Old".
                                                                        oTypeUtils.CorrectNameByAddingNumber(ref newName, oFamily.Types);
                                                                    }

                                                                    //Change Name in type
                                                                    if (typeToRename.TypeStatus == null)
                                                                    {
                                                                        typeToRename.TypeStatus = new FamilyAndTypeInfo();
                                                                    }
                                                                    typeToRename.TypeStatus.action = ActionStatus.Modification;
                                                                    if (typeToRename.TypeStatus.OldTypeName == null)
                                                                    {
                                                                        typeToRename.TypeStatus.OldTypeName = new List<string>();
                                                                    }
                                                                    // Each log line ends in "\n", so this message ends
                                                                    // with a newline.
                                                                    typeNameChangeMessage = typeNameChangeMessage + oFamily.FamilyName + " : " + typeToRename.Name + "->" + newName + "\n";
                                                                    typeToRename.TypeStatus.OldTypeName.Add(typeToRename.Name);
                                                                    typeToRename.Name = newName;
                                                                    typesRenamed = true;
                                                                    renamed = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // The grid is refreshed once per family, and only when
                                            // at least one of its types was renamed.
                                            if (typesRenamed)
                                            {
                                                DataManager.UpdateDataTableEntries(ref _dataTable, oFamily, _document, UserFamilies, ref _currentDataGridRows);
                                            }
                                        }

                                        if (renamed)
                                        {
                                            // When steps is zero, the description in the copy is
                                            // cleared before this change is appended.
                                            if (steps == 0)
                                            {
                                                xml.ModificationDescription = string.Empty;
                                            }

                                            string modificationMessage = string.Format(Ac.Mui.Localization.GetString("messageRenamedTypes"), CgTraderWeb.Functions.GetTimestampWithHoursAndMinutes(DateTime.Now, false), typeNameChangeMessage);
                                            xml.ModificationDescription = xml.ModificationDescription + "\n\n" + modificationMessage;

                                            ReininBrowserData(null, xml, false, true, true);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            //ShowMessage

                            MessageBox.Show(Ac.Mui.Localization.GetString("messageNoCommonParameters"), CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                catch (Exception ey)
                {
                    // Any exception in this handler is shown to the user with its message.
                    MessageBox.Show(ey.Message, CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
        }

        /// <summary>
        /// Renames the family of the first selected cell's row, marking it FamilyModification and
        /// keeping its old name. Other selected rows are not used.
        /// </summary>
        private void menuItemRenameFamilyName_Click(object sender, EventArgs e)
        {
            try
            {
                FormGetValue form = new FormGetValue(Ac.Mui.Localization.GetString("menuItemRenameFamilyName"), typeof(string));
                // The dialog is prefilled with the current family name of the first selected
                // cell's row.
                form.TexBoxValue.Text = dataGridView.SelectedCells[0].OwningRow.Cells[SBGlobalConstants.ColumnName_FamilyName].Value.ToString();
                while (true)
                {
                    form.ShowDialog();

                    // Cancel, or text that is empty after trimming, falls through to the break and
                    // ends the handler.
                    if (form.DialogResult == DialogResult.OK && !string.IsNullOrEmpty(form.TexBoxValue.Text.Trim()))
                    {
                        // Entering the unchanged name also ends the handler without any change or
                        // log entry.
                        if(!dataGridView.SelectedCells[0].OwningRow.Cells[SBGlobalConstants.ColumnName_FamilyName].Value.ToString().Equals(form.TexBoxValue.Text.Trim()))
                        {
                            if(FamilySymbolUtilities.CheckForValidName(form.TexBoxValue.Text.Trim(), true, Ac.Mui.Localization.GetString("messageEmptyName"), Ac.Mui.Localization.GetString("messageValidSymbols")))
                            {
                                // The family is found by the full path of the first selected row
                                // only.
                                IEnumerable<oFamily> families = UserFamilies.Family.Where(f => f.Path.Equals(dataGridView.SelectedCells[0].OwningRow.Cells[SBGlobalConstants.ColumnName_FullPath].Value.ToString()));

                                if (families != null && families.Count() > 0)
                                {
                                    XmlInformation xmlInformDublicate = XMLInformationUtils.DublicateXMLInformation(_xmlController.XmlInformation);
                                    // The log entry reads "OldName->NewName", with the old name
                                    // taken from the grid cell.
                                    string modifText = dataGridView.SelectedCells[0].OwningRow.Cells[SBGlobalConstants.ColumnName_FamilyName].Value.ToString() + "->" + form.TexBoxValue.Text.Trim();
                                    string modificationMessage2 = string.Format(Ac.Mui.Localization.GetString("messageFamilyRenamed"), CgTraderWeb.Functions.GetTimestampWithHoursAndMinutes(DateTime.Now, false), modifText);

                                    // When steps is zero, the description in the copy is cleared
                                    // before the entry is appended.
                                    if(steps == 0)
                                    {
                                        xmlInformDublicate.ModificationDescription = string.Empty;
                                    }

                                    xmlInformDublicate.ModificationDescription = xmlInformDublicate.ModificationDescription + "\n\n" + modificationMessage2;



                                    // Every family with that path is renamed, whereas the type
                                    // handlers use only the first match.
                                    foreach(oFamily family in families)
                                    {
                                        if (family.FamilyStatus == null)
                                        {
                                            // FamilyStatus is created on first use, and an
                                            // existing one keeps its other fields.
                                            family.FamilyStatus = new FamilyAndTypeInfo();
                                        }
                                        family.FamilyStatus.action = ActionStatus.FamilyModification;
                                        if(family.FamilyStatus.OldFamilyName == null)
                                        {
                                            family.FamilyStatus.OldFamilyName = new List<string>();
                                        }
                                        // OldFamilyName collects each earlier name in order, so a
                                        // family renamed twice keeps both previous names.
                                        family.FamilyStatus.OldFamilyName.Add(family.FamilyName);
                                        family.FamilyName = form.TexBoxValue.Text.Trim();
                                        
                                        // Each renamed family's grid rows are refreshed right
                                        // after its name changes.
                                        DataManager.UpdateDataTableEntries(ref _dataTable, family, _document, UserFamilies, ref _currentDataGridRows);
                                    }

                                    // The browser is reloaded with the copy that holds the rename
                                    // log.
                                    ReininBrowserData(null, xmlInformDublicate, false, true, true);
                                }

                                form.Dispose();
                            }
                            else
                            {
                                // An invalid name returns to the top of the loop and shows the
                                // dialog again with the text kept.
                                continue;
                            }
                        }
                    }

                    // Any path that does not continue ends here, including after a successful
                    // rename.
                    break;
                }
            }
            catch (Exception ex)
            {
            }
        }



        #endregion

    }
}
