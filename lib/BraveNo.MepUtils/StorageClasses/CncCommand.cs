namespace BraveNo.MepUtils.StorageClasses
{
    /// <summary>
    /// A machining command stored with a CNC element; no command is named yet by the callers.
    /// </summary>
    public enum CncCommand
    {
    }
}
