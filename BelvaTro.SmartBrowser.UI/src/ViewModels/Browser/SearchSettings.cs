namespace BelvaTro.SmartBrowser.UI.ViewModels.Browser
{
    /// <summary>
    /// Where a family search looks: the whole library or the selected tree branches.
    /// </summary>
    public class SearchSettings
    {
        public bool SearchInAllCatalogs { get; set; } = true;
    }
}
