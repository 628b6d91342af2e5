using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Localization = Ac.Mui.Localization;

namespace BraveNo.CommonControls.UI.GetValueViews
{
    /// <summary>
    /// A small dialog asking for one text value. OK refuses a name in ReservedNames and, with
    /// CheckIsValidFileName, a text that is no valid file name.
    /// </summary>
    public class GetValue : Window
    {
        public Label labelValue { get; } = new Label();
        public TextBox tbValue { get; } = new TextBox { Margin = new Thickness(5), MinWidth = 280 };

        public List<string> ReservedNames { get; set; } = new List<string>();
        public bool CheckIsValidFileName { get; set; }

        public string UserValue => tbValue.Text;

        /// <param name="selectValueOnLoad">The text is selected when the dialog opens.</param>
        public GetValue(bool selectValueOnLoad)
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            var ok = new Button { Content = Localization.GetString("buttonOk", "OK"), IsDefault = true, MinWidth = 75, Margin = new Thickness(5) };
            var cancel = new Button { Content = Localization.GetString("buttonCancel", "Cancel"), IsCancel = true, MinWidth = 75, Margin = new Thickness(5) };
            ok.Click += (s, e) => Confirm();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel { Margin = new Thickness(5) };
            panel.Children.Add(labelValue);
            panel.Children.Add(tbValue);
            panel.Children.Add(buttons);
            Content = panel;
            Loaded += (s, e) =>
            {
                tbValue.Focus();
                if (selectValueOnLoad)
                {
                    tbValue.SelectAll();
                }
            };
        }

        private void Confirm()
        {
            string value = tbValue.Text;
            if (CheckIsValidFileName && (string.IsNullOrWhiteSpace(value) || value.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0))
            {
                MessageBox.Show(this, Localization.GetString("messageInvalidFileName", "The name is not a valid file name."), Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (ReservedNames?.Any(x => string.Equals(x, value, System.StringComparison.OrdinalIgnoreCase)) == true)
            {
                MessageBox.Show(this, Localization.GetString("messageNameAlreadyExists", "The name already exists."), Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            DialogResult = true;
        }
    }
}
