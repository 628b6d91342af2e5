namespace BraveNo.Revit.CutOpeningPro.OpeningUtils
{
    /// <summary>
    /// Joinery type after join openings
    /// </summary>
    public enum JoineryType
    {
        /// <summary>
        /// Join openings without joinery
        /// </summary>
        None,

        /// <summary>
        /// Join openings with auto joinery
        /// </summary>
        Auto,

        /// <summary>
        /// Join openings with auto structural joinery
        /// </summary>
        AutoStruct
    }
}
