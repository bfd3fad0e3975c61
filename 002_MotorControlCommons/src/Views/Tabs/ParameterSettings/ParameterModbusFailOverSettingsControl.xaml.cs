/*
 * Holds the values of a panel that sets what the motor does when its Modbus link goes quiet, and
 * keeps them in step with shared settings models through messenger messages. A Set message copies
 * a model and the user speed bounds into the control's dependency properties and records the
 * device firmware version; a Get message copies the control's values back onto a model. A Validate
 * message checks the fields only when that recorded firmware passes the compatibility check. When
 * monitoring is enabled it offers to fix a bad timeout or speed through dialogs, and when it is
 * not it fixes them without asking. After any message that carries a Modbus part, the resume
 * selector is disabled whenever the stop choice is Stop.
 */
#region

using System.Windows;
using MotorControl.Commons.Controls.Common;
using MotorControl.Core.Compatibility;
using Enums = MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.ParameterSettings;
using MotorControl.Core.MvvmMessages.ParameterSettings;
using MotorControl.Infrastructure.MvvmMessenger;
using AgileObjects.AgileMapper;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Linq;
using MotorControl.Commons.Popups;
using System.Collections.Generic;

#endregion

namespace MotorControl.Commons.Views.Tabs.ParameterSettings
{
    public partial class ParameterModbusFailOverSettingsControl : ParameterSettings, IModbusFailOverSettings
    {
        public readonly Messages messages = new Messages();
        /// <summary>
        /// Firmware version of the connected device, taken from each Set message and read on
        /// Validate; until a Set arrives all three are zero.
        /// </summary>
        public int DeviceFWVersionCimMajor, DeviceFWVersionCimMinor, DeviceFWVersionCimBuild;
        /// <summary>
        /// Backs MbMonTimeout, which the XAML binds two-way to the timeout numeric box, so user
        /// edits land here.
        /// </summary>
        public static readonly DependencyProperty MbMonTimeoutProperty =
            DependencyProperty.Register("MbMonTimeout", typeof(int), typeof(ParameterModbusFailOverSettingsControl));
        
        public int MbMonTimeout
        {
            get => (int) GetValue(MbMonTimeoutProperty);
            set => SetValue(MbMonTimeoutProperty, value);
        }
        
        /// <summary>
        /// Index chosen in the first combo box; Validate compares it with Enums.MbMonEnable.Enable
        /// to decide between asking the user and correcting without asking.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexMbMonEnableProperty =
            DependencyProperty.Register("SelectedIndexMbMonEnable", typeof(int),
                typeof(ParameterModbusFailOverSettingsControl));


        public int SelectedIndexMbMonEnable
        {
            get => (int) GetValue(SelectedIndexMbMonEnableProperty);
            set => SetValue(SelectedIndexMbMonEnableProperty, value);
        }

        
        public static readonly DependencyProperty SelectedIndexMbMonResumeProperty =
            DependencyProperty.Register("SelectedIndexMbMonResume", typeof(int),
                typeof(ParameterModbusFailOverSettingsControl));


        public int SelectedIndexMbMonResume
        {
            get => (int) GetValue(SelectedIndexMbMonResumeProperty);
            set => SetValue(SelectedIndexMbMonResumeProperty, value);
        }
        
        /// <summary>
        /// Index into MbMonStop; when it equals Enums.MbMonStop.Stop, the resume combo box is
        /// disabled after any message that carries a Modbus part.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexMbMonStopProperty =
            DependencyProperty.Register("SelectedIndexMbMonStop", typeof(int),
                typeof(ParameterModbusFailOverSettingsControl));


        public int SelectedIndexMbMonStop
        {
            get => (int) GetValue(SelectedIndexMbMonStopProperty);
            set => SetValue(SelectedIndexMbMonStopProperty, value);
        }
        

        public static readonly DependencyProperty MbMonSpeedProperty =
            DependencyProperty.Register("MbMonSpeed", typeof(int), typeof(ParameterModbusFailOverSettingsControl));

        public int MbMonSpeed
        {
            get => (int) GetValue(MbMonSpeedProperty);
            set => SetValue(MbMonSpeedProperty, value);
        }
        
        /// <summary>
        /// Lower user speed bound, filled from the additional model on Set or from a
        /// boundary-changed message; Validate uses it as the corrected speed.
        /// </summary>
        private static readonly DependencyProperty SpeedUserMinProperty =
            DependencyProperty.Register("SpeedUserMin", typeof(decimal?), typeof(ParameterModbusFailOverSettingsControl));

        public decimal? SpeedUserMin
        {
            get => (decimal?) GetValue(SpeedUserMinProperty);
            set => SetValue(SpeedUserMinProperty, value);
        }

