using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    public static class FamilyVersionUpgrade
    {
        /// <summary>
        /// Save options whose preview is the family's active view.
        /// </summary>
        public static SaveOptions SetPreviewImageForSaveOptions(Document doc)
        {
            SaveOptions options = new SaveOptions();
            if (doc?.ActiveView != null)
            {
                options.PreviewViewId = doc.ActiveView.Id;
            }
            return options;
        }
    }
}
