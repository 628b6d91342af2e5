using System.Windows.Forms;

namespace BraveNo.Revit.Extentions.Utilities
{
    /// <summary>
    /// A form that opens its help page on F1.
    /// </summary>
    public interface F1Help
    {
        void OpenHelp(object sender, HelpEventArgs hlpevent);
    }
}
