using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryPath.Model;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryPath.ModelView;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Revit.WPFStyles.Base;
using Localization = Ac.Mui.Localization;

namespace BraveNo.CommonControls.UI.RepositoriesUI.RepositoryPath.Model
{
    /// <summary>
    /// The folder a tool keeps its configurations in, as the user chose it.
    /// </summary>
    [XmlRoot("PathConfiguration")]
    public class ConfigurationPathConfig
    {
        public string Path { get; set; }

        /// <summary>
        /// The folder used while the user has chosen none.
        /// </summary>
        [XmlIgnore]
        public string DefaultPath { get; set; }

        public string GetPath() => string.IsNullOrWhiteSpace(Path) ? DefaultPath : Path;

        /// <summary>
        /// The setting kept in the XML file filePath, with defaultPath as its default folder.
        /// </summary>
        public static IRepository<ConfigurationPathConfig> ConstructRepository(string filePath, string defaultPath)
        {
            return new XmlFileRepository<ConfigurationPathConfig>(filePath, new XmlFullReader<ConfigurationPathConfig>(filePath, true),
                afterLoad: config =>
                {
                    config = config ?? new ConfigurationPathConfig();
                    config.DefaultPath = defaultPath;
                    return config;
                });
        }
    }
}

namespace BraveNo.CommonControls.UI.RepositoriesUI.RepositoryPath.ModelView
{
    /// <summary>
    /// Edits the configurations folder setting; Save writes it and tells afterSave the folder.
    /// </summary>
    public class ConfigurePathsViewModel : BindableBase
    {
        private readonly IRepository<ConfigurationPathConfig> _repository;
        private readonly Action<string> _afterSave;
        private readonly ConfigurationPathConfig _config;
        private string _path;

        public ConfigurePathsViewModel(IRepository<ConfigurationPathConfig> repository, Action<string> afterSave)
        {
            _repository = repository;
            _afterSave = afterSave;
            _config = repository.Load() ?? new ConfigurationPathConfig();
            _path = _config.GetPath();
        }

        public string Path
        {
            get => _path;
            set => SetProperty(ref _path, value);
        }

        public void Save()
        {
            _config.Path = Path;
            _repository.Save(_config);
            _afterSave?.Invoke(Path);
        }
    }
}

namespace BraveNo.CommonControls.UI.RepositoriesUI.RepositoryPath.View
{
    /// <summary>
    /// A dialog choosing the configurations folder; OK saves the choice.
    /// </summary>
    public class ConfigurePathsView : Window
    {
        private readonly ConfigurePathsViewModel _viewModel;

        public GroupBox groupBox1 { get; } = new GroupBox { Margin = new Thickness(5) };
        public TextBox tbPath { get; } = new TextBox { Margin = new Thickness(5), MinWidth = 360 };

        public string HelpUrl { get; set; }

        public ConfigurePathsView(ConfigurePathsViewModel viewModel, string helpUrl)
        {
            _viewModel = viewModel;
            HelpUrl = helpUrl;
            DataContext = viewModel;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            tbPath.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding(nameof(ConfigurePathsViewModel.Path)) { UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
            var browse = new Button { Content = Localization.GetString("buttonBrowse", "Browse"), MinWidth = 75, Margin = new Thickness(5) };
            browse.Click += (s, e) => Browse();
            var row = new StackPanel { Orientation = Orientation.Horizontal };
            row.Children.Add(tbPath);
            row.Children.Add(browse);
            groupBox1.Content = row;
            var ok = new Button { Content = Localization.GetString("buttonOk", "OK"), IsDefault = true, MinWidth = 75, Margin = new Thickness(5) };
            var cancel = new Button { Content = Localization.GetString("buttonCancel", "Cancel"), IsCancel = true, MinWidth = 75, Margin = new Thickness(5) };
            ok.Click += (s, e) =>
            {
                _viewModel.Save();
                DialogResult = true;
            };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel { Margin = new Thickness(5) };
            panel.Children.Add(groupBox1);
            panel.Children.Add(buttons);
            Content = panel;
        }

        private void Browse()
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = _viewModel.Path ?? string.Empty })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _viewModel.Path = dialog.SelectedPath;
                }
            }
        }
    }
}
