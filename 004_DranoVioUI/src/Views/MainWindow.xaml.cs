using Autodesk.Revit.UI;
using DranoVio.UI.ViewModels;
using Prism.Events;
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
    }
}
