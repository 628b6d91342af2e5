using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using BraveNo.Common.Model;
using BraveNo.Revit.WPFStyles.Base;

namespace BraveNo.CommonControls.UI.ItemsSelection
{
    /// <summary>
    /// Two lists: the items offered and the items chosen (in order), with add, remove and move
    /// commands.
    /// </summary>
    public class ListViewItemSelectionViewModel<T> : BindableBase
    {
        // object, so the class loads where WPF does not.
        private readonly object _displayingVisibility;

        public ListViewItemSelectionViewModel(List<DisplayModel<T>> availableItems,
                                              List<DisplayModel<T>> selectedItems,
                                              bool removeSelectedFromAvailable,
                                              Visibility displayingVisibility = Visibility.Visible)
        {
            _displayingVisibility = displayingVisibility;
            SelectedItems = new ObservableCollection<DisplayModel<T>>(selectedItems ?? new List<DisplayModel<T>>());
            AvailableItems = new ObservableCollection<DisplayModel<T>>((availableItems ?? new List<DisplayModel<T>>())
                .Where(x => !removeSelectedFromAvailable || !SelectedItems.Contains(x)));
            AddCommand = new RelayCommand(x => Move(x as DisplayModel<T>, AvailableItems, SelectedItems));
            RemoveCommand = new RelayCommand(x => Move(x as DisplayModel<T>, SelectedItems, AvailableItems));
            MoveUpCommand = new RelayCommand(x => Shift(x as DisplayModel<T>, -1));
            MoveDownCommand = new RelayCommand(x => Shift(x as DisplayModel<T>, 1));
        }

        public ObservableCollection<DisplayModel<T>> AvailableItems { get; }
        public ObservableCollection<DisplayModel<T>> SelectedItems { get; }
        public Visibility DisplayingVisibility => (Visibility)_displayingVisibility;

        public RelayCommand AddCommand { get; }
        public RelayCommand RemoveCommand { get; }
        public RelayCommand MoveUpCommand { get; }
        public RelayCommand MoveDownCommand { get; }

        private static void Move(DisplayModel<T> item, ObservableCollection<DisplayModel<T>> from, ObservableCollection<DisplayModel<T>> to)
        {
            if (item != null && from.Remove(item))
                to.Add(item);
        }

        private void Shift(DisplayModel<T> item, int by)
        {
            int index = SelectedItems.IndexOf(item);
            if (index >= 0 && index + by >= 0 && index + by < SelectedItems.Count)
                SelectedItems.Move(index, index + by);
        }
    }
}
