using System.IO;
using System.Windows.Forms;

namespace BraveNo.Revit.Extentions.Utilities
{
    /// <summary>
    /// Checks names the user gives to files (configurations are saved under their names).
    /// </summary>
    public static class FileNameUtils
    {
        /// <summary>
        /// A name that is not blank and has no character a file name cannot hold; with showMessage
        /// the user is told when it is not.
        /// </summary>
        public static bool IsFileNameValid(string fileName, bool showMessage)
        {
            bool valid = !string.IsNullOrWhiteSpace(fileName) && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
            if (!valid && showMessage)
            {
                MessageBoxUtilities.ShowText(Ac.Mui.Localization.GetString("messageInvalidFileName", "The name is not a valid file name."), MessageBoxIcon.Warning);
            }
            return valid;
        }
    }
}
