/*
 * Validation rule that checks text against an inclusive integer range. Min and Max raise
 * PropertyChanged only when a new value differs from the stored one, and Validate reads both on
 * every call. Validate requires a string, can reject blank text when IsProhibitedEmptyRow is set,
 * then parses the text to long and compares it with the limits.
 */
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace MotorControl.Core.Validators.Rules
{
    /// <summary>
    /// Validation for numeric UI elements
    /// </summary>
    public class NumericValidationRule : ValidationRule, INotifyPropertyChanged
    {
        private int _min;
        private int _max;

        public int Min { 
            get => _min; 
            set 
            {
                if (_min != value)
                {
                    _min = value;
                    OnPropertyChanged();
                }
            }
        }

        public int Max
        {
            get => _max;
            set
            {
                if (_max != value)
                {
                    _max = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsProhibitedEmptyRow { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Any value that isn't a string, null included, becomes null here and ends in the
            // exception below.
            var val = value as string;

            if(val == null)
            {
                throw new System.NullReferenceException(nameof(val));
            }

            if (IsProhibitedEmptyRow && string.IsNullOrWhiteSpace(val))
            {
                return new ValidationResult(false, "Field can't be empty.");
            }

            // long.TryParse uses the current culture and rejects non-numeric text; blank text gets
            // here only when IsProhibitedEmptyRow is false, which allows it. Parsing to
            // long lets values beyond the int range reach the range check.
            if (!long.TryParse(val, out var valLong))
            {
                return string.IsNullOrWhiteSpace(val)
                    ? ValidationResult.ValidResult
                    : new ValidationResult(false, $"Please enter the value in the range: {Min} - {Max}");
            }

            // Both ends are inclusive. With Min 0 and Max 100, "100" passes and "101" fails with
            // "Please enter the value in the range: 0 - 100".
            return valLong >= Min && valLong <= Max
                 ? ValidationResult.ValidResult
                 : new ValidationResult(false, $"Please enter the value in the range: {Min} - {Max}");
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raise the <see cref="PropertyChanged"/> event for the given property name for this object instance.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
