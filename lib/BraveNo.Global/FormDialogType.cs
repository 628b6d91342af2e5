namespace BraveNo.Global
{
    /// <summary>
    /// How a form is shown: modal (the caller waits and owns the transaction) or modeless.
    /// </summary>
    public enum FormDialogType
    {
        Modal,
        Modeless,
    }
}
