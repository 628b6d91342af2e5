namespace BelvaTro.SmartBrowser.Models.FamilyLibrary
{
    /// <summary>
    /// The shared parameter that a replaced parameter becomes; the grid's one replacement (by the
    /// family's own parameter) gives none, so nothing of it is read yet.
    /// </summary>
    public class SharedParametersSettings
    {
    }
}
