namespace BraveNo.Global
{
    /// <summary>
    /// Why a configuration is looked up for an element: to preview the read elements (missing
    /// rules are then created and flagged for review) or to insert openings.
    /// </summary>
    public enum PerformAction
    {
        Insert = 0,
        Preview = 1
    }
}
