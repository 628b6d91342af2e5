/*
 * Bundles ten lists of ParameterData, one for each kind of change to a family's parameters. They
 * cover shared and family parameters to create; parameters to remove, rename, modify, replace or
 * lock; formulas to remove or add; and changed values. The empty constructor leaves every list
 * null, so a reader must check a list before iterating it. The full constructor stores the
 * caller's list references as given.
 */
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using System.Collections.Generic;

namespace BelvaTro.Revit.SmartBrowser.ParameterUtils
{
    public class FamilyParameterData
    {
        public List<ParameterData> sharedParametersForCreation;
        public List<ParameterData> familyParametersForCreation;
        public List<ParameterData> parametersForFormulaRemove;
        public List<ParameterData> parametersForFormulaAdd;
        public List<ParameterData> parametersForRemove;
        public List<ParameterData> parametersChangedValue;
        public List<ParameterData> parametersForRename;
        public List<ParameterData> parametersForModification;
        public List<ParameterData> parametersForReplace;
        public List<ParameterData> parametersForLock;
        public FamilyParameterData()
        {
        }
        /// <summary>
        /// The arguments come in a different order from the fields. Removal, changed value, rename
        /// and modification follow the two creation lists, and the formula lists come after
        /// modification, before replace and lock.
        /// </summary>
        public FamilyParameterData(List<ParameterData> sharedParametersForCreation,
            List<ParameterData> familyParametersForCreation, List<ParameterData> parametersForRemove,
            List<ParameterData> parametersChangedValue, List<ParameterData> parametersForRename,
            List<ParameterData> parametersForModification, List<ParameterData> parametersForFormulaRemove,
            List<ParameterData> parametersForFormulaAdd, List<ParameterData> parametersForReplace, List<ParameterData> parametersForLock)
        {
            this.sharedParametersForCreation = sharedParametersForCreation;
            this.familyParametersForCreation = familyParametersForCreation;
            this.parametersForRemove = parametersForRemove;
            this.parametersChangedValue = parametersChangedValue;
            this.parametersForRename = parametersForRename;
            this.parametersForModification = parametersForModification;
            this.parametersForFormulaRemove = parametersForFormulaRemove;
            this.parametersForFormulaAdd = parametersForFormulaAdd;
            this.parametersForReplace = parametersForReplace;
            this.parametersForLock = parametersForLock;
        }
    }
}
