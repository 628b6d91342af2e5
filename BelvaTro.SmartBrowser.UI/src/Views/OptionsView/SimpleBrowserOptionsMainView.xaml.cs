using System;
using System.Windows;

using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.UI.ViewModels.OptionsViewModel;

namespace BelvaTro.SmartBrowser.UI.Views.OptionsView
{
    /// <summary>
    /// Interaction logic for SimpleBrowserOptionsMainView.xaml
    /// </summary>
    public partial class SimpleBrowserOptionsMainView : Window
    {
        /// <summary>
        /// An instance of the simple options main view modal window
        /// </summary>
        /// <param name="viewModel">A reference to the view model containing
        /// the data that are used by this window</param>
        public SimpleBrowserOptionsMainView(CompanyLibraryRepositoryVM viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // The view model must not be null, because the handler is attached without a check.
            viewModel.Close += CloseView;
            Loaded += OptionsMainView_Loaded;
            Closed += OptionsMainView_Closed;
        }
        //----------------------------------------------------------------------
        /// <summary>
        /// The simple options main view options loaded event handler
        /// </summary>
        /// <param name="sender">The object that has sent the event</param>
        /// <param name="e">The parameter based on the <c>RoutedEventArgs</c>
        /// that is associated with this event</param>
        private void OptionsMainView_Loaded(object sender, RoutedEventArgs e)
        {
            // The window is sized to its content only for the first layout, then fixed, so later
            // content changes do not resize it.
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
            // Closed is unhooked because CloseView already detaches the Close handler, so the
            // closed handler has no work left.
            Closed -= OptionsMainView_Closed;
            // DialogResult was set above, so Close returns that value to the caller of ShowDialog.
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
            // Runs when the window is closed other than through CloseView and drops the Close
            // handler, so the view model no longer points at a closed window.
            if (DataContext is ViewModelBase viewModel)
                viewModel.Close -= CloseView;
        }
    }
}
