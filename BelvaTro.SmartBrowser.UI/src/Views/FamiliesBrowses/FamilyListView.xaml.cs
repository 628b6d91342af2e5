/*
 * Keeps the Selected collection of a FamilyListViewModel, taken from the DataContext, in step with
 * what the lvFamilies list has selected. Both the constructor and the selection handler swallow
 * every exception, so a failure leaves the control running with nothing reported.
 */
using BraveNo.CollectionExtensions;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser;
using BraveNo.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace BelvaTro.SmartBrowser.UI.Views.FamiliesBrowses
{
	/// <summary>   Interaction logic for FamilyListView.xaml. </summary>

	public partial class FamilyListView : UserControl
	{
		/// <summary>   Constructor. </summary>

		public FamilyListView()
		{
			try
			{
				InitializeComponent();
			}
			catch (Exception) { }
		}

		private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (!(DataContext is FamilyListViewModel familyListViewModel)) return;

				// Only removals: Selected is replaced by a new collection built from lvFamilies'
				// current selection, so the removed items drop out.
				if (!CollectionUtils.IsNullOrEmptyIList(e.RemovedItems) &&
					CollectionUtils.IsNullOrEmptyIList(e.AddedItems))
				{
					familyListViewModel.Selected = new ObservableCollection<oFamily>
                        (lvFamilies.SelectedItems.Cast<oFamily>().ToList());
				}
				else if (!CollectionUtils.IsNullOrEmptyIList(e.RemovedItems) &&
					!CollectionUtils.IsNullOrEmptyIList(e.AddedItems))
				{
					// Items both removed and added, as on a single click: Selected is rebuilt
					// from the list's current selection.
					familyListViewModel.Selected = new ObservableCollection<oFamily>
						(lvFamilies.SelectedItems.Cast<oFamily>().ToList());
				}
				else if (CollectionUtils.IsNullOrEmptyIList(e.RemovedItems) &&
					!CollectionUtils.IsNullOrEmptyIList(e.AddedItems))
				{
					// Only additions: the added items are appended to the existing Selected
					// collection instead of rebuilding it, or they form a new collection when
					// Selected is null.
					if (familyListViewModel.Selected == null)
						familyListViewModel.Selected = new ObservableCollection<oFamily>
						(e.AddedItems.Cast<oFamily>().ToList());
					else
						foreach (oFamily item in e.AddedItems.Cast<oFamily>().ToList())
							familyListViewModel.Selected.Add(item);
				}
			}
			catch (Exception) { }
		}
	}
}
