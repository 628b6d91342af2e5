/*
 * Extends the non-generic DisplayModel with a selection flag, an index and a typed payload for
 * list display.
 */
using System;

namespace BraveNo.Common.Model
{
    public class DisplayModel<T> : DisplayModel, IEquatable<DisplayModel<T>>
    {
        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public int Index
        {
            get;
            set;
        }

        public T Value
        {
            get;
            set;
        }

        public DisplayModel(string id, string name, T value) : base(id, name)
        {
            Value = value;
        }

        #region Equality Members

        public override bool Equals(object obj)
        {
            return Equals(obj as DisplayModel<T>);
        }

        /// <summary>
        /// Equality rests only on the base hash code, so Value, Index and IsSelected play no part.
        /// A null other gives false because an int is compared with a null int?.
        /// </summary>
        public bool Equals(DisplayModel<T> other)
        {
            return GetHashCode() == other?.GetHashCode();
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
