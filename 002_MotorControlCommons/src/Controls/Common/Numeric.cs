/*
 * Numeric entry: a text box whose text is committed to the decimal Value on Enter or on losing
 * focus, when it parses and lies within Minimum..Maximum (either bound may be unset). A rejected
 * entry keeps Value and records an error under "Value"; callers add their own cross-field errors
 * with AddError and remove them with ClearErrorsAndNotify. StableValue is the last accepted value.
 */
using MotorControl.Core.Converters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MotorControl.Commons.Controls.Common
{
    /// <summary>
    /// A change of Value or of a bound, and each commit, ends in Validate, which swaps the
    /// control's own parse or range message for a fresh one while messages added by callers under
    /// the same key stay. Commit writes Value only when Validate left no message of its own.
    /// Writing Value re-enters through OnValueChanged, which rewrites the text from the value and
    /// validates again. OnErrorsChanged turns the error state into the red border, the tooltip and
    /// the ErrorsChanged event.
    /// </summary>
    public class Numeric : TextBox, INotifyDataErrorInfo
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(decimal), typeof(Numeric),
            new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(decimal?), typeof(Numeric),
            new PropertyMetadata(null, OnBoundChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(decimal?), typeof(Numeric),
            new PropertyMetadata(null, OnBoundChanged));

        /// <summary>
        /// Messages per property name. A key is removed as soon as its list would be empty, so
        /// HasErrors is true exactly when some message is held.
        /// </summary>
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();
        /// <summary>
        /// Captured in the constructor so the border can go back from red once the last error is
        /// gone.
        /// </summary>
        private readonly Brush _normalBorder;
        /// <summary>
        /// The message Validate added last, so that the next Validate removes exactly that one;
        /// null while the text passes.
        /// </summary>
        private string _ownError;

        public Numeric()
        {
            _normalBorder = BorderBrush;
            // Shows the default 0 at start, because setting a value equal to the default raises no
            // OnValueChanged.
            Text = Value.ToString();
            LostFocus += (s, e) => Commit();
            KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    Commit();
                }
            };
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public decimal Value
        {
            get => (decimal)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public decimal? Minimum
        {
            get => (decimal?)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public decimal? Maximum
        {
            get => (decimal?)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public decimal? MinValue => Minimum;

        public decimal? MaxValue => Maximum;

        /// <summary>
        /// Set both by Commit and by OnValueChanged, so it also follows a value bound from outside;
        /// a rejected entry leaves it unchanged.
        /// </summary>
        public decimal StableValue { get; set; }

        public bool HasErrors => _errors.Count > 0;

        /// <summary>The newest error message, or null when there is none.</summary>
        public string LastError { get; private set; }

        public IEnumerable GetErrors(string propertyName)
        {
            // A null name, meaning object-level errors, gives an empty sequence, as does any name
            // with no errors.
            return propertyName != null && _errors.TryGetValue(propertyName, out var list) ? list : Enumerable.Empty<string>();
        }

        public void AddError(string message, string propertyName)
        {
            if (!_errors.TryGetValue(propertyName, out var list))
            {
                _errors[propertyName] = list = new List<string>();
            }
            // The same message added twice is kept once, but LastError and the notification are
            // still updated.
            if (!list.Contains(message))
            {
                list.Add(message);
            }
            LastError = message;
            OnErrorsChanged(propertyName);
        }

        public void ClearErrorsAndNotify(string propertyName)
        {
            if (_errors.Remove(propertyName))
            {
                // The tooltip falls back to the last message of whatever remains, or to null when
                // nothing does.
                LastError = _errors.Values.SelectMany(l => l).LastOrDefault();
                OnErrorsChanged(propertyName);
            }
        }

        /// <summary>
        /// Rechecks the shown text against the bounds: the range error is set or removed, while
        /// errors added by callers stay.
        /// </summary>
        public void Validate()
        {
            string error = null;
            if (!Text.TryConvert("G", out var parsed, out _))
            {
                error = "Please enter a number.";
            }
            else if (parsed < Minimum || parsed > Maximum)
            {
                error = $"Please enter the value in the range: {Minimum} - {Maximum}";
            }

            // Removing the previous own message first keeps at most one range or parse message in
            // the list.
            if (_ownError != null && _errors.TryGetValue(nameof(Value), out var list))
            {
                list.Remove(_ownError);
                if (list.Count == 0)
                {
                    _errors.Remove(nameof(Value));
                }
                LastError = _errors.Values.SelectMany(l => l).LastOrDefault();
                OnErrorsChanged(nameof(Value));
            }
            _ownError = error;
            if (error != null)
            {
                AddError(error, nameof(Value));
            }
        }

        private void Commit()
        {
            Validate();
            // Parsed again because Validate keeps only the message, not the number.
            if (_ownError == null && Text.TryConvert("G", out var parsed, out _))
            {
                // If the parsed value equals the current one, no callback runs and the typed text
                // stays as entered.
                Value = parsed.Value;
                StableValue = parsed.Value;
            }
        }

        private void OnErrorsChanged(string propertyName)
        {
            BorderBrush = HasErrors ? Brushes.Red : _normalBorder;
            ToolTip = LastError;
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var numeric = (Numeric)d;
            numeric.StableValue = (decimal)e.NewValue;
            // Overwrites whatever the user is typing, so an update from outside replaces an
            // uncommitted entry.
            numeric.Text = e.NewValue.ToString();
            numeric.Validate();
        }

        /// <summary>
        /// A new bound rechecks the shown text at once, so a value that falls out of range turns
        /// red without a commit.
        /// </summary>
        private static void OnBoundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Numeric)d).Validate();
        }
    }
}
