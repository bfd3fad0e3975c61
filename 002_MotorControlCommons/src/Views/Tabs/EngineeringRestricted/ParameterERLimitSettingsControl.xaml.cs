/*
 * Backs the limit-settings panel with ten int dependency properties that the XAML Numeric fields
 * bind to two-way, and the panel is driven entirely through messages from the default messenger.
 * Each message picks one action by its Mode: copy the panel's values into the shared model, load
 * the model into the panel, reset, set defaults, validate with an error dialog, or revalidate.
 * After that action, if the message carries ModBus data, a firmware version check decides whether
 * the last four grid rows are shown or collapsed. Model copies go through AgileMapper typed as
 * IERLimitSettings, so only members of that interface pass between panel and model.
 */
using System;
using System.Windows;
using AgileObjects.AgileMapper;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Commons.Popups;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.EngineeringRestricted;
using MotorControl.Core.MvvmMessages.EngineeringRestricted;
using MotorControl.Infrastructure.MvvmMessenger;

namespace MotorControl.Commons.Views.Tabs.EngineeringRestricted
{
    public partial class ParameterERLimitSettingsControl : IERLimitSettings
    {
        /// <summary>
        /// Registered without property metadata, so each of these properties holds 0 until a model
        /// is mapped in.
        /// </summary>
        public static readonly DependencyProperty OverVoltageSetPointProperty =
            DependencyProperty.Register("OverVoltageSetPoint", typeof(int), typeof(ParameterERLimitSettingsControl));

        /// <summary>
        /// The accessors only forward to GetValue and SetValue; WPF bindings set the dependency
        /// property directly, so logic added here would not run when the user edits the Numeric
        /// field.
        /// </summary>
        public int OverVoltageSetPoint
        {
            get => (int)GetValue(OverVoltageSetPointProperty);
            set => SetValue(OverVoltageSetPointProperty, value);
        }

        public static readonly DependencyProperty UnderVoltageSetPointProperty =
            DependencyProperty.Register("UnderVoltageSetPoint", typeof(int), typeof(ParameterERLimitSettingsControl));

        public int UnderVoltageSetPoint
        {
            get => (int)GetValue(UnderVoltageSetPointProperty);
            set => SetValue(UnderVoltageSetPointProperty, value);
        }

        public static readonly DependencyProperty FaultCurrentLimitProperty =
            DependencyProperty.Register("FaultCurrentLimit", typeof(int), typeof(ParameterERLimitSettingsControl));

        public int FaultCurrentLimit
        {
            get => (int)GetValue(FaultCurrentLimitProperty);
            set => SetValue(FaultCurrentLimitProperty, value);
        }

        public static readonly DependencyProperty WarnCurrentLimitProperty =
            DependencyProperty.Register("WarnCurrentLimit", typeof(int), typeof(ParameterERLimitSettingsControl));

        public int WarnCurrentLimit
        {
            get => (int)GetValue(WarnCurrentLimitProperty);
            set => SetValue(WarnCurrentLimitProperty, value);
        }

        public static readonly DependencyProperty FaultDcCurrentLimitProperty =
            DependencyProperty.Register("FaultDcCurrentLimit", typeof(int), typeof(ParameterERLimitSettingsControl));

        public int FaultDcCurrentLimit
        {
            get => (int)GetValue(FaultDcCurrentLimitProperty);
            set => SetValue(FaultDcCurrentLimitProperty, value);
        }

        public static readonly DependencyProperty WarnDcCurrentLimitProperty =
            DependencyProperty.Register("WarnDcCurrentLimit", typeof(int), typeof(ParameterERLimitSettingsControl));

        public int WarnDcCurrentLimit
        {
            get => (int)GetValue(WarnDcCurrentLimitProperty);
            set => SetValue(WarnDcCurrentLimitProperty, value);
        }

        /// <summary>
        /// This and the next three properties back the rows that HideGEN4Settings collapses; they
        /// are still copied to and from the model while hidden.
        /// </summary>
        public static readonly DependencyProperty VoltageFeedbackOffsetProperty =
            DependencyProperty.Register("VoltageFeedbackOffset", typeof(int), typeof(ParameterERLimitSettingsControl));

