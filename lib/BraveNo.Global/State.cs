namespace BraveNo.Global
{
    /// <summary>
    /// The step of a two-step toggle (a converter's first forward and back conversions).
    /// </summary>
    public enum State
    {
        None,
        ToggleFirstStatus,
        ToggleSecondStatus,
    }
}
