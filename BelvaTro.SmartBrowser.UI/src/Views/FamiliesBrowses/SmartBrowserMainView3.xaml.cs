/*
 * A Revit dockable pane that fetches its SmartBrowserMainViewModel from an injected provider when
 * it first loads, then calls ViewLoaded on it. The pane starts floating.
 */
using BraveNo.Common.ValueProviders.Interfaces;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BelvaTro.SmartBrowser.UI.Views.FamiliesBrowses
{
	/// <summary>   Interaction logic for SmartBrowserMainView3.xaml. </summary>

	public partial class SmartBrowserMainView3 : UserControl, IDockablePaneProvider
	{
		private IProvider<SmartBrowserMainViewModel> _mainViewModelProvider;
		/// <summary>   Constructor. </summary>
		///
		/// <param name="mainViewModelProvider">    The view model provider. </param>

		public SmartBrowserMainView3(IProvider<SmartBrowserMainViewModel> mainViewModelProvider)
		{
			// If InitializeComponent throws, the exception is swallowed, Loaded is never hooked,
			// and no DataContext is ever set.
			try
			{
				_mainViewModelProvider = mainViewModelProvider;

				InitializeComponent();

				Loaded += MainView_Loaded;

			}
			catch (Exception) { }
		}
		private void MainView_Loaded(object sender, RoutedEventArgs e)
		{
			DataContext = _mainViewModelProvider.Provide();
			(DataContext as SmartBrowserMainViewModel).ViewLoaded();

			// Unhooking makes the provider run only once, even if Loaded fires again.
			Loaded -= MainView_Loaded;
		}

		public void SetupDockablePane(DockablePaneProviderData data)
		{
			data.FrameworkElement = (System.Windows.FrameworkElement)this;
			data.FrameworkElement.Width = 600.0;
			data.FrameworkElement.Height = 420.0;
			data.InitialState.DockPosition = DockPosition.Floating;
			// Left, top, right, bottom: the pane floats at (100,100), 600 wide and 420 high.
			Autodesk.Revit.DB.Rectangle rect = new Autodesk.Revit.DB.Rectangle(100, 100, 700, 520);
			// VisibleByDefault is not set here, so Revit's default applies.
			data.InitialState.SetFloatingRectangle(rect);
		}
	}
}
