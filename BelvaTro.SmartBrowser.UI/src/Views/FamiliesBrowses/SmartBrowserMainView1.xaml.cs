/*
 * Hosts the browser view model in a Revit dockable pane docked on the left. The view model is
 * requested from the provider only on the first Loaded event, and its ViewLoaded runs once it is
 * the DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraveNo.Common.ValueProviders.Interfaces;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser;
using Autodesk.Revit.UI;

namespace BelvaTro.SmartBrowser.UI.Views.FamiliesBrowses
{
    /// <summary>
    ///     Interaction logic for SmartBrowserMainView1.xaml
    /// </summary>
    public partial class SmartBrowserMainView1 : UserControl, IDockablePaneProvider
    {
        private readonly IProvider<SmartBrowserMainViewModel> _mainViewModelProvider;

        public SmartBrowserMainView1(IProvider<SmartBrowserMainViewModel> mainViewModelProvider)
        {
            // Exceptions here are swallowed; if InitializeComponent fails, the Loaded handler is
            // never attached and no view model is created.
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

            // Unsubscribing means later Loaded events, which WPF raises again when the control
            // re-enters the visual tree, do not fetch another view model.
            Loaded -= MainView_Loaded;
        }

        //DockingWindow
        public void SetupDockablePane(DockablePaneProviderData data)
        {
            // Requests a 600 by 600 element docked on the left side.
            data.FrameworkElement = this;
            data.InitialState = new DockablePaneState();
            data.InitialState.DockPosition = DockPosition.Left;

            data.FrameworkElement.Width = 600;
            data.FrameworkElement.Height = 600;
        }
    }
}
