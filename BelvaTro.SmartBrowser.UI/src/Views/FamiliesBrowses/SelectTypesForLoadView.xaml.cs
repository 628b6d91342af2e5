using BraveNo.Common.UI;
using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.BrowserTreeOrganizer;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BelvaTro.SmartBrowser.UI.Views.FamiliesBrowses
{
	/// <summary>   Interaction logic for SelectTypesForLoadView.xaml. </summary>

	public partial class SelectTypesForLoadView : Window
	{
		/// <summary>   Constructor. </summary>
		///
		/// <param name="viewModel">    The view model. </param>

		public SelectTypesForLoadView(SelectTypesForLoadViewModel viewModel)
		{
			InitializeComponent();

			if (viewModel != null)
			{
				// The window keeps this subscription until CloseView or the Closed handler removes
				// it.
				DataContext = viewModel; viewModel.Close += CloseView;
			}
			Loaded += OptionsMainView_Loaded;
			Closed += OptionsMainView_Closed;
		}

		/// <summary>   Options main view loaded. </summary>
		///
		/// <param name="sender">   Source of the event. </param>
		/// <param name="e">        Event information. </param>

		private void OptionsMainView_Loaded(object sender, RoutedEventArgs e)
		{
			(DataContext as ViewModelBase)?.ViewLoaded();

			// Unhooking makes ViewLoaded and the repositioning run only on the first load.
			Loaded -= OptionsMainView_Loaded;

			// Positioning happens after load so the window's size is known when it is placed at
			// the mouse.
			WindowStateSettingsHelper.SetFormLocationByMouse(this);
		}

		/// <summary>   Closes the view. </summary>
		///
		/// <param name="okOrCancel">   The ok or cancel. </param>

		private void CloseView(bool okOrCancel)
		{
			// Setting DialogResult closes a window shown with ShowDialog; Close afterwards covers
			// windows shown without it.
			DialogResult = okOrCancel;
			if (DataContext is ViewModelBase dc) dc.Close -= CloseView;
			// The Close subscription is already removed, so the Closed handler is detached to
			// avoid a second unsubscribe.
			Closed -= OptionsMainView_Closed;
			Close();
		}

		/// <summary>   Releases the CloseView Action. </summary>
		///
		/// <param name="sender">   Source of the event. </param>
		/// <param name="e">        Event information. </param>

		private void OptionsMainView_Closed(object sender, EventArgs e)
		{
			// Handles closing by the title bar or Escape, where CloseView never ran.
			if (DataContext is ViewModelBase dc) dc.Close -= CloseView;
		}
	}
}
