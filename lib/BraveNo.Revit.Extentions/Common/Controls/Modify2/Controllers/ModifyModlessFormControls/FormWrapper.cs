using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace BraveNo.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls
{
    /// <summary>
    /// The host's main window as the owner of a modeless form.
    /// </summary>
    public class FormWrapper : IWin32Window
    {
        public FormWrapper() : this(Process.GetCurrentProcess().MainWindowHandle)
        {
        }

        public FormWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