        private static readonly DependencyProperty SpeedUserMaxProperty =
            DependencyProperty.Register("SpeedUserMax", typeof(decimal?), typeof(ParameterModbusFailOverSettingsControl));

        public decimal? SpeedUserMax
        {
            get => (decimal?) GetValue(SpeedUserMaxProperty);
            set => SetValue(SpeedUserMaxProperty, value);
        }

        public Func<string> CustomValidation { get; set; }

        /// <summary>
        /// Combo box labels; a label's position is the SelectedIndex written back, so the order
        /// must match the enum values the handler compares against.
        /// </summary>
        public string[] MbMonEnable { get; } = {"Disable", "Enable"};
        public string[] MbMonResume { get; } = { "Disable", "Resume Previous Speed" };
        public string[] MbMonStop { get; } = { "Fail Over Speed", "Stop Motor" };

        /// <summary>
        /// Timeout limits of 1 and 3600, read through these getters from public backing fields; the
        /// suggested correction of 30 lies inside this range.
        /// </summary>
        public int MbMonTimeoutAbsoluteMax => _MbMonTimeoutAbsoluteMax;
        public int _MbMonTimeoutAbsoluteMin = 1;

        public int MbMonTimeoutAbsoluteMin => _MbMonTimeoutAbsoluteMin;
        public int _MbMonTimeoutAbsoluteMax = 3600;

        /// <summary>
        /// Parameterless delegate type that lets the lambdas below be passed to Dispatcher.Invoke,
        /// which takes a Delegate.
        /// </summary>
        private delegate void UIDelegate();

        public ParameterModbusFailOverSettingsControl()
        {
            InitializeComponent();

            // Registering with this instance as recipient means the control receives every
            // broadcast of these two message types for as long as the registration stands.
            Messenger.Default.Register<MessageToParameterSettingsControls>(this, MessageHandler);
            Messenger.Default.Register<MessageToParameterSettingsControls_SpeedUserBoundariesChanged>(this, SpeedUserBoundariesChanged);

        }

        public void DisableFailOverParams()
        {
            // Dispatcher.Invoke runs the block synchronously on the UI thread, so these methods
            // can be called from whatever thread delivers a message, while the controls are still
            // touched only on their own thread.
            this.Dispatcher.Invoke(new UIDelegate(() =>
            {
                mbMonTimeout.IsEnabled = false;
                mbMonStop.IsEnabled = false;
                mbMonResume.IsEnabled = false;
                mbMonSpeed.IsEnabled = false;
            }));
        }

        public void EnableFailOverParams()
        {
            this.Dispatcher.Invoke(new UIDelegate(() =>
            {
                mbMonTimeout.IsEnabled = true;
                mbMonStop.IsEnabled = true;
                mbMonResume.IsEnabled = true;
                mbMonSpeed.IsEnabled = true;
            }));
        }

        public void DisableMBMonResumeSpeed()
        {
            // Only the resume selector is toggled here; the message handler calls this method or
            // its counterpart after each message that carries a Modbus part.
            this.Dispatcher.Invoke(new UIDelegate(() =>
            {
                mbMonResume.IsEnabled = false;
            }));
        }

        public void EnableMBMonResumeSpeed()
        {
            this.Dispatcher.Invoke(new UIDelegate(() =>
            {
                mbMonResume.IsEnabled = true;
            }));
        }

