/*
 * Holds the temperature fault and warning limits, the temperature check word and the RTD sensor
 * choice as WPF dependency properties, so the XAML inputs can bind to them, and exposes them
 * through IERTempSettings. Each instance registers with the default MVVM Light messenger when it
 * is built and reacts to every MessageToEngineeringRestrictedControls broadcast according to the
 * message's mode. Values move between this panel and a settings model in either direction through
 * AgileMapper, matched by member name. Reset, validation and revalidation are handed to Reset,
 * InvalidFields and Revalidate.
 */
using AgileObjects.AgileMapper;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Enums;
using MotorControl.Core.Interfaces.EngineeringRestricted;
using MotorControl.Core.MvvmMessages.EngineeringRestricted;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MotorControl.Commons.Popups;
using System.Collections.Generic;

namespace MotorControl.Commons.Views.Tabs.EngineeringRestricted
{
    /// <summary>
    /// Interaction logic for ParameterTempSettingsControl.xaml
    /// </summary>
    public partial class ParameterTempSettingsControl : IERTempSettings
    {
        /// <summary>
        /// Wraps EnableTempCheckWordProperty, which is registered with no default, so the value
        /// reads 0 until a model is mapped in or the user enters one.
        /// </summary>
        public decimal EnableTempCheckWord
        {
            get
            {
                return (decimal)GetValue(EnableTempCheckWordProperty);
            }
            set
            {
                SetValue(EnableTempCheckWordProperty, value);
            }
        }
        /// <summary>
        /// Plain int with a starting value of 0, because its registration gives no default; it is
        /// named as an index into UseRTDTempSensor, whose entry 0 is Disable.
        /// </summary>
        public int SelectedIndexUseRTDTempSensor
        {
            get { return (int)GetValue(SelectedIndexUseRTDTempSensorProperty); }
            set { SetValue(SelectedIndexUseRTDTempSensorProperty, value); }
        }
        /// <summary>
        /// The seven fault limits (four thermistors, stator RTD, stator phase and board) are thin
        /// wrappers over their dependency properties. The setters do no range checking, so any
        /// decimal is stored until a Validate message runs InvalidFields.
        /// </summary>
        public decimal Therm1TempFaultLimit
        {
            get
            {
                return (decimal)GetValue(Therm1TempFaultLimitProperty);
            }
            set
            {
                SetValue(Therm1TempFaultLimitProperty, value);
            }
        }
        public decimal Therm2TempFaultLimit
        {
            get
            {
                return (decimal)GetValue(Therm2TempFaultLimitProperty);
            }
            set
            {
                SetValue(Therm2TempFaultLimitProperty, value);
            }
        }
        public decimal Therm3TempFaultLimit
        {
            get
            {
                return (decimal)GetValue(Therm3TempFaultLimitProperty);
            }
            set
            {
                SetValue(Therm3TempFaultLimitProperty, value);
            }
        }
        public decimal Therm4TempFaultLimit
        {
            get
            {
                return (decimal)GetValue(Therm4TempFaultLimitProperty);
            }
            set
            {
                SetValue(Therm4TempFaultLimitProperty, value);
            }
        }
        public decimal StatorRTDTempFaultLimit
        {
            get
            {
                return (decimal)GetValue(StatorRTDTempFaultLimitProperty);
            }
            set
            {
                SetValue(StatorRTDTempFaultLimitProperty, value);
            }
        }
        /// <summary>
        /// Like the other limits, this wrapper passes the value straight to SetValue, so a binding
        /// or a mapper write both raise the dependency property's change notification.
        /// </summary>
        public decimal StatorPhaseTempFaultLimit
        {
            get
            {
                return (decimal)GetValue(StatorPhaseTempFaultLimitProperty);
            }
            set
            {
                SetValue(StatorPhaseTempFaultLimitProperty, value);
            }
        }
        public decimal BoardTempFaultLimit
        {
            get
            {
                return (decimal)GetValue(BoardTempFaultLimitProperty);
            }
            set
            {
                SetValue(BoardTempFaultLimitProperty, value);
            }
        }
        /// <summary>
        /// The warning limits match the fault limits one for one, but nothing in this class
        /// compares a warning limit with its fault limit.
        /// </summary>
        public decimal Therm1TempWarningLimit
        {
            get
            {
                return (decimal)GetValue(Therm1TempWarningLimitProperty);
            }
            set
            {
                SetValue(Therm1TempWarningLimitProperty, value);
            }
        }

