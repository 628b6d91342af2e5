using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BraveNo.CommonControls.UI.TreeConfiguration.Classes;
using BraveNo.ElementExtentions;
using BraveNo.Repository.Configuration;
using Localization = Ac.Mui.Localization;

namespace BraveNo.CommonControls.UI.TreeConfiguration
{
    /// <summary>
    /// The configuration window: the configurations with save, save as, rename, delete and
    /// folder buttons; the tree of settings nodes; the pages of the selected node, each shown by
    /// the data template of its type (merged into Resources by the tool).
    /// </summary>
    public class TreeConfigMainWindow : Window
    {
        public ComboBox cbConfigsA { get; } = new ComboBox { MinWidth = 200, Margin = new Thickness(3) };
        public Button btSaveA { get; } = NewButton("buttonSave", "Save");
        public Button btSaveAsA { get; } = NewButton("buttonSaveAs", "Save As");
        public Button btRenameA { get; } = NewButton("buttonRename", "Rename");
        public Button btDeleteA { get; } = NewButton("buttonDelete", "Delete");
        public Button btConfigure { get; } = NewButton("cPathConfiguration", "Folder");
        public Button buttonOk { get; } = NewButton("buttonOk", "OK");
        public Button buttonCancel { get; } = NewButton("buttonCancel", "Cancel");
        public TreeView treeView { get; } = new TreeView { MinWidth = 220, Margin = new Thickness(3) };
        public TabControl tabControl { get; } = new TabControl { Margin = new Thickness(3) };

        public DocumentContainer DocHolder { get; set; }
        public string HelpUrl { get; set; }

        public TreeConfigMainWindow()
        {
            btConfigure.Visibility = Visibility.Collapsed;
            buttonOk.IsDefault = true;
            buttonCancel.IsCancel = true;
            buttonOk.Click += (s, e) => DialogResult = true;

            var configs = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var c in new UIElement[] { cbConfigsA, btSaveA, btSaveAsA, btRenameA, btDeleteA, btConfigure })
                configs.Children.Add(c);

            var nodeTemplate = new DataTemplate();
            var caption = new FrameworkElementFactory(typeof(TextBlock));
            caption.SetBinding(TextBlock.TextProperty, new Binding(nameof(TreeViewNodeProvider.Caption)));
            nodeTemplate.VisualTree = caption;
            treeView.ItemTemplate = nodeTemplate;
            treeView.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(TreeWindowVM.TreeNodes)));
            treeView.SelectedItemChanged += (s, e) => tabControl.ItemsSource = (e.NewValue as TreeViewNodeProvider)?.TabsProvider;
            tabControl.DisplayMemberPath = nameof(TreeViewTabProviderBase.DisplayName);
            tabControl.SelectionChanged += (s, e) =>
            {
                if (tabControl.SelectedIndex < 0 && tabControl.Items.Count > 0) tabControl.SelectedIndex = 0;
            };

            var body = new Grid();
            body.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            body.ColumnDefinitions.Add(new ColumnDefinition());
            body.Children.Add(treeView);
            Grid.SetColumn(tabControl, 1);
            body.Children.Add(tabControl);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(buttonOk);
            buttons.Children.Add(buttonCancel);

            var root = new DockPanel();
            DockPanel.SetDock(configs, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(configs);
            root.Children.Add(buttons);
            root.Children.Add(body);
            Content = root;
        }

        /// <summary>
        /// Shows the tree of the configuration.
        /// </summary>
        public void BindCurrentConfig(TreeWindowVM config)
        {
            DataContext = config;
            tabControl.ItemsSource = null;
        }

        private static Button NewButton(string key, string text)
        {
            return new Button { Content = Localization.GetString(key, text), MinWidth = 75, Margin = new Thickness(3) };
        }
    }

    /// <summary>
    /// Opens one configuration window a key at a time; WasAlreadyOpened tells that a window of the
    /// key is open already (and no new one is made).
    /// </summary>
    public class TMainWindow2Shower<T>
    {
        private static readonly HashSet<string> OpenKeys = new HashSet<string>();

        public TMainWindow2Shower(string key)
        {
            lock (OpenKeys)
            {
                WasAlreadyOpened = !OpenKeys.Add(key);
            }
            if (WasAlreadyOpened) return;
            Form = new TreeConfigMainWindow();
            Form.buttonOk.Click += (s, e) => ConfigManager?.SaveAndSetDefaultConfig();
            Form.Closed += (s, e) =>
            {
                lock (OpenKeys)
                {
                    OpenKeys.Remove(key);
                }
            };
        }

        public bool WasAlreadyOpened { get; }

        public TreeConfigMainWindow Form { get; }

        public IConfigManagerVM<T> ConfigManager { get; set; }
    }
}

namespace BraveNo.CommonControls.UI.TreeConfiguration.Configuration
{
    /// <summary>
    /// Base of a tool's configuration manager: the window, its configurations box and the folder
    /// the configurations are kept in.
    /// </summary>
    public class ConfigManagerBase
    {
        protected readonly Autodesk.Revit.DB.Document _doc;
        // The window and its box are kept as object, so the class (and its statics) loads without WPF.
        private readonly object _window;
        private object _configsBox;
        protected string _defaultConfigName;

        public ConfigManagerBase(Autodesk.Revit.DB.Document doc, TreeConfigMainWindow form)
        {
            _doc = doc;
            _window = form;
            cbConfigs = form?.cbConfigsA;
        }

        protected TreeConfigMainWindow _form => (TreeConfigMainWindow)_window;

        protected ComboBox cbConfigs
        {
            get => (ComboBox)_configsBox;
            set => _configsBox = value;
        }

        public string PathToConfigs { get; set; }

        /// <summary>
        /// Deletes the file of the configuration (its name without spaces, .xml).
        /// </summary>
        protected void DeleteFile(string configurationName)
        {
            string path = Path.Combine(PathToConfigs ?? string.Empty, (configurationName ?? string.Empty).Replace(" ", "") + ".xml");
            if (File.Exists(path)) File.Delete(path);
        }
    }
}
