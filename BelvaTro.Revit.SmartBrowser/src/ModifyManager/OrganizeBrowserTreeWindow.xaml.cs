/*
 * Lets the user choose and order the fields that configure the families browser tree, then saves
 * the full ordered list. The fields come from TreeViewFamiliesConfigurationManager combined with
 * the given type parameter names and live in _cofigurationFields, which is both the list view's
 * source and the saved order. A filter hides rows by name text and hides type-parameter rows
 * unless ShowElementParameters is on. The move buttons and the check boxes reorder that list in
 * place, and SetUpDownEnabled recomputes which move buttons are usable after each change. OK
 * serializes every row, visible or not.
 */
using BelvaTro.Revit.SmartBrowser.ModifyManager;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Common;
using BraveNo.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
	/// <summary>
	/// Organize Tree View Window Class.
	/// </summary>
	public partial class OrganizeBrowserTreeWindow : Window, INotifyPropertyChanged
	{
		public OrganizeBrowserTreeWindow(List<string> oTypesParameters)
		{
			this.InitializeComponent();
			// Must follow InitializeComponent, since it binds listViewFields and may set
			// ShowElementParameters, whose change notification refreshes that list's view.
			this.InitListViewItems(oTypesParameters);
			{
				this.DataContext = this;
			}
		}

		private void InitListViewItems(List<string> oTypesParameters)
		{
			this._cofigurationFields = TreeViewFamiliesConfigurationManager.GetFieldsAndCombineWithTypeParameterNames(oTypesParameters);
			this.listViewFields.ItemsSource = this._cofigurationFields;
			CollectionViewSource.GetDefaultView(this.listViewFields.ItemsSource).Filter = this.FieldsFilter;
			// Type-parameter rows start visible when at least one of them is already checked, so a
			// chosen one is not hidden on opening. ItemsSource is bound before this point because
			// the property change refreshes its default view.
			if (this._cofigurationFields.Any(x => x.IsTypeParameter && x.FilterFieldSelected))
			{
				this.ShowElementParameters = true;
			}
		}

		#region Update View

		bool _showElementParameters;

		public bool ShowElementParameters
		{
			get { return this._showElementParameters; }
			set
			{
				this._showElementParameters = value;
				this.OnPropertyChanged("ShowElementParameters");
			}
		}

		bool _ButtonUpEnabled;

		public bool ButtonUpEnabled
		{
			get { return this._ButtonUpEnabled; }
			set
			{
				this._ButtonUpEnabled = value;
				this.OnPropertyChanged("ButtonUpEnabled");
			}
		}

		bool _ButtonDownEnabled;

		public bool ButtonDownEnabled
		{
			get { return this._ButtonDownEnabled; }
			set
			{
				this._ButtonDownEnabled = value;
				this.OnPropertyChanged("ButtonDownEnabled");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler Handler = this.PropertyChanged;
			if (Handler != null) Handler(this, new PropertyChangedEventArgs(name));
			// The filter reads ShowElementParameters, so toggling it must refresh the view. The
			// visible first and last rows, which bound the move buttons, may change with it.
			if (name == "ShowElementParameters")
			{
				CollectionViewSource.GetDefaultView(this.listViewFields.ItemsSource).Refresh();
				this.SetUpDownEnabled();
			}
		}

		#endregion Update View

		#region Properties

		/// <summary>
		/// Shared by the list view and the saved configuration, and its order is the tree order.
		/// Moves and sorting edit this same instance in place, which is why each edit is followed
		/// by a Refresh.
		/// </summary>
		List<TreeViewConfigurationData> _cofigurationFields = new List<TreeViewConfigurationData>();

		#endregion Properties

		#region Request Handling
		/// <summary>
		/// Cancel Button logic.
		/// </summary>
		/// <param name="sender">sender.</param>
		/// <param name="e">e</param>
		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		/// <summary>
		/// OK Button logic.
		/// </summary>
		/// <param name="sender">sender.</param>
		/// <param name="e">e</param>
		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The dialog closes with a true result even if saving throws, and the exception is
				// dropped.
				TreeViewFamiliesConfigurationManager.SerializeList(this.CollectSelctedItems());
				this.DialogResult = true;
				this.Close();
			}
			catch { this.DialogResult = true; this.Close(); }
		}

		/// <summary>
		/// Takes every row in list order, checked or not; rows hidden by either filter are kept
		/// too.
		/// </summary>
		private List<TreeViewConfigurationData> CollectSelctedItems()
		{
			List<TreeViewConfigurationData> oSelectedItems = new List<TreeViewConfigurationData>();
			foreach (var item in this._cofigurationFields)
			{
				TreeViewConfigurationData oItem = item as TreeViewConfigurationData;
				if (oItem != null)
				{
					oSelectedItems.Add(oItem);
				}
			}
			return oSelectedItems;
		}

		private void textBoxFilter_TextChanged(object sender, TextChangedEventArgs e)
		{
			CollectionViewSource.GetDefaultView(this.listViewFields.ItemsSource).Refresh();
		}

		private bool FieldsFilter(object item)
		{
			TreeViewConfigurationData oSchCat = item as TreeViewConfigurationData;
			if (string.IsNullOrEmpty(this.textBoxFilter.Text))
			{
				// For a type parameter the test reduces to ShowElementParameters, so such rows
				// show only when it is on, while other rows always show.
				return !oSchCat.IsTypeParameter || oSchCat.IsTypeParameter == this.ShowElementParameters;
			}
			else
			{
				// Same visibility rule as above, plus a case-insensitive substring match on Name.
				return oSchCat.Name.IndexOf(this.textBoxFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0 &&
					(!oSchCat.IsTypeParameter || oSchCat.IsTypeParameter == this.ShowElementParameters);
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		private void buttonMoveUp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Moving requires empty filter text, but type-parameter rows can still be hidden,
				// so view positions are translated. The visible neighbour is looked up in the full
				// list and the row is reinserted at that index. Example: list [A, B hidden, C] and
				// view [A, C], with C selected at view index 1. A has list index 0, so C goes to
				// 0, giving [C, A, B].
				if (string.IsNullOrEmpty(this.textBoxFilter.Text))
				{
					int iPositionStart = this.listViewFields.SelectedIndex;
					if (iPositionStart > 0)
					{
						var primaraData = this.listViewFields.SelectedItem as TreeViewConfigurationData;
						if (primaraData != null && this._cofigurationFields.IndexOf(primaraData) > 0)
						{
							var secundaraData = this.listViewFields.Items[iPositionStart - 1] as TreeViewConfigurationData;
							int iPositionFinish = this._cofigurationFields.IndexOf(secundaraData);
							this._cofigurationFields.Remove(primaraData);
							this._cofigurationFields.Insert(iPositionFinish, primaraData);
							this.listViewFields.ItemsSource = this._cofigurationFields;
							CollectionViewSource.GetDefaultView(this.listViewFields.ItemsSource).Refresh();
							// Selection follows the moved row by its view position.
							this.listViewFields.SelectedIndex = iPositionStart - 1;
							this.SetUpDownEnabled();
						}
					}
				}
			}
			catch { }
		}

		private void buttonMoveDown_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (string.IsNullOrEmpty(this.textBoxFilter.Text))
				{
					int iPositionStart = this.listViewFields.SelectedIndex;
					if (iPositionStart + 1 < this.listViewFields.Items.Count)
					{
						var primaraData = this.listViewFields.SelectedItem as TreeViewConfigurationData;
						if (primaraData != null && this._cofigurationFields.IndexOf(primaraData) + 1 < this._cofigurationFields.Count)
						{
							// Removing the row first shifts the neighbour back by one, so
							// inserting at its old index lands just after it. Example: list [A, B,
							// C hidden, D] and view [A, B, D], with B at view index 1. D has list
							// index 3, removal gives [A, C, D], and inserting B at 3 gives [A, C,
							// D, B].
							var secundaraData = this.listViewFields.Items[iPositionStart + 1] as TreeViewConfigurationData;
							int iPositionFinish = this._cofigurationFields.IndexOf(secundaraData);
							this._cofigurationFields.Remove(primaraData);
							this._cofigurationFields.Insert(iPositionFinish, primaraData);
							this.listViewFields.ItemsSource = this._cofigurationFields;
							CollectionViewSource.GetDefaultView(this.listViewFields.ItemsSource).Refresh();
							this.listViewFields.SelectedIndex = iPositionStart + 1;
							this.SetUpDownEnabled();
						}
					}
				}
			}
			catch { }
		}

		private void listViewFields_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.SetUpDownEnabled();
		}

		private void SetUpDownEnabled()
		{
			// Indices here are view positions, so first and last mean visible rows. Any filter
			// text disables both buttons, matching the check in the move handlers.
			if (!string.IsNullOrEmpty(this.textBoxFilter.Text))
			{
				this.ButtonUpEnabled = false;
				this.ButtonDownEnabled = false;
			}
			else
			{
				this.ButtonUpEnabled = true;
				this.ButtonDownEnabled = true;

				if (this.listViewFields.SelectedItems.Count == 0)
				{
					this.ButtonUpEnabled = false;
					this.ButtonDownEnabled = false;
				}
				else
				{
					int iPositionStart = this.listViewFields.SelectedIndex;
					if (iPositionStart == 0)
					{
						this.ButtonUpEnabled = false;
					}
					if (iPositionStart == this.listViewFields.Items.Count - 1)
					{
						this.ButtonDownEnabled = false;
					}
				}
			}
		}

		private void CheckBoxField_Checked(object sender, RoutedEventArgs e)
		{
			this.SortListFields(true);
		}
		
		private void CheckBoxField_Unchecked(object sender, RoutedEventArgs e)
		{
			this.SortListFields(false);
		}

		private void SortListFields(bool setSelectedLast)
		{
			try
			{
				// Checked rows move to the top in their existing relative order, and unchecked
				// rows follow in theirs. When no row is checked the order is left unchanged, for
				// example after unchecking the last checked row.
				if (this._cofigurationFields.Any(f => f.FilterFieldSelected))
				{
					var oSelected = new List<TreeViewConfigurationData>();
					var oNotSelected = new List<TreeViewConfigurationData>();

					foreach (var item in this._cofigurationFields)
					{
						if (item.FilterFieldSelected)
						{
							oSelected.Add(item);
						}
						else
						{
							oNotSelected.Add(item);
						}
					}
					this._cofigurationFields.Clear();
					this._cofigurationFields.AddRange(oSelected);
					if (!CollectionUtils.IsNullOrEmptyIList(oNotSelected))
					{
						this._cofigurationFields.AddRange(oNotSelected);
					}
					this.listViewFields.ItemsSource = this._cofigurationFields;
					CollectionViewSource.GetDefaultView(this.listViewFields.ItemsSource).Refresh();
					if (setSelectedLast)
					{
						// After a check, SelectedIndex is set to the list position of the last
						// checked row. When checked rows already lead the list, that is the row
						// just checked.
						this.listViewFields.SelectedIndex = this._cofigurationFields.FindLastIndex(f => f.FilterFieldSelected);
						this.listViewFields.ScrollIntoView(this.listViewFields.SelectedItem);
					}
					this.SetUpDownEnabled();
				}
			}
			catch { }
		}

		#endregion Request Handling
	}
}
