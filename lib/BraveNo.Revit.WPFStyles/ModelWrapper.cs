using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using BraveNo.Revit.WPFStyles.Base;

namespace BraveNo.Revit.WPFStyles.WraperBase
{
    /// <summary>
    /// Wraps a model for editing: properties read and write the model through GetValue/SetValue,
    /// changes are tracked against the original values and every change is validated.
    /// </summary>
    public class ModelWrapper<T> : BindableBase, INotifyDataErrorInfo, IValidatableObject
    {
        private readonly Dictionary<string, object> _originalValues = new Dictionary<string, object>();
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public ModelWrapper(T model)
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));
        }

        public T Model { get; }

        /// <summary>
        /// True while a property holds another value than when the changes were last accepted.
        /// </summary>
        public bool IsChanged => _originalValues.Count > 0;

        public bool HasErrors => _errors.Any();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName)
        {
            return propertyName != null && _errors.TryGetValue(propertyName, out var errors) ? errors : Enumerable.Empty<string>();
        }

        /// <summary>
        /// The current values become the original ones.
        /// </summary>
        public void AcceptChanges()
        {
            _originalValues.Clear();
            OnPropertyChanged(nameof(IsChanged));
        }

        /// <summary>
        /// The value the property had when the changes were last accepted.
        /// </summary>
        protected TValue GetOriginalValue<TValue>(string propertyName)
        {
            return _originalValues.TryGetValue(propertyName, out var value) ? (TValue)value : (TValue)typeof(T).GetProperty(propertyName).GetValue(Model);
        }

        protected bool GetIsChanged(string propertyName)
        {
            return _originalValues.ContainsKey(propertyName);
        }

        protected TValue GetValue<TValue>([CallerMemberName] string propertyName = null)
        {
            return (TValue)typeof(T).GetProperty(propertyName).GetValue(Model);
        }

        protected void SetValue<TValue>(TValue value, [CallerMemberName] string propertyName = null)
        {
            var property = typeof(T).GetProperty(propertyName);
            object current = property.GetValue(Model);
            if (Equals(current, value))
            {
                return;
            }
            if (!_originalValues.ContainsKey(propertyName))
            {
                _originalValues[propertyName] = current;
            }
            else if (Equals(_originalValues[propertyName], value))
            {
                _originalValues.Remove(propertyName);
            }
            property.SetValue(Model, value);
            OnPropertyChanged(propertyName);
            OnPropertyChanged(nameof(IsChanged));
            Validate();
        }

        /// <summary>
        /// Runs the data annotations and Validate(ValidationContext) and publishes the errors by
        /// property.
        /// </summary>
        protected void Validate()
        {
            var changed = _errors.Keys.ToList();
            _errors.Clear();
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(this, new ValidationContext(this), results, true);
            foreach (var result in results)
            {
                foreach (string name in result.MemberNames)
                {
                    if (!_errors.ContainsKey(name))
                    {
                        _errors[name] = new List<string>();
                    }
                    _errors[name].Add(result.ErrorMessage);
                    changed.Add(name);
                }
            }
            foreach (string name in changed.Distinct())
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(name));
            }
            OnPropertyChanged(nameof(HasErrors));
        }

        public virtual IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