        public decimal Therm2TempWarningLimit
        {
            get
            {
                return (decimal)GetValue(Therm2TempWarningLimitProperty);
            }
            set
            {
                SetValue(Therm2TempWarningLimitProperty, value);
            }
        }

        public decimal Therm3TempWarningLimit
        {
            get
            {
                return (decimal)GetValue(Therm3TempWarningLimitProperty);
            }
            set
            {
                SetValue(Therm3TempWarningLimitProperty, value);
            }
        }

        public decimal Therm4TempWarningLimit
        {
            get
            {
                return (decimal)GetValue(Therm4TempWarningLimitProperty);
            }
            set
            {
                SetValue(Therm4TempWarningLimitProperty, value);
            }
        }

        public decimal StatorRTDTempWarningLimit
        {
            get
            {
                return (decimal)GetValue(StatorRTDTempWarningLimitProperty);
            }
            set
            {
                SetValue(StatorRTDTempWarningLimitProperty, value);
            }
        }

        public decimal StatorPhaseTempWarningLimit
        {
            get
            {
                return (decimal)GetValue(StatorPhaseTempWarningLimitProperty);
            }
            set
            {
                SetValue(StatorPhaseTempWarningLimitProperty, value);
            }
        }

        public decimal BoardTempWarningLimit
        {
            get
            {
                return (decimal)GetValue(BoardTempWarningLimitProperty);
            }
            set
            {
                SetValue(BoardTempWarningLimitProperty, value);
            }
        }

        /// <summary>
        /// Registers for messages before InitializeComponent, then writes each label with its
        /// parameter code in parentheses. The label lines must stay after InitializeComponent
        /// because the named label elements exist only once it has run.
        /// </summary>
        public ParameterTempSettingsControl()
            : base()
        {
            Messenger.Default.Register<MessageToEngineeringRestrictedControls>(this, MessageHandler);
            InitializeComponent();
            USERTDLabel.Content = "(8863) Use RTD Temperature Sensor";
            EnableCheckWordTempLabel.Content = "(4031) Enable Temperature Check Word";
            Therm1TempFaultLimitLabel.Content = "(4032) Therm 1 Temp Fault Limit (°C)";
            Therm2TempFaultLimitLabel.Content = "(4033) Therm 2 Temp Fault Limit (°C)";
            Therm3TempFaultLimitLabel.Content = "(4034) Therm 3 Temp Fault Limit (°C)";
            Therm4TempFaultLimitLabel.Content = "(4035) Therm 4 Temp Fault Limit (°C)";
            StatorRTDTempFaultLimitLabel.Content = "(4038) Stator RTD Temp Fault Limit (°C)";
            StatorPhaseTempFaultLimitLabel.Content = "(4039) Stator Phase Temp Fault Limit (°C)";
            BoardTempFaultLimitLabel.Content = "(4040) Board Temp Fault Limit (°C)";
            Therm1TempWarnLimitLabel.Content = "(4041) Therm 1 Temp Warning Limit (°C)";
            Therm2TempWarnLimitLabel.Content = "(4042) Therm 2 Temp Warning Limit (°C)";
            Therm3TempWarnLimitLabel.Content = "(4043) Therm 3 Temp Warning Limit (°C)";
            Therm4TempWarnLimitLabel.Content = "(4044) Therm 4 Temp Warning Limit (°C)";
            StatorRTDTempWarnLimitLabel.Content = "(4047) Stator RTD Temp Warning Limit (°C)";
            StatorPhaseTempWarnLimitLabel.Content = "(4048) Stator Phase Temp Warning Limit (°C)";
            BoardTempWarnLimitLabel.Content = "(4049) Board Temp Warning Limit (°C)";

        }

        /// <summary>
        /// Choices for the RTD sensor setting. This is a read-only auto-property with an
        /// initializer, so each instance returns the same two-item array for its whole lifetime.
        /// </summary>
        public string[] UseRTDTempSensor { get; } = {
            "Disable",
            "Enable"
        };

