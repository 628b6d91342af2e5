namespace BraveNo.ElementUtils
{
    using Autodesk.Revit.DB;
    
    /// <summary>
    /// Extension setters for filled region types; they change the document, so calls need an open
    /// transaction.
    /// </summary>
    public static class FilledRegionExtensions
    {
        /// <summary>
        /// Set color of filled region type.
        /// </summary>
        /// <param name="frt">Filled region type to set color.</param>
        /// <param name="color">Color to set.</param>
        public static void SetColor(this Autodesk.Revit.DB.FilledRegionType frt, Autodesk.Revit.DB.Color color)
        {
            // The background colour applies only when a background pattern is set; this leaves the
            // pattern unchanged.
            frt.BackgroundPatternColor = color;
        }


        /// <summary>
        /// Set fill pattern id of filled region type.
        /// </summary>
        /// <param name="frt">Filled region type to set pattern id.</param>
        /// <param name="id">Id of FillPattern in Solid/FillPattern class.</param>
        public static void SetFillPatternId(this Autodesk.Revit.DB.FilledRegionType frt, Autodesk.Revit.DB.ElementId id)
        {
            // The id should point to a FillPatternElement; the foreground pattern is left
            // unchanged.
            frt.BackgroundPatternId = id;
        }


        /// <summary>
        /// Set foreground color of filled region type.
        /// </summary>
        /// <param name="frtForegroundPatternColor">Filled region type to set foreground color.</param>
        /// <param name="color">Color to set.</param>
        public static void SetForegroundColor(this Autodesk.Revit.DB.FilledRegionType frtForegroundPatternColor, Autodesk.Revit.DB.Color color)
        {
            frtForegroundPatternColor.ForegroundPatternColor = color;
        }


        /// <summary>
        /// Set foreground fill pattern id of filled region type.
        /// </summary>
        /// <param name="frtForegroundPatternId">Filled region type to set foreground fill pattern id.</param>
        /// <param name="id">Id of FillPattern in Solid/FillPattern class.</param>
        public static void SetForegroundFillPatternId(this Autodesk.Revit.DB.FilledRegionType frtForegroundPatternId, Autodesk.Revit.DB.ElementId id)
        {
            // Foreground and background are set separately, so a caller that wants both must call
            // both methods.
            frtForegroundPatternId.ForegroundPatternId = id;
        }

    }

}
