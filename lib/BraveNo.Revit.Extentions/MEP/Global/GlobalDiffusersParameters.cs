namespace BraveNo.Revit.Extentions.MEP.Global
{
    /// <summary>
    /// Names of the parameters that diffuser families carry.
    /// </summary>
    public static class GlobalDiffusersParameters
    {
        /// <summary>
        /// The family parameter that holds the diffuser's performance chart as a (trimmed) formula.
        /// </summary>
        public static string chartReaderConfiguration = "ChartReaderConfiguration";
    }
}
