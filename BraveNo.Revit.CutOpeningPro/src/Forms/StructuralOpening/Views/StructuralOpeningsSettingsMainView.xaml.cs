using System.Windows;
using BraveNo.Revit.CutOpeningPro.Forms.StructuralOpening.ViewModels;
using BraveNo.Revit.WPFStyles.Base;

namespace BraveNo.Revit.CutOpeningPro.Forms.StructuralOpening.Views
{
    public partial class StructuralOpeningsSettingsMainView : Window
    {
        /// <summary>
        /// Subscribes to the view model's Close event so that commands in the view model can end
        /// the dialog and set its DialogResult.
        /// </summary>
        public StructuralOpeningsSettingsMainView(StructuralOpeningsSettingsMainViewModel viewModel)
        {
            DataContext = viewModel;
            this.Closing += ViewClosing;
            Loaded += OptionsMainView_Loaded;
            viewModel.Close += CloseView;
            InitializeComponent();
        }

        private void OptionsMainView_Loaded(object sender, RoutedEventArgs e)
        {
            ((StructuralOpeningsSettingsMainViewModel)DataContext).ViewLoaded();
            Loaded -= OptionsMainView_Loaded;

        }

        /// <summary>
        /// Runs for every close path, including the title-bar button; a close is cancelled while
        /// the view model reports it cannot close.
        /// </summary>
        private void ViewClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var viewModel = (ViewModelBaseWithUIValidation)DataContext;
            if (viewModel.CanClose(null) == false)
            {
                e.Cancel = true;
                return;
            }
            viewModel.Close -= CloseView;
            viewModel.CloseView(true);
        }

        /// <summary>
        /// Unsubscribes before closing so that the Closing handler does not ask CanClose again or
        /// send a second close request (setting DialogResult closes the window), and a later Close
        /// event does not run this method a second time.
        /// </summary>
        private void CloseView(bool b)
        {
            this.Closing -= ViewClosing;
            DialogResult = b;
            ((StructuralOpeningsSettingsMainViewModel)DataContext).Close -= CloseView;
            Close();
        }




    }
}
