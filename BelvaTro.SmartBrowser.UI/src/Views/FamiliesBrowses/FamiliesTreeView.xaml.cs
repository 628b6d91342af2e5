using BelvaTro.SmartBrowser.UI.ViewModels.Browser;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BelvaTro.SmartBrowser.UI.Views.FamiliesBrowses
{
	/// <summary>   Interaction logic for FamiliesTreeView.xaml. </summary>

	public partial class FamiliesTreeView : UserControl
	{
		/// <summary>   Constructor. </summary>

		public FamiliesTreeView()
		{
			try
			{
				// Any failure while loading the markup is swallowed, leaving an empty control
				// instead of an exception.
				InitializeComponent();
			}
			catch (Exception) { }
		}
	}
}
