using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraveNo.Revit.WPFStyles.Forms
{
    /// <summary>
    /// Shows a failure to report: what was being done, the add-in and host versions and the
    /// exception with its stack, in a text the user can copy.
    /// </summary>
    public class FormReportIssue : Form
    {
        public FormReportIssue(Exception exception, string action, string appName, string appVersion, string hostVersion)
        {
            Text = action;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(600, 400);
            Controls.Add(new TextBox
            {
                Name = "textBoxIssue", Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both,
                Text = string.Join(Environment.NewLine, action, appName, appVersion, hostVersion, "", exception?.ToString())
            });
        }
    }
}
