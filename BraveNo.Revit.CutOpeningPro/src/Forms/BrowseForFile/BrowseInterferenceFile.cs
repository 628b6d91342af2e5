using System.Windows;
using System.Windows.Controls;
using Localization = Ac.Mui.Localization;

namespace BraveNo.Revit.CutOpeningPro.Forms.BrowseForFile
{
    /// <summary>
    /// Picks the interference report file (FileFilter); closes with DialogResult true and the
    /// chosen path in FilePath once an existing file is given.
    /// </summary>
    public class BrowseInterferenceFile : Window
    {
        private readonly Label _header = new Label();
        private readonly TextBox _path = new TextBox { Margin = new Thickness(5), MinWidth = 380 };

        public BrowseInterferenceFile()
        {
            Title = Localization.GetString("buttonBrowse", "Browse");
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;

            var browse = new Button { Content = Localization.GetString("buttonBrowse", "Browse"), MinWidth = 75, Margin = new Thickness(5) };
            browse.Click += (s, e) => Browse();
            var ok = new Button { Content = Localization.GetString("buttonOk", "OK"), IsDefault = true, MinWidth = 75, Margin = new Thickness(5) };
            ok.Click += (s, e) => Accept();
            var cancel = new Button { Content = Localization.GetString("buttonCancel", "Cancel"), IsCancel = true, MinWidth = 75, Margin = new Thickness(5) };

            var file = new StackPanel { Orientation = Orientation.Horizontal };
            file.Children.Add(_path);
            file.Children.Add(browse);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel { Margin = new Thickness(5) };
            panel.Children.Add(_header);
            panel.Children.Add(file);
            panel.Children.Add(buttons);
            Content = panel;
        }

        public string FileFilter { get; set; }

        public string HeaderForFileSelection
        {
            get { return _header.Content as string; }
            set { _header.Content = value; }
        }

        public string FilePath { get; private set; }

        private void Browse()
        {
            _path.Text = BraveNo.Revit.Extentions.Utilities.BrowseUtilities.BrowseForFilePath(_path.Text, FileFilter, false, true);
        }

        private void Accept()
        {
            if (System.IO.File.Exists(_path.Text))
            {
                FilePath = _path.Text;
                DialogResult = true;
            }
        }
    }
}
