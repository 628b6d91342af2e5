namespace BraveNo.Revit.Extentions.BIDGUI.Interfaces
{
    /// <summary>
    /// Builds a grid's tree (nodes and the rows under each) in place of the default grouping tree.
    /// </summary>
    public interface IBidDataTreeViewController
    {
        void UpdateTree();
    }
}
