namespace BelvaTro.SmartBrowser.Models.FamilyLibrary
{
    /// <summary>
    /// What a modification job does to a family, type or parameter.
    /// </summary>
    public enum ActionStatus
    {
        None,
        OK,
        Modification,
        FamilyModification,
        Delete,
        newType,
        addNewParameter,
        replaceParam,
        replaceParameter,
        replaceParameterWithNames,
        rebindParam,
        detectNewSharedParam,
        detectNewCommonParam,
        tieSortParametersToOtherParameters,
        CreateFormula,
        RemoveFormula,
        ReplaceValueFromFormulaOfType,
    }
}
