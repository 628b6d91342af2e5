using System;
using System.Windows.Forms;

namespace BelvaTro.Revit.SmartBrowser.Forms
{
    /// <summary>
    /// The host's main window as an owner for the add-in's forms.
    /// </summary>
    public class FormWrapper : IWin32Window
    {
        public IntPtr Handle { get; } = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
    }
}
