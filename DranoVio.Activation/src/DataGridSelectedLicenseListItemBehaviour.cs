/*
 * Keeps a bound list of LicenseListItemModel objects in step with a DataGrid's selection.
 * Attaching subscribes to the grid's SelectionChanged event and detaching unsubscribes it again.
 * Each event adds newly selected rows to SelectedItems and takes deselected rows out. The list
 * belongs to whoever binds or sets SelectedItems, and it is changed in place rather than replaced.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Ac21.T4RDock.Models;

namespace DranoVio.Activation
{
    public class DataGridSelectedLicenseListItemBehaviour : Behavior<DataGrid>
    {
        #region ..................................... SELECTEDITEMS PROPERTY.....................................................

        /// <summary>
        /// Registered under the name SelectedItems and two-way by default, so a binding on it needs
        /// no explicit Mode.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItems", typeof(IList<LicenseListItemModel>), typeof(DataGridSelectedLicenseListItemBehaviour), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });
        public IList<LicenseListItemModel> SelectedItems
        {
            get { return (IList<LicenseListItemModel>)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        #endregion
        
        #region ............................... EVENT HANDLES .................................................

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += OnSelectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (AssociatedObject != null)
            {
                AssociatedObject.SelectionChanged -= OnSelectionChanged;
            }
        }

        /// <summary>
		/// Attached to datagrid selection changed event where we are updating the 
        /// observableList based on the selected items
		/// </summary>
		protected virtual void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null SelectedItems makes the handler do nothing. A row that is not a
            // LicenseListItemModel throws InvalidCastException from the foreach cast.
            if (e.AddedItems != null && e.AddedItems.Count > 0 && SelectedItems != null)
            {
                foreach (LicenseListItemModel item in e.AddedItems)
                {
                    // A row is skipped when an entry with the same LicenseKey is already in the
                    // list. For example, selecting two rows that are both keyed K adds only the
                    // first.
                    if (!SelectedItems.Any(a => a.LicenseKey == item.LicenseKey)) 
                    {
                        SelectedItems.Add(item);
                    }
                }
            }
            if (e.RemovedItems != null && e.RemovedItems.Count > 0 && SelectedItems != null && SelectedItems.Count > 0)
            {
                foreach (LicenseListItemModel item in e.RemovedItems)
                {
                    SelectedItems.Remove(item);

                }
            }
        }

        #endregion
    }
}
