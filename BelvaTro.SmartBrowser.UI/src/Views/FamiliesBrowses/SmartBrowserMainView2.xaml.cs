/*
 * Hosts the browser view model in a Revit dockable pane that first appears floating. The view
 * model is fetched and loaded on the first Loaded event only, after which the handler is removed,
 * and constructor exceptions are swallowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraveNo.Common.ValueProviders.Interfaces;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Rectangle = Autodesk.Revit.DB.Rectangle;

namespace BelvaTro.SmartBrowser.UI.Views.FamiliesBrowses
{
    /// <summary>
    ///     Interaction logic for SmartBrowserMainViewV2.xaml
    /// </summary>
    public partial class SmartBrowserMainView2 : UserControl, IDockablePaneProvider
    {
        private readonly IProvider<SmartBrowserMainViewModel> _mainViewModelProvider;

        public SmartBrowserMainView2(IProvider<SmartBrowserMainViewModel> mainViewModelProvider)
        {
            try
            {
                _mainViewModelProvider = mainViewModelProvider;

                InitializeComponent();
                Loaded += MainView_Loaded;
            }
            catch (Exception)
            {
            }
        }


        private void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = _mainViewModelProvider.Provide();

            ((SmartBrowserMainViewModel) DataContext).ViewLoaded();

            Loaded -= MainView_Loaded;
        }


        //DockingWindow
        public void SetupDockablePane(DockablePaneProviderData data)
        {
            data.FrameworkElement = this;
            data.FrameworkElement.Width = 600;
            data.FrameworkElement.Height = 420;

            // initial state
            data.InitialState.DockPosition = DockPosition.Floating;
            // Revit's Rectangle takes left, top, right and bottom, so the floating window starts
            // at (100, 100) and is 700 − 100 = 600 wide and 520 − 100 = 420 high, matching the
            // element size set above.
            var r = new Rectangle(100, 100, 700, 520);
            data.InitialState.SetFloatingRectangle(r);
        }
    }
}
