namespace BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete
{
    /// <summary>
    /// The older location file (XMLDataLocationFile.xml), read only to migrate it.
    /// </summary>
    public class XMLLocation
    {
        public bool FromUserLocations { get; set; }
    }
}
