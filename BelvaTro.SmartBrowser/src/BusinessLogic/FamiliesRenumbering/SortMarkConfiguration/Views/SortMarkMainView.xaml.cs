/*
 * Code-behind for the sort-mark configuration window, driven by a ViewModelBase DataContext. On
 * load it can move itself to the mouse position and then calls the view model's ViewLoaded.
 * CloseView sets DialogResult and closes the window. Whichever way the window closes, CloseView is
 * detached from the view model's Close event.
 */
using System;
using System.Windows;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.Views;
using BraveNo.Common.UI;
using BraveNo.Revit.WPFStyles.Base;

namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.Views
{
    public partial class SortMarkMainView : Window
    {
        private bool _setlocationByMouse;
        public SortMarkMainView(bool setlocationByMouse)
        {
            _setlocationByMouse = setlocationByMouse;
            InitializeComponent();
            Loaded += OptionsMainView_Loaded;
            Closed += OptionsMainView_Closed;
        }

        private void OptionsMainView_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag from the constructor decides whether the window is repositioned before the
            // view model is notified.
            if (_setlocationByMouse)
            {
                this.SetFormLocationByMouse();
            }
            (DataContext as ViewModelBase)?.ViewLoaded();
        }
        public void CloseView(bool b)
        {
            DialogResult = b;
            var vm = DataContext as ViewModelBase;
            if (vm != null)
            {
                vm.Close -= CloseView;
            }
            // The Closed handler is removed first, so the Close call below does not repeat the
            // unsubscribe it performs.
            Closed -= OptionsMainView_Closed;
            Close();
        }
        private void OptionsMainView_Closed(object sender, EventArgs e)
        {
            var vm = DataContext as ViewModelBase;
            if (vm != null)
            {
                vm.Close -= CloseView;
            }
        }

    }
}
