using System;
using System.Windows;

using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.UI.ViewModels.LibraryInformation;

namespace BelvaTro.SmartBrowser.UI.Views.LibraryInformation
{
    /// <summary>
    /// Interaction logic for FileInformationView.xaml
    /// </summary>
    public partial class FileInformationView : Window
    {
        /// <summary>
        /// Builds a file information view
        /// </summary>
        /// <param name="viewModel">A reference to the file information
        /// view model FileInformationViewModel</param>
        public FileInformationView(FileInformationViewModel viewModel)
        {
            // Any exception during set-up is swallowed, so the window can open without a data
            // context or without its close hooks attached.
            try
            {
                InitializeComponent();
                DataContext = viewModel;
                Loaded += View_Loaded;
                Closing += ViewClosing;
                // The view model asks the window to close through this event; the handler is
                // removed again on every closing path so the view model does not keep the window
                // alive.
                viewModel.Close += CloseView;
            }
            catch (Exception) { }
        }
        //----------------------------------------------------------------------
        /// <summary>
        /// Is a handler for loaded event for the view
        /// </summary>
        /// <param name="sender">The object that has sent the event</param>
        /// <param name="e">The event arguments detailing the event</param>
        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModelBase)?.ViewLoaded();
            // Unhooked after the first call so ViewLoaded runs only once, even if the window is
            // loaded again.
            Loaded -= View_Loaded;
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// A helper to close the view
        /// </summary>
        /// <param name="b"><c>True</c> or <c> False</c> for Revit's dialog result</param>
        private void CloseView(bool b)
        {
            // Closing is unhooked first: setting DialogResult closes the window, which must not
            // ask the view model CanClose again or send it a second close request.
            Closing -= ViewClosing;
            DialogResult = b;
            if (DataContext is ViewModelBase viewModel)
                viewModel.Close -= CloseView;
            Close();
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// A handler for the closing event
        /// </summary>
        /// <param name="sender">The object that has sent the event</param>
        /// <param name="e">The event arguments detailing the event</param>
        private void ViewClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DataContext is ViewModelBase viewModel)
            {
                // The user's close is cancelled whenever the view model refuses, which keeps the
                // dialog open until its data can be left.
                if (!viewModel.CanClose(null))
                    e.Cancel = true;
                else
                {
                    // The Close handler is removed before CloseView(true) is raised, so the view
                    // model's request does not come back into this window while it is already
                    // closing.
                    viewModel.Close -= CloseView;
                    viewModel.CloseView(true); 
                }
            }
        }
    }
}
