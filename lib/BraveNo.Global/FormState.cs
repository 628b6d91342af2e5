namespace BraveNo.Global
{
    /// <summary>
    /// The mode a data form is opened in.
    /// </summary>
    public enum FormState
    {
        New,
        Add,
        Create,
        Edit,
        Save,
        ReadOnly,
        DetailsOnly,
        CouldEditOnlyViaSaveFunction,
    }
}
