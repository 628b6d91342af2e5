namespace BelvaTro.SmartBrowser.Models.BrowserSettings
{
    /// <summary>
    /// Where the browser takes its libraries from.
    /// </summary>
    public enum BrowserLibraryType
    {
        Local,
        Company,
        External
    }

    /// <summary>
    /// The browser's choice of library source.
    /// </summary>
    public class BrowserLibraryLocation
    {
        public BrowserLibraryType BrowserLibraryType { get; set; } = BrowserLibraryType.Local;
    }
}
