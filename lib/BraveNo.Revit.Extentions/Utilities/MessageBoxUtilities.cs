using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Ac.Mui;

namespace BraveNo.Revit.Extentions.Utilities
{
    /// <summary>
    /// Message boxes of the add-ins.
    /// </summary>
    public static class MessageBoxUtilities
    {
        /// <summary>
        /// Shows the Mui text of the key, from the calling add-in's table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult ShowMessage(string messageKey, MessageBoxIcon icon = MessageBoxIcon.Information)
        {
            return ShowText(Localization.GetString(Assembly.GetCallingAssembly(), messageKey, ""), icon);
        }

        /// <summary>
        /// Shows a text already translated; the window flags of the host's editor change nothing here.
        /// </summary>
        public static DialogResult ShowMessage1(string text, MessageBoxIcon icon = MessageBoxIcon.Information,
            bool canclosingByEditor = false, bool setForegroundDWG = false)
        {
            return ShowText(text, icon);
        }

        public static DialogResult ShowText(string text, MessageBoxIcon icon = MessageBoxIcon.Information)
        {
            return MessageBox.Show(text ?? "", "", MessageBoxButtons.OK, icon);
        }
    }
}
