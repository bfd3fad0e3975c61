/*
 * Shows the motor settings as ten numeric rows, copies values between its int dependency
 * properties and an IERMotorSettings model, and hides rows that the device firmware does not
 * support. Every MessageToEngineeringRestrictedControls sent through the default MVVM Light
 * messenger reaches MessageHandler. Depending on the message mode, it pulls control values into
 * the model, pushes model values into the control, resets, validates or revalidates. After any
 * mode it handles, if the message carries ModBus version data, it shows or hides the inertia row
 * and the group of electrical rows separately. The Show and Hide methods apply every layout change
 * on the UI thread through Dispatcher.Invoke.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;


using AgileObjects.AgileMapper;
using Newtonsoft.Json;

using MGL = MotorControl.Core.Globals.Globals;

using MotorControl.Core.Enums;
using MotorControl.Core.MvvmMessages.EngineeringRestricted;

using MotorControl.Core.Interfaces.EngineeringRestricted;
using MotorControl.Core.Compatibility;
using MotorControl.Infrastructure.MvvmMessenger;
using MotorControl.Commons.Popups;


namespace MotorControl.Commons.Views.Tabs.EngineeringRestricted
{
    /// <summary>
    /// Interaction logic for ParameterERMotorSettingsControl.xaml
    /// </summary>
    public partial class ParameterERMotorSettingsControl : EngineeringRestricted, IERMotorSettings
    {
        /// <summary>
        /// Parameterless delegate type that lets the lambdas below be passed to Dispatcher.Invoke,
        /// which takes a Delegate and cannot accept a bare lambda.
        /// </summary>
        private delegate void UIDelegate();

        /// <summary>
        /// Int dependency properties back the IERMotorSettings members so that AgileMapper can read
        /// and write them by name; all ten follow this same register-and-wrap pattern.
        /// </summary>
        public static readonly DependencyProperty PMWSwFreqSetPointProperty =
            DependencyProperty.Register(nameof(PMWSwFreqSetPoint), typeof(int), typeof(ParameterERMotorSettingsControl));

        public int PMWSwFreqSetPoint
        {
            get { return (int)GetValue(PMWSwFreqSetPointProperty); }
            set { SetValue(PMWSwFreqSetPointProperty, value); }
        }

        public static readonly DependencyProperty SVPWMAngleProperty =
            DependencyProperty.Register(nameof(SVPWMAngle), typeof(int), typeof(ParameterERMotorSettingsControl));

        public int SVPWMAngle
        {
            get { return (int)GetValue(SVPWMAngleProperty); }
            set { SetValue(SVPWMAngleProperty, value); }
        }

        public static readonly DependencyProperty MotorROHMProperty =
            DependencyProperty.Register(nameof(MotorROHM), typeof(int), typeof(ParameterERMotorSettingsControl));

        public int MotorROHM
        {
            get { return (int)GetValue(MotorROHMProperty); }
            set { SetValue(MotorROHMProperty, value); }
        }

        public static readonly DependencyProperty MotorLqProperty =
            DependencyProperty.Register(nameof(MotorLq), typeof(int), typeof(ParameterERMotorSettingsControl));

        public int MotorLq
        {
            get { return (int)GetValue(MotorLqProperty); }
            set { SetValue(MotorLqProperty, value); }
        }

        public static readonly DependencyProperty MotorRatedFluxProperty =
            DependencyProperty.Register(nameof(MotorRatedFlux), typeof(int), typeof(ParameterERMotorSettingsControl));

        public int MotorRatedFlux
        {
            get { return (int)GetValue(MotorRatedFluxProperty); }
            set { SetValue(MotorRatedFluxProperty, value); }
        }

        public static readonly DependencyProperty MotorPolePairsProperty =
            DependencyProperty.Register(nameof(MotorPolePairs), typeof(int), typeof(ParameterERMotorSettingsControl));

        public int MotorPolePairs
        {
            get { return (int)GetValue(MotorPolePairsProperty); }
            set { SetValue(MotorPolePairsProperty, value); }
        }

        public static readonly DependencyProperty MotorRatedVoltageProperty =
            DependencyProperty.Register(nameof(MotorRatedVoltage), typeof(int), typeof(ParameterERMotorSettingsControl));

        public int MotorRatedVoltage
        {
            get { return (int)GetValue(MotorRatedVoltageProperty); }
            set { SetValue(MotorRatedVoltageProperty, value); }
        }

        public static readonly DependencyProperty RatedSpeedProperty =
            DependencyProperty.Register(nameof(RatedSpeed), typeof(int), typeof(ParameterERMotorSettingsControl));

        public int RatedSpeed
        {
            get { return (int)GetValue(RatedSpeedProperty); }
            set { SetValue(RatedSpeedProperty, value); }
        }

        public static readonly DependencyProperty MotorRatedCurrentProperty =
            DependencyProperty.Register(nameof(MotorRatedCurrent), typeof(int), typeof(ParameterERMotorSettingsControl));

        public int MotorRatedCurrent
        {
            get { return (int)GetValue(MotorRatedCurrentProperty); }
            set { SetValue(MotorRatedCurrentProperty, value); }
        }

        public static readonly DependencyProperty MotorInertiaProperty =
            DependencyProperty.Register(nameof(MotorInertia), typeof(int), typeof(ParameterERMotorSettingsControl));

        public int MotorInertia
        {
            get { return (int)GetValue(MotorInertiaProperty); }
            set { SetValue(MotorInertiaProperty, value); }
        }

        public readonly Messages messages = new Messages();

        public ParameterERMotorSettingsControl()
        {
            // The handler is registered with this control as the recipient, so every
            // engineering-restricted broadcast sent to the default messenger reaches
            // MessageHandler.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToEngineeringRestrictedControls>(this, MessageHandler);
            this.InitializeComponent();
            // Each label puts its number in parentheses ahead of the field name and unit, for
            // example "(8823) PWM Sw Freq Set Point (kHz)".
            this.pWMSwFreqSetPointLabel.Content = "(" + 8823.ToString() + ") PWM Sw Freq Set Point (kHz)";
            this.sVPWMAngleLabel.Content = "(" + 8824.ToString() + ") SVPWM Angle (Degrees)";
            this.motorROHMLabel.Content = "(" + 8829.ToString() + ") Motor ROHM (Ohm)";
            this.motorLqLabel.Content = "(" + 8830.ToString() + ") Motor Lq (H)";
            this.motorRatedFluxLabel.Content = "(" + 8831.ToString() + ") Motor Rated Flux (Vpln/Hz)";
            this.motorPolePairsLabel.Content = "(" + 8832.ToString() + ") Motor Pole Pairs";
            this.motorRatedVoltageLabel.Content = "(" + 8833.ToString() + ") Motor Rated Voltage (V)";
            this.motorRatedSpeedLabel.Content = "(" + 8834.ToString() + ") Motor Rated Speed (RPM)";
            this.motorRatedCurrentLabel.Content = "(" + 8835.ToString() + ") Motor Rated Current (A)";
            this.motorInertiaLabel.Content = "(" + 8836.ToString() + ") Motor Inertia (g*m^2)";
        }

        /// <summary>
        /// Sets each electrical-data row to zero pixels and hides its editor and label, so the rows
        /// below move up instead of leaving blank space; Visibility.Hidden alone would keep the
        /// space. The inertia row is handled by its own pair of methods.
        /// </summary>
        public void HideMotorParams()
        {
            // Dispatcher.Invoke runs each block synchronously on the UI thread, so a caller on
            // another thread waits until the layout change is applied.
            Dispatcher.Invoke(new UIDelegate(() => { this.motorROHMRow.Height = new GridLength(0, GridUnitType.Pixel); this.motorROHM.Visibility = Visibility.Hidden; this.motorROHMLabel.Visibility = Visibility.Hidden; }));
            Dispatcher.Invoke(new UIDelegate(() => { this.motorLqRow.Height = new GridLength(0, GridUnitType.Pixel); this.motorLq.Visibility = Visibility.Hidden; this.motorLqLabel.Visibility = Visibility.Hidden; }));
            // Rated flux and pole pairs change together in one delegate, and rated voltage changes
            // in a second delegate on the same line; all three use the same
            // zero-height-plus-hidden pattern.
            Dispatcher.Invoke(new UIDelegate(() => { this.motorRatedFluxRow.Height = new GridLength(0, GridUnitType.Pixel); this.motorRatedFlux.Visibility = Visibility.Hidden; this.motorRatedFluxLabel.Visibility = Visibility.Hidden; this.motorPolePairsRow.Height = new GridLength(0, GridUnitType.Pixel); this.motorPolePairs.Visibility = Visibility.Hidden; this.motorPolePairsLabel.Visibility = Visibility.Hidden; })); Dispatcher.Invoke(new UIDelegate(() => { this.motorRatedVoltageRow.Height = new GridLength(0, GridUnitType.Pixel); this.motorRatedVoltage.Visibility = Visibility.Hidden; this.motorRatedVoltageLabel.Visibility = Visibility.Hidden; }));
            Dispatcher.Invoke(new UIDelegate(() => { this.motorRatedSpeedRow.Height = new GridLength(0, GridUnitType.Pixel); this.motorRatedSpeed.Visibility = Visibility.Hidden; this.motorRatedSpeedLabel.Visibility = Visibility.Hidden; }));
            Dispatcher.Invoke(new UIDelegate(() => { this.motorRatedCurrentRow.Height = new GridLength(0, GridUnitType.Pixel); this.motorRatedCurrent.Visibility = Visibility.Hidden; this.motorRatedCurrentLabel.Visibility = Visibility.Hidden; }));
        }

        /// <summary>
        /// Reverses HideMotorParams by giving each row back one star share of the remaining height
        /// and making its editor and label visible, so a later firmware change can bring the rows
        /// back.
        /// </summary>
        public void ShowMotorParams()
        {
            Dispatcher.Invoke(new UIDelegate(() => { this.motorROHMRow.Height = new GridLength(1, GridUnitType.Star); this.motorROHM.Visibility = Visibility.Visible; this.motorROHMLabel.Visibility = Visibility.Visible; }));
            Dispatcher.Invoke(new UIDelegate(() => { this.motorLqRow.Height = new GridLength(1, GridUnitType.Star); this.motorLq.Visibility = Visibility.Visible; this.motorLqLabel.Visibility = Visibility.Visible; }));
            Dispatcher.Invoke(new UIDelegate(() => { this.motorRatedFluxRow.Height = new GridLength(1, GridUnitType.Star); this.motorRatedFlux.Visibility = Visibility.Visible; this.motorRatedFluxLabel.Visibility = Visibility.Visible; this.motorPolePairsRow.Height = new GridLength(1, GridUnitType.Star); this.motorPolePairs.Visibility = Visibility.Visible; this.motorPolePairsLabel.Visibility = Visibility.Visible; })); Dispatcher.Invoke(new UIDelegate(() => { this.motorRatedVoltageRow.Height = new GridLength(1, GridUnitType.Star); this.motorRatedVoltage.Visibility = Visibility.Visible; this.motorRatedVoltageLabel.Visibility = Visibility.Visible; }));
            Dispatcher.Invoke(new UIDelegate(() => { this.motorRatedSpeedRow.Height = new GridLength(1, GridUnitType.Star); this.motorRatedSpeed.Visibility = Visibility.Visible; this.motorRatedSpeedLabel.Visibility = Visibility.Visible; }));
            Dispatcher.Invoke(new UIDelegate(() => { this.motorRatedCurrentRow.Height = new GridLength(1, GridUnitType.Star); this.motorRatedCurrent.Visibility = Visibility.Visible; this.motorRatedCurrentLabel.Visibility = Visibility.Visible; }));
        }

        /// <summary>
        /// Inertia has its own show/hide pair because it follows a different firmware threshold
        /// than the other motor parameters.
        /// </summary>
        public void HideMotorInertia()
        {
            Dispatcher.Invoke(new UIDelegate(() => { this.motorInertiaRow.Height = new GridLength(0, GridUnitType.Pixel); this.motorInertia.Visibility = Visibility.Hidden; this.motorInertiaLabel.Visibility = Visibility.Hidden; }));
        }

        public void ShowMotorInertia()
        {
            Dispatcher.Invoke(new UIDelegate(() => { this.motorInertiaRow.Height = new GridLength(1, GridUnitType.Star); this.motorInertia.Visibility = Visibility.Visible; this.motorInertiaLabel.Visibility = Visibility.Visible; }));
        }

        /// <summary>
        /// Dispatches on message.Mode; an unknown mode throws ArgumentOutOfRangeException before
        /// the firmware check below runs.
        /// </summary>
        private void MessageHandler(MessageToEngineeringRestrictedControls message)
        {
            switch (message.Mode)
            {
                case MotorControl.Core.Enums.MessageParametersMode.ControlPull:
                    // ControlPull copies this control's current values into the model supplied by
                    // the sender, and the cast requires that model to implement IERMotorSettings.
                    SetModelWithControlValues((IERMotorSettings)message.Model);
                    break;

                case MotorControl.Core.Enums.MessageParametersMode.UpdatePush:
                    // UpdatePush goes the other way and overwrites the control's properties from
                    // the model.
                    UpdateData((IERMotorSettings)message.Model);
                    break;

                case MotorControl.Core.Enums.MessageParametersMode.Reset:
                    Reset();
                    break;

                case MotorControl.Core.Enums.MessageParametersMode.Defaults:
                    this.SetDefaults();
                    break;

                case MotorControl.Core.Enums.MessageParametersMode.Validate:
                    var invalidFields = InvalidFields();

                    // Example: with two invalid entries, the dialog shows the heading lines
                    // followed by both entries, one per line, and SetValidState receives false;
                    // with none, no dialog appears and it receives true.
                    if (invalidFields.Count > 0)
                    {
                        Popups.MotorControlDialog.Show("Motor Settings\nValidation Error:\n" + string.Join("\n", invalidFields.ToArray()), true);
                    }
                    message.SetValidState(invalidFields.Count == 0);
                    break;

                case MotorControl.Core.Enums.MessageParametersMode.Revalidate:
                    Revalidate();
                    break;

                default:
                    throw new ArgumentOutOfRangeException("Mode");
            }

            // Runs after every handled mode, so any message carrying ModBus data re-evaluates
            // which rows the firmware supports; a null ModBus leaves visibility unchanged.
            if (message.ModBus != null)
            {
                // The inertia row appears when the device version passes the ERReg2Added check and
                // disappears otherwise.
                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor, MGL.ERReg2AddedCIMMajor, MGL.ERReg2AddedCIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    // Checking the current visibility first skips a dispatcher round-trip when the
                    // row is already in the wanted state.
                    if (this.motorInertia.Visibility == Visibility.Hidden)
                    {
                        this.ShowMotorInertia();
                    }
                }
                else
                {
                    if (this.motorInertia.Visibility == Visibility.Visible)
                    {
                        this.HideMotorInertia();
                    }
                }

                // The electrical group follows the ERReg1Added check; motorROHM's visibility
                // stands for the whole group because Show and Hide always change all of its rows
                // together.
                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor, MGL.ERReg1AddedCIMMajor, MGL.ERReg1AddedCIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    if (this.motorROHM.Visibility == Visibility.Hidden)
                    {
                        this.ShowMotorParams();
                    }
                }
                else
                {
                    if (this.motorROHM.Visibility == Visibility.Visible)
                    {
                        this.HideMotorParams();
                    }
                }
            }
        }

        private void SetDefaults()
        {
        }

        /// <summary>
        /// AgileMapper copies matching members from this control, viewed as IERMotorSettings, onto
        /// the existing model instance instead of creating a new one.
        /// </summary>
        private void SetModelWithControlValues(IERMotorSettings model)
        {
            Mapper.Map((IERMotorSettings)this).Over(model);
        }

        private void UpdateData(IERMotorSettings model)
        {
            // Mapping over the control writes through the property setters into the dependency
            // properties, so editors bound to them refresh.
            Mapper.Map(model).Over((IERMotorSettings)this);
        }
    }
}