        /// <summary>
        /// The messenger calls this for every broadcast of this message type, so every registered
        /// panel handles the same mode at once, each acting only on itself.
        /// </summary>
        private void MessageHandler(MessageToEngineeringRestrictedControls message)
        {
            switch (message.Mode)
            {
                // In ModelToControls mode, SetModelWithControlValues copies this panel's current
                // property values onto message.Model.
                case MessageParametersMode.ModelToControls:
                    {
                        SetModelWithControlValues((IERTempSettings)message.Model);
                        break;
                    }
                // In ControlsToModel mode, SetValues goes the other way and writes message.Model's
                // values into this panel's properties.
                case MessageParametersMode.ControlsToModel:
                    {
                        SetValues((IERTempSettings)message.Model);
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
                // All error texts are gathered first and shown in one dialog titled for this
                // panel, one per line. For example, errors A and B produce "Temperature Settings",
                // "Validation Error:", A and B on four lines.
                case MessageParametersMode.Validate:
                    {
                        List<string> errors = InvalidFields();
                        // An empty list means valid. InvalidFields must return a list, not null,
                        // or reading Count throws here.
                        bool isValid = errors.Count == 0;
                        if(!isValid)
                        {
                            MotorControlDialog.Show($"Temperature Settings\nValidation Error:\n{string.Join("\n", errors.ToArray())}", true);
                        }
                        // The result is reported back on the message whether or not it is valid,
                        // so the sender always gets an answer from this panel.
                        message.SetValidState(isValid);
                        break;
                    }
                case MessageParametersMode.Revalidate:
                    {
                        Revalidate();
                        break;
                    }
                // Any mode not listed above ends in an exception instead of being ignored
                // silently.
                default:
                    throw new InvalidEnumArgumentException(nameof(message.Model));
            }
        }

        private void SetDefaults()
        {
        }

        /// <summary>
        /// Overwrites this panel's properties with the model's members of the same name. Because
        /// the writes go through the property setters, the dependency properties and the inputs
        /// bound to them update.
        /// </summary>
        private void SetValues(IERTempSettings model)
        { 
            Mapper.Map(model).Over(this);
        }

        /// <summary>
        /// Reverse of SetValues: this panel is the source, and the existing model object is
        /// overwritten in place, so the caller keeps the same model instance.
        /// </summary>
        private void SetModelWithControlValues(IERTempSettings model)
        {
            Mapper.Map(this).Over(model);
        }

        /// <summary>
        /// Registered without metadata, so each property defaults to its type's default, 0, and has
        /// no change callback. The name passed through nameof must match its wrapper above so that
        /// bindings and GetValue refer to the same property.
        /// </summary>
        private static readonly DependencyProperty EnableTempCheckWordProperty = DependencyProperty.Register(nameof(EnableTempCheckWord), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty SelectedIndexUseRTDTempSensorProperty = DependencyProperty.Register(nameof(SelectedIndexUseRTDTempSensor), typeof(int), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty Therm1TempFaultLimitProperty = DependencyProperty.Register(nameof(Therm1TempFaultLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty Therm2TempFaultLimitProperty = DependencyProperty.Register(nameof(Therm2TempFaultLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty Therm3TempFaultLimitProperty = DependencyProperty.Register(nameof(Therm3TempFaultLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty Therm4TempFaultLimitProperty = DependencyProperty.Register(nameof(Therm4TempFaultLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty StatorRTDTempFaultLimitProperty = DependencyProperty.Register(nameof(StatorRTDTempFaultLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty StatorPhaseTempFaultLimitProperty = DependencyProperty.Register(nameof(StatorPhaseTempFaultLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty BoardTempFaultLimitProperty = DependencyProperty.Register(nameof(BoardTempFaultLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty Therm1TempWarningLimitProperty = DependencyProperty.Register(nameof(Therm1TempWarningLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty Therm2TempWarningLimitProperty = DependencyProperty.Register(nameof(Therm2TempWarningLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty Therm3TempWarningLimitProperty = DependencyProperty.Register(nameof(Therm3TempWarningLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty Therm4TempWarningLimitProperty = DependencyProperty.Register(nameof(Therm4TempWarningLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty StatorRTDTempWarningLimitProperty = DependencyProperty.Register(nameof(StatorRTDTempWarningLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        private static readonly DependencyProperty StatorPhaseTempWarningLimitProperty = DependencyProperty.Register(nameof(StatorPhaseTempWarningLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
        /// <summary>
        /// Static field initializers run before the type is first used, so all these fields are set
        /// before any instance wrapper calls GetValue or SetValue.
        /// </summary>
        private static readonly DependencyProperty BoardTempWarningLimitProperty = DependencyProperty.Register(nameof(BoardTempWarningLimit), typeof(decimal), typeof(ParameterTempSettingsControl));
    }
}
