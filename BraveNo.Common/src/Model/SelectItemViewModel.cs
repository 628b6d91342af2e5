/*
 * View model for a dialog that picks one item from a list, with a text box that narrows the list.
 * The full list given to the constructor is kept unchanged, and every search rebuilds the shown
 * collection from it. OK and Cancel close the view through the base class, passing true or false.
 */
using BraveNo.Revit.WPFStyles.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace BraveNo.Common.Model
{
    public class SelectItemViewModel<T> : ViewModelBase
    {
        #region Filelds

        private string _searchCriteria;
        private List<DisplayModel<T>> _availableItems;
        private ObservableCollection<DisplayModel<T>> _items;
        private DisplayModel<T> _selectedItem;

        #endregion

        #region Properties

        public string SearchCriteria
        {
            get => _searchCriteria;
            // Filtering runs on every set, after the new value is stored, since SearchItems reads
            // SearchCriteria.
            set
            {
                SetProperty(ref _searchCriteria, value);
                SearchItems();
            }
        }
        public RelayCommand OkCommand
        {
            get;
            private set;
        }

        public RelayCommand CancelCommand
        {
            get;
            private set;
        }

        public ObservableCollection<DisplayModel<T>> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public DisplayModel<T> SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// A null list makes the ObservableCollection constructor throw.
        /// </summary>
        public SelectItemViewModel(List<DisplayModel<T>> availableItems)
        {
            InitializeCommands();
            _availableItems = availableItems;
            Items = new ObservableCollection<DisplayModel<T>>(_availableItems);
            // Null when the list is empty; later searches do not change the selection.
            SelectedItem = Items.FirstOrDefault();
        }

        #endregion

        #region Methods

        private void InitializeCommands()
        {
            OkCommand = new RelayCommand(ExecuteOkCommand);
            CancelCommand = new RelayCommand(ExecuteCancelCommand);
        }

        private void SearchItems()
        {
            Items = null;
            if (!string.IsNullOrWhiteSpace(SearchCriteria))
            {
                // Case-insensitive substring match on Name; for example, names Wall and Door with
                // the search "al" leave only Wall.
                Items = new ObservableCollection<DisplayModel<T>>(_availableItems.FindAll(field => field.Name.IndexOf(SearchCriteria, StringComparison.OrdinalIgnoreCase) >= 0));
            }
            else
            {
                // A null, empty or whitespace search shows every item again.
                Items = new ObservableCollection<DisplayModel<T>>(_availableItems);
            }
        }

        private void ExecuteOkCommand(object obj)
        {
            CloseView(true);
        }

        private void ExecuteCancelCommand(object obj)
        {
            CloseView(false);
        }

        #endregion
    }
}
