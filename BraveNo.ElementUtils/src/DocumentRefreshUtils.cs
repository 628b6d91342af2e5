using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BraveNo.ElementUtils
{
    public static class DocumentRefreshUtils
    {
        public static void RegenerateDocument(this Document document)
        {
            document?.Regenerate();
        }

        public static void RegenerateDocument(UIApplication uiApp)
        {
            RegenerateDocument(uiApp?.ActiveUIDocument?.Document);
        }

        /// <summary>
        /// Regenerates the document and redraws its active view.
        /// </summary>
        public static void RegenerateWithRefreshActiveView(UIDocument uiDocument)
        {
            if (uiDocument == null)
            {
                return;
            }
            RegenerateDocument(uiDocument.Document);
            uiDocument.RefreshActiveView();
        }
    }
}
