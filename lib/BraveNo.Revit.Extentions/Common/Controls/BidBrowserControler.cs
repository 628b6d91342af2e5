namespace BraveNo.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The controller a browser grid is initialised with; each browser derives its own.
    /// </summary>
    public class BidBrowserControler
    {
    }
}
