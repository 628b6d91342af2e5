/*
 * A Revit dockable pane that gets its SmartBrowserMainViewModel from an injected provider only
 * once the control has loaded. It then routes MouseEnter to that view model and tells it the view
 * is loaded.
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
	/// <summary>   Interaction logic for SmartBrowserMainView.xaml. </summary>

	public partial class SmartBrowserMainView : UserControl, IDockablePaneProvider
	{
		private IProvider<SmartBrowserMainViewModel> _mainViewModelProvider;
		/// <summary>   Constructor. </summary>
		///
		/// <param name="mainViewModelProvider">    The view model provider. </param>

		public SmartBrowserMainView(IProvider<SmartBrowserMainViewModel> mainViewModelProvider)
		{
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
			var dc = _mainViewModelProvider.Provide();

			MouseEnter += dc.SmartBrowserMainView_MouseEnter;
			
			DataContext = dc;
			(DataContext as SmartBrowserMainViewModel).ViewLoaded();

			// Unhooking keeps the provider call and the MouseEnter wiring to one time only, even
			// if WPF raises Loaded again.
			Loaded -= MainView_Loaded;
		}

		public void SetupDockablePane(DockablePaneProviderData data)
		{
			data.FrameworkElement = this;
			data.FrameworkElement.Width = 600.0;
			data.FrameworkElement.Height = 420.0;
			data.InitialState.DockPosition = DockPosition.Floating;
			// Revit's Rectangle takes left, top, right, bottom, so the pane floats at (100,100)
			// with a size of 700−100=600 by 520−100=420, matching the size set above.
			Autodesk.Revit.DB.Rectangle rect = new Autodesk.Revit.DB.Rectangle(100, 100, 700, 520);
			data.InitialState.SetFloatingRectangle(rect);
			// The pane starts hidden and must be shown explicitly.
			data.VisibleByDefault = false;
		}
	}
}
