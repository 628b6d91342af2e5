using System.IO;
using System.Windows.Forms;

namespace BraveNo.Revit.Extentions.Utilities
{
    /// <summary>
    /// File choosing dialogs.
    /// </summary>
    public static class BrowseUtilities
    {
        /// <summary>
        /// Lets the user choose a file, starting at initialPath; the chosen path, or initialPath
        /// when the dialog is cancelled; an empty title keeps the dialog's own.
        /// </summary>
        public static string BrowseForFilePath(string initialPath, string filter, bool multiselect, bool checkFileExists, string title = "")
        {
            using (var dialog = new OpenFileDialog { Filter = filter, Multiselect = multiselect, CheckFileExists = checkFileExists })
            {
                if (!string.IsNullOrEmpty(title))
                    dialog.Title = title;
                if (!string.IsNullOrWhiteSpace(initialPath))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(initialPath);
                    dialog.FileName = Path.GetFileName(initialPath);
                }
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : initialPath;
            }
        }
    }
}
