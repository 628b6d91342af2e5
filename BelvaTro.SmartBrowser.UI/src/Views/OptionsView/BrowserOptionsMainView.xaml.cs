using System;
using System.Windows;

using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.UI.ViewModels.OptionsViewModel;

namespace BelvaTro.SmartBrowser.UI.Views.OptionsView
{
    /// <summary>
    /// Interaction logic for BrowserOptionsMainView.xaml
    /// </summary>
    public partial class BrowserOptionsMainView : Window
    {
        /// <summary>
        /// An instance of the options main view modal window
        /// </summary>
        /// <param name="viewModel">A reference to the view model containing
        /// the data that are used by this window</param>
        public BrowserOptionsMainView(OptionsMainVM viewModel)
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
        /// The main view options loaded event handler
        /// </summary>
        /// <param name="sender">The object that has sent the event</param>
        /// <param name="e">The parameter based on the <c>RoutedEventArgs</c>
        /// that is associated with this event</param>
        private void OptionsMainView_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModelBase)?.ViewLoaded();
            // Unhooked after the first call, so ViewLoaded runs only once per window.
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
            // Closed is unhooked because the Close handler was already detached just above.
            Closed -= OptionsMainView_Closed;
            // DialogResult is set first, so the caller of ShowDialog receives that value when the
            // window closes.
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
            // Covers closes that do not go through CloseView, such as the title bar, so the view
            // model no longer points at this window.
            if (DataContext is ViewModelBase viewModel)
                viewModel.Close -= CloseView;
        }
    }
}
