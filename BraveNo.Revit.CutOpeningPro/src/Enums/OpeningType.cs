namespace BraveNo.Revit.CutOpeningPro.Enums
{
    /// <summary>
    /// Only Exported means the opening was read back from the graphics XML. New and Added both
    /// stand for openings not yet written.
    /// </summary>
    public enum OpeningType
    {
        /// <summary>
        /// Added to model. Not written to DWG
        /// </summary>
        New = 0,
        /// <summary>
        /// Added to model. Not written to DWG
        /// </summary>
        Added = 1,
        /// <summary>
        /// Readed from GraphicsXML. Represents already exported opening
        /// </summary>
        Exported = 2
    }
}
