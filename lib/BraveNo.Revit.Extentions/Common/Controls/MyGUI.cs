using System.Windows.Forms;

namespace BraveNo.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Placement of the add-ins' forms.
    /// </summary>
    public static class MyGUI
    {
        /// <summary>
        /// Puts the form at the mouse pointer, kept on the screen the pointer is on.
        /// </summary>
        public static void SetFormLocationByMouse(Form form)
        {
            form.StartPosition = FormStartPosition.Manual;
            var area = Screen.FromPoint(Cursor.Position).WorkingArea;
            form.Location = new System.Drawing.Point(
                System.Math.Max(area.Left, System.Math.Min(Cursor.Position.X, area.Right - form.Width)),
                System.Math.Max(area.Top, System.Math.Min(Cursor.Position.Y, area.Bottom - form.Height)));
        }
    }
}
