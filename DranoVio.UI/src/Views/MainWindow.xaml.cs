using Autodesk.Revit.UI;
using DranoVio.Activation;
using DranoVio.Activation.MainViewModel;
using DranoVio.UI.ViewModels;
using Prism.Events;
using System.Windows;
using System.Windows.Controls;

namespace DranoVio.UI.Views
{
    /// <summary>
    /// The dock's pane: shows the main view model's current page and modal content.
    /// </summary>
    public partial class MainWindow : Page, IDockablePaneProvider
    {
        private IEventAggregator _eventAggregator;

        public MainWindow(MainViewModel viewModel, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            InitializeComponent();
            DataContext = viewModel;
            viewModel.Load();
        }

        public void SetupDockablePane(DockablePaneProviderData data)
        {
            data.FrameworkElement = this;
            data.VisibleByDefault = true;
        }

        /// <summary>
        /// The rows selected in the licence list are its view model's SelectedLicenses.
        /// </summary>
        private void LicenseGrid_Loaded(object sender, RoutedEventArgs e)
        {
            var grid = (DataGrid)sender;
            new DataGridSelectedLicenseListItemBehaviour { SelectedItems = ((LicenseListViewModel)grid.DataContext).SelectedLicenses }.Attach(grid);
        }
    }
}
