using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ac21.T4RDock.Mui;

namespace DranoVio.UI.Views
{
    /// <summary>
    /// The dock's About box: title, version, copyright and company from the dock assembly's
    /// attributes.
    /// </summary>
    public class FormAboutBox : Form
    {
        public FormAboutBox()
        {
            Assembly assembly = typeof(FormAboutBox).Assembly;
            string title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
            Text = MuiHelper.TranslateText("labelAbout", "About") + " " + title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 150);

            var text = new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                Text = string.Join("\n", title,
                    MuiHelper.TranslateText("labelVersion", "Version") + " " + assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version,
                    assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright,
                    assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company)
            };
            var ok = new Button { Text = MuiHelper.TranslateText("buttonOk", "OK"), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            ok.Click += (s, e) => Close();
            Controls.Add(text);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
