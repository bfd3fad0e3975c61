/*
 * Holds the AO1 scaling minimum and maximum and the AI1 filter as WPF dependency properties and
 * exposes them through IERTerminalSettings. Like the temperature panel, it listens on the default
 * MVVM Light messenger and, depending on the message mode, maps values to or from the model with
 * AgileMapper, resets, validates or revalidates. It adds one cross-field rule: the AO1 minimum
 * must be below the maximum. A change to either value removes the error that rule placed on both
 * inputs.
 */
using AgileObjects.AgileMapper;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Enums;
using MotorControl.Core.Interfaces.EngineeringRestricted;
using MotorControl.Core.MvvmMessages.EngineeringRestricted;
using System;
using System.Windows;
using MotorControl.Commons.Popups;
using System.Collections.Generic;

namespace MotorControl.Commons.Views.Tabs.EngineeringRestricted
{
    /// <summary>
    /// Interaction logic for ParameterTerminalSettingsControl.xaml
    /// </summary>
    public partial class ParameterTerminalSettingsControl : IERTerminalSettings
    {
        /// <summary>
        /// AO1MinSetting and AO1MaxSetting share the AO1SettingChanged callback, so editing either
        /// one runs it.
        /// </summary>
        public decimal AO1MinSetting
        {
            get
            {
                return (decimal)GetValue(AO1MinSettingProperty);
            }
            set
            {
                SetValue(AO1MinSettingProperty, value);
            }
        }
        public decimal AO1MaxSetting
        {
            get
            {
                return (decimal)GetValue(AO1MaxSettingProperty);
            }
            set
            {
                SetValue(AO1MaxSettingProperty, value);
            }
        }
        /// <summary>
        /// Defines the AI1Filter property data type
        /// </summary>
        public decimal AI1Filter
        {
            get
            {
                return (decimal)GetValue(AI1FilterProperty);
            }
            set
            {
                SetValue(AI1FilterProperty, value);
            }
        }

        /// <summary>
        /// The labels are set after InitializeComponent because the named label elements are
        /// created there.
        /// </summary>
        public ParameterTerminalSettingsControl()
            : base()
        {
            Messenger.Default.Register<MessageToEngineeringRestrictedControls>(this, MessageHandler);
            InitializeComponent();
            AI1FilterLabel.Content = "(2004) AI1 Filter (S)";
            AO1MinimumSettingLabel.Content = "(2302) AO1 Scaling Minimum Setting (%)";
            AO1MaximumSettingLabel.Content = "(2303) AO1 Scaling Maximum Setting (%)";
        }

        private void MessageHandler(MessageToEngineeringRestrictedControls message)
        {
            switch (message.Mode)
            {
                // In ModelToControls mode, this panel's values are copied onto message.Model;
                // ControlsToModel writes the model's values into this panel.
                case MessageParametersMode.ModelToControls:
                    {
                        SetModelWithControlValues((IERTerminalSettings)message.Model);
                        break;
                    }
                case MessageParametersMode.ControlsToModel:
                    {
                        UpdateData((IERTerminalSettings)message.Model);
                        break;
                    }
                case MessageParametersMode.Reset:
                    {
                        Reset();
                        break;
                    }
                case MessageParametersMode.Default:
                    {
                        SetDefaults();
                        break;
                    }
                // All errors go into one dialog titled "Terminal Settings", one error per line,
                // and the valid state is always returned on the message.
                case MessageParametersMode.Validate:
                    {
                        List<string> errors = InvalidFields();
                        bool isValid = errors.Count == 0;
                        if(!isValid)
                        {
                            MotorControlDialog.Show($"Terminal Settings\nValidation Error:\n{string.Join("\n", errors.ToArray())}", true);
                        }
                        message.SetValidState(isValid);
                        break;
                    }
                case MessageParametersMode.Revalidate:
                    {
                        Revalidate();
                        break;
                    }
                default:
                    // Unlisted modes throw ArgumentOutOfRangeException here, whereas the
                    // temperature panel throws InvalidEnumArgumentException.
                    throw new ArgumentOutOfRangeException(nameof(message.Model));
            }
        }

        private void SetDefaults()
        {
        }

        private void SetModelWithControlValues(IERTerminalSettings model)
        {
            Mapper.Map(this).Over(model);
        }

        private void UpdateData(IERTerminalSettings model)
        {
            Mapper.Map(model).Over(this);
        }
        /// <summary>
        /// The comparison is strict, so min 20 with max 20 fails just as min 30 with max 20 does.
        /// On failure, the same text is attached to both inputs so each one shows it, and
        /// AO1SettingChanged looks for exactly this text.
        /// </summary>
        private bool IsValidForm()
        {
            bool isValid = AO1MinSetting < AO1MaxSetting;
            if (!isValid)
            {
                ao1MinSetting.AddError("Invalid AO1 scaling boundaries.", "Value");
                ao1MaxSetting.AddError("Invalid AO1 scaling boundaries.", "Value");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs whenever either AO1 value changes, including when values are mapped in from the
        /// model. It does not recheck the rule; it only clears the boundaries error from both
        /// inputs if either still shows it, because editing one side answers a cross-field error.
        /// For example, with min 50 and max 40 both inputs show the error, and setting max to 60
        /// clears both. Errors with any other text are left in place.
        /// </summary>
        private static void AO1SettingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ParameterTerminalSettingsControl view = (ParameterTerminalSettingsControl)d;
            if (view.ao1MinSetting.LastError == "Invalid AO1 scaling boundaries." || view.ao1MaxSetting.LastError == "Invalid AO1 scaling boundaries.")
            {
                view.ao1MinSetting.ClearErrorsAndNotify("Value");
                view.ao1MaxSetting.ClearErrorsAndNotify("Value");
            }
        }

        /// <summary>
        /// Only a change callback is given in PropertyMetadata, so the default stays 0. A new panel
        /// therefore starts with min 0 and max 0, which the strict check in IsValidForm rejects.
        /// </summary>
        private static readonly DependencyProperty AO1MinSettingProperty = DependencyProperty.Register(nameof(AO1MinSetting), typeof(decimal), typeof(ParameterTerminalSettingsControl), new PropertyMetadata(AO1SettingChanged));
        private static readonly DependencyProperty AO1MaxSettingProperty = DependencyProperty.Register(nameof(AO1MaxSetting), typeof(decimal), typeof(ParameterTerminalSettingsControl), new PropertyMetadata(AO1SettingChanged));
        /// <summary>
        /// AI1Filter has no change callback and takes part in no cross-field rule.
        /// </summary>
        private static readonly DependencyProperty AI1FilterProperty = DependencyProperty.Register(nameof(AI1Filter), typeof(decimal), typeof(ParameterTerminalSettingsControl));
    }
}