        public int VoltageFeedbackOffset
        {
            get => (int)GetValue(VoltageFeedbackOffsetProperty);
            set => SetValue(VoltageFeedbackOffsetProperty, value);
        }

        public static readonly DependencyProperty StartUpCurrentValueProperty =
            DependencyProperty.Register("StartUpCurrentValue", typeof(int), typeof(ParameterERLimitSettingsControl));

        public int StartUpCurrentValue
        {
            get => (int)GetValue(StartUpCurrentValueProperty);
            set => SetValue(StartUpCurrentValueProperty, value);
        }

        public static readonly DependencyProperty HWOvercurrentTripLimitProperty =
            DependencyProperty.Register("HWOvercurrentTripLimit", typeof(int), typeof(ParameterERLimitSettingsControl));

        public int HWOvercurrentTripLimit
        {
            get => (int)GetValue(HWOvercurrentTripLimitProperty);
            set => SetValue(HWOvercurrentTripLimitProperty, value);
        }

        public static readonly DependencyProperty DCBusVoltageOffsetProperty =
            DependencyProperty.Register("DCBusVoltageOffset", typeof(int), typeof(ParameterERLimitSettingsControl));

        public int DCBusVoltageOffset
        {
            get => (int)GetValue(DCBusVoltageOffsetProperty);
            set => SetValue(DCBusVoltageOffsetProperty, value);
        }

        public readonly Messages messages = new Messages();

        public ParameterERLimitSettingsControl()
        {
            // Every instance of this control receives every MessageToEngineeringRestrictedControls
            // sent on the default messenger and reacts to it.
            Messenger.Default.Register<MessageToEngineeringRestrictedControls>(this, MessageHandler);

            InitializeComponent();

            // The labels get their text here rather than in the XAML; the numbers in parentheses
            // are only part of the displayed text.
            overvoltageSetPointLabel.Content = "(8844) Overvoltage Set Point (V)";
            undervoltageSetPointLabel.Content = "(8845) Undervoltage Set Point (V)";
            faultCurrentLimitLabel.Content = "(8846) Fault Current Limit (A)";
            warningCurrentLimitLabel.Content = "(8847) Warning Current Limit (A)";
            faultDCCurrentLimitLabel.Content = "(8848) Fault DC Current Limit (A)";
            warningDCCurrentLimitLabel.Content = "(8849) Warning DC Current Limit (A)";
            voltageFeedbackOffsetLabel.Content = "(8859) Voltage Feedback Offset (V)";
            startUpCurrentValueLabel.Content = "(8860) StartUp Current Value (A)";
            hWOvercurrentTripLimitLabel.Content = "(8861) HW Overcurrent Trip Limit (A)";
            dCBusVoltageOffsetLabel.Content = "(8862) DC Bus Voltage Offset (V)";
        }

        /// <summary>
        /// Performs exactly one action per message, then updates the optional row visibility from
        /// the message's ModBus data.
        /// </summary>
        private void MessageHandler(MessageToEngineeringRestrictedControls message)
        {
            switch (message.Mode)
            {
                case MessageParametersMode.SetControlValues:
                    // A hard cast, so a Model that does not implement IERLimitSettings throws
                    // InvalidCastException here, and the visibility check below is never reached.
                    SetModelWithControlValues((IERLimitSettings)message.Model);
                    break;

                case MessageParametersMode.SetModelValues:
                    UpdateData((IERLimitSettings)message.Model);
                    break;

                case MessageParametersMode.Reset:
                    Reset();
                    break;

                case MessageParametersMode.SetDefaults:
                    SetDefaults();
                    break;

                case MessageParametersMode.Validate:
                    // Holds the error text of each failing field; an empty list means the panel is
                    // valid. For example, two entries produce a dialog showing the two header
                    // lines followed by those two texts, one per line, and SetValidState(false).
                    var invalidItems = InvalidFields();

                    var isValid = invalidItems.Count == 0;
                    if (!isValid)
                    {
                        MotorControlDialog.Show("Limit Settings\nValidation Error:\n" + string.Join("\n", invalidItems.ToArray()), true);
                    }

                    // The result is written back onto the message object, so the sender can read
                    // it once the synchronous Send returns.
                    message.SetValidState(isValid);
                    break;

                case MessageParametersMode.Revalidate:
                    Revalidate();
                    break;

                default:
                    // An unknown mode throws before the visibility block, so the rows are not
                    // updated for that message.
                    throw new ArgumentOutOfRangeException("Mode");
            }

            // Without ModBus data the rows keep their current visibility; the XAML starts them all
            // visible.
            if (message.ModBus != null)
            {
                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor, Globals.NewGenINVMajor, Globals.NewGenINVMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    // The four optional rows are always toggled together, so this one field stands
                    // for all of them, and the dispatcher call is skipped when they are already in
                    // the wanted state.
                    if (voltageFeedbackOffset.Visibility == Visibility.Hidden)
                    {
                        ShowGEN4Settings();
                    }
                }
                else
                {
                    if (voltageFeedbackOffset.Visibility == Visibility.Visible)
                    {
                        HideGEN4Settings();
                    }
                }
            }
        }

