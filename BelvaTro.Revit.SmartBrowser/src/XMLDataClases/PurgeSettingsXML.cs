namespace BelvaTro.Revit.SmartBrowser.XMLDataClases
{
    /// <summary>
    /// What a purge deletes from a family, kept between runs in PurgeSettings.xml.
    /// </summary>
    public class PurgeSettingsXML
    {
        public bool Materials { get; set; } = true;
        public bool FillPatterns { get; set; } = true;
        public bool LinePatterns { get; set; } = true;
        public bool SubCategories { get; set; }
        /// <summary>
        /// Keep what an element of the family uses.
        /// </summary>
        public bool DeleteUnusedItems { get; set; } = true;
    }
}
