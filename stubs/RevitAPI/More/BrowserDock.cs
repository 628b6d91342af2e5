// Stand-in for the host's API (RevitAPI): members the dockable family browser (012) calls.
namespace Autodesk.Revit.DB
{
    public partial class SaveOptions
    {
        /// <summary>The view whose image is the file's preview.</summary>
        public ElementId PreviewViewId { get; set; }
    }
}
