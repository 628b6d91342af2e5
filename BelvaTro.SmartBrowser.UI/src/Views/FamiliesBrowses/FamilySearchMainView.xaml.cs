using System;
using System.Collections.Generic;
using System.Windows.Controls;
using BraveNo.Common.UI;
using System.Windows;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser;

namespace BelvaTro.SmartBrowser.UI.Views.FamiliesBrowses
{
	/// <summary>   UI view for Family Search window that with the text typed sends a message to Family List View through the View Model. </summary>

	public partial class FamilySearchMainView : Window
	{
		/// <summary>   Constructor. </summary>
		///
		/// <param name="viewModel">    The view model. </param>

		public FamilySearchMainView(FamilySearchViewModel viewModel)
		{
			try
			{
				InitializeComponent();
				if (viewModel != null)
				{
					// Subscribing only when a view model is given keeps the Close hookup tied to
					// the same object the DataContext holds, so ViewClosed can unhook it.
					DataContext = viewModel; viewModel.Close += CloseView;
				}
				// Closed fires however the window closes, so the view model's Close handler is
				// always released here.
				Closed += ViewClosed;
			}
			catch (Exception) { }
		}

		/// <summary>   Closes the view. </summary>

		private void CloseView(bool closed)
		{
			Close();
		}

		/// <summary>   Releases the CloseView Action. </summary>
		///
		/// <param name="sender">   Source of the event. </param>
		/// <param name="e">        Event information. </param>

		private void ViewClosed(object sender, EventArgs e)
		{
			// With no view model the cast yields null and the unsubscribe throws; the catch
			// absorbs that case.
			try
			{
				(DataContext as FamilySearchViewModel).Close -= CloseView;
			}
			catch { }
		}
	}
}
