using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;

namespace BraveNo.ElementExtentions
{
    public static class FamilySymbolUtilities
    {
        private static readonly char[] InvalidCharacters = @"\:{}[]|;<>?`~".ToCharArray();

        /// <summary>
        /// True for a non-blank type name without the characters the host refuses that no type of
        /// the family has yet.
        /// </summary>
        public static bool IsFamilyTypeNameValid(string name, Family family)
        {
            return CheckForValidName(name, false, null, null)
                && !family.GetFamilySymbolIds().Select(x => family.Document.GetElement(x)?.Name).Contains(name);
        }

        /// <summary>
        /// True for a non-blank name without the characters the host refuses; otherwise false,
        /// after showing the matching message when showMessage.
        /// </summary>
        public static bool CheckForValidName(string name, bool showMessage, string emptyNameMessage, string invalidSymbolsMessage)
        {
            string message = null;
            if (string.IsNullOrWhiteSpace(name))
            {
                message = emptyNameMessage;
            }
            else if (name.IndexOfAny(InvalidCharacters) >= 0)
            {
                message = invalidSymbolsMessage;
            }
            if (message == null)
            {
                return true;
            }
            if (showMessage)
            {
                MessageBox.Show(message);
            }
            return false;
        }
    }
}
