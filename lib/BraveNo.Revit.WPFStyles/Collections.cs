using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace BraveNo.Revit.WPFStyles
{
    /// <summary>
    /// Creating one loads this library, so that its styles are found by the windows that name them.
    /// </summary>
    public class WpfStylesHack
    {
    }
}

namespace BraveNo.Revit.WPFStyles.ObservableCollections
{
    /// <summary>
    /// An observable collection that also tells, through ItemPropertyChanged, when a property of
    /// one of its items changes.
    /// </summary>
    public class ObservableCollectionWithItemChangeEvent<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler ItemPropertyChanged;

        public ObservableCollectionWithItemChangeEvent()
        {
        }

        public ObservableCollectionWithItemChangeEvent(IEnumerable<T> items) : base(items)
        {
            foreach (T item in this)
            {
                item.PropertyChanged += OnItemPropertyChanged;
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += OnItemPropertyChanged;
        }

        protected override void SetItem(int index, T item)
        {
            this[index].PropertyChanged -= OnItemPropertyChanged;
            base.SetItem(index, item);
            item.PropertyChanged += OnItemPropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= OnItemPropertyChanged;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                item.PropertyChanged -= OnItemPropertyChanged;
            }
            base.ClearItems();
        }

        protected virtual void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ItemPropertyChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Moves the item one place towards the start (nothing at the start or when absent).
        /// </summary>
        public void MoveUp(T item)
        {
            int index = IndexOf(item);
            if (index > 0)
                Move(index, index - 1);
        }

        /// <summary>
        /// Moves the item one place towards the end (nothing at the end or when absent).
        /// </summary>
        public void MoveDown(T item)
        {
            int index = IndexOf(item);
            if (index >= 0 && index < Count - 1)
                Move(index, index + 1);
        }
    }
}

namespace BraveNo.Revit.WPFStyles.Collections
{
    using BraveNo.Revit.WPFStyles.ObservableCollections;

    /// <summary>
    /// An observable collection whose views refresh when a property of an item changes: the item
    /// is reported as replaced.
    /// </summary>
    public class TrulyObservableCollection<T> : ObservableCollectionWithItemChangeEvent<T> where T : INotifyPropertyChanged
    {
        public TrulyObservableCollection(IEnumerable<T> items) : base(items)
        {
        }

        protected override void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnItemPropertyChanged(sender, e);
            int index = IndexOf((T)sender);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, index));
        }
    }
}
