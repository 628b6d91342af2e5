using System;
using System.Windows;

using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.UI.ViewModels.OptionsViewModel;

namespace BelvaTro.SmartBrowser.UI.Views.OptionsView
{
    /// <summary>
    /// Interaction logic for FullOptionsMainView.xaml
    /// </summary>
    public partial class FullOptionsMainView : Window
    {
        /// <summary>
        /// An instance of the comprehensive options main view modal window
        /// </summary>
        /// <param name="viewModel">A reference to the view model containing
        /// the data that are used by this window</param>
        public FullOptionsMainView(FullOptionsMainVM viewModel)
        {
            InitializeComponent();
            // A null view model leaves the window without a data context; the loaded and closed
            // handlers below then do nothing with it.
            if (viewModel != null)
            {
                DataContext = viewModel;
                viewModel.Close += CloseView;
            }
            Loaded += OptionsMainView_Loaded;
            Closed += OptionsMainView_Closed;
        }
        //----------------------------------------------------------------------
        /// <summary>
        /// The main view options loaded event handler
        /// </summary>
        /// <param name="sender">The object that has sent the event</param>
        /// <param name="e">The parameter based on the <c>RoutedEventArgs</c>
        /// that is associated with this event</param>
        private void OptionsMainView_Loaded(object sender, RoutedEventArgs e)
        {
            // SizeToContent is switched to Manual after the first layout, so the window keeps its
            // measured size and later tab changes do not resize it.
            SizeToContent = System.Windows.SizeToContent.Manual;
            (DataContext as ViewModelBase)?.ViewLoaded();
            Loaded -= OptionsMainView_Loaded;
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// A helper to close the view
        /// </summary>
        /// <param name="b"><c>true</c> or <c>false</c> value for <c>DialogResult</c> required by Revit</param>
        private void CloseView(bool b)
        {
            DialogResult = b;
            if (DataContext is ViewModelBase viewModel)
                viewModel.Close -= CloseView;
            // Closed is unhooked because the Close handler is already removed here.
            Closed -= OptionsMainView_Closed;
            // DialogResult must be set before Close, since setting it is what ends the modal
            // ShowDialog call with that result.
            Close();
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// A handler for the close event
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">TArguments detailing the event</param>
        private void OptionsMainView_Closed(object sender, EventArgs e)
        {
            // A close from the title bar does not go through CloseView, so the view model's Close
            // handler is detached here to release the window.
            if (DataContext is ViewModelBase viewModel)
                viewModel.Close -= CloseView;
        }
    }
}