        private void MessageHandler(MessageToParameterSettingsControls message)
        {
            switch (message.Mode)
            {
                case Enums.MessageParametersMode.Get:
                    SetModelWithControlValues((IModbusFailOverSettings)message.Model);
                    break;

                case Enums.MessageParametersMode.Set:

                    // The model's values are mapped onto the control first, then the firmware
                    // version is kept for later Validate messages.
                    UpdateData((IModbusFailOverSettings)message.Model, (ITerminalSettingsAdditional)message.AdditionalModel);
                    DeviceFWVersionCimMajor = message.ModBus.DeviceFWVersionCimMajor;
                    DeviceFWVersionCimMinor = message.ModBus.DeviceFWVersionCimMinor;
                    DeviceFWVersionCimBuild = message.ModBus.DeviceFWVersionCimBuild;
                    break;

                case Enums.MessageParametersMode.Reset:
                    Reset();
                    break;
                case Enums.MessageParametersMode.SetDefault:
                    SetDefaults();
                    break;

                case Enums.MessageParametersMode.Validate:
                    // When the stored firmware fails the compatibility check against
                    // FailOverAddedCIMMajor and FailOverAddedCIMMinor, no field is examined and
                    // the message is reported valid.
                    if (Compatibility.CheckCIMCompatibility(DeviceFWVersionCimMajor, DeviceFWVersionCimMinor, MotorControl.Core.Globals.Globals.FailOverAddedCIMMajor, MotorControl.Core.Globals.Globals.FailOverAddedCIMMinor, DeviceFWVersionCimBuild))
                    {
                        List<string> errors = InvalidFields();
                        var result = errors.Count == 0;
                        if (!result)
                        {
                            // results[0] flags a timeout error and results[1] a speed error, found
                            // by matching the field labels in the error text; errors that name
                            // neither field set no flag, so they do not affect the final result.
                            bool[] results = {false, false};
                            foreach (var error in errors)
                            {
                                if (error.Contains("Modbus Monitor Timeout"))
                                    results[0] = true;
                                if (error.Contains("Modbus Monitor Speed"))
                                    results[1] = true;
                            }

                            // With monitoring enabled, the user first sees every error and is then
                            // asked about each flagged field in turn; the dialog's return value
                            // counts as yes.
                            if (SelectedIndexMbMonEnable == (int)Enums.MbMonEnable.Enable) //monitoring enabled
                            {
                                MotorControlDialog.Show("Modbus Fail Over Settings\nValidation Error:\n" + String.Join("\n", errors.ToArray()), true);
                                bool selectedYes = false;
                                if (results[0])
                                {
                                    selectedYes = MotorControlDialog.Show("Would You like to set Modbus Monitor Timeout to 30 seconds?\n",false);
                                }
                                if (selectedYes == true && results[0])
                                {
                                    MbMonTimeout = 30;
                                    results[0] = false;
                                }

                                selectedYes = false;
                                if (results[1])
                                {
                                    // If SpeedUserMin is 300.7, the question shows 300.7, but the
                                    // assignment below stores 300 because the cast to int
                                    // truncates.
                                    selectedYes = MotorControlDialog.Show("Would You like to set Modbus Monitor Speed to " + SpeedUserMin.ToString() + "RPM?\n",false);
                                }
                                if (selectedYes == true && results[1])
                                {

                                    MbMonSpeed = (int)(SpeedUserMin.Value);
                                    results[1] = false;
                                }
                            }
                            else
                            {
                                // With monitoring disabled, a flagged timeout is set to 30 seconds
                                // and a flagged speed to the minimum user speed without asking, so
                                // these errors never make validation fail.
                                if (results[0])
                                {
                                    MbMonTimeout = 30;
                                    results[0] = false;
                                }
                                if (results[1])
                                {

                                    MbMonSpeed = (int)(SpeedUserMin.Value);
                                    results[1] = false;
                                }
                            }

                            // Example: with monitoring enabled, a timeout error and a speed error,
                            // the user accepts the timeout fix but declines the speed fix, which
                            // leaves results as {false, true} and the message invalid.
                            result = results.All(val => val == false);
                        }

                        message.SetValidState(result);
                    }
                    else
                    {
                        message.SetValidState(true);
                    }
                    break;


                case Enums.MessageParametersMode.Revalidate:
                    Revalidate();
                    break;


                default:
                    // Any mode not handled above is rejected with an exception naming Mode.
                    throw new ArgumentOutOfRangeException("Mode");
            }
            // Runs after every handled mode, Get and Validate included, whenever the message
            // carries a Modbus part, so the stop choice always decides whether the resume box is
            // enabled.
            if (message.ModBus != null)
            {
                if (SelectedIndexMbMonStop == (int)Enums.MbMonStop.Stop)
                {
                    DisableMBMonResumeSpeed();
                }
                else
                {
                    EnableMBMonResumeSpeed();
                }
            }
        }

        private void SetDefaults()
        {
        }

        private void SetModelWithControlValues(IModbusFailOverSettings model)
        {
            // Copies the control's IModbusFailOverSettings members onto the existing model object
            // instead of creating a new one.
            Mapper.Map<IModbusFailOverSettings>(this).Over(model);
        }

        private void UpdateData(IModbusFailOverSettings model, ITerminalSettingsAdditional additional)
        {
            // Copies in the opposite direction: the model's values overwrite the control's
            // dependency properties, which refreshes the bound UI.
            Mapper.Map(model).Over<IModbusFailOverSettings>(this);

            // The user speed bounds come from the additional model, not from the fail-over model.
            SpeedUserMin = (decimal)additional.SpeedUserMin;
            SpeedUserMax = (decimal)additional.SpeedUserMax;
        }

        private void SpeedUserBoundariesChanged(MessageToParameterSettingsControls_SpeedUserBoundariesChanged message)
        {
            // Any boundary other than Min is treated as the maximum.
            if (message.Boundary == Enums.SpeedUserBoundary.Min)
            {
                SpeedUserMin = message.Value;
            }
            else
            {
                SpeedUserMax = message.Value;
            }
        }
    }
}
