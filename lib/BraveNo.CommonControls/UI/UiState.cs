namespace BraveNo.CommonControls.UI
{
    /// <summary>
    /// Whether a view is waiting for its data.
    /// </summary>
    public enum UiState
    {
        Loaded,
        Busy
    }
}
