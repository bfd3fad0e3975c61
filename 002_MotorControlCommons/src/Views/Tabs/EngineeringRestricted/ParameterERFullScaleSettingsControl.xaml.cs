/*
 * Backs a two-column grid of numeric editors for seven full-scale calibration values, each bound
 * to a public int dependency property. Like the enable panel, it subscribes to
 * MessageToEngineeringRestrictedControls on the default messenger. Per message mode, it copies its
 * values onto the shared model, loads them from it, or runs the base-class reset and validation
 * helpers. It has no firmware-dependent rows, so the message's ModBus data is never read.
 */
using AgileObjects.AgileMapper;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Commons.Popups;
using MotorControl.Core.Enums;
using MotorControl.Core.Interfaces.EngineeringRestricted;
using MotorControl.Core.MvvmMessages.EngineeringRestricted;
using MotorControl.Infrastructure.MvvmMessenger;
using System;
using System.Windows;

namespace MotorControl.Commons.Views.Tabs.EngineeringRestricted
{
    /// <summary>
    /// Interaction logic for ParameterERFullScaleSettingsControl.xaml
    /// </summary>
    public partial class ParameterERFullScaleSettingsControl : EngineeringRestricted, IERFullScaleSettings
    {
        public readonly Messages messages = new Messages();

        /// <summary>
        /// Registered without metadata, so each value starts at 0 until UpdateData copies the model
        /// in. nameof keeps the registered name equal to the wrapper property that the Numeric
        /// controls bind to.
        /// </summary>
        public static readonly DependencyProperty MotorFullScaleFrequencyHzProperty =
            DependencyProperty.Register(nameof(MotorFullScaleFrequencyHz), typeof(int),
                typeof(ParameterERFullScaleSettingsControl));

        public static readonly DependencyProperty IQFullScaleCurrentProperty =
            DependencyProperty.Register(nameof(IQFullScaleCurrent), typeof(int),
                typeof(ParameterERFullScaleSettingsControl));

        public static readonly DependencyProperty ADCFullScaleCurrentProperty =
            DependencyProperty.Register(nameof(ADCFullScaleCurrent), typeof(int),
                typeof(ParameterERFullScaleSettingsControl));

        public static readonly DependencyProperty IQFullScaleVoltageProperty =
            DependencyProperty.Register(nameof(IQFullScaleVoltage), typeof(int),
                typeof(ParameterERFullScaleSettingsControl));

        public static readonly DependencyProperty ADCFullScaleVoltageProperty =
            DependencyProperty.Register(nameof(ADCFullScaleVoltage), typeof(int),
                typeof(ParameterERFullScaleSettingsControl));

        public static readonly DependencyProperty IQFullScaleDcCurrentProperty =
            DependencyProperty.Register(nameof(IQFullScaleDcCurrent), typeof(int),
                typeof(ParameterERFullScaleSettingsControl));

        public static readonly DependencyProperty ADCFullScaleDcCurrentProperty =
            DependencyProperty.Register(nameof(ADCFullScaleDcCurrent), typeof(int),
                typeof(ParameterERFullScaleSettingsControl));

        /// <summary>
        /// These are plain forwarding wrappers. Bindings set the dependency property directly and
        /// bypass these accessors, while the mapper goes through them.
        /// </summary>
        public int MotorFullScaleFrequencyHz
        {
            get => (int) GetValue(MotorFullScaleFrequencyHzProperty);
            set => SetValue(MotorFullScaleFrequencyHzProperty, value);
        }

        public int IQFullScaleCurrent
        {
            get => (int) GetValue(IQFullScaleCurrentProperty);
            set => SetValue(IQFullScaleCurrentProperty, value);
        }

        public int ADCFullScaleCurrent
        {
            get => (int) GetValue(ADCFullScaleCurrentProperty);
            set => SetValue(ADCFullScaleCurrentProperty, value);
        }

