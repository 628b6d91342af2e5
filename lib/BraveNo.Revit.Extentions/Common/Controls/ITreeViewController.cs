namespace BraveNo.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Builds a tree of rows.
    /// </summary>
    public interface ITreeViewController
    {
        void UpdateTree();
    }
}
