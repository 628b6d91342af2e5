/*
 * Builds a pickable list of materials gathered from one or more family files and lets the user
 * narrow it by name. The constructor reads each given family path through
 * ExtractMaterialsAndCloseDocument behind a progress display, and the browse button adds one more
 * file the same way. Both merge into the shared _materials list, deduplicated by name and kept
 * sorted, and then AssignMaterialsForListView rebinds the list and picks a default selection.
 * SelectedMat drives MatIsSelected, and the window serves as its own DataContext for bindings.
 */
using BraveNo.ElementUtils;
using BraveNo.Revit.Extentions;
using BraveNo.Revit.Extentions.Utilities;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities;
using BraveNo.Utilities.Comparers;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
	public partial class MaterialSelectionWindowByFamilies : Window, INotifyPropertyChanged
	{
		#region Fields

		Document _doc;
		/// <summary>
		/// Collects materials from every family read so far. Each merge replaces it with a new
		/// sorted list, so the list view must be rebound afterwards.
		/// </summary>
		List<MaterialInfo> _materials = new List<MaterialInfo>();

		string _rfaFilePath = string.Empty;
		public string RFAFilePath
		{
			get { return this._rfaFilePath; }
			set
			{
				this._rfaFilePath = value;
				this.OnPropertyChanged("RFAFilePath");
			}
		}

		MaterialInfo _selectedMat;
		public MaterialInfo SelectedMat
		{
			get { return this._selectedMat; }
			set
			{
				this._selectedMat = value;
				// MatIsSelected is derived on every assignment, so bindings on it follow the
				// selection without separate updates.
				this.MatIsSelected = this._selectedMat != null;
				this.OnPropertyChanged("SelectedMat");
			}
		}
		public bool _matIsSelected;

		public bool MatIsSelected
		{
			get { return this._matIsSelected; }
			set
			{
				this._matIsSelected = value;
				this.OnPropertyChanged("MatIsSelected");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler Handler = this.PropertyChanged;
			if (Handler != null) Handler(this, new PropertyChangedEventArgs(name));
		}

		string _initialMatName;
		#endregion Fields

		#region Constructor

		public MaterialSelectionWindowByFamilies(Document doc, List<string> familyPaths, string initialMatName)
		{
			this._doc = doc;
			this._initialMatName = initialMatName;
			this.InitializeComponent();
			// Runs after InitializeComponent because AssignMaterialsForListView uses
			// listViewMaterials. DataContext is set last, once SelectedMat has its default.
			this.ExtractMaterialsFromInitialFamilies(familyPaths);
			this.DataContext = this;
		}

		#endregion Constructor

		#region Mathods

		private void ExtractMaterialsFromInitialFamilies(List<string> familyPaths)
		{
			if (!CollectionUtils.IsNullOrEmptyIList(familyPaths))
			{
				try
				{
					ProgressUtilities.Show(Ac.Mui.Localization.GetString("labelCollectingMaterials"), true);
					ProgressUtilities.InitCounter(familyPaths.Count, false);
					int iIndex = 1;

					foreach (var item in familyPaths)
					{
						ProgressUtilities.SetStatus(string.Format("{0}/{1}", iIndex, familyPaths.Count));
						ProgressUtilities.SetComment(string.Format(Ac.Mui.Localization.GetString("messageCollectingMaterialsFromFamily"), item), false);
						bool bIsAlreadyOpen = false;
						// bIsAlreadyOpen reports whether the family was already open, and only
						// documents opened here are closed afterwards.
						var oRfaDoc = DocumentUtils.FindOrOpenDocument(item, _doc.Application, ref bIsAlreadyOpen);
						if (oRfaDoc != null)
						{
							this.ExtractMaterialsAndCloseDocument(oRfaDoc, !bIsAlreadyOpen);
						}
						iIndex++;
						ProgressUtilities.IncrementProgressCounter(false);
					}
					// Any exception ends the loop silently and skips the remaining paths and this
					// rebinding, but the progress display is still hidden.
					AssignMaterialsForListView();
				}
				catch { }
				finally
				{
					ProgressUtilities.Hide();
				}
			}
		}

		private void AssignMaterialsForListView()
		{
			if (!CollectionUtils.IsNullOrEmptyIList(_materials))
			{
				// An existing selection is kept across merges. Otherwise the material named
				// _initialMatName is preferred, falling back to the first entry in sorted order.
				if (SelectedMat == null)
				{
					if (!string.IsNullOrWhiteSpace(_initialMatName))
					{
						SelectedMat = _materials.Find(x => x.Name == _initialMatName);
					}
					if (SelectedMat == null)
					{
						SelectedMat = _materials[0];
					}
				}
				// Rebinding is needed because the merge replaced _materials with a new list, and
				// the filter is reattached to the new default view.
				listViewMaterials.ItemsSource = _materials;
				CollectionViewSource.GetDefaultView(this.listViewMaterials.ItemsSource).Filter = MaterialFilter;
			}
		}

		#endregion Methods

		#region Request Handling

		private void buttonBrowse_Click(object sender, RoutedEventArgs e)
		{
			string sPath = BrowseUtilities.BrowseForFilePath(_rfaFilePath, "RFA|*.rfa", false, true, "");
			if (InputOutputUtilities.FileExists(sPath))
			{
				// Picking the file already recorded in RFAFilePath does nothing. The path is
				// recorded only after its materials were merged.
				if (sPath != RFAFilePath)
				{
					try
					{
						bool bIsAlreadyOpen = false;
						var oRfaDoc = DocumentUtils.FindOrOpenDocument(sPath, _doc.Application, ref bIsAlreadyOpen);
						if (oRfaDoc != null)
						{
							this.ExtractMaterialsAndCloseDocument(oRfaDoc, !bIsAlreadyOpen);
							AssignMaterialsForListView();
							RFAFilePath = sPath;
						}
					}
					catch (Exception ex)
					{
						MessageBoxUtilities.ShowMessage1(ex.Message, System.Windows.Forms.MessageBoxIcon.Hand, true, false);
					}
				}
			}
		}

		private void ExtractMaterialsAndCloseDocument(Document doc, bool closeDocument = true)
		{
			try
			{
				List<Material> oMaterials = CollectorUtils.GetMaterials(doc);
				if (!CollectionUtils.IsNullOrEmptyIList(oMaterials))
				{
					foreach (var item in oMaterials)
					{
						// Name is the deduplication key, so a material from a later family is
						// skipped when one with the same name is already listed.
						if (!_materials.Any(x => x.Name == item.Name))
						{
							// Create may yield null, and such materials are left out.
							var oMatItem = MaterialInfoUtils.Create(item);
							if (oMatItem != null)
							{
								_materials.Add(oMatItem);
							}
						}
					}
					if (!CollectionUtils.IsNullOrEmptyIList(_materials))
					{
						this._materials = _materials.OrderBy(x => x.Name, new AlphanumComparatorIvariantCultureInfo<string>()).ToList();
					}
				}
			}
			catch { }
			finally
			{
				// Runs even when reading fails, and Close(false) discards changes instead of
				// saving them.
				if (closeDocument)
				{
					doc.Close(false);
				}
			}
		}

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
			this.DialogResult = true;
			this.Close();
		}

		private void textBoxFilter_TextChanged(object sender, TextChangedEventArgs e)
		{
			var oView = CollectionViewSource.GetDefaultView(this.listViewMaterials.ItemsSource);
			// GetDefaultView returns null while no ItemsSource is bound, which is the case when no
			// materials were found.
			if (oView != null)
			{
				oView.Refresh();
			}
		}

		private bool MaterialFilter(object item)
		{
			// An empty filter shows everything. Otherwise rows whose name contains the text,
			// ignoring case, are kept, so "conc" matches "Concrete", and rows without a name are
			// hidden.
			if (string.IsNullOrEmpty(textBoxFilter.Text))
			{
				return true;
			}
			else
			{
				MaterialInfo oMat = item as MaterialInfo;
				return oMat != null && oMat.Name != null && oMat.Name.IndexOf(this.textBoxFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0;
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}
		#endregion Request Handling
	}
}