        public int IQFullScaleVoltage
        {
            get => (int) GetValue(IQFullScaleVoltageProperty);
            set => SetValue(IQFullScaleVoltageProperty, value);
        }

        public int ADCFullScaleVoltage
        {
            get => (int) GetValue(ADCFullScaleVoltageProperty);
            set => SetValue(ADCFullScaleVoltageProperty, value);
        }

        public int IQFullScaleDcCurrent
        {
            get => (int) GetValue(IQFullScaleDcCurrentProperty);
            set => SetValue(IQFullScaleDcCurrentProperty, value);
        }

        public int ADCFullScaleDcCurrent
        {
            get => (int) GetValue(ADCFullScaleDcCurrentProperty);
            set => SetValue(ADCFullScaleDcCurrentProperty, value);
        }

        public ParameterERFullScaleSettingsControl()
        {
            // Registered like the enable panel, so both react to the same broadcast and each casts
            // the shared model to its own interface.
            Messenger.Default.Register<MessageToEngineeringRestrictedControls>(this, MessageHandler);

            InitializeComponent();

            // Each label reads "(number) name (unit)", for example "(8837) Motor Full Scale
            // Frequency (Hz)". The XAML labels have no content until this runs.
            motorFullScaleFrequencyHzLabel.Content = "(" + 8837 + ") Motor Full Scale Frequency (Hz)";
            iQFullScaleCurrentLabel.Content = "(" + 8838 + ") IQ Full Scale Current (A)";
            aDCFullScaleCurrentLabel.Content = "(" + 8839 + ") ADC Full Scale Current (A)";
            iQFullScaleVoltageLabel.Content = "(" + 8840 + ") IQ Full Scale Voltage (V)";
            aDCFullScaleVoltageLabel.Content = "(" + 8841 + ") ADC Full Scale Voltage (V)";
            iQFullScaleDcCurrentLabel.Content = "(" + 8842 + ") IQ Full Scale DC Current (A)";
            aDCFullScaleDcCurrentLabel.Content = "(" + 8843 + ") ADC Full Scale DC Current (A)";
        }

        private void MessageHandler(MessageToEngineeringRestrictedControls message)
        {
            switch (message.Mode)
            {
                case MessageParametersMode.SetModelWithControlValues:
                    // The cast throws InvalidCastException if the broadcast model does not
                    // implement IERFullScaleSettings.
                    SetModelWithControlValues((IERFullScaleSettings) message.Model);
                    break;
                case MessageParametersMode.UpdateData:
                    UpdateData((IERFullScaleSettings) message.Model);
                    break;
                case MessageParametersMode.Reset:
                    Reset();
                    break;
                case MessageParametersMode.SetDefaults:
                    SetDefaults();
                    break;
                case MessageParametersMode.Validate:
                    // Any entry returned by InvalidFields makes the panel invalid. The entries are
                    // joined one per line under the "Full Scale Settings" heading.
                    var result = InvalidFields();
                    var valid = result.Count == 0;
                    if (!valid)
                        MotorControlDialog.Show("Full Scale Settings\nValidation Error:\n" + string.Join("\n", result.ToArray()), true);
                    // Always reports back, passing true only when InvalidFields was empty.
                    message.SetValidState.Invoke(valid);
                    break;
                case MessageParametersMode.Revalidate:
                    Revalidate();
                    break;
                default:
                    // Unknown modes throw rather than being silently skipped.
                    throw new ArgumentOutOfRangeException(nameof(message.Mode));
            }
        }

        private void SetDefaults()
        {
        }

        private void SetModelWithControlValues(IERFullScaleSettings model)
        {
            // Copies the seven control values over the model's IERFullScaleSettings members,
            // replacing what the model held.
            Mapper.Map<IERFullScaleSettings>(this).Over(model);
        }

        private void UpdateData(IERFullScaleSettings model)
        {
            // Loads the model into the dependency properties; the Numeric bindings then display
            // the new values.
            Mapper.Map(model).Over<IERFullScaleSettings>(this);
        }
    }
}
