/*
 * Holds the AI1 open values as dependency properties and copies them to and from a shared
 * IAnalogFailOverSettings model. Broadcast MessageToParameterSettingsControls messages drive all
 * the work. FillGui loads the model, the speed boundaries and the device firmware version, Versus
 * writes the control values back, and Validate checks them. The firmware and mode fields stored by
 * FillGui later decide whether the rows are shown, whether validation runs at all, and how an
 * open-speed error is resolved. A second message type keeps SpeedUserMin and SpeedUserMax in step
 * with edits made elsewhere.
 */
using AgileObjects.AgileMapper;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.ParameterSettings;
using MotorControl.Core.MvvmMessages.ParameterSettings;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MotorControl.Commons.Views.Tabs.ParameterSettings
{
    /// <summary>
    /// Interaction logic for ParameterAnalogFailOverSettingsControl.xaml
    /// </summary>
    public partial class ParameterAnalogFailOverSettingsControl : ParameterSettings, IAnalogFailOverSettings
    {
        readonly public Infrastructure.MvvmMessenger.Messages messages = new Infrastructure.MvvmMessenger.Messages();
        /// <summary>
        /// Firmware version parts copied from the ModBus data on every FillGui and passed to the
        /// compatibility check by Validate; they stay 0 until the first FillGui arrives.
        /// </summary>
        public int DeviceFWVersionCimMajor = 0;
        public int DeviceFWVersionCimMinor = 0;
        public int DeviceFWVersionCimBuild = 0;

        /// <summary>
        /// Both stay -1 until FillGui copies ControlOverride and SpeedInputSource. Validate treats
        /// only ControlMode 0 with SpeedInputSource 1 as the case that asks the user before
        /// changing the open speed.
        /// </summary>
        public int ControlMode = -1;
        public int SpeedInputSource = -1;

        #region SpeedBoundaries

        /// <summary>
        /// Nullable, so both are null until FillGui or a boundary-change message sets them.
        /// Validate uses SpeedUserMax as the replacement open speed.
        /// </summary>
        private static readonly DependencyProperty SpeedUserMinProperty = DependencyProperty.Register(
        "SpeedUserMin", typeof(decimal?), typeof(ParameterAnalogFailOverSettingsControl));

        public decimal? SpeedUserMin
        {
            get { return (decimal?)GetValue(SpeedUserMinProperty); }
            set { SetValue(SpeedUserMinProperty, value); }
        }

        private static readonly DependencyProperty SpeedUserMaxProperty = DependencyProperty.Register(
            "SpeedUserMax", typeof(decimal?), typeof(ParameterAnalogFailOverSettingsControl));

        public decimal? SpeedUserMax
        {
            get { return (decimal?)GetValue(SpeedUserMaxProperty); }
            set { SetValue(SpeedUserMaxProperty, value); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Registered without metadata, so the value starts at the type default (0) and no change
        /// callback runs.
        /// </summary>
        public static readonly DependencyProperty AI1OpenMaxProperty = DependencyProperty.Register(
    "AI1OpenMax", typeof(decimal), typeof(ParameterAnalogFailOverSettingsControl));

        public decimal AI1OpenMax
        {
            get { return (decimal)GetValue(AI1OpenMaxProperty); }
            set { SetValue(AI1OpenMaxProperty, value); }
        }

        /// <summary>
        /// Whole-number speed that Validate may overwrite with SpeedUserMax, dropping any fraction:
        /// a maximum of 1750.8 becomes 1750.
        /// </summary>
        public static readonly DependencyProperty AI1OpenSpeedProperty = DependencyProperty.Register(
"AI1OpenSpeed", typeof(int), typeof(ParameterAnalogFailOverSettingsControl));

        public int AI1OpenSpeed
        {
            get { return (int)GetValue(AI1OpenSpeedProperty); }
            set { SetValue(AI1OpenSpeedProperty, value); }
        }

        /// <summary>
        /// Position in Globals.AI1OpenStopOptions: 0 runs at the fail-over speed, 1 stops the motor.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexAI1OpenStopProperty = DependencyProperty.Register(
"SelectedIndexAI1OpenStop", typeof(int), typeof(ParameterAnalogFailOverSettingsControl));

        public int SelectedIndexAI1OpenStop
        {
            get { return (int)GetValue(SelectedIndexAI1OpenStopProperty); }
            set { SetValue(SelectedIndexAI1OpenStopProperty, value); }
        }

        public static readonly DependencyProperty AI1OpenTimeoutProperty = DependencyProperty.Register(
"AI1OpenTimeout", typeof(int), typeof(ParameterAnalogFailOverSettingsControl));

        public int AI1OpenTimeout
        {
            get { return (int)GetValue(AI1OpenTimeoutProperty); }
            set { SetValue(AI1OpenTimeoutProperty, value); }
        }

        public Func<string> CustomValidation { get; set; }

        #endregion

        /// <summary>
        /// Both message registrations come after InitializeComponent, so the handlers can always
        /// reach the named controls.
        /// </summary>
        public ParameterAnalogFailOverSettingsControl()
        {
            InitializeComponent();

            Messenger.Default.Register<MessageToParameterSettingsControls>(this, MessageHandler);
            Messenger.Default.Register<MessageToParameterSettingsControls_SpeedUserBoundariesChanged>(this, SpeedUserBoundariesChanged);
        }
        public void HideAnalogFailOverParams()
        {
            // Dispatcher.Invoke runs the change synchronously on the UI thread, so callers on
            // other threads can use it. Hidden keeps the rows' layout space while the labels and
            // inputs are invisible.
            this.Dispatcher.Invoke(new UIDelegate(
                delegate ()
                {
                    aI1OpenMaxLabel.Visibility = Visibility.Hidden;
                    aI1OpenMax.Visibility = Visibility.Hidden;
                    aI1OpenSpeedLabel.Visibility = Visibility.Hidden;
                    aI1OpenSpeed.Visibility = Visibility.Hidden;
                }
            ));
        }
        public void ShowAnalogFailOverParams()
        {
            this.Dispatcher.Invoke(new UIDelegate(
                delegate ()
                {
                    aI1OpenMaxLabel.Visibility = Visibility.Visible;
                    aI1OpenMax.Visibility = Visibility.Visible;
                    aI1OpenSpeedLabel.Visibility = Visibility.Visible;
                    aI1OpenSpeed.Visibility = Visibility.Visible;
                }
            ));
        }

        /// <summary>
        /// Every registered panel receives the same message and casts Model to its own interface.
        /// The sender must therefore supply an IAnalogFailOverSettings model for Versus and
        /// FillGui, plus an ITerminalSettingsAdditional AdditionalModel for FillGui. Unknown modes
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        private void MessageHandler(MessageToParameterSettingsControls message)
        {
            switch (message.Mode)
            {
                case MessageParametersMode.Versus:
                    SetModelWithControlValues((IAnalogFailOverSettings)message.Model);
                    break;
                case MessageParametersMode.FillGui:
                    // The model is mapped in before the firmware fields are refreshed, and the
                    // show/hide decision below uses the newly stored values.
                    UpdateData((IAnalogFailOverSettings)message.Model, (ITerminalSettingsAdditional)message.AdditionalModel);
                    DeviceFWVersionCimMajor = message.ModBus.DeviceFWVersionCimMajor;
                    DeviceFWVersionCimMinor = message.ModBus.DeviceFWVersionCimMinor;
                    DeviceFWVersionCimBuild = message.ModBus.DeviceFWVersionCimBuild;
                    ControlMode = message.ModBus.ControlOverride;
                    SpeedInputSource = message.ModBus.SpeedInputSource;
                    if (MotorControl.Core.Compatibility.Compatibility.CheckCIMCompatibility(DeviceFWVersionCimMajor, DeviceFWVersionCimMinor,
                                                                                            Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, DeviceFWVersionCimBuild))
                    {
                        ShowAnalogFailOverParams();
                    }
                    else
                    {
                        HideAnalogFailOverParams();
                    }
                    break;
                case MessageParametersMode.Reset:
                    Reset();
                    break;
                case MessageParametersMode.DefaultSetting:
                    SetDefaults();
                    break;
                case MessageParametersMode.Validate:
                    // Uses the firmware values kept from the last FillGui. When the check fails,
                    // the panel reports valid without looking at any field.
                    if (MotorControl.Core.Compatibility.Compatibility.CheckCIMCompatibility(DeviceFWVersionCimMajor, DeviceFWVersionCimMinor,
                                                                                        Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, DeviceFWVersionCimBuild))
                    {
                        // Only one kind of error is acted on. Any entry mentioning Analog Input
                        // Open Speed sets the flag, and the flag is resolved by replacing
                        // AI1OpenSpeed with SpeedUserMax.
                        var customValidation = InvalidFields();
                        bool Validation = (customValidation.Count == 0);
                        if (!Validation)
                        {
                            bool openSpeedError = false;
                            foreach (var field in customValidation)
                            {
                                if (field.Contains("Analog Input Open Speed"))
                                {
                                    openSpeedError = true;
                                }
                            }
                            // In this mode the user sees every error and is asked before the
                            // change. In any other mode the speed is replaced with no popup.
                            // Example: with SpeedUserMax 1800, an open-speed error and ControlMode
                            // 2, AI1OpenSpeed becomes 1800 and the state is valid.
                            if ((this.ControlMode == 0) && (this.SpeedInputSource == 1))
                            {
                                MotorControl.Commons.Popups.MotorControlDialog.Show("Analog Fail Over Settings\n" +
                                                      "Validation Error:\n" + string.Join("\n", customValidation.ToArray()), true); //Alert

                                // Declining, or having no open-speed entry, leaves the flag
                                // unchanged, so a declined change ends as invalid.
                                bool answer = false;
                                if (openSpeedError)
                                {
                                    answer =
                                        MotorControl.Commons.Popups.MotorControlDialog.Show(
                                            "Would You like to set Analog Fail Over Speed to " + SpeedUserMax.ToString() + "RPM?\n", false); //Confirm
                                }
                                if (answer)
                                {
                                    if (openSpeedError)
                                    {
                                        // SpeedUserMax.Value needs SpeedUserMax to be non-null,
                                        // which holds once FillGui or a Max boundary message has
                                        // run.
                                        AI1OpenSpeed = (int)SpeedUserMax.Value;
                                        openSpeedError = false;
                                    }
                                }
                            }
                            else
                            {
                                if (openSpeedError)
                                {
                                    AI1OpenSpeed = (int)SpeedUserMax.Value;
                                    openSpeedError = false;
                                }
                            }

                            // The outcome depends only on the flag. An unresolved open-speed error
                            // gives false, while entries for other fields leave the state valid
                            // even though the popup listed them.
                            Validation = !openSpeedError;
                        }

                        message.SetValidState(Validation);
                    }
                    else
                    {
                        message.SetValidState(true);
                    }
                    break;
                case MessageParametersMode.Revalidate:
                    Revalidate();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Mode");
            }
        }

        private void SetDefaults()
        {
        }
        /// <summary>
        /// AgileMapper's Over copies this control's values onto the existing model object and
        /// overwrites its members rather than creating a new object.
        /// </summary>
        private void SetModelWithControlValues(IAnalogFailOverSettings model)
        {
            IAnalogFailOverSettings settings = this;
            Mapper.Map(settings).Over(model);
        }
        private void UpdateData(IAnalogFailOverSettings model, ITerminalSettingsAdditional additional)
        {
            // Reverse of the Versus copy: model values overwrite this control's properties, and
            // then the speed boundaries are taken from the additional model.
            Mapper.Map(model).Over(this as IAnalogFailOverSettings);

            //SpeedBoundaries
            this.SpeedUserMin = (decimal)additional.SpeedUserMin;
            this.SpeedUserMax = (decimal)additional.SpeedUserMax;
        }
        private void SpeedUserBoundariesChanged(MessageToParameterSettingsControls_SpeedUserBoundariesChanged message)
        {
            // Any boundary other than Min is treated as Max.
            if (message.Boundary == SpeedUserBoundary.Min)
            {
                SpeedUserMin = message.Value;         
            }
            else
            {
                SpeedUserMax = message.Value;
            }
        }

        private delegate void UIDelegate();
    }
}
