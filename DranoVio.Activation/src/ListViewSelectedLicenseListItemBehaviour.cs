/*
 * Mirrors a ListView's selection into a bound list of LicenseListItemModel objects and flags the
 * items it handles through SelectedForRemoval. The behaviour subscribes to SelectionChanged on
 * attach and unsubscribes on detach. Each event appends newly selected items to SelectedItems and
 * removes deselected ones. The list is changed in place and belongs to whoever supplies
 * SelectedItems.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Ac21.T4RDock.Models;

namespace DranoVio.Activation
{
    public class ListViewSelectedLicenseListItemBehaviour : Behavior<ListView>
    {
        #region ..................................... SELECTEDITEMS PROPERTY.....................................................

        /// <summary>
        /// Two-way by default under the name SelectedItems. NLMView's code-behind sets it directly
        /// to the view model's SelectedLicenses list.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItems", typeof(IList<LicenseListItemModel>), typeof(ListViewSelectedLicenseListItemBehaviour), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });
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
		/// Attached to listview selection changed event where we are updating the 
        /// observableList based on the selected items
		/// </summary>
		protected virtual void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0 && SelectedItems != null)
            {
                // Unlike the DataGrid behaviour, there is no LicenseKey check before Add, and each
                // added item is marked SelectedForRemoval. An item that is not a
                // LicenseListItemModel throws InvalidCastException from the foreach cast.
                foreach (LicenseListItemModel item in e.AddedItems)
                {
                    item.SelectedForRemoval = true;
                    SelectedItems.Add(item);
                }
            }
            if (e.RemovedItems != null && e.RemovedItems.Count > 0 && SelectedItems != null && SelectedItems.Count > 0)
            {
                foreach (LicenseListItemModel item in e.RemovedItems)
                {
                    item.SelectedForRemoval = true;
                    SelectedItems.Remove(item);

                }
            }
        }

        #endregion
    }
}
