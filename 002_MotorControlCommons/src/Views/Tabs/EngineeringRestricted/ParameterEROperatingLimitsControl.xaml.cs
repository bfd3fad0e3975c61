/*
 * Holds the motor-type speed limits as decimal dependency properties and exchanges them with an
 * IEROperatingLimits model through AgileMapper in response to MVVM Light messages. An UpdatePush
 * message loads the model into the control and also records the device firmware major, minor and
 * build numbers. A later Validate message uses those numbers to decide whether invalid fields
 * should block the result. Until the first UpdatePush arrives, those version fields hold zero. The
 * other modes pull values into the model, reset or revalidate.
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
    /// Interaction logic for ParameterEROperatingLimitsControl.xaml
    /// </summary>
    public partial class ParameterEROperatingLimitsControl : EngineeringRestricted, IEROperatingLimits
    {
        /// <summary>
        /// Cached from the last UpdatePush message and read only by the Validate branch; the three
        /// fields stay zero until such a message arrives.
        /// </summary>
        public Int32 DeviceFWVersionCimMajor;
        public Int32 DeviceFWVersionCimMinor;
        public Int32 DeviceFWVersionCimBuild;

        /// <summary>
        /// Registered by a literal name rather than nameof, so renaming a property also requires
        /// changing this string to match.
        /// </summary>
        private static readonly DependencyProperty SpeedMotorTypeMinProperty =
            DependencyProperty.Register("SpeedMotorTypeMin", typeof(decimal), typeof(ParameterEROperatingLimitsControl));

        public decimal SpeedMotorTypeMin
        {
            get { return (decimal)GetValue(SpeedMotorTypeMinProperty); }
            set { SetValue(SpeedMotorTypeMinProperty, value); }
        }

        private static readonly DependencyProperty SpeedMotorTypeMaxProperty =
            DependencyProperty.Register("SpeedMotorTypeMax", typeof(decimal), typeof(ParameterEROperatingLimitsControl));
        public decimal SpeedMotorTypeMax
        {
            get { return (decimal)GetValue(SpeedMotorTypeMaxProperty); }
            set { SetValue(SpeedMotorTypeMaxProperty, value); }
        }

        private static readonly DependencyProperty SpeedModelMinProperty =
            DependencyProperty.Register("SpeedModelMin", typeof(decimal), typeof(ParameterEROperatingLimitsControl));

        public decimal SpeedModelMin
        {
            get { return (decimal)GetValue(SpeedModelMinProperty); }
            set { SetValue(SpeedModelMinProperty, value); }
        }

        private static readonly DependencyProperty SpeedModelMaxProperty =
            DependencyProperty.Register("SpeedModelMax", typeof(decimal), typeof(ParameterEROperatingLimitsControl));

        public decimal SpeedModelMax
        {
            get { return (decimal)GetValue(SpeedModelMaxProperty); }
            set { SetValue(SpeedModelMaxProperty, value); }
        }

        public readonly Messages messages = new Messages();

        public ParameterEROperatingLimitsControl()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToEngineeringRestrictedControls>(this, MessageHandler);
            this.InitializeComponent();
            // Only the two motor-type rows get labels, and each puts its number in parentheses
            // before the name and unit.
            this.speedMotorTypeMinimumLabel.Content = "(" + 1114.ToString() + ") Speed Motor Type Minimum (RPM)";
            this.speedMotorTypeMaximumLabel.Content = "(" + 1115.ToString() + ") Speed Motor Type Maximum (RPM)";
        }

        private void MessageHandler(MessageToEngineeringRestrictedControls message)
        {
            switch (message.Mode)
            {
                case MotorControl.Core.Enums.MessageParametersMode.ControlPull:
                    SetModelWithControlValues((IEROperatingLimits)message.Model);
                    break;

                case MotorControl.Core.Enums.MessageParametersMode.UpdatePush:
                    UpdateData((IEROperatingLimits)message.Model);
                    // The firmware version is stored here rather than checked at once, because
                    // Validate reads it from these fields and not from its own message.
                    this.DeviceFWVersionCimMajor = message.ModBus.DeviceFWVersionCimMajor;
                    this.DeviceFWVersionCimMinor = message.ModBus.DeviceFWVersionCimMinor;
                    this.DeviceFWVersionCimBuild = message.ModBus.DeviceFWVersionCimBuild;
                    break;

                case MotorControl.Core.Enums.MessageParametersMode.Reset:
                    Reset();
                    break;

                case MotorControl.Core.Enums.MessageParametersMode.Defaults:
                    this.SetDefaults();
                    break;

                case MotorControl.Core.Enums.MessageParametersMode.Validate:
                    var invalidFields = InvalidFields();
                    var valid = invalidFields.Count == 0;
                    // Only invalid input on firmware that passes the ModelSpeedAdded check can
                    // fail validation. Example: two invalid fields with major 2 and a passing
                    // check show the dialog and report false. The same fields with major 3, or
                    // with a failing check, report true and show nothing. No invalid fields always
                    // reports true.
                    if (!valid && Compatibility.CheckCIMCompatibility(this.DeviceFWVersionCimMajor, this.DeviceFWVersionCimMinor, MGL.ModelSpeedAddedCIMMajor, MGL.ModelSpeedAddedCIMMinor, this.DeviceFWVersionCimBuild))
                    {
                        if(this.DeviceFWVersionCimMajor != 3)
                        {
                            Popups.MotorControlDialog.Show("Communication Settings\nValidation Error:\n" + string.Join("\n", invalidFields.ToArray()), true);
                            message.SetValidState(valid);
                        }
                        else
                        {
                            message.SetValidState(true);
                        }
                    }
                    else
                    {
                        message.SetValidState(true);
                    }

                    break;

                case MotorControl.Core.Enums.MessageParametersMode.Revalidate:
                    Revalidate();
                    break;

                default:
                    throw new ArgumentOutOfRangeException("Mode");
            }
        }

        /// <summary>
        /// Overwrites the control's properties from the model through AgileMapper, which refreshes
        /// any bindings on the dependency properties.
        /// </summary>
        private void UpdateData(IEROperatingLimits model)
        {
            Mapper.Map(model).Over((IEROperatingLimits)this);
        }

        private void SetDefaults()
        {
        }

        /// <summary>
        /// Copies the control's values onto the sender's existing model instance.
        /// </summary>
        private void SetModelWithControlValues(IEROperatingLimits model)
        {
            Mapper.Map((IEROperatingLimits)this).Over(model);
        }

        private void ClearIfExistBoundariesError()
        {
            if (speedMotorTypeMin.LastError == "Invalid Speed User boundaries." || speedMotorTypeMax.LastError == "Invalid Speed User boundaries.")
            {
                speedMotorTypeMin.ClearErrorsAndNotify("Value");
                speedMotorTypeMax.ClearErrorsAndNotify("Value");
            }
        }
    }
}
