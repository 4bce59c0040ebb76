using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Member.NativeApp.Validation
{
    /// <summary>
    /// Class to represent validated input data.
    /// </summary>
    /// <typeparam name="T">The underlying type of the input data.</typeparam>
    public class ValidatedInput<T> : INotifyPropertyChanged
    {
        #region Private Fields

        T _value;
        /// <summary>
        /// Starts as valid so a new field shows no error before any rule has run; this class never
        /// recomputes it from the rules.
        /// </summary>
        bool _isValid = true;
        IList<string> _errors = new List<string>();
        IEnumerable<IValidationRule<T>> _validationRules;
        ICommand _focusOut;

        #endregion

        #region Public Properties

        /// <summary>
        /// Retrieves or sets the value.
        /// </summary>
        public T Value
        {
            get => _value;
            set
            {
                // Equals handles nulls and compares by value where the type overrides it, so
                // assigning an equal value raises no event and a two-way binding cannot loop back
                // through this setter.
                if (Equals(_value, value)) { return; }
                _value = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ValidatedInput() { }

        /// <summary>
        /// Retrieves a Boolean indicating whether the current Value is validated according to the current set of ValidationRules.
        /// </summary>
        public bool IsValid
        {
            get => _isValid;
            set
            {
                if (_isValid == value) { return; }
                _isValid = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsValid)));
            }
        }

        /// <summary>
        /// Retrieves the error message(s) from the validation rules from the current Value.
        /// </summary>
        public IList<string> Errors
        {
            get => _errors;
            set
            {
                // List does not override Equals, so this compares references: adding to or
                // clearing the same list raises no event, and the screen only refreshes when a new
                // list is assigned.
                if (Equals(_errors, value)) { return; }
                _errors = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Errors)));
            }
        }

        /// <summary>
        /// Retrieves or sets the validation rules.
        /// </summary>
        public IEnumerable<IValidationRule<T>> ValidationRules
        {
            get => _validationRules;
            set
            {
                if (Equals(_validationRules, value)) { return; }
                _validationRules = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ValidationRules)));
            }
        }

        /// <summary>
        /// Command to execute validation when focus is lost on the control. Optional.
        /// </summary>
        public ICommand FocusOut
        {
            get => _focusOut;
            set
            {
                if (Equals(_focusOut, value)) { return; }
                _focusOut = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FocusOut)));
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// event handler for properties changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="eventArgs">The arguments naming the changed property.</param>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // With no subscribers this does nothing; the handler is read once, so a concurrent
            // unsubscribe cannot cause a null call.
            PropertyChanged?.Invoke(this, eventArgs);
        }

        #endregion
    }
}
