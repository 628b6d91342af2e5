using System;
using System.IO;
using System.Windows.Forms;

namespace BraveNo.Revit.Extentions.Common.Forms
{
    /// <summary>
    /// The chosen file's path with a browse button. The button raises SelectNewFileExternalEvent
    /// when the form chooses the file itself; otherwise it opens a file dialog (Filter) and raises
    /// AfterSelect once a file is chosen.
    /// </summary>
    public class UCSelectedFile : UserControl
    {
        public TextBox textBoxFilePath = new TextBox { Dock = DockStyle.Fill, ReadOnly = true };
        public Button buttonSelectNewFile = new Button { Dock = DockStyle.Right, AutoSize = true, Text = "..." };

        public event EventHandler SelectNewFileExternalEvent;
        public event EventHandler AfterSelect;

        public UCSelectedFile()
        {
            Controls.Add(textBoxFilePath);
            Controls.Add(buttonSelectNewFile);
            Height = textBoxFilePath.Height + 6;
            buttonSelectNewFile.Click += ButtonSelectNewFile_Click;
        }

        public string Filter { get; set; } = "";

        public string SelectedPath
        {
            get { return textBoxFilePath.Text; }
            set { textBoxFilePath.Text = value; }
        }

        public void SetInitialPath(string path)
        {
            SelectedPath = path ?? "";
        }

        private void ButtonSelectNewFile_Click(object sender, EventArgs e)
        {
            if (SelectNewFileExternalEvent != null)
            {
                SelectNewFileExternalEvent(this, e);
                return;
            }
            using (var dialog = new OpenFileDialog { Filter = Filter, FileName = SelectedPath })
            {
                if (File.Exists(SelectedPath))
                    dialog.InitialDirectory = Path.GetDirectoryName(SelectedPath);
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                SelectedPath = dialog.FileName;
                AfterSelect?.Invoke(this, e);
            }
        }
    }
}
