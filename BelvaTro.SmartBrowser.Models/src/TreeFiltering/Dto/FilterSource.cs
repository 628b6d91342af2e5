namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Dto {
    /// <summary>
    /// Whether a tree level is one of the predefined ones or groups by a type parameter's value.
    /// </summary>
    public enum FilterSource {
        System,
        FamilyParameterValue
    }
}