        private void SetDefaults()
        {
        }

        private void SetModelWithControlValues(IERLimitSettings model)
        {
            // Writes the panel's values over the existing model instance instead of creating a new
            // one, so the sender's reference sees the copied values.
            Mapper.Map<IERLimitSettings>(this).Over(model);
        }

        private void UpdateData(IERLimitSettings model)
        {
            // Copies in the opposite direction: the model's values are written onto this control's
            // dependency properties, and the two-way bindings then push them into the Numeric
            // fields.
            Mapper.Map(model).Over<IERLimitSettings>(this);
        }

        /// <summary>
        /// Gives the lambdas below a concrete delegate type, because Dispatcher.Invoke takes a
        /// Delegate.
        /// </summary>
        private delegate void UIDelegate();

        public void HideGEN4Settings() 
        {
            // Runs synchronously on the control's UI thread, so these element changes are made on
            // the thread that owns the elements even when the message arrives on another thread.
            Dispatcher.Invoke(new UIDelegate(() => {
                // Hidden still reserves layout space, so the row height is also set to zero to
                // close the gap left by each field and its label.
                voltageFeedbackOffsetRow.Height = new GridLength(0);
                voltageFeedbackOffset.Visibility = Visibility.Hidden;
                voltageFeedbackOffsetLabel.Visibility = Visibility.Hidden;

                startUpCurrentValueRow.Height = new GridLength(0);
                startUpCurrentValue.Visibility = Visibility.Hidden;
                startUpCurrentValueLabel.Visibility = Visibility.Hidden;

                hWOvercurrentTripLimitRow.Height = new GridLength(0);
                hWOvercurrentTripLimit.Visibility = Visibility.Hidden;
                hWOvercurrentTripLimitLabel.Visibility = Visibility.Hidden;

                dCBusVoltageOffsetRow.Height = new GridLength(0);
                dCBusVoltageOffset.Visibility = Visibility.Hidden;
                dCBusVoltageOffsetLabel.Visibility = Visibility.Hidden;
            }));
        }

        public void ShowGEN4Settings() 
        {
            Dispatcher.Invoke(new UIDelegate(() => {
                // Restores the same one-star height that the other rows use, so all visible rows
                // again share the grid's height equally.
                voltageFeedbackOffsetRow.Height = new GridLength(1, GridUnitType.Star);
                voltageFeedbackOffset.Visibility = Visibility.Visible;
                voltageFeedbackOffsetLabel.Visibility = Visibility.Visible;

                startUpCurrentValueRow.Height = new GridLength(1, GridUnitType.Star);
                startUpCurrentValue.Visibility = Visibility.Visible;
                startUpCurrentValueLabel.Visibility = Visibility.Visible;

                hWOvercurrentTripLimitRow.Height = new GridLength(1, GridUnitType.Star);
                hWOvercurrentTripLimit.Visibility = Visibility.Visible;
                hWOvercurrentTripLimitLabel.Visibility = Visibility.Visible;

                dCBusVoltageOffsetRow.Height = new GridLength(1, GridUnitType.Star);
                dCBusVoltageOffset.Visibility = Visibility.Visible;
                dCBusVoltageOffsetLabel.Visibility = Visibility.Visible;
            }));
        }
    }
}
